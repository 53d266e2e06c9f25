/*
 * Gathers the line files of one kind of data into a single merged text file and turns its lines
 * into typed rows, for both stored data and delete commands of five kinds. Each public reader
 * passes a kind directory name to Read_Store along with the matching line parser and duplicate
 * comparer. Read_Store moves every file's lines into a .txt beside that directory, parses it and
 * drops duplicates. The merged file's path goes back through an out parameter and is left for the
 * code that applies the rows. All paths start from the parent of the application's base directory,
 * which the static constructor resolves once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using YF_DataServer.Currency;
using YF_DataServer.Entity.SourceData;
using YF_Data_Server.Entity.Distinct;
using Newtonsoft.Json;

namespace YF_Data_Server.HandData
{
    /// <summary>
    /// 读取数据文件转为实体集合
    /// </summary>
    public class ReadData
    {
        //父目录地址
        private static string ParentFullName = "";

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        static ReadData()
        {
            // Parent is null only when the base directory is a root, such as a bare drive.
            DirectoryInfo ParentDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent;
            if (ParentDirectory == null)
            {
                MessageBox.Show("接收软件父目录获取错误！运行出错");
                // Application.Exit asks the message loops to close and returns. The call that
                // triggered this constructor therefore still runs with ParentFullName empty, and
                // its paths become relative to the working directory.
                Application.Exit();
                return;
            }
            ParentFullName = ParentDirectory.FullName;
        }

        /// <summary>
        /// 读取雨量数据
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="AutNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_AUT> Data_Aut(string DataName, out string AutNewPath)
        {
            // Each reader only pairs a directory name with its kind's parser and comparer; all
            // file handling is in Read_Store.
            return Read_Store(DataName, "AUT", Data_Aut, new AutDistinctComparer(), out AutNewPath);
        }
        /// <summary>
        /// 读取水位数据
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="WatNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_WAT> Data_Wat(string DataName, out string WatNewPath)
        {
            return Read_Store(DataName, "WAT", Data_Wat, new WatDistinctComparer(), out WatNewPath);
        }
        /// <summary>
        /// 读取电压数据
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="VltNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_VLT> Data_Vlt(string DataName, out string VltNewPath)
        {
            return Read_Store(DataName, "VLT", Data_Vlt, new VltDistinctComparer(), out VltNewPath);
        }
        /// <summary>
        /// 读取流速数据
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="SpeedNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_LS> Data_Speed(string DataName, out string SpeedNewPath)
        {
            return Read_Store(DataName, "LS", Data_Speed, new SpeedDistinctComparer(), out SpeedNewPath);
        }
        /// <summary>
        /// 读取墒情数据
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="SoilNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_SS> Data_Soil(string DataName, out string SoilNewPath)
        {
            return Read_Store(DataName, "SS", Data_Soil, new SoilDistinctComparer(), out SoilNewPath);
        }
        /// <summary>
        /// 读取雨量删除指令
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="AutNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_AUT> Data_Aut_Del(string DataName, out string AutNewPath)
        {
            // Rain delete commands come from the AUT_DEL directory but go through the same parser
            // and comparer as rain data, so both files must use the same line format. The other
            // *_Del readers follow the same pattern.
            return Read_Store(DataName, "AUT_DEL", Data_Aut, new AutDistinctComparer(), out AutNewPath);
        }
        /// <summary>
        /// 读取水位删除指令
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="WatNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_WAT> Data_Wat_Del(string DataName, out string WatNewPath)
        {
            return Read_Store(DataName, "WAT_DEL", Data_Wat, new WatDistinctComparer(), out WatNewPath);
        }
        /// <summary>
        /// 读取电压删除指令
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="VltNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_VLT> Data_Vlt_Del(string DataName, out string VltNewPath)
        {
            return Read_Store(DataName, "VLT_DEL", Data_Vlt, new VltDistinctComparer(), out VltNewPath);
        }
        /// <summary>
        /// 读取流速删除指令
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="SpeedNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_LS> Data_Speed_Del(string DataName, out string SpeedNewPath)
        {
            return Read_Store(DataName, "LS_DEL", Data_Speed, new SpeedDistinctComparer(), out SpeedNewPath);
        }
        /// <summary>
        /// 读取墒情删除指令
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="SoilNewPath">合并后的文件地址,处理完后删除</param>
        public static List<YF_DATA_SS> Data_Soil_Del(string DataName, out string SoilNewPath)
        {
            return Read_Store(DataName, "SS_DEL", Data_Soil, new SoilDistinctComparer(), out SoilNewPath);
        }
        /// <summary>
        /// 按文件名顺序把种类目录下每个文件的行移到目录旁的一个新文件,再解析新文件并去重。
        /// 目录为空且没有剩下的新文件时返回空集合;新文件由入库或删除函数在处理完后删除
        /// </summary>
        /// <param name="DataName">存储目录名</param>
        /// <param name="Kind">种类目录名</param>
        /// <param name="Parse">该种类的解析函数</param>
        /// <param name="Comparer">该种类的去重比较器</param>
        /// <param name="NewPath">新文件地址</param>
        private static List<T> Read_Store<T>(string DataName, string Kind, Func<string, string, List<T>, List<string>, Task> Parse, IEqualityComparer<T> Comparer, out string NewPath)
        {
            // With DataName "D" and Kind "AUT", KindPath is <parent>/D/AUT and NewPath is
            // <parent>/D/AUT.txt. The merged file sits beside the kind directory, not inside it,
            // so the loop below never reads its own output.
            string KindPath = Path.Combine(ParentFullName, DataName, Kind);
            NewPath = KindPath + ".txt";
            if (Directory.Exists(KindPath))
            {
                // Ordinal order on full paths compares character codes, so "10.txt" comes before
                // "9.txt" because '1' sorts before '9'.
                foreach (string FilePath in Directory.GetFiles(KindPath).OrderBy(Name => Name, StringComparer.Ordinal))
                {
                    // AppendAllLines creates NewPath if it is missing and otherwise adds to its
                    // end. Lines left in a merged file that an earlier pass kept are therefore
                    // parsed again along with the new ones. Each source file is deleted only after
                    // its lines have been appended.
                    File.AppendAllLines(NewPath, File.ReadAllLines(FilePath));
                    File.Delete(FilePath);
                }
            }
            List<T> Datas = new List<T>();
            // NewPath is still returned through the out parameter when no file exists; the caller
            // then gets an empty list.
            if (File.Exists(NewPath))
            {
                // Parse fills Datas in place. GetAwaiter().GetResult() blocks until parsing ends
                // and rethrows a parse exception as it is, not wrapped in AggregateException.
                Parse(NewPath, Path.GetFileName(NewPath), Datas, new List<string>()).GetAwaiter().GetResult();
            }
            // Distinct keeps the first of each group of rows that the comparer calls equal, in
            // file order, so lines from earlier files win over later duplicates.
            return Datas.Distinct(Comparer).ToList();
        }
        /// <summary>
        /// 解析流速数据
        /// </summary>
        /// <param name="DataNewPath">文件地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="Data_Speeds">流速数据集合</param>
        /// <param name="DelSpeeds">删除日志集合</param>
        public static async Task Data_Speed(string DataNewPath, string FileName, List<YF_DATA_LS> Data_Speeds, List<string> DelSpeeds)
        {
            // The whole merged file is read into memory on a thread-pool thread before any line is
            // parsed.
            var Data_Speed_Strings = (await Task.Run(() => File.ReadAllLines(DataNewPath))).ToList();
            Data_Speed_Strings.ForEach(Data_Speed =>
            {
                // Empty lines are skipped. A whitespace-only line splits into one field, fails the
                // count check and is also dropped.
                if (!String.IsNullOrEmpty(Data_Speed))
                {
                    //字符串转对象
                    var StrArr = Data_Speed.Split(',');
                    // A line must split into exactly 14 fields. A line with a trailing comma gives
                    // 15 and is dropped without any log entry.
                    if (StrArr.Length == 14)
                    {
                        // Convert uses the current culture, so date and number text must match the
                        // machine's format. A field that fails to convert throws out of ForEach
                        // and abandons the whole file. Read_Store itself does not remove the
                        // merged file, so that line is still there on the next pass.
                        Data_Speeds.Add(new YF_DATA_LS()
                        {
                            STCD = StrArr[0],
                            YMDHM = Convert.ToDateTime(StrArr[1]),
                            DOWNDATE = Convert.ToDateTime(StrArr[2]),
                            NFOINDEX = StrArr[3],
                            DATATYPE = StrArr[4],
                            LS1 = Convert.ToDouble(StrArr[5]),
                            LS2 = Convert.ToDouble(StrArr[6]),
                            LS3 = Convert.ToDouble(StrArr[7]),
                            LS4 = Convert.ToDouble(StrArr[8]),
                            LS5 = Convert.ToDouble(StrArr[9]),
                            Z = Convert.ToDouble(StrArr[10]),
                            MJ = Convert.ToDouble(StrArr[11]),
                            Q = Convert.ToDouble(StrArr[12]),
                            OnlyId = StrArr[13]
                        });
                    }
                }
            });
        }
        /// <summary>
        /// 解析墒情数据
        /// </summary>
        /// <param name="DataNewPath">文件地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="Data_Soils">墒情数据集合</param>
        /// <param name="DelSoils">删除日志集合</param>
        public static async Task Data_Soil(string DataNewPath, string FileName, List<YF_DATA_SS> Data_Soils, List<string> DelSoils)
        {
            var Data_Soil_Strings = (await Task.Run(() => File.ReadAllLines(DataNewPath))).ToList();
            Data_Soil_Strings.ForEach(Data_Soil =>
            {
                if (!String.IsNullOrEmpty(Data_Soil))
                {
                    //字符串转对象
                    var StrArr = Data_Soil.Split(',');
                    // Soil lines need 9 fields. DATA and SOIL are numeric, and TZ and DTBZ are
                    // kept as text.
                    if (StrArr.Length == 9)
                    {
                        Data_Soils.Add(new YF_DATA_SS()
                        {
                            STCD = StrArr[0],
                            YMDHM = Convert.ToDateTime(StrArr[1]),
                            DOWNDATE = Convert.ToDateTime(StrArr[2]),
                            NFOINDEX = StrArr[3],
                            DATATYPE = StrArr[4],
                            DATA = Convert.ToDouble(StrArr[5]),
                            SOIL = Convert.ToDouble(StrArr[6]),
                            TZ = StrArr[7],
                            DTBZ = StrArr[8],
                        });
                    }
                }
            });
        }
        /// <summary>
        /// 解析雨量数据
        /// </summary>
        /// <param name="DataNewPath">文件地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="Data_Auts">雨量数据集合</param>
        /// <param name="DelAuts">删除日志集合</param>
        public static async Task Data_Aut(string DataNewPath, string FileName, List<YF_DATA_AUT> Data_Auts, List<string> DelAuts)
        {
            var Data_Aut_Strings = (await Task.Run(() => File.ReadAllLines(DataNewPath))).ToList();
            Data_Aut_Strings.ForEach(Data_Aut =>
            {
                if (!String.IsNullOrEmpty(Data_Aut))
                {
                    //字符串转对象
                    var StrArr = Data_Aut.Split(',');
                    // Rain lines need 8 fields. DATA and DTRN are numeric, and WTH is kept as
                    // text.
                    if (StrArr.Length == 8)
                    {
                        Data_Auts.Add(new YF_DATA_AUT()
                        {
                            STCD = StrArr[0],
                            YMDHM = Convert.ToDateTime(StrArr[1]),
                            DOWNDATE = Convert.ToDateTime(StrArr[2]),
                            NFOINDEX = StrArr[3],
                            DATATYPE = StrArr[4],
                            DATA = Convert.ToDouble(StrArr[5]),
                            DTRN = Convert.ToDouble(StrArr[6]),
                            WTH = StrArr[7],
                        });
                    }
                }
            });
        }
        /// <summary>
        /// 解析水位数据
        /// </summary>
        /// <param name="DataNewPath">文件地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="Data_Wats">水位数据集合</param>
        /// <param name="DelWats">删除日志集合</param>
        public static async Task Data_Wat(string DataNewPath, string FileName, List<YF_DATA_WAT> Data_Wats, List<string> DelWats)
        {
            var Data_Wat_Strings = (await Task.Run(() => File.ReadAllLines(DataNewPath))).ToList();
            Data_Wat_Strings.ForEach(Data_Wat =>
            {
                if (!String.IsNullOrEmpty(Data_Wat))
                {
                    //字符串转对象
                    var StrArr = Data_Wat.Split(',');
                    // Water level lines need 9 fields. DATA, ZR and Q are numeric, and ZRTEND is
                    // kept as text.
                    if (StrArr.Length == 9)
                    {
                        Data_Wats.Add(new YF_DATA_WAT()
                        {
                            STCD = StrArr[0],
                            YMDHM = Convert.ToDateTime(StrArr[1]),
                            DOWNDATE = Convert.ToDateTime(StrArr[2]),
                            NFOINDEX = StrArr[3],
                            DATATYPE = StrArr[4],
                            DATA = Convert.ToDouble(StrArr[5]),
                            ZR = Convert.ToDouble(StrArr[6]),
                            Q = Convert.ToDouble(StrArr[7]),
                            ZRTEND = StrArr[8],
                        });
                    }
                }
            });
        }
        /// <summary>
        /// 解析电压数据
        /// </summary>
        /// <param name="DataNewPath">文件地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="Data_Vlts">电压数据集合</param>
        /// <param name="DelVlts">删除日志集合</param>
        public static async Task Data_Vlt(string DataNewPath, string FileName, List<YF_DATA_VLT> Data_Vlts, List<string> DelVlts)
        {
            var Data_Vlt_Strings = (await Task.Run(() => File.ReadAllLines(DataNewPath))).ToList();
            Data_Vlt_Strings.ForEach(Data_Vlt =>
            {
                if (!String.IsNullOrEmpty(Data_Vlt))
                {
                    //字符串转对象
                    var StrArr = Data_Vlt.Split(',');
                    // Voltage lines need 7 fields, the last two being the numeric DATA and V.
                    if (StrArr.Length == 7)
                    {
                        Data_Vlts.Add(new YF_DATA_VLT()
                        {
                            STCD = StrArr[0],
                            YMDHM = Convert.ToDateTime(StrArr[1]),
                            DOWNDATE = Convert.ToDateTime(StrArr[2]),
                            NFOINDEX = StrArr[3],
                            DATATYPE = StrArr[4],
                            DATA = Convert.ToDouble(StrArr[5]),
                            V = Convert.ToDouble(StrArr[6]),
                        });
                    }
                }
            });
        }
        
    }
}
