/*
 * Has no SugarColumn keys. The tests' AUT fixture line carries eight comma-separated values in the
 * same order as these properties.
 */
using System;

namespace YF_DataServer.Entity.SourceData
{
    /// <summary>
    /// 源雨量数据
    /// </summary>
    public class YF_DATA_AUT
    {
        public string STCD { get; set; }
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double DATA { get; set; }
        public double DTRN { get; set; }
        public string WTH { get; set; }
    }
}
