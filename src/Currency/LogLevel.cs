namespace YF_DataServer.Currency
{
    /// <summary>
    /// 日志级别
    /// </summary>
    public enum LogLevel
    {
        Information,
        Error
    }
}
