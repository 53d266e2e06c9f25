/*
 * A row in the system database keyed by SqlId. The tests read SqlState from it as the link flag.
 */
using SqlSugar;

namespace YF_DataServer.Entity.SystemConfig
{
    /// <summary>
    /// 远程库连接状态
    /// </summary>
    public class YF_SQL_INFO
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string SqlId { get; set; }
        public bool SqlState { get; set; }
    }
}
