namespace YF_DataServer.Currency
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum SqlType
    {
        SqlServer,
        MySql
    }
}
