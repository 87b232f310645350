/*
 * A property-only data holder with no behaviour; this using directive is what makes DateTime
 * available. FLastTime, FCheckDate and FCheckDate1 are non-nullable DateTime, so an unset one
 * reads DateTime.MinValue rather than null. Many members come in groups sharing a stem with
 * _FNDName and _DSPName suffixes. Each of these is an independent string that nothing here keeps
 * consistent with the others.
 */
using System;

namespace PDAWebService.model
{
    public class Select_DistributionList
    {
        public int FAuditFlag { get; set; }

        public string FBillNo { get; set; }

        public string FAllocateCargoUser { get; set; }

        public string FAllocateCargoUser_FNDName { get; set; }

        public string FAllocateCargoUser_DSPName { get; set; }

        public string FAllocateCargoType { get; set; }

        /// <summary>
        /// FID is an int while FID_SRC1 and FID_Request below are strings, so the two kinds cannot
        /// be compared without conversion.
        /// </summary>
        public int FID { get; set; }

        /// <summary>
        /// FAllocateCargoRate, FAllocateAmount, FRequestAmount, FInRate, FOutRate, FSecCoefficient
        /// and FWeight are strings, not numbers, so arithmetic on them needs parsing first.
        /// </summary>
        public string FAllocateCargoRate { get; set; }

        public string FModifier { get; set; }

        public string FModifier_FNDName { get; set; }

        public string FModifier_DSPName { get; set; }

        public string FChecker { get; set; }

        public string FChecker_FNDName { get; set; }

        public string FChecker_DSPName { get; set; }

        public string FCancellation { get; set; }

        public int FRequestBrID { get; set; }

        public string FRequestBrID_FNDName { get; set; }

        public string FRequestBrID_DSPName { get; set; }

        public int FAllocateBrID { get; set; }

        public string FAllocateBrID_FNDName { get; set; }

        public string FAllocateBrID_DSPName { get; set; }

        public int FAllocateStockID { get; set; }

        public string FAllocateStockID_FNDName { get; set; }

        public string FAllocateStockID_DSPName { get; set; }

        public int FAllocatePlaceID { get; set; }

        public string FAllocatePlaceID_FNDName { get; set; }

        public string FAllocatePlaceID_DSPName { get; set; }

        /// <summary>
        /// FIsPositionsManage and FIsPositionsManage1 are separate bools, each false until
        /// assigned.
        /// </summary>
        public bool FIsPositionsManage { get; set; }

        public int FAuxPropID { get; set; }

        public string FAuxPropID_FNDName { get; set; }

        public string FAuxPropID_DSPName { get; set; }

        public string FBatchNo { get; set; }

        public string FAllocateUnit { get; set; }

        public string FAllocateUnit_FNDName { get; set; }

        public string FAllocateUnit_DSPName { get; set; }

        /// <summary>
        /// FAllocateQty, FCheckQty, FBaseQty, FSecQty, FRequestQty, FMonthSaleQty, FOrderPrice and
        /// FPrice are decimal, so base-10 fractions are stored exactly.
        /// </summary>
        public decimal FAllocateQty { get; set; }

        public decimal FCheckQty { get; set; }

        public string FAllocateAmount { get; set; }

        public string FBaseUnit { get; set; }

        public string FBaseUnit_FNDName { get; set; }

        public string FBaseUnit_DSPName { get; set; }

        public decimal FBaseQty { get; set; }

        public string FSecCoefficient { get; set; }

        public decimal FSecQty { get; set; }

        public decimal FRequestQty { get; set; }

        public string FRequestAmount { get; set; }

        public decimal FMonthSaleQty { get; set; }

        public decimal FOrderPrice { get; set; }

        public decimal FPrice { get; set; }

        public string FInRate { get; set; }

        public string FOutRate { get; set; }

        public string FID_SRC1 { get; set; }

        public string FEntryID_SRC1 { get; set; }

        public int FSupplierID { get; set; }

        public string FSupplierID_FNDName { get; set; }

        public string FSupplierID_DSPName { get; set; }

        public string FNOTE1 { get; set; }

        public string FClassID_SRC1 { get; set; }

        public string FClassID_SRC1_FNDName { get; set; }

        public string FClassID_SRC1_DSPName { get; set; }

        public string FBillNo_SRC1 { get; set; }

        public bool FIsPositionsManage1 { get; set; }

        /// <summary>
        /// FAllocateCargoDate and FBillDate are strings, while FLastTime and FCheckDate are
        /// DateTime, so only the latter carry a typed date.
        /// </summary>
        public string FAllocateCargoDate { get; set; }

        public string FBiller { get; set; }

        public string FBiller_FNDName { get; set; }

        public string FBiller_DSPName { get; set; }

        public string FBillDate { get; set; }

        public string FEntryID_Request { get; set; }

        public string FID_Request { get; set; }

        /// <summary>
        /// A never-assigned FLastTime is DateTime.MinValue, not null, so detecting "unset" means
        /// comparing against that value.
        /// </summary>
        public DateTime FLastTime { get; set; }

        public DateTime FCheckDate { get; set; }

        public string FNote { get; set; }

        /// <summary>
        /// FRequestPlaceID and FRequestStockID are strings, while FAllocatePlaceID and
        /// FAllocateStockID are ints.
        /// </summary>
        public string FRequestPlaceID { get; set; }

        public string FRequestPlaceID_FNDName { get; set; }

        public string FRequestPlaceID_DSPName { get; set; }

        public int FItemID { get; set; }

        public string FItemID_FNDName { get; set; }

        public string FItemID_Track { get; set; }

        /// <summary>
        /// FItemID_BatchNoManage is a bool, but FItemID_FISKFPeriod is a string, unlike the bool
        /// FISKFPeriod in the other classes of this namespace.
        /// </summary>
        public bool FItemID_BatchNoManage { get; set; }

        /// <summary>
        /// FItemID_FQtyDecimal and FItemID_FPriceDecimal are plain decimal values, and this class
        /// performs no calculation with them.
        /// </summary>
        public decimal FItemID_FQtyDecimal { get; set; }

        public decimal FItemID_FPriceDecimal { get; set; }

        public int FItemID_UnitGroupID { get; set; }

        public string FItemID_FISKFPeriod { get; set; }

        public string FItemID_DSPName { get; set; }

        public string FBarcode { get; set; }

        public string FAuxBarCode { get; set; }

        public string FItemName { get; set; }

        public string FItemName_DSPName { get; set; }

        public string FModel { get; set; }

        public string FModel_DSPName { get; set; }

        public int FComCategoryID { get; set; }

        public string FComCategoryID_DSPName { get; set; }

        public string FRequestStockID { get; set; }

        public string FRequestStockID_FNDName { get; set; }

        public string FRequestStockID_DSPName { get; set; }

        public int FClassTypeID { get; set; }

        /// <summary>
        /// FEntryID2 and FID2 are ints, while FIndex2 is a string.
        /// </summary>
        public int FEntryID2 { get; set; }

        public int FID2 { get; set; }

        public string FIndex2 { get; set; }

        public int FSecUnitID { get; set; }

        public string FSecUnitID_DSPName { get; set; }

        public string FWeight { get; set; }

        public string FCheckMan1 { get; set; }

        /// <summary>
        /// FCheckDate1 is a second non-nullable DateTime, separate from FCheckDate, and reads
        /// DateTime.MinValue when unassigned.
        /// </summary>
        public DateTime FCheckDate1 { get; set; }

        public string FCheckIdea1 { get; set; }
    }
}
