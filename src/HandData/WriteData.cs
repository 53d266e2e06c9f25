using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SqlSugar;
using YF_DataServer.Currency;
using YF_DataServer.Entity.SourceData;
using YF_DataServer.Entity.TargetData;

namespace YF_Data_Server.HandData
{
    /// <summary>
    /// Each method writes one reading type with a single batch call, and falls back to one record
    /// at a time if the batch throws, so a bad record costs only itself. The source file is deleted
    /// in every case that reaches the end; it stays when the remote database no longer answers.
    /// </summary>
    public class WriteData
    {
        /// <summary>
        /// 雨量入库
        /// </summary>
        public static async Task<int> Data_Aut_ToSql(List<YY_DATA_AUT> Data_Auts, string DataNewPath)
        {

            // The count holds rows reported by the batch call, or, after a batch failure, the sum
            // over records that succeeded. Failed records add nothing.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                // If this throws, nothing is taken from the batch and count stays zero before the
                // per-record pass.
                count = await TargetSqlSugar.Storageable(Data_Auts).ExecuteCommandAsync();

            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, $"雨量批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);

                // The per-record pass runs the synchronous ExecuteCommand on a worker thread. The
                // records are processed in list order, one after another, so the += on count is
                // never raced.
                await Task.Run(() =>
                {
                    Data_Auts.ForEach((YY_DATA_AUT Data_Aut) =>
                    {
                        try
                        {
                            // One failing record is logged and skipped, and the loop goes on with
                            // the rest.
                            count += TargetSqlSugar.Storageable(Data_Aut).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            // The record is logged as JSON so a failed row can be found and loaded
                            // again by hand.
                            Logger.Instance.LogInfo(LogLevel.Information, $"单条雨量入库错误->{Newtonsoft.Json.JsonConvert.SerializeObject(Data_Aut)}");
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                // When the remote database no longer answers, the file stays and the next pass
                // sends its rows again.
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }

            }
            // This runs after either path, even when some or all records failed while the remote
            // database still answered. Failed rows then survive only in the log. If the delete
            // throws, the count is lost to the caller, although the rows are already written.
            File.Delete(DataNewPath);          
            return count;
        }
        /// <summary>
        /// 水位入库
        /// </summary>
        public static async Task<int> Data_Wat_ToSql(List<YY_DATA_WAT> Data_Wats, string DataNewPath)
        {
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                // Same pattern as rainfall: a batch first, then a per-record retry.
                count = await TargetSqlSugar.Storageable(Data_Wats).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, $"水位批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);

                await Task.Run(() =>
                {
                    Data_Wats.ForEach((YY_DATA_WAT Data_Wat) =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Wat).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, $"单条水位入库错误->{Newtonsoft.Json.JsonConvert.SerializeObject(Data_Wat)}");
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }

            }
            // While the remote database answers, the file is deleted whatever the outcome of the
            // inserts.
            File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// 电压入库
        /// </summary>
        public static async Task<int> Data_Vlt_ToSql(List<YY_DATA_VLT> Data_Vlts,string DataNewPath)
        {
            int count = 0;

            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;

            try
            {
                // Same pattern as rainfall: a batch first, then a per-record retry.
                count = await TargetSqlSugar.Storageable(Data_Vlts).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, $"电压批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);

                await Task.Run(() =>
                {
                    Data_Vlts.ForEach((YY_DATA_VLT Data_Vlt) =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Vlt).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, $"单条电压入库错误->{Newtonsoft.Json.JsonConvert.SerializeObject(Data_Vlt)}");
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            // While the remote database answers, the file is deleted whatever the outcome of the
            // inserts.
            File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// 流速入库
        /// </summary>
        public static async Task<int> Data_Speed_ToSql(List<YY_DATA_LS> Data_Speeds, string DataNewPath)
        {
            int count = 0;

            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;

            try
            {
                // Same pattern as rainfall: a batch first, then a per-record retry.
                count = await TargetSqlSugar.Storageable(Data_Speeds).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, $"流速批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);

                await Task.Run(() =>
                {
                    Data_Speeds.ForEach((YY_DATA_LS Data_Speed) =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Speed).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, $"单条流速入库错误->{Newtonsoft.Json.JsonConvert.SerializeObject(Data_Speed)}");
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            // While the remote database answers, the file is deleted whatever the outcome of the
            // inserts.
            File.Delete(DataNewPath);
            return count;

        }
        /// <summary>
        /// 墒情入库
        /// </summary>
        public static async Task<int> Data_Soil_ToSql(List<YY_DATA_SS> Data_Soils, string DataNewPath)
        {

            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;

            try
            {
                // Same pattern as rainfall: a batch first, then a per-record retry.
                count = await TargetSqlSugar.Storageable(Data_Soils).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, $"墒情批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);

                await Task.Run(() =>
                {
                    Data_Soils.ForEach((YY_DATA_SS Data_Soil) =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Soil).ExecuteCommand();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, $"单条墒情入库错误->{Newtonsoft.Json.JsonConvert.SerializeObject(Data_Soil)}");
                            Logger.Instance.Exception(e);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }

            }
            // While the remote database answers, the file is deleted whatever the outcome of the
            // inserts.
            File.Delete(DataNewPath);
           
            return count;

        }
    }
}
