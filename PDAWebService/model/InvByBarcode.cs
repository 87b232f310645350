/*
 * Carries one stock and stock-place position for a barcode, with item, base-unit, batch and
 * quantity values, as plain settable properties.
 */
namespace PDAWebService.model
{
    public class InvByBarcode
    {
        public int FStockID { get; set; }

        public string FStockNumber { get; set; }

        public string FStockName { get; set; }

        public int FStockPlaceID { get; set; }

        public string FStockPlaceNumber { get; set; }

        public string FItemName { get; set; }

        public string FStockPlaceName { get; set; }

        public string FBarcode { get; set; }

        public string FItemNumber { get; set; }

        public string FModel { get; set; }

        public int FBaseUnitID { get; set; }

        public string FBaseUnitNumber { get; set; }

        public string FBaseUnitName { get; set; }

        public decimal FBaseUnitQty { get; set; }

        public string FBatchNo { get; set; }

        /// <summary>
        /// FKFPeriod and FKFDate are strings here, unlike the decimal FKFPeriod in the bill-row
        /// types, so mapping between them needs a conversion.
        /// </summary>
        public string FKFPeriod { get; set; }

        public string FKFDate { get; set; }
    }
}
