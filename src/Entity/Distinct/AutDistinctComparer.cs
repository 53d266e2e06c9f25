/*
 * Treats two YF_DATA_AUT records as equal when their STCD, YMDHM and DATA all match.
 */
using System.Collections.Generic;
using YF_DataServer.Entity.SourceData;

namespace YF_Data_Server.Entity.Distinct
{
    /// <summary>
    /// 雨量去重
    /// </summary>
    public class AutDistinctComparer : IEqualityComparer<YF_DATA_AUT>
    {
        public bool Equals(YF_DATA_AUT x, YF_DATA_AUT y)
        {
            if (x == null || y == null)
                return true;
            return x.STCD == y.STCD && x.YMDHM == y.YMDHM && x.DATA == y.DATA;
        }
        /// <summary>
        /// A constant hash puts every record in one bucket, so Equals alone decides which ones
        /// repeat.
        /// </summary>
        public int GetHashCode(YF_DATA_AUT obj) { return 1; }
    }
}
