using System;
using System.Configuration;
using SqlSugar;

namespace YF_DataServer.Currency
{
    /// <summary>
    /// 数据库连接
    /// </summary>
    public static class SqlSugarConfig
    {
        /// <summary>
        /// 系统库,由App.config的SystemConnectionString和SystemSqlType指定
        /// </summary>
        public static SqlSugarScope SystemSqlSugar = SqlSugarUtil.Create_SqlSugar(ConfigurationManager.AppSettings["SystemConnectionString"], (SqlType)Enum.Parse(typeof(SqlType), ConfigurationManager.AppSettings["SystemSqlType"]));

        /// <summary>
        /// 远程目标库,由启动参数指定
        /// </summary>
        public static SqlSugarScope TargetSqlSugar;
    }
}
