/*
 * Runs the Windows Forms message loop on a DataServer built from the command-line arguments.
 */
using System;
using System.Windows.Forms;
using YF_DataServer.Currency;

namespace YF_DATA_Server
{
    static class Program
    {
        /// <summary>
        /// 启动参数: SqliteNo 目标库连接字符串 [SqlType]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // At least two arguments are needed. A third must be a SqlType name such as MySql or
            // SqlServer, or Enum.Parse throws.
            Application.Run(args.Length > 2 ? new DataServer(args[0], args[1], (SqlType)Enum.Parse(typeof(SqlType), args[2])) : new DataServer(args[0], args[1]));
        }
    }
}
