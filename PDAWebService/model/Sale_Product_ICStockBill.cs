/*
 * A property-only data holder with no behaviour; unassigned members read 0, false or null.
 */
namespace PDAWebService.model
{
    public class Sale_Product_ICStockBill
    {
        /// <summary>
        /// FDate is a string, so the class neither parses nor validates it.
        /// </summary>
        public string FDate { get; set; }

        public int FItemID { get; set; }

        public string FItemName { get; set; }

        public string FModel { get; set; }

        public string FUnitName { get; set; }

        public decimal FAuxQty { get; set; }

        /// <summary>
        /// A plain int, so an unassigned FDefaultLoc reads 0 and cannot be distinguished from a
        /// stored 0.
        /// </summary>
        public int FDefaultLoc { get; set; }

        public string FSTockName { get; set; }

        public int FSPID { get; set; }

        public string FStockPlaceName { get; set; }

        public string FNumber { get; set; }

        public string FShortNumber { get; set; }

        public int FAuxClassID { get; set; }

        public int FCustID { get; set; }

        public string FCustID_DSPName { get; set; }

        public int FAuxPropID { get; set; }

        public bool FBatchManager { get; set; }

        /// <summary>
        /// FIsSnManage, FIsSnManage1 and FIsPDASnManage are three independent bools; setting one
        /// leaves the others false unless they are set too.
        /// </summary>
        public bool FIsSnManage { get; set; }

        public string FBatchNo { get; set; }

        public string FAuxName { get; set; }

        public bool FISKFPeriod { get; set; }

        public decimal FKFPeriod { get; set; }

        public int FUnitID { get; set; }

        public decimal FAuxPrice { get; set; }

        public int FInterID { get; set; }

        public int FSourTranTypeID { get; set; }

        public int FSourEntryID { get; set; }

        public string FSourBillNo { get; set; }

        public string FOrderBillNo { get; set; }

        public int FOrderEntryID { get; set; }

        public int FOrderInterID { get; set; }

        public bool FIsSnManage1 { get; set; }

        public int FSerialClassID { get; set; }

        public bool FIsPDASnManage { get; set; }

        /// <summary>
        /// FBarCode uses an upper-case C here, unlike FBarcode in ProductStorage_ProductionTask.
        /// </summary>
        public string FBarCode { get; set; }

        /// <summary>
        /// FInventory, FAuxQty, FKFPeriod and FAuxPrice are decimal, which stores base-10 fractions
        /// exactly.
        /// </summary>
        public decimal FInventory { get; set; }

        public string FAuxBarCode { get; set; }

        public string FExplanation { get; set; }

        public string FNote { get; set; }
    }
}
