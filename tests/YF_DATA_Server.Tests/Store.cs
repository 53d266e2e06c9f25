/*
 * Shared test setup. The system database comes from the test App.config, and the target is
 * yf_target on the same server. The static constructor creates both databases and runs the Sql
 * scripts on first use of Store. Parent is the folder above the output folder, where the tests
 * drop the files the program reads. The assembly attribute turns off parallel runs because all
 * tests share these databases, the static SqlSugarConfig connections and the daily log.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YF_DATA_Server.Tests
{
    /// <summary>
    /// 测试辅助: 程序所连的MariaDB库(用程序的Sql文件建表)和程序读取的存储目录
    /// </summary>
    internal static class Store
    {
        public static readonly string System = ConfigurationManager.AppSettings["SystemConnectionString"];
        public static readonly string Target = new MySqlConnectionStringBuilder(System) { Database = "yf_target" }.ConnectionString;
        /// <summary>
        /// Tests put Data plus the startup number under this folder, for example Data13.
        /// </summary>
        public static readonly string Parent = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;

        static Store()
        {
            var Server = new MySqlConnectionStringBuilder(System);
            // An empty Database connects without selecting one, so CREATE DATABASE works before
            // either database exists.
            Run(new MySqlConnectionStringBuilder(System) { Database = "" }.ConnectionString, $"CREATE DATABASE IF NOT EXISTS {Server.Database}; CREATE DATABASE IF NOT EXISTS yf_target");
            // Runs in every test process, so the scripts also run against databases that already
            // exist.
            Run(System, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sql", "System.sql")));
            Run(Target, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sql", "Target.sql")));
        }

        /// <summary>
        /// 每种数据一行: 站号、整点小时
        /// </summary>
        public static readonly (string Kind, Func<string, int, string> Line)[] Kinds =
        {
            ("AUT", (Stcd, Hour) => $"{Stcd},{Times(Hour)},1,R,1.5,0.5,W"),
            ("WAT", (Stcd, Hour) => $"{Stcd},{Times(Hour)},1,Z,12.3,12.3,4.5,S"),
            ("VLT", (Stcd, Hour) => $"{Stcd},{Times(Hour)},1,V,12.1,12.1"),
            ("LS", (Stcd, Hour) => $"{Stcd},{Times(Hour)},1,L,0.1,0.2,0.3,0.4,0.5,10.2,33.1,2.1,X1"),
            ("SS", (Stcd, Hour) => $"{Stcd},{Times(Hour)},1,S,21.5,22.4,10,B"),
        };

        /// <summary>
        /// Two timestamps five minutes apart on the same fixed date.
        /// </summary>
        public static string Times(int Hour) => $"2026-12-13 {Hour:00}:00:00,2026-12-13 {Hour:00}:05:00";

        public static object Run(string Connection, string Sql, params object[] Values)
        {
            using (var Conn = new MySqlConnection(Connection))
            {
                Conn.Open();
                var Cmd = new MySqlCommand(Sql, Conn);
                for (int i = 0; i < Values.Length; i++)
                {
                    Cmd.Parameters.AddWithValue("@p" + i, Values[i]);
                }
                return Cmd.ExecuteScalar();
            }
        }

        public static long Count(string Table, string Stcd) => Convert.ToInt64(Run(Target, $"SELECT COUNT(*) FROM {Table} WHERE STCD = @p0", Stcd));

        /// <summary>
        /// 清掉该站的目标库数据和该编号的存储目录,并把连接状态置为false
        /// </summary>
        public static void Reset(string SqliteNo, string Stcd)
        {
            // Clears all five target tables for the station.
            foreach (var Kind in Kinds)
            {
                Run(Target, $"DELETE FROM YY_DATA_{Kind.Kind} WHERE STCD = @p0", Stcd);
            }
            // REPLACE INTO leaves exactly one row for the number, with the flag false, whether or
            // not a row existed.
            Run(System, "REPLACE INTO YF_SQL_INFO (SqlId, `SqlState`) VALUES (@p0, FALSE)", SqliteNo);
            if (Directory.Exists(Path.Combine(Parent, "Data" + SqliteNo)))
            {
                Directory.Delete(Path.Combine(Parent, "Data" + SqliteNo), true);
            }
        }

        /// <summary>
        /// With no lines, WriteAllLines creates an empty file. The full path is returned so tests
        /// can check it later.
        /// </summary>
        public static string Drop(string DataName, string Kind, string FileName, params string[] Lines)
        {
            string Folder = Path.Combine(Parent, DataName, Kind);
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(Path.Combine(Folder, FileName), Lines);
            return Path.Combine(Folder, FileName);
        }

        /// <summary>
        /// Polls every 100 ms and fails the test after 30 seconds. Exceptions thrown by Done
        /// propagate at once.
        /// </summary>
        public static void Wait_Until(Func<bool> Done)
        {
            var Watch = Stopwatch.StartNew();
            while (!Done())
            {
                Assert.True(Watch.Elapsed.TotalSeconds < 30, "30秒内未完成");
                Thread.Sleep(100);
            }
        }
    }
}
