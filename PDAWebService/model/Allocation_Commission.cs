/*
 * Holds one row of item, stock, unit, batch and source-bill values as public auto-properties with
 * no logic, so callers fill and read it field by field.
 */
namespace PDAWebService.model
{
    /// <summary>
    /// Nothing is validated or defaulted by hand: unset int and decimal members read 0, bool
    /// members read false, and string members read null.
    /// </summary>
    public class Allocation_Commission
    {
        public int FItemID { get; set; }

        public string FNote { get; set; }

        public string FItemName { get; set; }

        public string FNumber { get; set; }

        public string FModel { get; set; }

        public string FUnitName { get; set; }

        public decimal FInventory { get; set; }

        public decimal FAuxQty { get; set; }

        /// <summary>
        /// Fdate is a string, not a DateTime, so its format is whatever the code that fills it
        /// writes.
        /// </summary>
        public string Fdate { get; set; }

        public int FSPID { get; set; }

        public string FStockPlaceName { get; set; }

        public int FDefaultLoc { get; set; }

        public string FSTockName { get; set; }

        public string FDeptName { get; set; }

        /// <summary>
        /// FSupplyID and FCustID are strings here, while OutsourceStorage_ReceiptNotice declares
        /// the same names as int, so values copied between the two types need converting.
        /// </summary>
        public string FSupplyID { get; set; }

        public string FCustID { get; set; }

        public string FCustID_DSPName { get; set; }

        public int FAuxClassID { get; set; }

        public bool FISKFPeriod { get; set; }

        public decimal FKFPeriod { get; set; }

        public int FUnitID { get; set; }

        public decimal FAuxPrice { get; set; }

        public int FAuxPropID { get; set; }

        public bool FBatchManager { get; set; }

        public string FBatchNo { get; set; }

        public string FAuxName { get; set; }

        public int FInterID { get; set; }

        public int FSourTranTypeID { get; set; }

        public int FSourEntryID { get; set; }

        public string FSourBillNo { get; set; }

        public string FICMOBillNo { get; set; }

        public int FICMOInterID { get; set; }

        public string FOrderBillNo { get; set; }

        public int FOrderEntryID { get; set; }

        public int FOrderInterID { get; set; }

        public string FNumber1 { get; set; }

        public string FShortNumber { get; set; }

        public bool FIsSnManage { get; set; }

        public int FSerialClassID { get; set; }

        public string FBarCode { get; set; }

        public string FAuxBarCode { get; set; }
    }
}
