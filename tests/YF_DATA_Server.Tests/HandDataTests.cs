/*
 * Calls the reading, writing and deleting helpers directly, without a DataServer, to pin down the
 * rules they follow. Writes go through SqlSugarConfig.TargetSqlSugar. xUnit builds a new instance
 * for each test, so the constructor replaces the unreachable connection set by the link-down test
 * before the next test in this class. Tests with no source file to remove pass No_File.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using YF_DataServer.Currency;
using YF_DataServer.Entity.TargetData;
using YF_Data_Server.HandData;

namespace YF_DATA_Server.Tests
{
    /// <summary>
    /// 读取、入库、删除所依据的规则
    /// </summary>
    public class HandDataTests
    {
        /// <summary>
        /// A temporary path the tests never create.
        /// </summary>
        private static readonly string No_File = Path.Combine(Path.GetTempPath(), "YF_DATA_Server_none.txt");

        public HandDataTests()
        {
            // 与DataServer的构造函数相同
            SqlSugarConfig.TargetSqlSugar = SqlSugarUtil.Create_SqlSugar(Store.Target, SqlType.MySql);
        }

        /// <summary>
        /// The date is fixed, so the hour alone separates keys for one station.
        /// </summary>
        private static YY_DATA_AUT Aut(string Stcd, int Hour, double Data) => new YY_DATA_AUT { STCD = Stcd, YMDHM = new DateTime(2026, 12, 13, Hour, 0, 0), DOWNDATE = DateTime.Now, DATA = Data };

        [Fact]
        public void Reader_Joins_Files_In_Name_Order_Skips_Blank_And_Wrong_Field_Count()
        {
            Store.Reset("15", "60015");
            // Data15 was removed by Reset, so a missing folder gives an empty list.
            Assert.Empty(ReadData.Data_Vlt("Data15", out _));
            // b.txt is written first and also holds a blank line and a three-field line, both of
            // which the reader must skip.
            Store.Drop("Data15", "VLT", "b.txt", Store.Kinds[2].Line("60015", 9), "", "60015,2026-12-13 10:00:00,12.1");
            Store.Drop("Data15", "VLT", "a.txt", Store.Kinds[2].Line("60015", 8));
            var Vlts = ReadData.Data_Vlt("Data15", out string NewPath);
            // Hours 8 then 9 show that a.txt is read before b.txt despite being written later.
            Assert.Equal(new[] { 8, 9 }, Vlts.Select(Vlt => Vlt.YMDHM.Hour));
            Assert.Empty(Directory.GetFiles(Path.Combine(Store.Parent, "Data15", "VLT")));
            // The returned path is removed so that the later reads start from an empty set.
            File.Delete(NewPath);
            // A new file with no valid line stays, and the next read appends to it.
            Store.Drop("Data15", "VLT", "c.txt", "60015,bad");
            // The bad line yields nothing. The next read, with d.txt added, gives only the hour 11
            // row.
            Assert.Empty(ReadData.Data_Vlt("Data15", out _));
            Store.Drop("Data15", "VLT", "d.txt", Store.Kinds[2].Line("60015", 11));
            Assert.Single(ReadData.Data_Vlt("Data15", out _));
        }

        [Fact]
        public async Task Batch_With_A_Rejected_Row_Writes_The_Others_One_By_One()
        {
            Store.Reset("16", "60016");
            // Thirty-five characters, which the test expects the target column to reject.
            string Long_Stcd = "60016" + new string('9', 30);
            string Source = Store.Drop("Data16", "AUT", "AUT.txt");
            // Three rows with one rejected: the count of 2 shows that the other two are still
            // written after the batch fails.
            int Count = await WriteData.Data_Aut_ToSql(new List<YY_DATA_AUT> { Aut("60016", 8, 1), Aut(Long_Stcd, 8, 1), Aut("60016", 9, 1) }, Source);
            Assert.Equal(2, Count);
            Assert.Equal(2, Store.Count("YY_DATA_AUT", "60016"));
            Assert.False(File.Exists(Source));
            string Log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
            // The rejected row is logged as JSON after this prefix.
            Assert.Contains("单条雨量入库错误->{\"STCD\":\"" + Long_Stcd, Log);
        }

        [Fact]
        public async Task Link_Down_Keeps_Source_And_Command_Files_For_The_Next_Pass()
        {
            Store.Reset("20", "60020");
            // Only this test's connection points at the refusing port. The constructor restores it
            // for the next test.
            SqlSugarConfig.TargetSqlSugar = SqlSugarUtil.Create_SqlSugar(new MySqlConnector.MySqlConnectionStringBuilder(Store.Target) { Port = 1 }.ConnectionString, SqlType.MySql);
            string Source = Store.Drop("Data20", "AUT", "AUT.txt");
            string Aut_Command = Store.Drop("Data20", "AUT_DEL", "AUT_DEL.txt");
            string Speed_Command = Store.Drop("Data20", "LS_DEL", "LS_DEL.txt");
            Assert.Equal(0, await WriteData.Data_Aut_ToSql(new List<YY_DATA_AUT> { Aut("60020", 8, 1) }, Source));
            await DeleteData.Data_Aut_Del(new List<YY_DATA_AUT> { Aut("60020", 8, 1) }, Aut_Command);
            await DeleteData.Data_Speed_Del(new List<YY_DATA_LS> { new YY_DATA_LS { STCD = "60020", TM = DateTime.Now } }, Speed_Command);
            // After a failed link, no command or source file may be removed.
            Assert.True(File.Exists(Source) && File.Exists(Aut_Command) && File.Exists(Speed_Command));
        }

        [Fact]
        public async Task Resending_A_Row_Updates_It()
        {
            Store.Reset("17", "60017");
            await WriteData.Data_Aut_ToSql(new List<YY_DATA_AUT> { Aut("60017", 8, 1) }, No_File);
            // Same station and hour with DATA 2: the count stays 1 and the value changes, so the
            // second write updates the row.
            Assert.Equal(1, await WriteData.Data_Aut_ToSql(new List<YY_DATA_AUT> { Aut("60017", 8, 2) }, No_File));
            Assert.Equal(1, Store.Count("YY_DATA_AUT", "60017"));
            Assert.Equal(2.0, Store.Run(Store.Target, "SELECT DATA FROM YY_DATA_AUT WHERE STCD = '60017'"));
        }

        [Fact]
        public async Task Speed_Delete_Matches_Stcd_And_Tm_Only_Soil_Delete_Needs_Equal_Data()
        {
            Store.Reset("18", "60018");
            DateTime Time = new DateTime(2026, 12, 13, 8, 0, 0);
            await WriteData.Data_Speed_ToSql(new List<YY_DATA_LS> { new YY_DATA_LS { STCD = "60018", TM = Time, LS1 = 1 } }, No_File);
            await WriteData.Data_Soil_ToSql(new List<YY_DATA_SS> { new YY_DATA_SS { STCD = "60018", YMDHM = Time, DATA = 21.5, TZ = "10", DTBZ = "B" } }, No_File);
            // LS1 is 99 against the stored 1, yet the row is removed, because only STCD and TM are
            // matched.
            await DeleteData.Data_Speed_Del(new List<YY_DATA_LS> { new YY_DATA_LS { STCD = "60018", TM = Time, LS1 = 99 } }, No_File);
            Assert.Equal(0, Store.Count("YY_DATA_LS", "60018"));
            // DATA 21.6 against the stored 21.5 leaves the row. The exact value below removes it.
            await DeleteData.Data_Soil_Del(new List<YY_DATA_SS> { new YY_DATA_SS { STCD = "60018", YMDHM = Time, DATA = 21.6, TZ = "10", DTBZ = "B" } }, No_File);
            Assert.Equal(1, Store.Count("YY_DATA_SS", "60018"));
            await DeleteData.Data_Soil_Del(new List<YY_DATA_SS> { new YY_DATA_SS { STCD = "60018", YMDHM = Time, DATA = 21.5, TZ = "10", DTBZ = "B" } }, No_File);
            Assert.Equal(0, Store.Count("YY_DATA_SS", "60018"));
        }

        [Fact]
        public void DistinctNetBy_Keeps_First_Per_Key_And_Checks_Source_At_The_Call()
        {
            var Items = new[] { ("a", 1), ("b", 2), ("a", 3) };
            // ("a",1), ("b",2), ("a",3) gives 1, 2: the first item per key wins and order is kept.
            Assert.Equal(new[] { 1, 2 }, Items.DistinctNetBy(Item => Item.Item1).Select(Item => Item.Item2));
            // The exception is expected without enumerating, so the null check must happen at the
            // call.
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<string>)null).DistinctNetBy(Item => Item.Length));
        }
    }
}
