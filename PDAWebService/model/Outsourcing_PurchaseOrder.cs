/*
 * Puts header-level values such as FPOStyle, FDeptID, FDate, FCustID, FBillNo and FEmpID together
 * with item, quantity, price, amount, stock-place and source-bill members in one flat object of
 * settable properties.
 */
namespace PDAWebService.model
{
    public class Outsourcing_PurchaseOrder
    {
        public int FPOStyle { get; set; }

        public int FDeptID { get; set; }

        /// <summary>
        /// FDate and DeliveryDate are strings. DeliveryDate is the only member here without the F
        /// prefix, which matters to any name-based mapping.
        /// </summary>
        public string FDate { get; set; }

        public string FDeptName { get; set; }

        public string FPOStyleName { get; set; }

        public int FCustID { get; set; }

        public string FCustID_DSPName { get; set; }

        public string FBillNo { get; set; }

        public int FEmpID { get; set; }

        public string FEmpID_DSPName { get; set; }

        public int FItemID { get; set; }

        public string FModel { get; set; }

        public string FItemName_DSPName { get; set; }

        public int FAuxClassID { get; set; }

        public string FBaseUnit_DSPName { get; set; }

        /// <summary>
        /// FAuxQty, FPriceDiscount, FAllAmount, FAuxPrice and FAuxTaxPrice are stored
        /// independently, and none is computed from the others, so an amount is only as consistent
        /// as the code that sets it.
        /// </summary>
        public decimal FAuxQty { get; set; }

        public decimal FPriceDiscount { get; set; }

        public decimal FAllAmount { get; set; }

        public string DeliveryDate { get; set; }

        /// <summary>
        /// FPriceDecimal and FQtyDecimal are plain decimals beside the values they name; nothing
        /// here applies them.
        /// </summary>
        public decimal FPriceDecimal { get; set; }

        public decimal FQtyDecimal { get; set; }

        public string FBarcode { get; set; }

        public string FAuxBarCode { get; set; }

        public string FExplanation { get; set; }

        public string FNote { get; set; }

        public int FDefaultLoc { get; set; }

        public string FSTockName { get; set; }

        public int FSPID { get; set; }

        public string FStockPlaceName { get; set; }

        public int FAuxPropID { get; set; }

        public string FAuxName { get; set; }

        public bool FISKFPeriod { get; set; }

        public decimal FKFPeriod { get; set; }

        public int FUnitID { get; set; }

        public decimal FAuxPrice { get; set; }

        public decimal FAuxTaxPrice { get; set; }

        public string FNumber { get; set; }

        public string FShortNumber { get; set; }

        public int FInterID { get; set; }

        public int FSourTranTypeID { get; set; }

        public int FSourEntryID { get; set; }

        public string FSourBillNo { get; set; }

        public string FOrderBillNo { get; set; }

        public int FOrderEntryID { get; set; }

        public int FOrderInterID { get; set; }

        public bool FIsSnManage { get; set; }

        public int FSerialClassID { get; set; }

        public decimal FInventory { get; set; }

        public bool FBatchManager { get; set; }
    }
}
