/*
 * Turns DataTable query results into lists of model objects for outsourcing purchase orders,
 * outsourcing receipt notices, ProductStorage task reports and production tasks, and
 * ProductionChuku tasks and Invln lines. Each of the six methods walks dt.Rows in order, creates a
 * fresh object for each row, copies a fixed set of named columns into it and appends it. The
 * returned list therefore has one entry per row, and it is an empty list, not null, for a table
 * with no rows. Text columns are passed through Encrypt with the shared key member of Common
 * before they are stored. IDs, quantities, prices and flags are converted with Convert and stored
 * as plain numbers and booleans. The methods share no state other than key and can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using LitJson;
using PDAWebService.model;
using System.Data;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using System.Security.Cryptography;

namespace PDAWebService
{
    public partial class Common
    {
        /// <summary>
        /// Builds one Outsourcing_PurchaseOrder for each row of dt, in row order. Every column read
        /// below must exist in the table, because the DataRow string indexer throws
        /// ArgumentException for an unknown name. A null dt throws at dt.Rows before any row is
        /// read.
        /// </summary>
        public static List<Outsourcing_PurchaseOrder> GetOutsourcingPOList(DataTable dt)
        {
            List<Outsourcing_PurchaseOrder> POs = new List<Outsourcing_PurchaseOrder>();
            Outsourcing_PurchaseOrder Po;
            foreach (DataRow dr in dt.Rows)
            {
                // Po is declared outside the loop but gets a new instance at the top of each pass,
                // so entries in the list never share an object.
                Po = new Outsourcing_PurchaseOrder();
                // Integer columns are turned into text and then parsed with
                // Convert.ToInt32(string). A DBNull cell becomes an empty string and throws
                // FormatException. Text with a fractional part, such as "3.0", also fails the
                // integer parse. These columns must therefore hold non-null whole numbers.
                Po.FPOStyle = Convert.ToInt32(dr["FPOStyle"].ToString());
                Po.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                // Text fields, the date included, are stored only as the result of Encrypt with
                // the shared key. If the column holds a DateTime, ToString formats it in the
                // current culture before it is passed on, so the encrypted text depends on that
                // culture.
                Po.FDate = Encrypt(dr["FDate"].ToString(), key);
                Po.FDeptName = Encrypt(dr["FDeptName"].ToString(), key);
                Po.FPOStyleName = Encrypt(dr["FPOStyleName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FBillNo = Encrypt(dr["FBillNo"].ToString(), key);
                Po.FEmpID = Convert.ToInt32(dr["FEmpID"].ToString());
                Po.FEmpID_DSPName = Encrypt(dr["FEmpID_DSPName"].ToString(), key);

                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());

                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                Po.FItemName_DSPName = Encrypt(dr["FItemName_DSPName"].ToString(), key);
                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FBaseUnit_DSPName = Encrypt(dr["FBaseUnit_DSPName"].ToString(), key);
                // Decimal columns also go through text. ToString and Convert.ToDecimal(string)
                // both use the current culture, so a value such as 12.5 is formatted and parsed
                // with the same decimal separator. A DBNull cell becomes an empty string and
                // throws FormatException.
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());

                Po.FPriceDiscount = Convert.ToDecimal(dr["FPriceDiscount"].ToString());
                Po.FAllAmount = Convert.ToDecimal(dr["FAllAmount"].ToString());


                Po.DeliveryDate = Encrypt(dr["DeliveryDate"].ToString(), key);
                Po.FPriceDecimal = Convert.ToDecimal(dr["FPriceDecimal"].ToString());
                Po.FQtyDecimal = Convert.ToDecimal(dr["FQtyDecimal"].ToString());
                Po.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                Po.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);

                // FDefaultLoc is one of the few columns checked for DBNull, and a null location
                // becomes 0 instead of throwing. The non-null branch converts the object directly,
                // not its text, so any numeric column type is accepted; for example, a stored 3
                // becomes 3.
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                // A null stock name still goes through Encrypt as an empty string, so both
                // branches set FSTockName from Encrypt.
                if (dr["FSTockName"] == DBNull.Value)
                {
                    Po.FSTockName = Encrypt("", key);
                }
                else
                {
                    Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                }
                // A null FSPID becomes 0, the same as FDefaultLoc. A non-null value, however, is
                // parsed from its text, so it must be a whole number.
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                // There is no DBNull check here. DBNull.ToString() returns an empty string, so a
                // null place name is stored as Encrypt of an empty string.
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);

                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);

                // The object overload of Convert.ToBoolean takes a bool column value directly and
                // treats any nonzero number as true, so 1 gives true and 0 gives false. A DBNull
                // cell throws InvalidCastException.
                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                // The column is read under the name Fauxprice. The DataColumnCollection lookup
                // behind the row indexer falls back to a case-insensitive match when no column has
                // that exact casing.
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());

                Po.FAuxTaxPrice = Convert.ToDecimal(dr["FAuxTaxPrice"].ToString());

                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);

                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());

                // Same object-based boolean conversion as FISKFPeriod, so this column accepts a
                // bool or a number but not DBNull.
                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());

                //库存数量
                if (dr["FInventory"] == DBNull.Value)
                {
                    // A null stock quantity defaults to 0, so a row without an inventory figure
                    // reads as no stock instead of raising an error.
                    Po.FInventory = 0;
                }
                else
                {
                    Po.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                }
                // FBatchManager is converted from its text, so only "True" or "False" parse, in
                // any letter case and with surrounding whitespace allowed. A bool column formats
                // as one of these. A numeric 1 would format as "1" and throw FormatException,
                // unlike the object overload used for the other flags in this method.
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"].ToString());

                // The row is added only after every field has been set. If any conversion throws,
                // the exception leaves the method and no partial list is returned.
                POs.Add(Po);
            }
            return POs;
        }

        /// <summary>
        /// Builds one Outsourcing_ReceiptNotice for each row, in row order. It maps the same header
        /// and source or order link columns as the purchase-order mapping, and it also reads the
        /// FDCStockID and FDCSPID location columns and a batch number. It has no price-discount,
        /// amount, tax-price or inventory columns.
        /// </summary>
        public static List<Outsourcing_ReceiptNotice> GetOutsourcingRNList(DataTable dt)
        {
            List<Outsourcing_ReceiptNotice> Pos = new List<Outsourcing_ReceiptNotice>();
            // As in the other mappings, Po gets a new instance on every pass, so each list entry
            // is a separate object.
            Outsourcing_ReceiptNotice Po;
            foreach (DataRow dr in dt.Rows)
            {
                Po = new Outsourcing_ReceiptNotice();
                Po.FPOStyle = Convert.ToInt32(dr["FPOStyle"].ToString());
                Po.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                Po.FDate = Encrypt(dr["FDate"].ToString(), key);
                Po.FDeptName = Encrypt(dr["FDeptName"].ToString(), key);
                Po.FPOStyleName = Encrypt(dr["FPOStyleName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FBillNo = Encrypt(dr["FBillNo"].ToString(), key);
                Po.FEmpID = Convert.ToInt32(dr["FEmpID"].ToString());
                Po.FEmpID_DSPName = Encrypt(dr["FEmpID_DSPName"].ToString(), key);

                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());

                // FDCStockID and FDCSPID have no DBNull guard, unlike FSPID, so a null value in
                // either column throws FormatException from the string parse.
                Po.FDCStockID = Convert.ToInt32(dr["FDCStockID"].ToString());
                Po.FDCStockName = Encrypt(dr["FDCStockName"].ToString(), key);

                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FDCSPID = Convert.ToInt32(dr["FDCSPID"].ToString());
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                Po.FDCSPIDName = Encrypt(dr["FDCSPIDName"].ToString(), key);
                // Here FBatchManager goes through the object overload, so a bool column or a
                // number works. In the purchase-order mapping it is parsed from text instead.
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                Po.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                Po.FBarCode = Encrypt(dr["FBarCode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                Po.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);

                Po.FName = Encrypt(dr["FName"].ToString(), key);
                Po.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);

                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                // FSTockName has no DBNull branch in this method. A null cell still yields Encrypt
                // of an empty string, because DBNull.ToString() returns an empty string.
                Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                // A null place name likewise becomes Encrypt of an empty string. The integer and
                // decimal columns in this method have no such fallback.
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);

                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());

                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);

                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());

                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);

                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());

                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());

                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());

                // A conversion failure in any row aborts the whole call, so a caller gets either
                // every row or an exception.
                Pos.Add(Po);
            }
            return Pos;
        }

        /// <summary>
        /// Builds one ProductStorage_TaskReport for each row. It carries item, unit, customer,
        /// batch and barcode text, stock location, shelf-life fields, the FICMOInterID and
        /// FICMOBillNo pair, and the source and order link IDs. The stock quantity is read as a
        /// required decimal.
        /// </summary>
        public static List<ProductStorage_TaskReport> GetProductICMORptList(DataTable dt)
        {
            List<ProductStorage_TaskReport> Pos = new List<ProductStorage_TaskReport>();

            ProductStorage_TaskReport Po;
            foreach (DataRow dr in dt.Rows)
            {
                Po = new ProductStorage_TaskReport();
                Po.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.Fdate = Encrypt(dr["Fdate"].ToString(), key);
                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                Po.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                // FInventory is parsed without a DBNull check in this method, so a null quantity
                // throws FormatException. The purchase-order mapping turns a null quantity into 0
                // instead.
                Po.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                // The batch number is read from and stored under the name asFBatchNo, unlike
                // FBatchNo in the receipt-notice and ProductionChuku mappings.
                Po.asFBatchNo = Encrypt(dr["asFBatchNo"].ToString(), key);
                Po.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);

                // The DBNull-to-0 handling for FDefaultLoc and FSPID matches the purchase-order
                // mapping. For example, a row with no default location yields FDefaultLoc 0 and a
                // row with no place yields FSPID 0.
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);

                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);

                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());


                // FICMOInterID must be a non-null integer. FICMOBillNo is stored only in encrypted
                // form, so callers that need the bill number text must reverse Encrypt.
                Po.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                Po.FICMOBillNo = Encrypt(dr["FICMOBillNo"].ToString(), key);
                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                // One object is appended per row, so the result count equals dt.Rows.Count when no
                // row throws.
                Pos.Add(Po);
            }
            return Pos;
        }

        /// <summary>
        /// Builds one ProductStorage_ProductionTask for each row. It reads the same columns as the
        /// task-report mapping plus FWorkShopName and FWorkShopNumber, so the table must also
        /// contain those two columns.
        /// </summary>
        public static List<ProductStorage_ProductionTask> GetProductICMOList(DataTable dt)
        {
            List<ProductStorage_ProductionTask> Pos = new List<ProductStorage_ProductionTask>();

            ProductStorage_ProductionTask Po;
            foreach (DataRow dr in dt.Rows)
            {
                Po = new ProductStorage_ProductionTask();
                Po.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.Fdate = Encrypt(dr["Fdate"].ToString(), key);
                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                Po.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                // FInventory has no DBNull guard in this method either, so a null stock quantity
                // throws rather than becoming 0.
                Po.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                Po.asFBatchNo = Encrypt(dr["asFBatchNo"].ToString(), key);
                Po.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                // Workshop name and number are both treated as text and encrypted. A null cell
                // becomes Encrypt of an empty string, not an error.
                Po.FWorkShopName = Encrypt(dr["FWorkShopName"].ToString(), key);
                Po.FWorkShopNumber = Encrypt(dr["FWorkShopNumber"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                // A null FSPID yields 0. A non-null value must be a whole number in text form or
                // the parse throws.
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);
                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());

                // FICMOInterID, FInterID and the source and order entry IDs all use the string
                // parse, so each must be present and integral in every row.
                Po.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                Po.FICMOBillNo = Encrypt(dr["FICMOBillNo"].ToString(), key);
                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                // The list keeps the row order of dt. No sorting or de-duplication is done, so
                // duplicate rows produce duplicate entries.
                Pos.Add(Po);
            }
            return Pos;
        }

        /// <summary>
        /// Builds one ProductionChuku_Task for each row. Beyond the task-report columns, it reads
        /// the FAuxQtyMust and FQtyMust quantities, FSCSPID, batch number, department ID and name,
        /// cost-object ID and name, and workshop name and number.
        /// </summary>
        public static List<ProductionChuku_Task> GetProductChukuTaskList(DataTable dt)
        {
            List<ProductionChuku_Task> Pos = new List<ProductionChuku_Task>();
            ProductionChuku_Task Po;
            foreach (DataRow dr in dt.Rows)
            {
                Po = new ProductionChuku_Task();
                Po.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.Fdate = Encrypt(dr["Fdate"].ToString(), key);
                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                Po.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                // A null FInventory throws FormatException here, as in the other ProductionChuku
                // and ProductStorage mappings.
                Po.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                // Both required quantities are parsed as culture-dependent decimals and must be
                // non-null. For example, a cell holding 2.5 under a culture that uses a dot
                // separator gives 2.5m.
                Po.FAuxQtyMust = Convert.ToDecimal(dr["FAuxQtyMust"].ToString());
                Po.FQtyMust = Convert.ToDecimal(dr["FQtyMust"].ToString());
                // FSCSPID is parsed without a DBNull check, unlike FSPID below, so a null value in
                // this column throws.
                Po.FSCSPID = Convert.ToInt32(dr["FSCSPID"].ToString());
                Po.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                Po.FBarCode = Encrypt(dr["FBarCode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                Po.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                Po.FDeptID_DSPName = Encrypt(dr["FDeptID_DSPName"].ToString(), key);
                Po.FCostObjName = Encrypt(dr["FCostObjName"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);
                // FCostOBJID is the integer that goes with the encrypted FCostObjName read just
                // above. Both are read from the same row, and the ID must be non-null.
                Po.FCostOBJID = Convert.ToInt32(dr["FCostOBJID"].ToString());
                Po.FWorkShopName = Encrypt(dr["FWorkShopName"].ToString(), key);
                Po.FWorkShopNumber = Encrypt(dr["FWorkShopNumber"].ToString(), key);

                // FDefaultLoc and FSPID again default to 0 when the cell is DBNull.
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);

                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);

                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());


                Po.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                Po.FICMOBillNo = Encrypt(dr["FICMOBillNo"].ToString(), key);
                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                // Each task object is complete when it is added. A failure in any row discards the
                // list built so far.
                Pos.Add(Po);
            }
            return Pos;
        }

        /// <summary>
        /// Builds one ProductionChuku_Invln for each row. It adds bill and status columns to the
        /// ProductionChuku_Task set and drops FAuxQtyMust, FQtyMust, FSCSPID and the workshop
        /// columns.
        /// </summary>
        public static List<ProductionChuku_Invln> GetProductChukuInvlnList(DataTable dt)
        {
            List<ProductionChuku_Invln> Pos = new List<ProductionChuku_Invln>();
            ProductionChuku_Invln Po;
            foreach (DataRow dr in dt.Rows)
            {
                Po = new ProductionChuku_Invln();
                Po.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                Po.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                Po.Fdate = Encrypt(dr["Fdate"].ToString(), key);
                Po.FModel = Encrypt(dr["FModel"].ToString(), key);
                Po.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                Po.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                Po.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                Po.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                Po.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                Po.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());
                Po.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                Po.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                // FPeerStateCancelVerification, FStatus, FVchInterID, FListEntryID and
                // FBOSCloseFlag are stored as integers parsed from text. FRedFlag, FHookStatus,
                // FCancellation and FCheck are stored as encrypted text, so the two groups must be
                // compared in different ways.
                Po.FPeerStateCancelVerification = Convert.ToInt32(dr["FPeerStateCancelVerification"].ToString());
                // FRedFlag is kept exactly as the column's text before Encrypt. If the column is a
                // bool, that text is "True" or "False"; a numeric column gives its digits.
                Po.FRedFlag = Encrypt(dr["FRedFlag"].ToString(), key);
                Po.FStatus = Convert.ToInt32(dr["FStatus"].ToString());
                Po.FHookStatus = Encrypt(dr["FHookStatus"].ToString(), key);
                Po.FBillNo = Encrypt(dr["FBillNo"].ToString(), key);
                Po.FCancellation = Encrypt(dr["FCancellation"].ToString(), key);
                Po.FCheck = Encrypt(dr["FCheck"].ToString(), key);
                // FVchInterID and FListEntryID have no DBNull guard, so every row must carry both
                // IDs as integers.
                Po.FVchInterID = Convert.ToInt32(dr["FVchInterID"].ToString());
                Po.FListEntryID = Convert.ToInt32(dr["FListEntryID"].ToString());
                Po.FBOSCloseFlag = Convert.ToInt32(dr["FBOSCloseFlag"].ToString());
                Po.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                Po.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                Po.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                Po.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                Po.FDeptID_DSPName = Encrypt(dr["FDeptID_DSPName"].ToString(), key);
                Po.FCostObjName = Encrypt(dr["FCostObjName"].ToString(), key);
                Po.FCostOBJID = Convert.ToInt32(dr["FCostOBJID"].ToString());

                // FKFDate is taken as text, not parsed as a date, so any value, including an empty
                // cell, is accepted and encrypted.
                Po.FKFDate = Encrypt(dr["FKFDate"].ToString(), key);
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    Po.FDefaultLoc = 0;
                }
                else
                {
                    Po.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }
                Po.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                if (dr["FSPID"] == DBNull.Value)
                {
                    Po.FSPID = 0;
                }
                else
                {
                    Po.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                Po.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                // FExplanation and FNote are read later here than in the other mappings, but the
                // order of assignments does not matter, since each field is set independently from
                // its own column.
                Po.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                Po.FNote = Encrypt(dr["FNote"].ToString(), key);
                Po.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                Po.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);

                Po.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                Po.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                Po.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                // Fauxprice resolves to the price column through the same case-insensitive
                // fallback as in the other mappings.
                Po.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());


                Po.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                Po.FICMOBillNo = Encrypt(dr["FICMOBillNo"].ToString(), key);
                Po.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                Po.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                Po.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                Po.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                Po.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                Po.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                Po.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                Po.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                Po.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                Pos.Add(Po);
            }
            // The list has one ProductionChuku_Invln per row of dt and is empty when the table has
            // no rows.
            return Pos;
        }

   
    }



}
