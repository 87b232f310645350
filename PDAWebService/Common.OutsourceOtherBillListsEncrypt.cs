/*
 * Converts bill-entry DataTables into lists of typed model objects for the PDA client, one object
 * per DataRow in row order, and encrypts their text before it leaves the server. Each mapper reads
 * columns by name and passes every text value through Encrypt with Common.key, while IDs,
 * quantities, prices and flags are converted to plain ints, decimals and bools. An empty table
 * yields an empty list. FSPID and FDefaultLoc are the only numeric columns that tolerate DBNull,
 * so a null in any other numeric or flag column throws, and the whole call fails without returning
 * a list. Encrypt uses DES in CBC mode, reuses the key bytes as the IV and returns Base64.
 */
using LitJson;
using PDAWebService.model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Web;

namespace PDAWebService
{
    public partial class Common
    {
        #region 生产出库的OtherWarehouses数据转换成对象

        /// <summary>
        /// 生产出库的OtherWarehouses数据转换成对象
        /// </summary>
        public static List<ProductionChuku_OtherWarehouses> GetProductChukuOWList(DataTable dt)
        {
            // Each call returns a fresh list, and a table with no rows gives an empty list rather
            // than null. A column that the query does not return throws ArgumentException at the
            // first row.
            List<ProductionChuku_OtherWarehouses> list = new List<ProductionChuku_OtherWarehouses>();
            ProductionChuku_OtherWarehouses OW;
            foreach (DataRow row in dt.Rows)
            {
                // A new object is needed for each row; reusing one instance would fill the list
                // with references to a single object holding the last row.
                OW = new ProductionChuku_OtherWarehouses();
                // The text goes out encrypted, so the client needs the same DES key to read it.
                // Fdate is encrypted as its ToString text; if the column is a date, that text
                // follows the server's current culture.
                OW.FItemName = Common.Encrypt(row["FItemName"].ToString(), Common.key);
                OW.FNumber = Common.Encrypt(row["FNumber"].ToString(), Common.key);
                OW.Fdate = Common.Encrypt(row["Fdate"].ToString(), Common.key);
                OW.FModel = Common.Encrypt(row["FModel"].ToString(), Common.key);
                OW.FUnitName = Common.Encrypt(row["FUnitName"].ToString(), Common.key);
                // Int columns are read as text and then parsed, so a DBNull becomes an empty
                // string and Convert.ToInt32 throws FormatException. FCustID must therefore hold a
                // value on every row.
                OW.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                OW.FCustID_DSPName = Common.Encrypt(row["FCustID_DSPName"].ToString(), Common.key);
                // FItemID is sent in clear while FNumber beside it is encrypted, so only the
                // numeric keys and quantities can be read without the key.
                OW.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                OW.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                // Decimal columns make the same text round trip. ToString and Convert.ToDecimal
                // both use the current culture, so 12.5 written as 12,5 under a comma culture
                // still parses back to 12.5.
                OW.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                OW.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                // Flags are converted from the raw value, not from text. A bit column or a numeric
                // 0 or 1 converts directly, for example 1 to true, while DBNull throws
                // InvalidCastException.
                OW.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                OW.Famount = Convert.ToDecimal(row["Famount"].ToString());
                OW.FQtyDecimal = Convert.ToDecimal(row["FQtyDecimal"].ToString());
                OW.FPriceDecimal = Convert.ToDecimal(row["FPriceDecimal"].ToString());
                OW.FBaseQtyMust = Convert.ToDecimal(row["FBaseQtyMust"].ToString());
                OW.FBaseQty = Convert.ToDecimal(row["FBaseQty"].ToString());
                OW.FPlanAmount = Convert.ToDecimal(row["FPlanAmount"].ToString());
                OW.FCUUnitQtyMust = Convert.ToDecimal(row["FCUUnitQtyMust"].ToString());
                OW.FCUUnitQty = Convert.ToDecimal(row["FCUUnitQty"].ToString());
                OW.FSecQty = Convert.ToDecimal(row["FSecQty"].ToString());
                OW.FAuxQtyMust = Convert.ToDecimal(row["FAuxQtyMust"].ToString());
                // Encrypt has no per-call random IV, so equal batch numbers or barcodes give equal
                // ciphertext, and two rows with the same FBarCode carry identical encrypted
                // strings.
                OW.FBatchNo = Common.Encrypt(row["FBatchNo"].ToString(), Common.key);
                OW.FBarCode = Common.Encrypt(row["FBarCode"].ToString(), Common.key);
                OW.FAuxBarCode = Common.Encrypt(row["FAuxBarCode"].ToString(), Common.key);
                OW.FDeptID = Convert.ToInt32(row["FDeptID"].ToString());
                OW.FDeptID_DSPName = Common.Encrypt(row["FDeptID_DSPName"].ToString(), Common.key);
                OW.FExplanation = Common.Encrypt(row["FExplanation"].ToString(), Common.key);
                OW.FNote = Common.Encrypt(row["FNote"].ToString(), Common.key);
                OW.FKFDate = Common.Encrypt(row["FKFDate"].ToString(), Common.key);
                // FDefaultLoc and FSPID are the only columns checked for DBNull, and a null
                // becomes 0; for example, an entry with no location gets FSPID 0.
                if (row["FDefaultLoc"] == System.DBNull.Value) { OW.FDefaultLoc = 0; }
                else
                {
                    // Here the raw value is converted without ToString, so any numeric column type
                    // converts directly.
                    OW.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                OW.FSTockName = Common.Encrypt(row["FSTockName"].ToString(), Common.key);
                if (row["FSPID"] == System.DBNull.Value) { OW.FSPID = 0; }
                else
                {
                    OW.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                OW.FStockPlaceName = Common.Encrypt(row["FStockPlaceName"].ToString(), Common.key);
                OW.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                OW.FAuxName = Common.Encrypt(row["FAuxName"].ToString(), Common.key);
                OW.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                // FKFPeriod is a decimal sent in clear, and the FISKFPeriod flag above is read
                // from the raw column value like the other flags.
                OW.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                OW.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                // The column is named Fauxprice while the property is FAuxPrice. DataRow falls
                // back to a case-insensitive match when no column has that exact name, so a column
                // returned as FAuxPrice is still found.
                OW.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                OW.FICMOInterID = Convert.ToInt32(row["FICMOInterID"].ToString());
                OW.FICMOBillNo = Common.Encrypt(row["FICMOBillNo"].ToString(), Common.key);
                // FInterID and the source and order link IDs (FSourTranTypeID, FSourEntryID,
                // FOrderEntryID, FOrderInterID) are all required ints, while the bill numbers
                // beside them are encrypted.
                OW.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                OW.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                OW.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                OW.FSourBillNo = Common.Encrypt(row["FSourBillNo"].ToString(), Common.key);
                OW.FOrderBillNo = Common.Encrypt(row["FOrderBillNo"].ToString(), Common.key);
                OW.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                OW.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                OW.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                OW.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());

                // Only this mapper reads the cost object, so only the query that feeds it has to
                // return FCostObjName and FCostOBJID.
                OW.FCostObjName = Common.Encrypt(row["FCostObjName"].ToString(), Common.key);
                OW.FCostOBJID = Convert.ToInt32(row["FCostOBJID"].ToString());
                // The object is added only after every field has converted, so the list never
                // holds a half-filled entry.
                list.Add(OW);
            }
            return list;
        }
        /// <summary>
        /// OutsourceStorage_commission数据转换成对象集合
        /// </summary>
        public static List<OutsourceStorage_commission> GetOutsourceStorageCommissionList(DataTable dt)
        {
            // Maps a second row shape. Besides the shared stock fields it reads FSupplyID,
            // FNumber1, FShortNumber and the purpose columns, and it reads no FAuxPropID,
            // department, explanation or cost-object columns, so its query may omit them.
            List<OutsourceStorage_commission> list = new List<OutsourceStorage_commission>();
            OutsourceStorage_commission info;
            foreach (DataRow row in dt.Rows)
            {
                // This mapper calls Encrypt and key without the Common prefix, and both name the
                // same members of this class used above.
                info = new OutsourceStorage_commission();
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                info.FDate = Encrypt(row["Fdate"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                info.FModel = Encrypt(row["FModel"].ToString(), key);
                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                // Supplier and customer IDs are sent here as plain ints, so both columns must hold
                // integers on every row; the outbound commission mapper below sends the same two
                // columns encrypted as text.
                info.FSupplyID = Convert.ToInt32(row["FSupplyID"].ToString());
                info.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FNumber1 = Encrypt(row["FNumber1"].ToString(), key);
                info.FShortNumber = Encrypt(row["FShortNumber"].ToString(), key);
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                info.FBarCode = Encrypt(row["FBarCode"].ToString(), key);
                info.FAuxBarCode = Encrypt(row["FAuxBarCode"].ToString(), key);
                info.FNote = Encrypt(row["FNote"].ToString(), key);
                // The purpose ID is parsed as an int, while its display name is encrypted like the
                // other text.
                info.FPurposeID = Convert.ToInt32(row["FPurposeID"].ToString());
                info.FPurposeName = Encrypt(row["FPurposeName"].ToString(), key);
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        ///OutsourceStorage_ReceiptNotice数据转换成对象集合
        /// </summary>
        public static List<OutsourceStorage_ReceiptNotice> GetOutsourceStorageReceiptNoticeList(DataTable dt)
        {
            // Maps receipt-notice rows. Compared with the commission mapper above, it adds
            // FAuxPropID and FExplanation and drops FNumber1, FShortNumber and the purpose
            // columns, while the supplier and customer IDs stay plain ints.
            List<OutsourceStorage_ReceiptNotice> list = new List<OutsourceStorage_ReceiptNotice>();
            OutsourceStorage_ReceiptNotice info;
            foreach (DataRow row in dt.Rows)
            {
                info = new OutsourceStorage_ReceiptNotice();
                // FItemID is parsed first, so a row without an item ID fails before any of its
                // text is encrypted.
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                info.FDate = Encrypt(row["Fdate"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FModel = Encrypt(row["FModel"].ToString(), key);
                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                info.FSupplyID = Convert.ToInt32(row["FSupplyID"].ToString());
                info.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                // The serial-class ID is parsed as an int whatever the FIsSnManage flag says, so
                // it must be numeric even when serial management is off.
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FBarCode = Encrypt(row["FBarCode"].ToString(), key);
                info.FAuxBarCode = Encrypt(row["FAuxBarCode"].ToString(), key);
                info.FExplanation = Encrypt(row["FExplanation"].ToString(), key);
                info.FNote = Encrypt(row["FNote"].ToString(), key);
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        /// OutsourceChuKu_commission数据转换成对象集合
        /// </summary>
        public static List<OutsourceChuKu_commission> GetOutsourceChuKuCommissionList(DataTable dt)
        {
            // Maps outbound commission rows, which add the production order link to the commission
            // fields: FICMOBillNo encrypted and FICMOInterID as an int.
            List<OutsourceChuKu_commission> list = new List<OutsourceChuKu_commission>();
            OutsourceChuKu_commission info;
            foreach (DataRow row in dt.Rows)
            {
                info = new OutsourceChuKu_commission();
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                info.FDate = Encrypt(row["Fdate"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                // Unlike the other mappers, FSupplyID and FCustID are encrypted as text here, so
                // this model holds them as strings. A DBNull supplier or customer does not throw,
                // because ToString gives an empty string that Encrypt accepts.
                info.FSupplyID = Encrypt(row["FSupplyID"].ToString(), key);
                info.FCustID = Encrypt(row["FCustID"].ToString(), key);
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FICMOBillNo = Encrypt(row["FICMOBillNo"].ToString(), key);
                info.FICMOInterID = Convert.ToInt32(row["FICMOInterID"].ToString());
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FNumber1 = Encrypt(row["FNumber1"].ToString(), key);
                info.FShortNumber = Encrypt(row["FShortNumber"].ToString(), key);
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                info.FBarCode = Encrypt(row["FBarCode"].ToString(), key);
                info.FAuxBarCode = Encrypt(row["FAuxBarCode"].ToString(), key);

                info.FPurposeID = Convert.ToInt32(row["FPurposeID"].ToString());
                info.FPurposeName = Encrypt(row["FPurposeName"].ToString(), key);

                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        /// OtherChuKu_Inventpdxz数据转换成对象集合
        /// </summary>
        public static List<OtherChuKu_Inventpdxz> GetOtherChuKuInventpdxzList(DataTable dt)
        {
            // Maps other-outbound rows with the widest field set after the production mapper.
            // Alongside the stock fields it reads the must and actual quantities (FAuxQtyMust,
            // FBaseQtyMust, FBaseQty, FCUUnitQtyMust, FCUUnitQty, FSecQty), amounts, decimal
            // places, the department and the production order.
            List<OtherChuKu_Inventpdxz> list = new List<OtherChuKu_Inventpdxz>();
            OtherChuKu_Inventpdxz info;
            foreach (DataRow row in dt.Rows)
            {
                info = new OtherChuKu_Inventpdxz();
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FModel = Encrypt(row["FModel"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                info.Fdate = Encrypt(row["Fdate"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                // This mapper reads FCustID as an int but no FSupplyID, so its query needs only a
                // customer column.
                info.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                // Every one of these decimal columns goes through ToString, so one DBNull in any
                // row throws FormatException out of the method, and the rows mapped so far are
                // lost with the list.
                info.FAuxQtyMust = Convert.ToDecimal(row["FAuxQtyMust"].ToString());
                info.Famount = Convert.ToDecimal(row["Famount"].ToString());
                info.FQtyDecimal = Convert.ToDecimal(row["FQtyDecimal"].ToString());
                info.FPriceDecimal = Convert.ToDecimal(row["FPriceDecimal"].ToString());
                info.FBaseQtyMust = Convert.ToDecimal(row["FBaseQtyMust"].ToString());
                info.FBaseQty = Convert.ToDecimal(row["FBaseQty"].ToString());
                info.FPlanAmount = Convert.ToDecimal(row["FPlanAmount"].ToString());
                info.FCUUnitQtyMust = Convert.ToDecimal(row["FCUUnitQtyMust"].ToString());
                info.FCUUnitQty = Convert.ToDecimal(row["FCUUnitQty"].ToString());
                info.FSecQty = Convert.ToDecimal(row["FSecQty"].ToString());
                // The department ID must be present on every row as an int, while its display name
                // FDeptID_DSPName is encrypted.
                info.FDeptID = Convert.ToInt32(row["FDeptID"].ToString());
                info.FDeptID_DSPName = Encrypt(row["FDeptID_DSPName"].ToString(), key);
                info.FICMOInterID = Convert.ToInt32(row["FICMOInterID"].ToString());
                info.FICMOBillNo = Encrypt(row["FICMOBillNo"].ToString(), key);
                info.FBarCode = Encrypt(row["FBarCode"].ToString(), key);
                info.FAuxBarCode = Encrypt(row["FAuxBarCode"].ToString(), key);
                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        ///OtherChuKu_NoticeDelivery数据转换成对象集合
        /// </summary>
        public static List<OtherChuKu_NoticeDelivery> GetOtherChuKuNoticeDeliveryList(DataTable dt)
        {
            // Maps delivery-notice rows. It carries the department, explanation and note, but none
            // of the quantity breakdown or production-order fields of the mapper above.
            List<OtherChuKu_NoticeDelivery> list = new List<OtherChuKu_NoticeDelivery>();
            OtherChuKu_NoticeDelivery info;
            foreach (DataRow row in dt.Rows)
            {
                info = new OtherChuKu_NoticeDelivery();
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FModel = Encrypt(row["FModel"].ToString(), key);
                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                // This mapper reads the date from FDate rather than Fdate. Because name lookup on
                // a DataRow falls back to ignoring case, either spelling from the query is found.
                info.Fdate = Encrypt(row["FDate"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                info.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                info.FDeptID = Convert.ToInt32(row["FDeptID"].ToString());
                info.FDeptID_DSPName = Encrypt(row["FDeptID_DSPName"].ToString(), key);
                info.FBarCode = Encrypt(row["FBarCode"].ToString(), key);
                info.FAuxBarCode = Encrypt(row["FAuxBarCode"].ToString(), key);
                info.FExplanation = Encrypt(row["FExplanation"].ToString(), key);
                info.FNote = Encrypt(row["FNote"].ToString(), key);
                info.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                list.Add(info);
            }
            return list;
        }
        /// <summary>
        /// Inventpdxz_ReceiptNotice数据转换成对象集合
        /// </summary>
        public static List<Inventpdxz_ReceiptNotice> GetInventpdxzReceiptNoticeList(DataTable dt)
        {
            // Maps receipt-notice rows for the Inventpdxz model, and it is the only mapper here
            // that sends the bill number FBillNo, encrypted with the rest of the text.
            List<Inventpdxz_ReceiptNotice> list = new List<Inventpdxz_ReceiptNotice>();
            Inventpdxz_ReceiptNotice info;
            foreach (DataRow row in dt.Rows)
            {
                info = new Inventpdxz_ReceiptNotice();
                info.FBillNo = Encrypt(row["FBillNo"].ToString(), key);
                info.FDate = Encrypt(row["Fdate"].ToString(), key);
                info.FItemID = Convert.ToInt32(row["FItemID"].ToString());
                info.FItemName = Encrypt(row["FItemName"].ToString(), key);
                info.FModel = Encrypt(row["FModel"].ToString(), key);
                info.FUnitName = Encrypt(row["FUnitName"].ToString(), key);
                info.FInventory = Convert.ToDecimal(row["FInventory"].ToString());
                info.FAuxQty = Convert.ToDecimal(row["FAuxQty"].ToString());
                // The null checks run in the other order here, FDefaultLoc before FSPID. Each
                // assignment stands alone, so the order has no effect.
                if (row["FDefaultLoc"] == System.DBNull.Value) { info.FDefaultLoc = 0; }
                else
                {
                    info.FDefaultLoc = Convert.ToInt32(row["FDefaultLoc"]);
                }
                info.FSTockName = Encrypt(row["FSTockName"].ToString(), key);
                if (row["FSPID"] == System.DBNull.Value) { info.FSPID = 0; }
                else
                {
                    info.FSPID = Convert.ToInt32(row["FSPID"].ToString());
                }
                info.FStockPlaceName = Encrypt(row["FStockPlaceName"].ToString(), key);
                info.FNumber = Encrypt(row["FNumber"].ToString(), key);
                info.FShortNumber = Encrypt(row["FShortNumber"].ToString(), key);
                info.FAuxClassID = Convert.ToInt32(row["FAuxClassID"].ToString());
                info.FBatchManager = Convert.ToBoolean(row["FBatchManager"]);
                info.FBatchNo = Encrypt(row["FBatchNo"].ToString(), key);
                info.FCustID = Convert.ToInt32(row["FCustID"].ToString());
                info.FCustID_DSPName = Encrypt(row["FCustID_DSPName"].ToString(), key);
                info.FAuxPropID = Convert.ToInt32(row["FAuxPropID"].ToString());
                info.FAuxName = Encrypt(row["FAuxName"].ToString(), key);
                info.FISKFPeriod = Convert.ToBoolean(row["FISKFPeriod"]);
                info.FKFPeriod = Convert.ToDecimal(row["FKFPeriod"].ToString());
                info.FUnitID = Convert.ToInt32(row["FUnitID"].ToString());
                info.FAuxPrice = Convert.ToDecimal(row["Fauxprice"].ToString());
                info.FInterID = Convert.ToInt32(row["FInterID"].ToString());
                info.FSourTranTypeID = Convert.ToInt32(row["FSourTranTypeID"].ToString());
                info.FSourEntryID = Convert.ToInt32(row["FSourEntryID"].ToString());
                info.FSourBillNo = Encrypt(row["FSourBillNo"].ToString(), key);
                info.FOrderBillNo = Encrypt(row["FOrderBillNo"].ToString(), key);
                info.FOrderEntryID = Convert.ToInt32(row["FOrderEntryID"].ToString());
                info.FOrderInterID = Convert.ToInt32(row["FOrderInterID"].ToString());
                info.FDeptID = Convert.ToInt32(row["FDeptID"].ToString());
                info.FDeptID_DSPName = Encrypt(row["FDeptID_DSPName"].ToString(), key);
                info.FIsSnManage = Convert.ToBoolean(row["FIsSnManage"]);
                info.FSerialClassID = Convert.ToInt32(row["FSerialClassID"].ToString());
                info.FExplanation = Encrypt(row["FExplanation"].ToString(), key);
                info.FNote = Encrypt(row["FNote"].ToString(), key);
                list.Add(info);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 发给PDA的数据加密(Encrypt)所用的密钥
        /// </summary>
        public const string key = "PDA@Data";

        /// <summary>
        /// DES加密(CBC，密钥兼作向量)UTF-8文本，返回Base64字符串
        /// </summary>
        public static string Encrypt(string value, string key)
        {
            // Each call creates and disposes its own DES instance, so concurrent calls share no
            // cipher state. The key also serves as the IV, and with the default CBC mode and PKCS7
            // padding the same text under the same key always gives the same Base64 output.
            using (DES des = DES.Create())
            {
                // The key is taken as ASCII bytes, and DES accepts only an 8-byte key, so a key of
                // any other length makes CreateEncryptor throw; Common.key has 8 ASCII characters.
                // A null value is treated as empty text.
                byte[] k = System.Text.Encoding.ASCII.GetBytes(key), data = System.Text.Encoding.UTF8.GetBytes(value ?? "");
                // Padding rounds the UTF-8 length up to the next multiple of 8 and always adds at
                // least one byte. For example, 仓库A is 7 bytes and becomes one 8-byte block and 12
                // Base64 characters, while a 16-byte text gets a full extra block: 24 bytes and 32
                // characters.
                return Convert.ToBase64String(des.CreateEncryptor(k, k).TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
