/*
 * Treats two YF_DATA_LS records as equal when their STCD and YMDHM match, without comparing DATA.
 */
using System.Collections.Generic;
using YF_DataServer.Entity.SourceData;

namespace YF_Data_Server.Entity.Distinct
{
    /// <summary>
    /// 流速去重
    /// </summary>
    public class SpeedDistinctComparer : IEqualityComparer<YF_DATA_LS>
    {
        public bool Equals(YF_DATA_LS x, YF_DATA_LS y)
        {
            if (x == null || y == null)
                return true;
            // Two records with the same STCD and YMDHM but different DATA still count as
            // duplicates.
            return x.STCD == y.STCD && x.YMDHM == y.YMDHM;
        }
        /// <summary>
        /// A constant hash puts every record in one bucket, so Equals alone decides which ones
        /// repeat.
        /// </summary>
        public int GetHashCode(YF_DATA_LS obj) { return 1; }
    }
}
