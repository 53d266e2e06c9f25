/*
 * Builds the SqlSugarScope for a connection string and SqlType. The system database is created
 * from App.config, and the tests use it for the target database too.
 */
using SqlSugar;

namespace YF_DataServer.Currency
{
    /// <summary>
    /// SqlSugar工具
    /// </summary>
    public static class SqlSugarUtil
    {
        /// <summary>
        /// 按连接字符串和数据库类型创建SqlSugarScope
        /// </summary>
        public static SqlSugarScope Create_SqlSugar(string ConnectionString, SqlType sqlType)
        {
            // Any SqlType other than MySql becomes SqlServer, so a new SqlType member would
            // quietly be treated as SQL Server.
            return new SqlSugarScope(new ConnectionConfig
            {
                ConnectionString = ConnectionString,
                DbType = sqlType == SqlType.MySql ? DbType.MySql : DbType.SqlServer
            });
        }
    }
}
