/*
 * STCD plus TM form the key. The tests expect a speed delete to remove a row that matches on these
 * two even when LS1 differs. Q comes before MJ here, unlike the source row.
 */
using System;
using SqlSugar;

namespace YF_DataServer.Entity.TargetData
{
    /// <summary>
    /// 目标库流速数据
    /// </summary>
    public class YY_DATA_LS
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string STCD { get; set; }
        [SugarColumn(IsPrimaryKey = true)]
        public DateTime TM { get; set; }
        public string NFOINDEX { get; set; }
        public double LS1 { get; set; }
        public double LS2 { get; set; }
        public double LS3 { get; set; }
        public double LS4 { get; set; }
        public double LS5 { get; set; }
        public double Z { get; set; }
        public double Q { get; set; }
        public double MJ { get; set; }
    }
}
