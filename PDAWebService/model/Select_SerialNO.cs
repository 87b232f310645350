/*
 * A property-only data holder in which every member is a string, including FSerialClassID,
 * FInterID, FKFPeriod and the date-like FKFDate, FLimitDate and FDate. Unset members are therefore
 * null, and any numeric or date use needs parsing first. FSerialClassID and FInterID are ints in
 * other classes of this namespace, so values moving between them need conversion.
 */
namespace PDAWebService.model
{
    public class Select_SerialNO
    {
        public string FSerialNum { get; set; }
        public string FSerialClassID { get; set; }
        public string FSerialID { get; set; }
        public string FItemNumber { get; set; }
        public string FItemName { get; set; }
        public string FModel { get; set; }
        public string FAuxPropName { get; set; }
        public string FTranType { get; set; }
        public string FBatchNo { get; set; }
        public string FKFPeriod { get; set; }
        public string FSumSort { get; set; }
        public string FKFDate { get; set; }
        public string FLimitDate { get; set; }
        public string FBillType { get; set; }
        public string FOutIn { get; set; }
        public string FCheck { get; set; }
        public string FWanglaiName { get; set; }
        public string FBillNo { get; set; }
        public string FDate { get; set; }
        public string FSNListID { get; set; }
        public string FInterID { get; set; }
        public string FStockNumber { get; set; }
        public string FStockName { get; set; }
        public string FStockPlaceNumber { get; set; }
        public string FStockPlaceName { get; set; }
    }
}
