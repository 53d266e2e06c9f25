/*
 * Runs as a tray-only form whose background loop checks the remote target database every 15
 * seconds and, while it answers, moves five kinds of rows (AUT, WAT, VLT, speed, soil), read under
 * the name "Data" + SqliteNo, into their YY_ target types and hands them to the HandData write and
 * delete helpers. The constructor builds the shared SqlSugarConfig.TargetSqlSugar scope and then
 * starts StartServer on a long-running task. StartServer records link changes in YF_SQL_INFO
 * through SqlSugarConfig.SystemSqlSugar, then awaits DataToSql followed by DataDel. Progress and
 * failures reach the user through the tray icon text and the Logger. The private Data_*_ToSql
 * methods store a list with one batch Storageable call, fall back to row-by-row storing, and then
 * delete the source file.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using SqlSugar;
using System.Threading.Tasks;
using YF_DataServer.Currency;
using YF_DataServer.Entity.SystemConfig;
using YF_Data_Server.HandData;
using YF_DataServer.Entity.TargetData;
using YF_DataServer.Entity.SourceData;
using Newtonsoft.Json;
using System.IO;

namespace YF_DATA_Server
{
    public partial class DataServer : Form
    {
        /// <summary>
        /// Handle to the server loop started in the constructor; the loop runs in a while (true)
        /// with no exit.
        /// </summary>
        private Task DataServerTask;
        /// <summary>
        /// Database kind used to build the target scope; the constructor defaults it to SqlServer.
        /// </summary>
        private SqlType sqlType;
        /// <summary>
        /// Prefixed with "Data", it is the name every reader is given; on its own, it selects the
        /// YF_SQL_INFO row whose SqlState is updated.
        /// </summary>
        private string SqliteNo;
        private string ConnectionString;
        /// <summary>
        /// Last link state written to YF_SQL_INFO. Because it starts false, a target that is down
        /// from the very first pass is never written as down; the row changes only after it has
        /// once been recorded up.
        /// </summary>
        private bool sqlState;
        private string ParentFullName = "";
        /// <summary>
        /// Appended to every tray text this class sets, in Load, on link failure and after each
        /// copy pass.
        /// </summary>
        private string NotifySuffix = "--Net6";
        public DataServer(string SqliteNo, string ConnectionString, SqlType sqlType = SqlType.SqlServer)
        {
            // InitializeComponent must run before the loop is started below, because the loop
            // writes notifyState.Text and would otherwise find it null.
            InitializeComponent();
            // DirectoryInfo.Parent is null when the base directory is a drive root, and this line
            // then throws before the server starts.
            ParentFullName = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
            this.sqlType = sqlType;
            this.SqliteNo = SqliteNo;
            this.ConnectionString = ConnectionString;
            // The target scope is stored in a static slot before the task starts, so the loop and
            // the Data_*_ToSql methods all read the same scope.
            SqlSugarConfig.TargetSqlSugar = SqlSugarUtil.Create_SqlSugar(ConnectionString, sqlType);
            // LongRunning asks for a dedicated thread, which suits a loop that blocks in
            // Thread.Sleep for most of its life.
            DataServerTask = Task.Factory.StartNew(() =>
            {
                StartServer();
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Load runs after the constructor has already started the loop, so this text can replace
        /// one written by an early pass; the next pass writes its own text within about 15 seconds.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
            this.ShowInTaskbar = false;
            notifyState.Visible = true;
            notifyState.Text = "启动正常" + NotifySuffix;
        }

        /// <summary>
        /// Reached from the tray icon's context menu, which InitializeComponent wires to this item.
        /// </summary>
        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit closes the forms and ends the message loop; the server loop has no
            // stop signal of its own.
            Application.Exit();
        }

        /// <summary>
        /// Endless polling loop. Each pass is probe, optional state write, then either copy and
        /// delete or a failure message, then a 15 second sleep.
        /// </summary>
        private async void StartServer()
        {
            // Read once into a local, so this loop keeps using the scope it found at start even if
            // the static slot is replaced later.
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            while (true)
            {
                // Neither DataToSql nor DataDel is called while the probe fails, so no reader runs
                // and the source data waits until the link returns.
                if (TargetSqlSugar.Ado.IsValidConnection())
                {
                    // The remote link state is written to the system table only when it changes,
                    // not on every 15-second pass. sqlState starts false, so the first successful
                    // probe always records "up". A failed update is logged and leaves sqlState as it
                    // is, so the next pass tries again and copying goes on meanwhile.
                    if (sqlState is false)
                    {
                        try
                        {
                            SqlSugarConfig.SystemSqlSugar.Updateable<YF_SQL_INFO>().SetColumns(it => it.SqlState == true).Where(it => it.SqlId == SqliteNo).ExecuteCommand();
                            sqlState = true;
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.LogInfo(LogLevel.Error, "连接状态写入错误");
                            Logger.Instance.Exception(ex);
                        }
                    }
                    // DataToSql is awaited before DataDel, and both are awaited before the sleep,
                    // so passes never overlap; each catches its own exceptions, so a failing step
                    // does not end the loop.
                    await DataToSql();
                    await DataDel();
                }
                else
                {
                    // Only a recorded true is turned to false here; a failed write keeps sqlState
                    // true, so every failing pass tries again.
                    if (sqlState is true)
                    {
                        try
                        {
                            SqlSugarConfig.SystemSqlSugar.Updateable<YF_SQL_INFO>().SetColumns(it => it.SqlState == false).Where(it => it.SqlId == SqliteNo).ExecuteCommand();
                            sqlState = false;
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.LogInfo(LogLevel.Error, "连接状态写入错误");
                            Logger.Instance.Exception(ex);
                        }
                    }
                    // Written on every failing pass, replacing the count text that DataToSql
                    // leaves after a good pass.
                    notifyState.Text = "远程库" + SqliteNo + "连接失败!" + NotifySuffix;
                }
                // Blocks this thread for 15 s; time spent in the copy and delete steps comes on
                // top of it, so passes start at least 15 s apart.
                System.Threading.Thread.Sleep(15000);
            }
        }

        /// <summary>
        /// Reads all five kinds first, then, for each non-empty list, builds the target list and
        /// awaits its WriteData helper in a fixed order: AUT, WAT, VLT, speed, soil. Any exception,
        /// from a read or a write, jumps to the catch, so the remaining kinds wait for the next
        /// pass and the tray text keeps its earlier value.
        /// </summary>
        private async Task DataToSql()
        {
            try
            {
                // Sum of the values returned by the WriteData helpers during this pass.
                int count = 0;
                // Each reader gets the same "Data" + SqliteNo name and returns its rows along with
                // an out path; that path goes unchanged to the writer of the same kind, together
                // with those rows.
                List<YF_DATA_AUT> Source_Aut = YF_Data_Server.HandData.ReadData.Data_Aut("Data" + SqliteNo, out string AutNewPath);
                List<YF_DATA_WAT> Source_Wat = YF_Data_Server.HandData.ReadData.Data_Wat("Data" + SqliteNo, out string WatNewPath);
                List<YF_DATA_VLT> Source_Vlt = YF_Data_Server.HandData.ReadData.Data_Vlt("Data" + SqliteNo, out string VltNewPath);
                List<YF_DATA_LS> Source_Speed = YF_Data_Server.HandData.ReadData.Data_Speed("Data" + SqliteNo, out string SpeedNewPath);
                List<YF_DATA_SS> Source_Soil = YF_Data_Server.HandData.ReadData.Data_Soil("Data" + SqliteNo, out string SoilNewPath);
                // An empty list skips both the conversion and the write, so it adds nothing to
                // count.
                if (Source_Aut.Count > 0)
                {
                    List<YY_DATA_AUT> Target_Aut = new List<YY_DATA_AUT>();
                    // Source and target are separate types, so each row is copied property by
                    // property into a new YY_DATA_AUT; a property added to both types must also be
                    // added here.
                    Source_Aut.ForEach(DataAut =>
                    {
                        YY_DATA_AUT Data = new YY_DATA_AUT
                        {
                            STCD = DataAut.STCD,
                            YMDHM = DataAut.YMDHM,
                            DOWNDATE = DataAut.DOWNDATE,
                            NFOINDEX = DataAut.NFOINDEX,
                            DATATYPE = DataAut.DATATYPE,
                            DATA = DataAut.DATA,
                            DTRN = DataAut.DTRN,
                            WTH = DataAut.WTH
                        };
                        Target_Aut.Add(Data);
                    });
                    count += await YF_Data_Server.HandData.WriteData.Data_Aut_ToSql(Target_Aut, AutNewPath);
                }
                // Same pattern for WAT rows, which also carry ZR, Q and ZRTEND.
                if (Source_Wat.Count > 0)
                {
                    List<YY_DATA_WAT> Target_Wat = new List<YY_DATA_WAT>();
                    Source_Wat.ForEach(DataWat =>
                    {
                        YY_DATA_WAT Data = new YY_DATA_WAT
                        {
                            STCD = DataWat.STCD,
                            YMDHM = DataWat.YMDHM,
                            DOWNDATE = DataWat.DOWNDATE,
                            NFOINDEX = DataWat.NFOINDEX,
                            DATATYPE = DataWat.DATATYPE,
                            DATA = DataWat.DATA,
                            ZR = DataWat.ZR,
                            Q = DataWat.Q,
                            ZRTEND = DataWat.ZRTEND
                        };
                        Target_Wat.Add(Data);
                    });
                    count += await YF_Data_Server.HandData.WriteData.Data_Wat_ToSql(Target_Wat, WatNewPath);
                }
                if (Source_Vlt.Count > 0)
                {
                    List<YY_DATA_VLT> Target_Vlt = new List<YY_DATA_VLT>();
                    Source_Vlt.ForEach(DataVlt =>
                    {
                        YY_DATA_VLT Data = new YY_DATA_VLT
                        {
                            STCD = DataVlt.STCD,
                            YMDHM = DataVlt.YMDHM,
                            DOWNDATE = DataVlt.DOWNDATE,
                            NFOINDEX = DataVlt.NFOINDEX,
                            DATATYPE = DataVlt.DATATYPE,
                            DATA = DataVlt.DATA,
                            V = DataVlt.V
                        };
                        Target_Vlt.Add(Data);
                    });
                    count += await YF_Data_Server.HandData.WriteData.Data_Vlt_ToSql(Target_Vlt, VltNewPath);
                }
                if (Source_Speed.Count > 0)
                {
                    List<YY_DATA_LS> Target_Speed = new List<YY_DATA_LS>();
                    Source_Speed.ForEach(DataSpeed =>
                    {
                        // The speed target names its time field TM and receives YMDHM there. It
                        // sets no DOWNDATE or DATATYPE, so those stay at whatever defaults
                        // YY_DATA_LS gives them.
                        YY_DATA_LS Data = new YY_DATA_LS
                        {
                            STCD = DataSpeed.STCD,
                            TM = DataSpeed.YMDHM,
                            NFOINDEX = DataSpeed.NFOINDEX,
                            LS1 = DataSpeed.LS1,
                            LS2 = DataSpeed.LS2,
                            LS3 = DataSpeed.LS3,
                            LS4 = DataSpeed.LS4,
                            LS5 = DataSpeed.LS5,
                            Z = DataSpeed.Z,
                            Q = DataSpeed.Q,
                            MJ = DataSpeed.MJ,
                        };
                        Target_Speed.Add(Data);
                    });
                    count += await YF_Data_Server.HandData.WriteData.Data_Speed_ToSql(Target_Speed, SpeedNewPath);
                }
                if (Source_Soil.Count > 0)
                {
                    List<YY_DATA_SS> Target_Soil = new List<YY_DATA_SS>();
                    Source_Soil.ForEach(DataSoil =>
                    {
                        // Soil rows carry no DATATYPE; SOIL, TZ and DTBZ are copied in its place.
                        YY_DATA_SS Data = new YY_DATA_SS
                        {
                            STCD = DataSoil.STCD,
                            YMDHM = DataSoil.YMDHM,
                            DOWNDATE = DataSoil.DOWNDATE,
                            NFOINDEX = DataSoil.NFOINDEX,
                            DATA = DataSoil.DATA,
                            SOIL = DataSoil.SOIL,
                            TZ = DataSoil.TZ,
                            DTBZ = DataSoil.DTBZ
                        };
                        Target_Soil.Add(Data);
                    });
                    count += await YF_Data_Server.HandData.WriteData.Data_Soil_ToSql(Target_Soil, SoilNewPath);
                }
                // Shows this pass's total. For example, 12 AUT rows and 3 WAT rows written gives
                // 15; a pass in which every list is empty still shows 0 with the current time.
                notifyState.Text = $"本次入库数量:{count} \r\n 入库时间:" + DateTime.Now.ToString("yyyy年MM月dd日 HH时mm分") + NotifySuffix;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Error, "入库函数错误");
                Logger.Instance.Exception(ex);
            }

        }
        /// <summary>
        /// Mirrors DataToSql, but uses the _Del readers and the DeleteData helpers, in the same
        /// AUT, WAT, VLT, speed, soil order. It keeps no count and leaves the tray text alone; one
        /// exception stops the remaining kinds until the next pass.
        /// </summary>
        private async Task DataDel()
        {
            string AutNewPath, WatNewPath, VltNewPath, SpeedNewPath, SoilNewPath;
            try
            {
                // The _Del readers take the same "Data" + SqliteNo name, and each out path goes to
                // the delete helper of the same kind.
                List<YF_DATA_AUT> Source_Aut = YF_Data_Server.HandData.ReadData.Data_Aut_Del("Data" + SqliteNo, out AutNewPath);
                List<YF_DATA_WAT> Source_Wat = YF_Data_Server.HandData.ReadData.Data_Wat_Del("Data" + SqliteNo, out WatNewPath);
                List<YF_DATA_VLT> Source_Vlt = YF_Data_Server.HandData.ReadData.Data_Vlt_Del("Data" + SqliteNo, out VltNewPath);
                List<YF_DATA_LS> Source_Speed = YF_Data_Server.HandData.ReadData.Data_Speed_Del("Data" + SqliteNo, out SpeedNewPath);
                List<YF_DATA_SS> Source_Soil = YF_Data_Server.HandData.ReadData.Data_Soil_Del("Data" + SqliteNo, out SoilNewPath);
                if (Source_Aut.Count > 0)
                {
                    List<YY_DATA_AUT> Target_Aut = new List<YY_DATA_AUT>();
                    Source_Aut.ForEach(DataAut =>
                    {
                        YY_DATA_AUT Data = new YY_DATA_AUT
                        {
                            STCD = DataAut.STCD,
                            YMDHM = DataAut.YMDHM,
                            DOWNDATE = DataAut.DOWNDATE,
                            NFOINDEX = DataAut.NFOINDEX,
                            DATATYPE = DataAut.DATATYPE,
                            DATA = DataAut.DATA,
                            DTRN = DataAut.DTRN,
                            WTH = DataAut.WTH
                        };
                        Target_Aut.Add(Data);
                    });
                    // The awaited delete call returns nothing that is used here.
                    await YF_Data_Server.HandData.DeleteData.Data_Aut_Del(Target_Aut, AutNewPath);
                }
                if (Source_Wat.Count > 0)
                {
                    List<YY_DATA_WAT> Target_Wat = new List<YY_DATA_WAT>();
                    Source_Wat.ForEach(DataWat =>
                    {
                        YY_DATA_WAT Data = new YY_DATA_WAT
                        {
                            STCD = DataWat.STCD,
                            YMDHM = DataWat.YMDHM,
                            DOWNDATE = DataWat.DOWNDATE,
                            NFOINDEX = DataWat.NFOINDEX,
                            DATATYPE = DataWat.DATATYPE,
                            DATA = DataWat.DATA,
                            ZR = DataWat.ZR,
                            Q = DataWat.Q,
                            ZRTEND = DataWat.ZRTEND
                        };
                        Target_Wat.Add(Data);
                    });
                    await YF_Data_Server.HandData.DeleteData.Data_Wat_Del(Target_Wat, WatNewPath);
                }
                if (Source_Vlt.Count > 0)
                {
                    List<YY_DATA_VLT> Target_Vlt = new List<YY_DATA_VLT>();
                    Source_Vlt.ForEach(DataVlt =>
                    {
                        YY_DATA_VLT Data = new YY_DATA_VLT
                        {
                            STCD = DataVlt.STCD,
                            YMDHM = DataVlt.YMDHM,
                            DOWNDATE = DataVlt.DOWNDATE,
                            NFOINDEX = DataVlt.NFOINDEX,
                            DATATYPE = DataVlt.DATATYPE,
                            DATA = DataVlt.DATA,
                            V = DataVlt.V
                        };
                        Target_Vlt.Add(Data);
                    });
                    await YF_Data_Server.HandData.DeleteData.Data_Vlt_Del(Target_Vlt, VltNewPath);
                }
                if (Source_Speed.Count > 0)
                {
                    List<YY_DATA_LS> Target_Speed = new List<YY_DATA_LS>();
                    Source_Speed.ForEach(DataSpeed =>
                    {
                        // This mapping repeats the one in DataToSql, TM taken from YMDHM included.
                        // Changing one block without the other would give the delete step rows
                        // shaped differently from the ones written.
                        YY_DATA_LS Data = new YY_DATA_LS
                        {
                            STCD = DataSpeed.STCD,
                            TM = DataSpeed.YMDHM,
                            NFOINDEX = DataSpeed.NFOINDEX,
                            LS1 = DataSpeed.LS1,
                            LS2 = DataSpeed.LS2,
                            LS3 = DataSpeed.LS3,
                            LS4 = DataSpeed.LS4,
                            LS5 = DataSpeed.LS5,
                            Z = DataSpeed.Z,
                            Q = DataSpeed.Q,
                            MJ = DataSpeed.MJ,
                        };
                        Target_Speed.Add(Data);
                    });
                    await YF_Data_Server.HandData.DeleteData.Data_Speed_Del(Target_Speed, SpeedNewPath);
                }
                if (Source_Soil.Count > 0)
                {
                    List<YY_DATA_SS> Target_Soil = new List<YY_DATA_SS>();
                    Source_Soil.ForEach(DataSoil =>
                    {
                        YY_DATA_SS Data = new YY_DATA_SS
                        {
                            STCD = DataSoil.STCD,
                            YMDHM = DataSoil.YMDHM,
                            DOWNDATE = DataSoil.DOWNDATE,
                            NFOINDEX = DataSoil.NFOINDEX,
                            DATA = DataSoil.DATA,
                            SOIL = DataSoil.SOIL,
                            TZ = DataSoil.TZ,
                            DTBZ = DataSoil.DTBZ
                        };
                        Target_Soil.Add(Data);
                    });
                    await YF_Data_Server.HandData.DeleteData.Data_Soil_Del(Target_Soil, SoilNewPath);
                }
            }
            catch (Exception ex)
            {
                // Only the first failure of a pass is logged; the kinds after it are retried on
                // the next pass.
                Logger.Instance.LogInfo(LogLevel.Error, "删除函数错误");
                Logger.Instance.Exception(ex);
            }

        }
        #region 入库函数
        /// <summary>
        /// AUT入库
        /// </summary>
        /// <param name="Data_Auts"></param>
        private async Task<int> Data_Aut_ToSql(List<YY_DATA_AUT> Data_Auts, string DataNewPath)
        {
            // Stores AUT rows in the target and returns the number reported stored. It tries one
            // batch first; if that throws, it retries row by row and skips rows that fail. The
            // source file is kept only when the target no longer answers after the fallback.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                // Storageable lets SqlSugar split the list into inserts and updates by primary
                // key, so rows sent twice are updated rather than duplicated; the awaited value is
                // the number of affected rows.
                count = await TargetSqlSugar.Storageable(Data_Auts).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "雨量批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);
                // The row-by-row fallback runs on the thread pool, so the synchronous
                // ExecuteCommand calls do not block the caller. Example: 10 rows, batch throws,
                // row 4 throws again, giving a count of 9; if the link is still up the file is
                // then deleted, and row 4 survives only as the JSON in its log entry.
                await Task.Run(() =>
                {
                    Data_Auts.ForEach(Data_Aut =>
                    {
                        try
                        {
                            // count is captured by the lambda; List.ForEach runs the rows one
                            // after another, so the additions do not race.
                            count += TargetSqlSugar.Storageable(Data_Aut).ExecuteCommand();
                        }
                        catch (Exception ex2)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条雨量入库错误->" + JsonConvert.SerializeObject(Data_Aut));
                            Logger.Instance.Exception(ex2);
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
            // The source file at DataNewPath is removed after either the batch or the row-by-row
            // pass has returned, unless the remote database was lost. A missing file does not throw
            // here.
            System.IO.File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// wat入库
        /// </summary>
        /// <param name="Data_Wats"></param>
        private async Task<int> Data_Wat_ToSql(List<YY_DATA_WAT> Data_Wats, string DataNewPath)
        {
            // Same flow as Data_Aut_ToSql for YY_DATA_WAT rows: batch Storageable, per-row
            // fallback with each failing row logged as JSON, then the source file is deleted
            // unless the target was lost.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                count = await TargetSqlSugar.Storageable(Data_Wats).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "水位批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);
                await Task.Run(() =>
                {
                    Data_Wats.ForEach(Data_Wat =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Wat).ExecuteCommand();
                        }
                        catch (Exception ex2)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条水位入库错误->" + JsonConvert.SerializeObject(Data_Wat));
                            Logger.Instance.Exception(ex2);
                        }
                    });
                });
                // A lost target after the fallback returns the partial count and keeps the file
                // for the next pass.
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            System.IO.File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// vlt入库
        /// </summary>
        /// <param name="Data_Vlts"></param>
        private async Task<int> Data_Vlt_ToSql(List<YY_DATA_VLT> Data_Vlts, string DataNewPath)
        {
            // Same flow as Data_Aut_ToSql for YY_DATA_VLT rows, with the same rule for keeping or
            // deleting the file at DataNewPath.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                count = await TargetSqlSugar.Storageable(Data_Vlts).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "电压批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);
                await Task.Run(() =>
                {
                    Data_Vlts.ForEach(Data_Vlt =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Vlt).ExecuteCommand();
                        }
                        catch (Exception ex2)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条电压入库错误->" + JsonConvert.SerializeObject(Data_Vlt));
                            Logger.Instance.Exception(ex2);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            System.IO.File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// 流速入库
        /// </summary>
        /// <param name="Data_Speeds"></param>
        private async Task<int> Data_Speed_ToSql(List<YY_DATA_LS> Data_Speeds, string DataNewPath)
        {
            // Same flow as Data_Aut_ToSql for YY_DATA_LS rows; the batch and per-row calls match
            // rows through the YY_DATA_LS mapping, whose time field is TM.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                count = await TargetSqlSugar.Storageable(Data_Speeds).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "流速批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);
                await Task.Run(() =>
                {
                    Data_Speeds.ForEach(Data_Speed =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Speed).ExecuteCommand();
                        }
                        catch (Exception ex2)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条流速入库错误->" + JsonConvert.SerializeObject(Data_Speed));
                            Logger.Instance.Exception(ex2);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            System.IO.File.Delete(DataNewPath);
            return count;
        }
        /// <summary>
        /// 墒情入库
        /// </summary>
        /// <param name="Data_Soils"></param>
        private async Task<int> Data_Soil_ToSql(List<YY_DATA_SS> Data_Soils, string DataNewPath)
        {
            // Same flow as Data_Aut_ToSql for YY_DATA_SS rows. The returned count covers only rows
            // reported stored, so it can be lower than Data_Soils.Count after a fallback.
            int count = 0;
            SqlSugarScope TargetSqlSugar = SqlSugarConfig.TargetSqlSugar;
            try
            {
                count = await TargetSqlSugar.Storageable(Data_Soils).ExecuteCommandAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogInfo(LogLevel.Information, "墒情批量入库发生异常,执行逐条入库");
                Logger.Instance.Exception(ex);
                await Task.Run(() =>
                {
                    Data_Soils.ForEach(Data_Soil =>
                    {
                        try
                        {
                            count += TargetSqlSugar.Storageable(Data_Soil).ExecuteCommand();
                        }
                        catch (Exception ex2)
                        {
                            Logger.Instance.LogInfo(LogLevel.Information, "单条墒情入库错误->" + JsonConvert.SerializeObject(Data_Soil));
                            Logger.Instance.Exception(ex2);
                        }
                    });
                });
                if (!TargetSqlSugar.Ado.IsValidConnection())
                {
                    return count;
                }
            }
            // Reached after a successful batch, or after a fallback while the target still
            // answers; from then on, only the target holds these rows.
            System.IO.File.Delete(DataNewPath);
            return count;
        }
        #endregion
    }
}
