/*
 * Has no key attributes. The tests' VLT fixture line supplies seven fields in this order, and the
 * reader skips a three-field line.
 */
using System;

namespace YF_DataServer.Entity.SourceData
{
    /// <summary>
    /// 源电压数据
    /// </summary>
    public class YF_DATA_VLT
    {
        public string STCD { get; set; }
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double DATA { get; set; }
        public double V { get; set; }
    }
}
