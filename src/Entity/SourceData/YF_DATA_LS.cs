/*
 * Has no key attributes. The tests' LS fixture line has fourteen fields in this order. YY_DATA_LS
 * has no DOWNDATE, DATATYPE or OnlyId, and it names its time TM.
 */
using System;

namespace YF_DataServer.Entity.SourceData
{
    /// <summary>
    /// 源流速数据
    /// </summary>
    public class YF_DATA_LS
    {
        public string STCD { get; set; }
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double LS1 { get; set; }
        public double LS2 { get; set; }
        public double LS3 { get; set; }
        public double LS4 { get; set; }
        public double LS5 { get; set; }
        public double Z { get; set; }
        public double MJ { get; set; }
        public double Q { get; set; }
        public string OnlyId { get; set; }
    }
}
