/*
 * Groups a set of header strings with an array of entry rows in body, and holds data only with no
 * behaviour.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    public class YaoHuoDan
    {
        public string FStockName { get; set; }
        public string FStockNumber { get; set; }
        public string FApplier { get; set; }
        public string FCreateMethod { get; set; }
        public string FDstBrName { get; set; }
        public string FSourceBillNo { get; set; }

        /// <summary>
        /// An array, null when not set.
        /// </summary>
        public YaoHuoDanEntry[] body { get; set; }
    }
}
