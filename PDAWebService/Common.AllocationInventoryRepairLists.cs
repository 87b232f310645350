/*
 * Converts DataTable query results into lists of model objects for the PDA web service. The tables
 * cover other-outbound pick lines, the allocation-order stages (distribution, picking, delivery
 * notice, unpacking inspection), inventory headers, order-pick checks, shipment scan items, repair
 * and serial records, and base data. Every method uses the same pattern: walk the table's rows in
 * order, build one object per row by reading columns by name, and return the list, so an empty
 * table gives an empty list. Most text columns pass through Common.Encrypt with the class's shared
 * key before they are stored, while IDs, quantities and flags are converted to numbers or
 * booleans. The methods share only that key and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PDAWebService.model;
namespace PDAWebService
{
    public partial class Common
    {
        /// <summary>
        /// 通过DataTable装载List<Inventpdxz_OtherChuKu>
        /// </summary>
        public static List<Inventpdxz_OtherChuKu> GetInventpdxzOtherChuKuList(DataTable dt)
        {
            // A new list is built on each call and handed to the caller, with one element per row
            // in the table's row order; nothing is cached between calls.
            List<Inventpdxz_OtherChuKu> stuList = new List<Inventpdxz_OtherChuKu>();
            // A table with no rows skips the loop and returns the empty list, while a null table
            // throws NullReferenceException here when Rows is read.
            foreach (DataRow dr in dt.Rows)
            {
                Inventpdxz_OtherChuKu info = new Inventpdxz_OtherChuKu();
                // Integer columns are read by turning the cell into text and parsing it, so the
                // cell must hold integer text. For example, 1001 becomes "1001" and then 1001. A
                // DBNull cell becomes the empty string and Convert.ToInt32 throws FormatException,
                // as it would for text such as "5.00".
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                // Display text is passed through Common.Encrypt with the shared key before it is
                // stored. A DBNull cell reaches Encrypt as the empty string, because
                // DBNull.ToString returns empty, so text columns never throw on null here.
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.Fdate = Common.Encrypt(dr["Fdate"].ToString(), key);
                // FSPID and FDefaultLoc are the only numeric columns in this method checked for
                // DBNull. A null cell becomes 0, so after mapping, a null location and a stored 0
                // cannot be told apart.
                if (dr["FSPID"] == DBNull.Value)
                {
                    info.FSPID = 0;
                }
                else
                {
                    info.FSPID =  Convert.ToInt32(dr["FSPID"].ToString());
                }
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    info.FDefaultLoc = 0;
                }
                else
                {
                    // Unlike the other integer columns, FDefaultLoc passes the cell object
                    // straight to Convert.ToInt32. That overload converts numeric column types
                    // directly instead of going through their text, so a decimal 12.0 becomes 12
                    // rather than failing to parse.
                    info.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FUnitName = Common.Encrypt(dr["FUnitName"].ToString(), key);
                // Decimal columns round-trip through text. ToString and Convert.ToDecimal both use
                // the current culture, so 12.5 comes back as 12.5m, but a DBNull cell gives the
                // empty string and throws FormatException.
                info.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                info.FCustID_DSPName = Common.Encrypt(dr["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                info.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                // Flags pass the cell object to Convert.ToBoolean, which takes a bit column as it
                // is and maps a nonzero number to true. A DBNull cell throws InvalidCastException,
                // so the query must give every flag a value.
                info.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                // The column is looked up as "Fauxprice" while the property is FAuxPrice. DataRow
                // lookup by name falls back to a case-insensitive match, so this resolves when
                // only one column matches regardless of case. A name with no match at all throws
                // ArgumentException.
                info.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                info.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                info.FSourBillNo = Common.Encrypt(dr["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Common.Encrypt(dr["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                info.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                info.FDeptID_DSPName = Common.Encrypt(dr["FDeptID_DSPName"].ToString(), key);
                info.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                info.FBarCode = Common.Encrypt(dr["FBarCode"].ToString(), key);
                info.FAuxBarCode = Common.Encrypt(dr["FAuxBarCode"].ToString(), key);
                info.FExplanation = Common.Encrypt(dr["FExplanation"].ToString(), key);
                info.FNote = Common.Encrypt(dr["FNote"].ToString(), key);
                // The object is added only after every column has converted. A row that throws
                // partway aborts the whole call, and the caller gets no partial list.
                stuList.Add(info);
            }
            return stuList;
        }

        #region 调拨单配货
        /// <summary>
        /// Maps distribution lines for allocation orders with the same per-row conversion. Beyond
        /// the shared item, stock and batch columns, it also reads FSupplyID, FNumber1 and
        /// FShortNumber, and it has no null guard for any column other than FSPID and FDefaultLoc.
        /// </summary>
        public static List<Allocation_Commission> GetAllocationCommissionList(DataTable dt)
        {
            List<Allocation_Commission> stuList = new List<Allocation_Commission>();
            foreach (DataRow dr in dt.Rows)
            {
                Allocation_Commission info = new Allocation_Commission();
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                info.FNote = Common.Encrypt(dr["FNote"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FUnitName = Common.Encrypt(dr["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                // The quantity is read from "FAuxqty", which still finds a column named FAuxQty
                // through the case-insensitive fallback of the DataRow indexer.
                info.FAuxQty = Convert.ToDecimal(dr["FAuxqty"].ToString());
                info.Fdate = Common.Encrypt(dr["Fdate"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    info.FSPID = 0;
                }
                else
                {
                    info.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    info.FDefaultLoc = 0;
                }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FDeptName = Common.Encrypt(dr["FDeptName"].ToString(), key);
                // FSupplyID and FCustID are kept as text and passed through Common.Encrypt here,
                // whereas the other allocation mappers parse FCustID as an integer. A null
                // customer therefore reaches Encrypt as the empty string instead of throwing at a
                // parse.
                info.FSupplyID = Common.Encrypt(dr["FSupplyID"].ToString(), key);
                info.FCustID = Common.Encrypt(dr["FCustID"].ToString(), key);
                info.FCustID_DSPName = Common.Encrypt(dr["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                info.FSourBillNo = Common.Encrypt(dr["FSourBillNo"].ToString(), key);
                // FICMOBillNo is encrypted as text while FICMOInterID on the next line is parsed
                // as an integer. Both columns must therefore be present, and the ID must hold
                // integer text even when the row has no such source.
                info.FICMOBillNo = Common.Encrypt(dr["FICMOBillNo"].ToString(), key);
                info.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                info.FOrderBillNo = Common.Encrypt(dr["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                info.FNumber1 = Common.Encrypt(dr["FNumber1"].ToString(), key);
                info.FShortNumber = Common.Encrypt(dr["FShortNumber"].ToString(), key);
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                info.FBarCode = Common.Encrypt(dr["FBarCode"].ToString(), key);
                info.FAuxBarCode = Common.Encrypt(dr["FAuxBarCode"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 调拨单拣货
        /// <summary>
        /// 通过DataTable装载List<Allocation_Invln>
        /// </summary>
        public static List<Allocation_Invln> GetAllocationInvlnList(DataTable dt)
        {
            // The picking mapper adds to the shared item and stock columns a second item
            // (FItemID1, FItemName1), the FVchInterID and FListEntryID links, and a set of bill
            // status columns.
            List<Allocation_Invln> stuList = new List<Allocation_Invln>();
            foreach (DataRow dr in dt.Rows)
            {
                Allocation_Invln info = new Allocation_Invln();
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                info.FNote = Common.Encrypt(dr["FNote"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FUnitName = Common.Encrypt(dr["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                info.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                info.Fdate = Common.Encrypt(dr["Fdate"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    info.FSPID = 0;
                }
                else
                {
                    info.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    info.FDefaultLoc = 0;
                }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FDeptName = Common.Encrypt(dr["FDeptName"].ToString(), key);
                info.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                info.FCustID_DSPName = Common.Encrypt(dr["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FItemID1 = Convert.ToInt32(dr["FItemID1"].ToString());
                info.FItemName1 = Common.Encrypt(dr["FItemName1"].ToString(), key);
                info.FListEntryID = Convert.ToInt32(dr["FListEntryID"].ToString());
                info.FVchInterID = Convert.ToInt32(dr["FVchInterID"].ToString());
                // Fdate1, FCheck, FCancellation, FBillNo, FHookStatus and FRedFlag are stored as
                // encrypted text whatever their column type. FStatus, FPeerStateCancelVerification
                // and FBOSCloseFlag are parsed as integers, so a null text status becomes empty
                // text, while a null integer status throws.
                info.Fdate1 = Common.Encrypt(dr["Fdate1"].ToString(), key);
                info.FCheck = Common.Encrypt(dr["FCheck"].ToString(), key);
                info.FCancellation = Common.Encrypt(dr["FCancellation"].ToString(), key);
                info.FBillNo = Common.Encrypt(dr["FBillNo"].ToString(), key);
                info.FHookStatus = Common.Encrypt(dr["FHookStatus"].ToString(), key);
                info.FStatus = Convert.ToInt32(dr["FStatus"].ToString());
                info.FRedFlag = Common.Encrypt(dr["FRedFlag"].ToString(), key);
                info.FPeerStateCancelVerification = Convert.ToInt32(dr["FPeerStateCancelVerification"].ToString());
                info.FBOSCloseFlag = Convert.ToInt32(dr["FBOSCloseFlag"].ToString());
                info.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                info.FSourBillNo = Common.Encrypt(dr["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Common.Encrypt(dr["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                info.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                info.FICMOBillNo = Common.Encrypt(dr["FICMOBillNo"].ToString(), key);
                // The barcode is read as "FBarcode", unlike "FBarCode" in the other mappers. It
                // resolves to the same column through the case-insensitive lookup.
                info.FBarCode = Common.Encrypt(dr["FBarcode"].ToString(), key);
                info.FAuxBarCode = Common.Encrypt(dr["FAuxBarCode"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 调拨单通知配送
        /// <summary>
        /// 通过DataTable装载List<Allocation_NoticeDelivery>
        /// </summary>
        public static List<Allocation_NoticeDelivery> GetAllocationNoticeDeliveryList(DataTable dt)
        {
            List<Allocation_NoticeDelivery> stuList = new List<Allocation_NoticeDelivery>();
            foreach (DataRow dr in dt.Rows)
            {
                // The delivery-notice mapper carries the widest set of quantity and amount columns
                // among the allocation mappers. Each of them must hold numeric text.
                Allocation_NoticeDelivery info = new Allocation_NoticeDelivery();
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FUnitName = Common.Encrypt(dr["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                info.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                // The date is read from "FDate" here and from "Fdate" in the sibling mappers. Both
                // spellings resolve to one column through the case-insensitive lookup.
                info.Fdate = Common.Encrypt(dr["FDate"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    info.FSPID = 0;
                }
                else
                {
                    info.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    info.FDefaultLoc = 0;
                }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FDeptName = Common.Encrypt(dr["FDeptName"].ToString(), key);
                info.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                info.FCustID_DSPName = Common.Encrypt(dr["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FItemID1 = Convert.ToInt32(dr["FItemID1"].ToString());
                info.FItemName1 = Common.Encrypt(dr["FItemName1"].ToString(), key);
                // FQtyDecimal and FPriceDecimal also go through Convert.ToDecimal, so a stored 2
                // becomes 2m. Like every other value in this block, a DBNull cell throws
                // FormatException.
                info.Fauxqty1 = Convert.ToDecimal(dr["Fauxqty1"].ToString());
                info.Famount = Convert.ToDecimal(dr["Famount"].ToString());
                info.FBaseQty = Convert.ToDecimal(dr["FBaseQty"].ToString());
                info.FQtyDecimal = Convert.ToDecimal(dr["FQtyDecimal"].ToString());
                info.FPriceDecimal = Convert.ToDecimal(dr["FPriceDecimal"].ToString());
                info.FCUUnitQty = Convert.ToDecimal(dr["FCUUnitQty"].ToString());
                info.FStdAmount = Convert.ToDecimal(dr["FStdAmount"].ToString());
                info.FSecQty = Convert.ToDecimal(dr["FSecQty"].ToString());
                info.FAuxCommitQty = Convert.ToDecimal(dr["FAuxCommitQty"].ToString());
                info.FCommitQty = Convert.ToDecimal(dr["FCommitQty"].ToString());
                info.FAuxBackQty = Convert.ToDecimal(dr["FAuxBackQty"].ToString());
                info.FBackQty = Convert.ToDecimal(dr["FBackQty"].ToString());
                info.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                info.FSourBillNo = Common.Encrypt(dr["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Common.Encrypt(dr["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                info.FICMOBillNo = Common.Encrypt(dr["FICMOBillNo"].ToString(), key);
                info.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                info.FBarCode = Common.Encrypt(dr["FBarCode"].ToString(), key);
                info.FAuxBarCode = Common.Encrypt(dr["FAuxBarCode"].ToString(), key);
                // FExplanation is read only here and in GetInventpdxzOtherChuKuList, so a table
                // passed to either of those must include it.
                info.FExplanation = Common.Encrypt(dr["FExplanation"].ToString(), key);
                info.FNote = Common.Encrypt(dr["FNote"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 调拨单拆盘验货
        /// <summary>
        /// 通过DataTable装载List<Allocation_Task>
        /// </summary>
        public static List<Allocation_Task> GetAllocationTaskList(DataTable dt)
        {
            List<Allocation_Task> stuList = new List<Allocation_Task>();
            foreach (DataRow dr in dt.Rows)
            {
                // The unpacking-inspection mapper reads FInventory last, after the barcodes. The
                // order of reads does not change the result, only which missing or null column
                // raises the exception first.
                Allocation_Task info = new Allocation_Task();
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                info.FNote = Common.Encrypt(dr["FNote"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FUnitName = Common.Encrypt(dr["FUnitName"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                info.Fdate = Common.Encrypt(dr["Fdate"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    info.FSPID = 0;
                }
                else
                {
                    info.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    info.FDefaultLoc = 0;
                }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                info.FCustID_DSPName = Common.Encrypt(dr["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                info.FSourBillNo = Common.Encrypt(dr["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Common.Encrypt(dr["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                info.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                info.FICMOBillNo = Common.Encrypt(dr["FICMOBillNo"].ToString(), key);
                // Department is read as an integer FDeptID plus its encrypted display name, as in
                // GetInventpdxzOtherChuKuList. The other allocation mappers read only the
                // FDeptName text.
                info.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                info.FDeptID_DSPName = Common.Encrypt(dr["FDeptID_DSPName"].ToString(), key);
                info.FBarCode = Common.Encrypt(dr["FBarCode"].ToString(), key);
                info.FAuxBarCode = Common.Encrypt(dr["FAuxBarCode"].ToString(), key);
                info.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 成品盘点MainTenance
        /// <summary>
        /// 通过DataTable装载List<Inventory>
        /// </summary>
        public static List<Inventory> GetInventoryList(DataTable dt)
        {
            List<Inventory> stuList = new List<Inventory>();
            foreach (DataRow dr in dt.Rows)
            {
                // Header rows take five columns. FID must be integer text, while the lower-case
                // "username" column, the process, the date and the remark are all stored through
                // Encrypt.
                Inventory info = new Inventory();
                info.FID = Convert.ToInt32(dr["FID"].ToString());
                info.Username = Common.Encrypt(dr["username"].ToString(), key);
                info.FProcessID = Common.Encrypt(dr["FProcessID"].ToString(), key);
                info.FDate = Common.Encrypt(dr["FDate"].ToString(), key);
                info.FRemark = Common.Encrypt(dr["FRemark"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 是否选择该订单中的商品（售后商品则不能再次选择）
        public static List<IsOrderPicked> GetIsOrderPickedList(DataTable dt)
        {
            List<IsOrderPicked> stuList = new List<IsOrderPicked>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each row gives three unencrypted values and no text: the picking flag,
                // hasRefundItem parsed as an integer, and the order status. A DBNull in any of
                // them throws, so the query must supply all three.
                IsOrderPicked info = new IsOrderPicked();
                info.FPIckingGoodsStatus = Convert.ToBoolean(dr["FPIckingGoodsStatus"]);
                info.hasRefundItem = Convert.ToInt32(dr["hasRefundItem"].ToString());
                info.FOrderStatus = Convert.ToInt32(dr["FOrderStatus"].ToString());
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 出货确认之扫描物流单获取物流单商品数据
        public static List<Select_ItemInfo> GetSelectItemInfoList(DataTable dt)
        {
            List<Select_ItemInfo> stuList = new List<Select_ItemInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                Select_ItemInfo info = new Select_ItemInfo();
               
                // FIsPDASnManage is null-guarded inline, so a missing value reads as false.
                // FIsSnManage a few lines below has no guard and throws InvalidCastException on
                // DBNull.
                info.FIsPDASnManage = dr["FIsPDASnManage"] == DBNull.Value ? false : Convert.ToBoolean(dr["FIsPDASnManage"]);
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                info.FBarCode = Common.Encrypt(dr["FBarCode"].ToString(), key);
                info.FOrderStatus = Convert.ToInt32(dr["FOrderStatus"].ToString());
                info.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                info.FNumber = Common.Encrypt(dr["FNumber"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FQuantity = Convert.ToDecimal(dr["FQuantity"].ToString());
                info.FLogisticsOrder = Common.Encrypt(dr["FLogisticsOrder"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FBatchNo = Common.Encrypt(dr["FBatchNo"].ToString(), key);
                info.FPDASn = Common.Encrypt(dr["FPDASn"].ToString(), key);
                info.FSiteOrderID = Common.Encrypt(dr["FSiteOrderID"].ToString(), key);
                info.FSTockName = Common.Encrypt(dr["FSTockName"].ToString(), key);
                info.FStockPlaceName = Common.Encrypt(dr["FStockPlaceName"].ToString(), key);
                info.FAuxName = Common.Encrypt(dr["FAuxName"].ToString(), key);
                info.FPickingGoodManName = Common.Encrypt(dr["FPickingGoodManName"].ToString(), key);
                // FSTockID and FStockPlaceID are stored as plain text, with no encryption and no
                // parsing. A DBNull cell becomes the empty string.
                info.FSTockID = dr["FSTockID"].ToString();
                info.FStockPlaceID = dr["FStockPlaceID"].ToString();
                // FAuxPropID defaults to 0 when the cell is DBNull; otherwise, for example, 7
                // becomes "7" and then 7.
                info.FAuxPropID = dr["FAuxPropID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FAuxPropID"].ToString());
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region RepairInfoList
        public static List<RepairInfo> GetRepairInfoList(DataTable dt)
        {
            List<RepairInfo> stuList = new List<RepairInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairInfo info = new RepairInfo();
                info.FCheckDate = Common.Encrypt(dr["FCheckDate"].ToString(), key);
                // FItemID, FUniqueCode, FInterID, FSourceInterId and FProductStatus are copied as
                // raw text without Encrypt. Names, dates, the serial, the logistics number and the
                // model are passed through Encrypt.
                info.FItemID = dr["FItemID"].ToString();
                info.FUniqueCode = dr["FUniqueCode"].ToString();
                info.FPDASn = Common.Encrypt(dr["FPDASn"].ToString(), key);
                info.FWanglaiName = Common.Encrypt(dr["FWanglaiName"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FInterID = dr["FInterID"].ToString();
                info.FLogisticsOrder = Common.Encrypt(dr["FLogisticsOrder"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FSourceInterId = dr["FSourceInterId"].ToString();
                info.FProductStatus = dr["FProductStatus"].ToString();
                info.FFetchDate = Common.Encrypt(dr["FFetchDate"].ToString(), key);
                // FFailureCause is set to the empty string rather than read, so the table given
                // here need not contain that column. GetSnInfoList reads it instead.
                info.FFailureCause = "";
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region SnInfoList
        public static List<RepairInfo> GetSnInfoList(DataTable dt)
        {
            // Builds the same RepairInfo shape as GetRepairInfoList from the same columns, and
            // also reads the failure cause from the table.
            List<RepairInfo> stuList = new List<RepairInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairInfo info = new RepairInfo();
                info.FCheckDate = Common.Encrypt(dr["FCheckDate"].ToString(), key);
                info.FItemID = dr["FItemID"].ToString();
                info.FUniqueCode = dr["FUniqueCode"].ToString();
                info.FPDASn = Common.Encrypt(dr["FPDASn"].ToString(), key);
                info.FWanglaiName = Common.Encrypt(dr["FWanglaiName"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FInterID = dr["FInterID"].ToString();
                info.FLogisticsOrder = Common.Encrypt(dr["FLogisticsOrder"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                info.FSourceInterId = dr["FSourceInterId"].ToString();
                info.FProductStatus = dr["FProductStatus"].ToString();
                info.FFetchDate = Common.Encrypt(dr["FFetchDate"].ToString(), key);
                // Here FFailureCause is read and encrypted, so the table must contain that column
                // or the lookup throws ArgumentException.
                info.FFailureCause = Common.Encrypt(dr["FFailureCause"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region SnInfoListByOrder
        public static List<RepairInfo> GetSnInfoListByOrder(DataTable dt)
        {
            // Only seven RepairInfo fields are assigned. FItemID, FInterID, FSourceInterId,
            // FProductStatus, FFetchDate and FFailureCause are never set here, so callers of this
            // list must not depend on them.
            List<RepairInfo> stuList = new List<RepairInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                RepairInfo info = new RepairInfo();
                info.FCheckDate = Common.Encrypt(dr["FCheckDate"].ToString(), key);
                // FUniqueCode stays unencrypted here as in the other RepairInfo mappers, while the
                // check date, serial, names, logistics number and model are passed through
                // Encrypt.
                info.FUniqueCode = dr["FUniqueCode"].ToString();
                info.FPDASn = Common.Encrypt(dr["FPDASn"].ToString(), key);
                info.FWanglaiName = Common.Encrypt(dr["FWanglaiName"].ToString(), key);
                info.FItemName = Common.Encrypt(dr["FItemName"].ToString(), key);
                info.FLogisticsOrder = Common.Encrypt(dr["FLogisticsOrder"].ToString(), key);
                info.FModel = Common.Encrypt(dr["FModel"].ToString(), key);
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
        #region 基础资料
        public static List<BaseInfo> GetBaseInfoList(DataTable dt)
        {
            // Maps plain name and ID pairs: FName through Encrypt and FItemID as integer text. Any
            // table with those two columns can be passed, and extra columns are ignored.
            List<BaseInfo> stuList = new List<BaseInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                BaseInfo info = new BaseInfo();
                info.FName = Common.Encrypt(dr["FName"].ToString(), key);
                info.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                stuList.Add(info);
            }
            return stuList;
        }
        #endregion
    }
}
