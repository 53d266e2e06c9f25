/*
 * Applies delete commands for rain, water level, voltage, flow speed and soil rows to the database
 * behind SqlSugarConfig.TargetSqlSugar, then removes the command file those rows were read from.
 * The rain, water level and voltage methods first try one batch delete. If that batch throws, they
 * delete row by row and log each failing row as JSON. The flow speed and soil methods always
 * delete row by row, matching explicit columns. Every method deletes its command file only after
 * its database work has finished.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using YF_DataServer.Currency;
using YF_DataServer.Entity.TargetData;
using static YF_DataServer.Currency.SqlSugarUtil;
using Newtonsoft.Json;
using System.IO;

namespace YF_Data_Server.HandData
{
    /// <summary>
    /// 处理删除指令
    /// </summary>
    public class DeleteData
    {
        /// <summary>
        /// 删除雨量数据
        /// </summary>
        /// <param name="Data_Auts">雨量数据集合</param>
        /// <param name="DataNewPath">指令文件存储路径</param>
        public static async Task Data_Aut_Del(List<YY_DATA_AUT> Data_Auts, string DataNewPath)
        {
            // Every path through this method ends by deleting the command file while the remote
            // database answers, so one failed batch still consumes the command; failed rows survive
            // only as log entries.
            var TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            // On success the file is deleted below without the connection check that the fallback
            // path makes.
            try
            {
                await TargetSqlSugar.Deleteable(Data_Auts).ExecuteCommandAsync();
            }
            catch (Exception error)
            {
                // Any exception from the batch, whatever its cause, switches to one command per
                // row, so one bad row cannot stop the others from being deleted.
                Logger.Instance.LogInfo(LogLevel.Information, "雨量批量删除发生异常,执行逐条删除");
                Logger.Instance.Exception(error);
                // The per-row deletes run one after another on a thread-pool thread. Awaiting them
                // keeps the connection check below from running before every row has been tried.
                await Task.Run(() =>
                {
                    Data_Auts.ForEach(Data_Aut =>
                    {
                        try
                        {
                            // Each row is its own command, so a failure here is logged with the
                            // row serialized to JSON and the loop goes on with the next row.
                            TargetSqlSugar.Deleteable(Data_Aut).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条雨量删除错误->" + JsonConvert.SerializeObject(Data_Aut));
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                // When the remote database no longer answers, the command file stays and the next
                // pass deletes its rows again.
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return;
                }
            }
            // Reached after a successful batch, or after a fallback that ends with a valid
            // connection; rows that failed in the fallback are not tried again.
            File.Delete(DataNewPath);
        }
        /// <summary>
        /// 删除水位数据
        /// </summary>
        /// <param name="Data_Wats">水位数据集合</param>
        /// <param name="DataNewPath">指令文件存储路径</param>
        public static async Task Data_Wat_Del(List<YY_DATA_WAT> Data_Wats, string DataNewPath)
        {
            // Same batch-then-per-row scheme as the rain deletion, applied to water level rows.
            var TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                await TargetSqlSugar.Deleteable(Data_Wats).ExecuteCommandAsync();
            }
            catch (Exception error)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "水位批量删除发生异常,执行逐条删除");
                Logger.Instance.Exception(error);
                await Task.Run(() =>
                {
                    Data_Wats.ForEach(Data_Wat =>
                    {
                        try
                        {
                            TargetSqlSugar.Deleteable(Data_Wat).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条水位删除错误->" + JsonConvert.SerializeObject(Data_Wat));
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                // Keeping the file while the connection is invalid lets a later pass run these
                // deletes again.
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return;
                }
            }
            File.Delete(DataNewPath);
        }
        /// <summary>
        /// 删除电压数据
        /// </summary>
        /// <param name="Data_Vlts">电压数据集合</param>
        /// <param name="DataNewPath">指令文件存储路径</param>
        public static async Task Data_Vlt_Del(List<YY_DATA_VLT> Data_Vlts, string DataNewPath)
        {
            // Same batch-then-per-row scheme as the rain deletion, applied to voltage rows.
            var TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                await TargetSqlSugar.Deleteable(Data_Vlts).ExecuteCommandAsync();
            }
            catch (Exception error)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "电压批量删除发生异常,执行逐条删除");
                Logger.Instance.Exception(error);
                await Task.Run(() =>
                {
                    Data_Vlts.ForEach(Data_Vlt =>
                    {
                        try
                        {
                            TargetSqlSugar.Deleteable(Data_Vlt).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条电压删除错误->" + JsonConvert.SerializeObject(Data_Vlt));
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return;
                }
            }
            File.Delete(DataNewPath);
        }
        /// <summary>
        /// 删除流速数据
        /// </summary>
        /// <param name="Data_Speeds">流速数据集合</param>
        /// <param name="DataNewPath">指令文件存储路径</param>
        public static async Task Data_Speed_Del(List<YY_DATA_LS> Data_Speeds, string DataNewPath)
        {
            // Flow speed rows get no batch attempt. Each row deletes every target row with the
            // same STCD and TM, whatever its other columns. An empty list deletes nothing and
            // still removes the file while the connection is valid.
            var TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            await Task.Run(() =>
            {
                Data_Speeds.ForEach(Data_Speed =>
                {
                    try
                    {
                        // A row that matches nothing is not an error; ExecuteCommand then affects
                        // zero rows.
                        TargetSqlSugar.Deleteable<YY_DATA_LS>().Where(w => w.STCD == Data_Speed.STCD && w.TM == Data_Speed.TM).ExecuteCommand();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogInfo(LogLevel.Information, "单条流速删除错误->" + JsonConvert.SerializeObject(Data_Speed));
                        Logger.Instance.Exception(e);
                    }
                });
            });
            // Checked once after all rows, so the file is kept only when the connection is gone at
            // the end, not because single rows failed.
            if (!TargetSqlSugar.Ado.IsValidConnection())
            {
                return;
            }
            File.Delete(DataNewPath);
        }
        /// <summary>
        /// 删除墒情数据
        /// </summary>
        /// <param name="Data_Soils">墒情数据集合</param>
        /// <param name="DataNewPath">指令文件存储路径</param>
        public static async Task Data_Soil_Del(List<YY_DATA_SS> Data_Soils, string DataNewPath)
        {
            // Soil rows are matched on STCD, YMDHM, DATA, TZ and DTBZ together, so a target row
            // that differs in any one of these five stays in place.
            var TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            await Task.Run(() =>
            {
                Data_Soils.ForEach(Data_Soil =>
                {
                    try
                    {
                        TargetSqlSugar.Deleteable<YY_DATA_SS>().Where(w => w.STCD == Data_Soil.STCD && w.YMDHM == Data_Soil.YMDHM && w.DATA == Data_Soil.DATA && w.TZ == Data_Soil.TZ && w.DTBZ == Data_Soil.DTBZ).ExecuteCommand();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogInfo(LogLevel.Information, "单条墒情删除错误->" + JsonConvert.SerializeObject(Data_Soil));
                        Logger.Instance.Exception(e);
                    }
                });
            });
            // As above, the command file is deleted even when every row failed, unless the remote
            // database no longer answers.
            if (!TargetSqlSugar.Ado.IsValidConnection())
            {
                return;
            }
            File.Delete(DataNewPath);

        }
    }
}
