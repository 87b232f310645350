/*
 * Carries one repair record entirely as string auto-properties, IDs and dates included, so any
 * numeric or date handling belongs to the code that fills or reads it.
 */
using System.Web;

namespace PDAWebService.model
{
    public class RepairInfo
    {
        public string FItemName { get; set; }
        public string FModel { get; set; }
        public string FWanglaiName { get; set; }
        public string FCheckDate { get; set; }
        public string FLogisticsOrder { get; set; }
        public string FUniqueCode { get; set; }
        public string FPDASn { get; set; }
        public string FInterID { get; set; }
        public string FItemID { get; set; }
        public string FSourceInterId { get; set; }
        public string FProductStatus { get; set; }
        public string FFetchDate { get; set; }
        public string FFailureCause { get; set; }
    }
}
