/*
 * Same properties as YF_DATA_WAT. STCD plus YMDHM form the key, so one station's readings at 08:00
 * and 09:00 are two rows, as the copy test expects.
 */
using System;
using SqlSugar;

namespace YF_DataServer.Entity.TargetData
{
    /// <summary>
    /// 目标库水位数据
    /// </summary>
    public class YY_DATA_WAT
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string STCD { get; set; }
        [SugarColumn(IsPrimaryKey = true)]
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
