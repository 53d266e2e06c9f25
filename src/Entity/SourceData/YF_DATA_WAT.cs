/*
 * Has no key attributes. The tests' WAT fixture line supplies nine fields in this order, and
 * YY_DATA_WAT has the same properties.
 */
using System;

namespace YF_DataServer.Entity.SourceData
{
    /// <summary>
    /// 源水位数据
    /// </summary>
    public class YF_DATA_WAT
    {
        public string STCD { get; set; }
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double DATA { get; set; }
        public double ZR { get; set; }
        public double Q { get; set; }
        public string ZRTEND { get; set; }
    }
}
