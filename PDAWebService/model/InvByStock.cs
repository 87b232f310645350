/*
 * Holds an item quantity with its unit, barcode, batch and FKFPeriod/FKFDate values as plain
 * properties; the last two are strings, as in InvByBarcode.
 */
namespace PDAWebService.model
{
    public class InvByStock
    {
        public decimal FQty { get; set; }

        public string FModel { get; set; }

        public string FUnitName { get; set; }

        public string FItemName { get; set; }

        public string FBarcode { get; set; }

        public string FItemNumber { get; set; }

        public string FBatchNo { get; set; }

        public string FKFPeriod { get; set; }

        public string FKFDate { get; set; }
    }
}
