/*
 * Drives the whole service against the MariaDB databases and the per-number Data folders that
 * Store prepares. Each test uses its own startup number and station code, resets them first, and
 * then polls with Store.Wait_Until, because the server works in the background. Tray reads the
 * form's private notifyState to see the text the server shows. Link_State reads the link flag from
 * YF_SQL_INFO. Only the first test runs a message loop; the others construct the form and read its
 * state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MySqlConnector;
using Xunit;
using YF_DataServer.Currency;

namespace YF_DATA_Server.Tests
{
    /// <summary>
    /// 整个服务: 与Program一样创建DataServer,它的第一轮在构造后立即开始
    /// </summary>
    public class DataServerTests
    {
        /// <summary>
        /// If notifyState is renamed, GetField returns null and every test here fails with a
        /// NullReferenceException.
        /// </summary>
        private static NotifyIcon Tray(DataServer Server) => (NotifyIcon)typeof(DataServer).GetField("notifyState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server);

        /// <summary>
        /// With no row, ExecuteScalar gives null, which Convert.ToBoolean turns into false.
        /// </summary>
        private static bool Link_State(string SqliteNo) => Convert.ToBoolean(Store.Run(Store.System, "SELECT `SqlState` FROM YF_SQL_INFO WHERE SqlId = @p0", SqliteNo));

        [Fact]
        public void Start_Loads_Tray_Form_Marks_Link_Up_And_Exit_Ends_It()
        {
            Store.Reset("11", "60011");
            DataServer Server = null;
            string Load_Text = null;
            // The form gets its own thread so the test thread can poll, then close the form
            // through Invoke.
            var Ui = new Thread(() =>
            {
                Server = new DataServer("11", Store.Target, SqlType.MySql);
                // Runs after Form1_Load, so it sees what Load left.
                Server.Load += (sender, e) => Load_Text = Tray(Server).Text;
                Application.Run(Server);
            });
            // Windows Forms needs a single-threaded apartment, and the apartment state must be set
            // before Start or it throws.
            Ui.SetApartmentState(ApartmentState.STA);
            Ui.Start();
            // Waits both for the Load handler to capture the text and for the first pass to mark
            // link 11 up.
            Store.Wait_Until(() => Load_Text != null && Link_State("11"));
            Assert.Equal("启动正常--Net6", Load_Text);
            Assert.False(Server.ShowInTaskbar);
            // Clicks the first tray menu item on the UI thread. The test expects this to end
            // Application.Run, so Join must return within 10 seconds.
            Server.Invoke(new Action(() => ((ToolStripMenuItem)Tray(Server).ContextMenuStrip.Items[0]).PerformClick()));
            Assert.True(Ui.Join(10000));
        }

        [Fact]
        public void Link_Down_Leaves_Files_And_Writes_Nothing()
        {
            Store.Reset("12", "60012");
            // Kinds[0] is the AUT line, here for station 60012 at 08:00.
            string Source = Store.Drop("Data12", "AUT", "a.txt", Store.Kinds[0].Line("60012", 8));
            // Same credentials, but port 1, where the test expects the connection to be refused.
            var Server = new DataServer("12", new MySqlConnectionStringBuilder(Store.Target) { Port = 1 }.ConnectionString, SqlType.MySql);
            // The failure text includes the startup number, so each server can be told apart.
            Store.Wait_Until(() => Tray(Server).Text == "远程库12连接失败!--Net6");
            Assert.True(File.Exists(Source));
            Assert.Equal(0, Store.Count("YY_DATA_AUT", "60012"));
            Assert.False(Link_State("12"));
        }

        [Fact]
        public void System_Table_Down_Keeps_Copying_And_Marks_Link_Up_Once_Back()
        {
            Store.Reset("19", "60019");
            Store.Drop("Data19", "AUT", "a.txt", Store.Kinds[0].Line("60019", 8));
            var System_Sugar = SqlSugarConfig.SystemSqlSugar;
            // Only the system database is made unreachable. The test expects rows to be copied
            // anyway.
            SqlSugarConfig.SystemSqlSugar = SqlSugarUtil.Create_SqlSugar(new MySqlConnectionStringBuilder(Store.System) { Port = 1 }.ConnectionString, SqlType.MySql);
            try
            {
                var Server = new DataServer("19", Store.Target, SqlType.MySql);
                Store.Wait_Until(() => Tray(Server).Text.StartsWith("本次入库数量:"));
                Assert.Equal(1, Store.Count("YY_DATA_AUT", "60019"));
            }
            finally
            {
                // Restored in finally so that the wait below and later tests reach the real system
                // database again.
                SqlSugarConfig.SystemSqlSugar = System_Sugar;
            }
            // 下一轮再写入连接状态
            Store.Wait_Until(() => Link_State("19"));
        }

        [Fact]
        public void Copy_Pass_Writes_All_Five_Kinds_Once_And_Removes_Files()
        {
            Store.Reset("13", "60013");
            foreach (var Kind in Store.Kinds)
            {
                Store.Drop("Data13", Kind.Kind, "a.txt", Kind.Line("60013", 8), Kind.Line("60013", 9));
                Store.Drop("Data13", Kind.Kind, "b.txt", Kind.Line("60013", 9));
            }
            var Server = new DataServer("13", Store.Target, SqlType.MySql);
            Store.Wait_Until(() => Tray(Server).Text.StartsWith("本次入库数量:"));
            // Each kind gets three lines, but hour 9 is in both files. 5 kinds × 2 distinct hours
            // = 10, so a line repeated across files is counted once.
            Assert.StartsWith("本次入库数量:10 ", Tray(Server).Text);
            Assert.All(Store.Kinds, Kind => Assert.Equal(2, Store.Count("YY_DATA_" + Kind.Kind, "60013")));
            // Every file, in every kind folder, must be gone after a successful pass.
            Assert.Empty(Directory.GetFiles(Path.Combine(Store.Parent, "Data13"), "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void Deletion_Pass_Removes_Queued_Rows_After_The_Copy()
        {
            Store.Reset("14", "60014");
            foreach (var Kind in Store.Kinds)
            {
                Store.Drop("Data14", Kind.Kind, "a.txt", Kind.Line("60014", 8), Kind.Line("60014", 9));
                // The _DEL folder queues the hour 8 row of each kind for removal.
                Store.Drop("Data14", Kind.Kind + "_DEL", "a.txt", Kind.Line("60014", 8));
            }
            // No reference is kept. The pass starts on construction anyway.
            new DataServer("14", Store.Target, SqlType.MySql);
            Store.Wait_Until(() => !Directory.GetFiles(Path.Combine(Store.Parent, "Data14"), "*", SearchOption.AllDirectories).Any());
            // One row left (hour 9) shows that the deletion ran after the copy. Had it run first,
            // hour 8 would have been inserted again, leaving two rows.
            Assert.All(Store.Kinds, Kind => Assert.Equal(1, Store.Count("YY_DATA_" + Kind.Kind, "60014")));
        }
    }
}
