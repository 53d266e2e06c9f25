/*
 * STCD plus YMDHM form the key. The tests nevertheless expect a soil delete whose DATA differs to
 * leave the row in place.
 */
using System;
using SqlSugar;

namespace YF_DataServer.Entity.TargetData
{
    /// <summary>
    /// 目标库墒情数据
    /// </summary>
    public class YY_DATA_SS
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string STCD { get; set; }
        [SugarColumn(IsPrimaryKey = true)]
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public double DATA { get; set; }
        public double SOIL { get; set; }
        public string TZ { get; set; }
        public string DTBZ { get; set; }
    }
}
