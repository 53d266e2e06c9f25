/*
 * Treats two YF_DATA_WAT records as equal when their STCD, YMDHM and DATA all match.
 */
using System.Collections.Generic;
using YF_DataServer.Entity.SourceData;

namespace YF_Data_Server.Entity.Distinct
{
    /// <summary>
    /// 水位去重
    /// </summary>
    public class WatDistinctComparer : IEqualityComparer<YF_DATA_WAT>
    {
        public bool Equals(YF_DATA_WAT x, YF_DATA_WAT y)
        {
            if (x == null || y == null)
                return true;
            return x.STCD == y.STCD && x.YMDHM == y.YMDHM && x.DATA == y.DATA;
        }
        /// <summary>
        /// A constant hash puts every record in one bucket, so Equals alone decides which ones
        /// repeat.
        /// </summary>
        public int GetHashCode(YF_DATA_WAT obj) { return 1; }
    }
}
