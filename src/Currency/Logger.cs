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
            lock (Log_Lock)
            {
                DateTime Now = DateTime.Now;
                string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(LogPath);
                File.AppendAllText(Path.Combine(LogPath, Now.ToString("yyyy-MM-dd") + ".log"), $"{Now:yyyy-MM-dd HH:mm:ss} [{Level}] {Message}{Environment.NewLine}");
            }
        }

        /// <summary>
        /// 写入异常
        /// </summary>
        public void Exception(Exception Ex)
        {
            LogInfo(LogLevel.Error, Ex.ToString());
        }
    }
}
