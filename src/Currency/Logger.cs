using System;
using System.IO;

namespace YF_DataServer.Currency
{
    /// <summary>
    /// 日志,按天写入程序目录下的Log文件夹
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static Logger Instance { get; } = new Logger();

        // Writers log from Task.Run threads, so every append holds this lock.
        private readonly object Log_Lock = new object();

        /// <summary>
        /// 写入一条信息
        /// </summary>
        public void LogInfo(LogLevel Level, string Message)
        {
            Write_Line(Level, Message);
        }

        /// <summary>
        /// 写入异常
        /// </summary>
        public void Exception(Exception Ex)
        {
            Write_Line(LogLevel.Error, Ex.ToString());
        }

        private void Write_Line(LogLevel Level, string Text)
        {
            lock (Log_Lock)
            {
                string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(LogPath);
                File.AppendAllText(Path.Combine(LogPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{Level}] {Text}{Environment.NewLine}");
            }
        }
    }
}
