/*
 * Same properties as YF_DATA_VLT, with STCD plus YMDHM marked as the composite key. The tests
 * count its rows by STCD.
 */
using System;
using SqlSugar;

namespace YF_DataServer.Entity.TargetData
{
    /// <summary>
    /// 目标库电压数据
    /// </summary>
    public class YY_DATA_VLT
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string STCD { get; set; }
        [SugarColumn(IsPrimaryKey = true)]
        public DateTime YMDHM { get; set; }
        public DateTime DOWNDATE { get; set; }
        public string NFOINDEX { get; set; }
        public string DATATYPE { get; set; }
        public double DATA { get; set; }
        public double V { get; set; }
    }
}
