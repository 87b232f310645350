/*
 * Holds an item identifier, a status string and an error message as plain settable properties.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    public class YaoHuoDanEntrylog
    {
        public string FItemID { get; set; }
        public string FStatus { get; set; }
        public string ErrMsg { get; set; }
    }
}
