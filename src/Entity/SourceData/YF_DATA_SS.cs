/*
 * Has no key attributes. The tests' SS fixture line supplies nine fields in this order. YY_DATA_SS
 * matches this class except that it lacks DATATYPE.
 */
using System;

namespace YF_DataServer.Entity.SourceData
{
    /// <summary>
    /// 源墒情数据
    /// </summary>
    public class YF_DATA_SS
    {
        public string STCD { get; set; }
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double DATA { get; set; }
        public double SOIL { get; set; }
        public string TZ { get; set; }
        public string DTBZ { get; set; }
    }
}
