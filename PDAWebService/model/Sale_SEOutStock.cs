/*
 * A property-only data holder with no behaviour; members left unassigned read 0, false or null.
 */
namespace PDAWebService.model
{
    public class Sale_SEOutStock
    {
        /// <summary>
        /// FSalType is an int, and FSaleTypeName, spelled differently, is a separate string;
        /// nothing here keeps them consistent.
        /// </summary>
        public int FSalType { get; set; }

        public string FSaleTypeName { get; set; }

        public int FDeptID { get; set; }

        public string FDeptName { get; set; }

        public int FEmpID { get; set; }

        public string FEmpName { get; set; }

        public int FSCStockID { get; set; }

        public string FSCStockName { get; set; }

        /// <summary>
        /// FDate is a string, so no parsing or format check applies here.
        /// </summary>
        public string FDate { get; set; }

        public int FItemID { get; set; }

        public string FItemName { get; set; }

        public string FModel { get; set; }

        public string FUnitName { get; set; }

        public decimal FInventory { get; set; }

        /// <summary>
        /// FInventory, FAuxQty, FKFPeriod and FAuxPrice are decimal, holding base-10 fractions
        /// exactly.
        /// </summary>
        public decimal FAuxQty { get; set; }

        /// <summary>
        /// A plain int, so an unset FDefaultLoc reads 0.
        /// </summary>
        public int FDefaultLoc { get; set; }

        public string FSTockName { get; set; }

        public int FSPID { get; set; }

        public string FStockPlaceName { get; set; }

        public string FNumber { get; set; }

        public string FShortNumber { get; set; }

        public int FAuxClassID { get; set; }

        public bool FBatchManager { get; set; }

        public bool FIsSnManage { get; set; }

        public string FBatchNo { get; set; }

        public int FCustID { get; set; }

        public string FCustID_DSPName { get; set; }

        public int FAuxPropID { get; set; }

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

        /// <summary>
        /// FOrderInterID is a string in this class, while FOrderEntryID above and FOrderInterID in
        /// the other classes that have it are ints, so callers must supply text here.
        /// </summary>
        public string FOrderInterID { get; set; }

        /// <summary>
        /// FIsSnManage, FIsSnManage1 and FIsPDASnManage are three separate bools, each false until
        /// set.
        /// </summary>
        public bool FIsSnManage1 { get; set; }

        public int FSerialClassID { get; set; }

        public bool FIsPDASnManage { get; set; }

        public string FBarCode { get; set; }

        public string FAuxBarCode { get; set; }

        public string FExplanation { get; set; }

        public string FNote { get; set; }
    }
}
