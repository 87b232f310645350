/*
 * Holds one entry line as four string properties (item, auxiliary property, unit and quantity),
 * with no conversion or checks on their values.
 */
using System.Runtime.Serialization.Json;


namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    /// <summary>
    /// 要货单分录
    /// </summary>
    public class YaoHuoDanEntry
    {
        public string FItemID { get; set; }
        public string FAuxPropID { get; set; }
        public string FUnitID { get; set; }
        public string FDistQty { get; set; }
        
    }
}
