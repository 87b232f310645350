/*
 * Converts query results held in a DataTable into lists of model objects, one object per row and
 * in row order. Most text columns go through Encrypt with the shared key before they are stored.
 * Ids, quantities, flags and some dates are parsed into typed values instead. Every named mapper
 * reads its columns by name, so each listed column must exist in the table or the indexer throws.
 * TableToList<T> is a general reflection-based mapper that fills any writable property whose name
 * matches a column name.
 */
using System;
using System.Collections.Generic;
using PDAWebService.model;
using System.Data;

namespace PDAWebService
{
    public partial class Common
    {
        //取出车间列表
        public static List<Workshop> GetWorkshopList(DataTable dt)
        {
            // Each row yields one Workshop, with the name encrypted, the number kept as plain text
            // and the id parsed. An empty table gives an empty list.
            List<Workshop> list = new List<Workshop>();
            foreach (DataRow dr in dt.Rows)
            {
                Workshop work = new Workshop();
                work.FName = Encrypt(dr["FWorkShopName"].ToString(),key);
                work.FNumber = dr["FWorkShopNumber"].ToString(); ;
                // A DBNull cell's ToString() is "", and Convert.ToInt32("") throws
                // FormatException, so FItemID must be non-null in every row. For example, "12"
                // becomes 12.
                work.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                list.Add(work);
            }

            return list;
        }
        //查询价格表
        public static List<ICPrcPly> Find_ICPrcPly(DataTable dt)
        {
            // All four columns are copied as plain strings, with no encryption and no parsing. A
            // null cell becomes "" rather than throwing, so only a missing column makes this
            // method fail.
            List<ICPrcPly> list = new List<ICPrcPly>();

            foreach (DataRow dr in dt.Rows)
            {
                ICPrcPly work = new ICPrcPly();
                work.FItemID = dr["FItemID"].ToString();
                work.FNumber = dr["FNumber"].ToString(); ;
                work.FName = dr["FName"].ToString();
                // The price stays text, so its form is whatever the cell's ToString gives under
                // the server culture. For example, a decimal 12.50 becomes "12.50", or "12,50"
                // under a comma-decimal culture.
                work.FPrice = dr["FPrice"].ToString();
                list.Add(work);
            }

            return list;
        }
        //SN信息
        public static List<SnInfo> GetSnList(DataTable dt)
        {
            // Only FPDASn is read, so every other SnInfo member keeps its default value.
            List<SnInfo> list = new List<SnInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                SnInfo sn = new SnInfo();
                sn.FPDASn = Encrypt(dr["FPDASn"].ToString(), key); ;
                list.Add(sn);
            }

            return list;
        }
        public static List<SnInfo> GetPDASnCount(DataTable dt)
        {
            // Each row's FCount is parsed into SnInfo.FCount and nothing else is set. A single-row
            // count query gives a one-element list.
            List<SnInfo> list = new List<SnInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                SnInfo sn = new SnInfo();
                // Convert.ToInt16 accepts only -32768 to 32767. A count of 40000 throws
                // OverflowException, and a null cell throws FormatException.
                sn.FCount =Convert.ToInt16( dr["FCount"].ToString()); ;
                list.Add(sn);
            }

            return list;
        }
        //查询条码信息
        public static List<InvByBarcode> GetInvByBarcode(DataTable dt)
        {
            // Builds one InvByBarcode per row. Stock, place and unit ids are parsed as int and the
            // base quantity as decimal. Text fields are encrypted, except FKFPeriod and FKFDate,
            // which stay plain.
            List<InvByBarcode> list = new List<InvByBarcode>();
            foreach (DataRow dr in dt.Rows)
            {
                InvByBarcode wi = new InvByBarcode();
                wi.FStockID = Convert.ToInt32(dr["FStockID"].ToString());
                wi.FStockNumber = Encrypt(dr["FStockNumber"].ToString(),key);
                wi.FStockName = Encrypt(dr["FStockName"].ToString(),key);
                wi.FStockPlaceID = Convert.ToInt32(dr["FStockPlaceID"].ToString());
                wi.FStockPlaceNumber = Encrypt(dr["FStockPlaceNumber"].ToString(),key);
                wi.FItemName = Encrypt(dr["FItemName"].ToString(),key);
                wi.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(),key);               
                wi.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                wi.FItemNumber = Encrypt(dr["FItemNumber"].ToString(),key);
                // FModel is the only column null-checked here. A null model is sent as Encrypt("")
                // so the field always holds an encrypted value.
                if (dr["FModel"] == DBNull.Value)
                {
                    wi.FModel = Encrypt("", key);
                }
                else {
                    wi.FModel = Encrypt(dr["FModel"].ToString(), key);
                }   
                wi.FBaseUnitID = Convert.ToInt32(dr["FBaseUnitID"].ToString());
                wi.FBaseUnitNumber = Encrypt(dr["FBaseUnitNumber"].ToString(),key);
                wi.FBaseUnitName = Encrypt(dr["FBaseUnitName"].ToString(),key);
                // The quantity is parsed from its string form under the current culture, so "12.5"
                // gives 12.5m. A null cell throws FormatException.
                wi.FBaseUnitQty = Convert.ToDecimal(dr["FBaseUnitQty"].ToString());
                wi.FBatchNo = Encrypt(dr["FBatchNo"].ToString(),key);
                // These two columns are copied without encryption, so a null cell simply becomes
                // "".
                wi.FKFPeriod = dr["FKFPeriod"].ToString();
                wi.FKFDate = dr["FKFDate"].ToString();
                list.Add(wi);

            }

            return list;
        }
        //查询库存信息
        public static List<InvByStock> GetInv(DataTable dt)
        {
            // Only FQty is read. The other InvByStock members stay at their defaults, which suits
            // a query that returns just a quantity.
            List<InvByStock> list = new List<InvByStock>();
            foreach (DataRow dr in dt.Rows)
            {
                InvByStock wi = new InvByStock();
                // Same rule as the other decimal parses: the cell must be non-null and readable in
                // the current culture.
                wi.FQty = Convert.ToDecimal(dr["FQty"].ToString());
              
                list.Add(wi);

            }

            return list;
        }
        //查询批号设置信息
        public static List<BatchSet> GetBatchSet(DataTable dt)
        {
            // All six batch settings are copied as plain strings, including numeric-looking ones
            // such as FLength, FStart and FStep. Nothing is parsed here, and null cells become "".
            List<BatchSet> list = new List<BatchSet>();
            foreach (DataRow dr in dt.Rows)
            {
                BatchSet wi = new BatchSet();
                wi.FEnd = dr["FEnd"].ToString();
                wi.FHead = dr["FHead"].ToString();
                wi.FLength = dr["FLength"].ToString();
                wi.FStart = dr["FStart"].ToString();
                wi.FStep = dr["FStep"].ToString();
                wi.FTail = dr["FTail"].ToString();
                list.Add(wi);
                
            }

            return list;
        }
        //查询库存信息
        public static List<InvByStock> GetInvByStock(DataTable dt)
        {
            // Fills the same InvByStock type as GetInv, plus the item, unit, barcode and batch
            // text. FQty is parsed first, so a bad quantity throws before any field is encrypted.
            List<InvByStock> list = new List<InvByStock>();
            foreach (DataRow dr in dt.Rows)
            {
                InvByStock wi = new InvByStock();
                wi.FQty = Convert.ToDecimal(dr["FQty"].ToString());
                // A null model becomes Encrypt(""), matching the handling in GetInvByBarcode.
                if (dr["FModel"] == DBNull.Value)
                {
                    wi.FModel = Encrypt("", key);
                }
                else
                {
                    wi.FModel = Encrypt(dr["FModel"].ToString(), key);
                }
                wi.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                wi.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                wi.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                wi.FItemNumber = Encrypt(dr["FItemNumber"].ToString(), key);
                wi.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                wi.FKFPeriod = dr["FKFPeriod"].ToString();
                wi.FKFDate = dr["FKFDate"].ToString();
                list.Add(wi);

            }

            return list;
        }
        //查询单据条码跟踪信息
        public static List<SnInfoFromStockBill> GetSnInfoFromSB(DataTable dt)
        {
            // Maps document tracking rows. Date, serial, partner, item and model are encrypted,
            // while the bill number and transaction type stay plain.
            List<SnInfoFromStockBill> list = new List<SnInfoFromStockBill>();
            foreach (DataRow dr in dt.Rows)
            {
                SnInfoFromStockBill work = new SnInfoFromStockBill();
                // The check date is turned into text by the cell's ToString under the server
                // culture, so the encrypted string's layout follows that culture.
                work.FCheckDate = Encrypt(dr["FCheckDate"].ToString(), key);
                work.FPDASn = Encrypt(dr["FPDASn"].ToString(), key);
                work.FWanglaiName = Encrypt(dr["FWanglaiName"].ToString(), key);
                work.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                if (dr["FModel"] == DBNull.Value)
                {
                    work.FModel = Encrypt("", key);
                }
                else
                {
                    work.FModel = Encrypt(dr["FModel"].ToString(), key);
                }   
                work.FBillNo = dr["FBillNo"].ToString();
                // FTranType is converted from the raw object, not from a string, so any numeric
                // column type works; a decimal 41.6 rounds to 42, then becomes "42". A DBNull cell
                // throws InvalidCastException.
                work.FTranType = Convert.ToInt32(dr["FTranType"]).ToString();
                list.Add(work);
            }

            return list;
        }
        //dataTable 转换List集合
        public static List<T> TableToList<T>(DataTable table)
        {
            // Generic mapper: creates a T per row and copies each column into the public property
            // of the same name, converting to that property's type.
            try
            {
                // An empty table returns a fresh empty list. A null table throws
                // NullReferenceException here, which the catch turns into a null result.
                if (table.Rows.Count == 0)
                {
                    return new List<T>();
                }
                else
                {
                    List<T> list = new List<T>();
                    // The variable is reassigned to a new instance for each row, so each list
                    // element is a separate object.
                    T model = default(T);
                    foreach (DataRow row in table.Rows)
                    {
                        //创建一个实例类型
                        model = Activator.CreateInstance<T>();

                        foreach (DataColumn column in row.Table.Columns)
                        {
                            object columnvalue = row[column.ColumnName];
                            // GetProperty matches names exactly and is case-sensitive. Columns
                            // without a matching property are skipped, and properties without a
                            // column keep their defaults.
                            System.Reflection.PropertyInfo pi = model.GetType()
                            .GetProperty(column.ColumnName);
                            // Null and DBNull cells are skipped, so an int? property stays null
                            // and an int property stays 0.
                            if (pi != null && pi.CanWrite && columnvalue != null && !Convert.IsDBNull(columnvalue))
                            {
                                 // Nullable.GetUnderlyingType unwraps int? to int because
                                 // ChangeType cannot target Nullable<T> directly. A decimal 3.0m
                                 // fills an int? with 3, and 2.5m gives 2 because the conversion
                                 // rounds to even.
                                 pi.SetValue(model, Convert.ChangeType(columnvalue, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType), null);
                            }
                        }
                        list.Add(model);
                    }
                    return list;
                }
            }
            catch
            {
                // Any exception, such as a failed conversion or a T without a parameterless
                // constructor, discards the rows built so far. Callers must therefore tell a null
                // result apart from an empty list.
                return null;
            }
        }
        //查询序列号详细信息2015-09-19
        public static List<Select_SerialNO > GetSelectSN(DataTable dt)
        {
            // Nearly every field of Select_SerialNO is encrypted. Columns that may be null are
            // checked first and become Encrypt("") instead of an encrypted conversion of the cell.
            List<Select_SerialNO > list = new List<Select_SerialNO>();
            foreach (DataRow dr in dt.Rows)
            {
                Select_SerialNO work = new Select_SerialNO();
                work.FSerialNum = Encrypt(dr["FSerialNum"].ToString(), key);
                work.FSerialClassID = Encrypt(dr["FSerialClassID"].ToString(), key);
                work.FSerialID = Encrypt(dr["FSerialID"].ToString(), key);
                work.FItemNumber = Encrypt(dr["FItemNumber"].ToString(), key);
                work.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                if (dr["FModel"]==DBNull.Value)
                {
                    work.FModel = Encrypt("", key);
                }
                else
            	{
                    work.FModel = Encrypt(dr["FModel"].ToString(), key);
            	}   
	
                // The same null-to-Encrypt("") pattern repeats for aux property, batch number,
                // FKFPeriod, FKFDate, FLimitDate and partner name.
                if (dr["FAuxPropName"]==DBNull.Value)
                {
                    work.FAuxPropName= Encrypt("", key);
                }
                else
            	{
                    work.FAuxPropName = Encrypt(dr["FAuxPropName"].ToString(), key);
            	}   
                work.FTranType = Encrypt(dr["FTranType"].ToString(), key);
                if (dr["FBatchNo"] == DBNull.Value)
                {
                    work.FBatchNo = Encrypt("", key);
                }
                else
                {
                    work.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                }
                if (dr["FKFPeriod"] == DBNull.Value)
                {
                    work.FKFPeriod = Encrypt("", key);
                }
                else
                {
                    work.FKFPeriod = Encrypt(dr["FKFPeriod"].ToString(), key);
                }

                // FSumSort, FBillType, FOutIn, FCheck and FTranType are not null-checked. A DBNull
                // cell still yields Encrypt("") because DBNull.ToString() returns "".
                work.FSumSort = Encrypt(dr["FSumSort"].ToString(), key);
                if (dr["FKFDate"] == DBNull.Value)
                {
                    work.FKFDate = Encrypt("", key);
                }
                else
                {
                    work.FKFDate = Encrypt(dr["FKFDate"].ToString(), key);
                }
                if (dr["FLimitDate"] == DBNull.Value)
                {
                    work.FLimitDate = Encrypt("", key);
                }
                else
                {
                    work.FLimitDate = Encrypt(dr["FLimitDate"].ToString(), key);
                }
                work.FBillType = Encrypt(dr["FBillType"].ToString(), key);
                work.FOutIn = Encrypt(dr["FOutIn"].ToString(),key);
                work.FCheck = Encrypt(dr["FCheck"].ToString(),key);
                if (dr["FWanglaiName"] == DBNull.Value)
                {
                    work.FWanglaiName = Encrypt("", key);
                }
                else
                {
                    work.FWanglaiName = Encrypt(dr["FWanglaiName"].ToString(), key);
                }
                work.FBillNo = Encrypt(dr["FBillNo"].ToString(),key);
                work.FDate = Encrypt(dr["FDate"].ToString(), key);
                // These four fields stay plain text even though the neighbouring stock and place
                // names are encrypted.
                work.FSNListID = dr["FSNListID"].ToString();
                work.FInterID = dr["FInterID"].ToString();
                work.FStockNumber = dr["FStockNumber"].ToString();
                work.FStockName = Encrypt(dr["FStockName"].ToString(), key);
                work.FStockPlaceNumber = dr["FStockPlaceNumber"].ToString();
                work.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                list.Add(work);

            }

            return list;
        }
        //查询物料序列号信息
        public static List<ItemSnInfo> GetItemSnInfo(DataTable dt)
        {
            // Only the item name is encrypted. The item number and serial number stay plain.
            List<ItemSnInfo> list = new List<ItemSnInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                ItemSnInfo work = new ItemSnInfo();
                work.FNumber = dr["FNumber"].ToString();
                work.FName = Encrypt(dr["FName"].ToString(), key);
                work.FSerialNum = dr["FSerialNum"].ToString();
        
                list.Add(work);

            }

            return list;
        }
 /// <summary>
        /// 盘库单序列号信息
 /// </summary>
 /// <param name="dt"></param>
 /// <returns></returns>
        public static List<ItemStockSnStatus> GetItemStockSnStatus(DataTable dt)
        {
            // Maps stock-count serial status rows. The status is parsed and the bill name
            // encrypted, while the checker id and bill number stay plain.
            List<ItemStockSnStatus> list = new List<ItemStockSnStatus>();
            foreach (DataRow dr in dt.Rows)
            {
                ItemStockSnStatus work = new ItemStockSnStatus();
                // FStatus must be non-null and within the Int16 range, or the whole conversion
                // throws.
                work.FStatus = Convert.ToInt16(dr["FStatus"].ToString());
                work.FCheckerID = dr["FCheckerID"].ToString();
                work.FBillNo = dr["FBillNo"].ToString();
                work.FBillName = Encrypt(dr["FBillName"].ToString(), key);

                list.Add(work);

            }

            return list;
        }
        /// <summary>
        /// 取出调拨分单列表
        /// </summary>
        /// <param name="dt">data</param>
        /// <returns>List<Select_DistributionList></returns>
        public static List<Select_DistributionList> GetDistributionList(DataTable dt)
        {
            // The largest mapper: it fills ints, decimals, bools, DateTimes and many encrypted
            // strings per row. A null in any unguarded numeric or date column throws, and no
            // partial list is returned.
            List<Select_DistributionList> list = new List<Select_DistributionList>();
            foreach (DataRow dr in dt.Rows)
            {
                Select_DistributionList work = new Select_DistributionList();
                work.FAuditFlag = Convert.ToInt32(dr["FAuditFlag"].ToString());
                work.FBillNo = Encrypt(dr["FBillNo"].ToString(), key);
                work.FAllocateCargoUser = Encrypt(dr["FAllocateCargoUser"].ToString(),key);
                work.FAllocateCargoUser_FNDName = Encrypt(dr["FAllocateCargoUser_FNDName"].ToString(),key);
                work.FAllocateCargoUser_DSPName = Encrypt(dr["FAllocateCargoUser_DSPName"].ToString(),key);
                work.FAllocateCargoType = Encrypt(dr["FAllocateCargoType"].ToString(),key);
                work.FID = Convert.ToInt32(dr["FID"].ToString());
                work.FAllocateCargoRate = Encrypt(dr["FAllocateCargoRate"].ToString(),key);
                work.FModifier = Encrypt(dr["FModifier"].ToString(),key);
                work.FModifier_FNDName = Encrypt(dr["FModifier_FNDName"].ToString(),key);
                work.FModifier_DSPName = Encrypt(dr["FModifier_DSPName"].ToString(),key);
                work.FChecker = Encrypt(dr["FChecker"].ToString(),key);
                work.FChecker_FNDName = Encrypt(dr["FChecker_FNDName"].ToString(),key);
                work.FChecker_DSPName = Encrypt(dr["FChecker_DSPName"].ToString(),key);
                work.FCancellation = Encrypt(dr["FCancellation"].ToString(),key);
                work.FRequestBrID = Convert.ToInt32(dr["FRequestBrID"].ToString());
                work.FRequestBrID_FNDName = Encrypt(dr["FRequestBrID_FNDName"].ToString(),key);
                work.FRequestBrID_DSPName = Encrypt(dr["FRequestBrID_DSPName"].ToString(),key);
                work.FAllocateBrID = Convert.ToInt32(dr["FAllocateBrID"].ToString());
                work.FAllocateBrID_FNDName = Encrypt(dr["FAllocateBrID_FNDName"].ToString(),key);
                work.FAllocateBrID_DSPName = Encrypt(dr["FAllocateBrID_DSPName"].ToString(),key);
                work.FAllocateStockID = Convert.ToInt32(dr["FAllocateStockID"].ToString());
                work.FAllocateStockID_FNDName = Encrypt(dr["FAllocateStockID_FNDName"].ToString(),key);
                work.FAllocateStockID_DSPName = Encrypt(dr["FAllocateStockID_DSPName"].ToString(),key);
                work.FAllocatePlaceID = Convert.ToInt32(dr["FAllocatePlaceID"].ToString());
                work.FAllocatePlaceID_FNDName = Encrypt(dr["FAllocatePlaceID_FNDName"].ToString(),key);
                work.FAllocatePlaceID_DSPName = Encrypt(dr["FAllocatePlaceID_DSPName"].ToString(), key);
                work.FBatchNo = Encrypt(dr["FBatchNo"].ToString(),key);
                // Convert.ToBoolean on the raw object treats a bit column as true or false and a
                // nonzero integer as true. A DBNull cell throws InvalidCastException.
                work.FIsPositionsManage  = Convert.ToBoolean(dr["FIsPositionsManage"]);
                work.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                work.FAuxPropID_DSPName = Encrypt(dr["FAuxPropID_DSPName"].ToString(),key);
                work.FAllocateUnit = Encrypt(dr["FAllocateUnit"].ToString(),key);
                work.FAllocateUnit_FNDName = Encrypt(dr["FAllocateUnit_FNDName"].ToString(),key);
                work.FAllocateUnit_DSPName = Encrypt(dr["FAllocateUnit_DSPName"].ToString(),key);
                work.FAllocateQty = Convert.ToDecimal(dr["FAllocateQty"].ToString());
                work.FCheckQty = Convert.ToDecimal(dr["FCheckQty"].ToString());
                work.FAllocateAmount = Encrypt(dr["FAllocateAmount"].ToString(),key);
                work.FBaseUnit = Encrypt(dr["FBaseUnit"].ToString(),key);
                work.FBaseUnit_FNDName = Encrypt(dr["FBaseUnit_FNDName"].ToString(),key);
                work.FBaseUnit_DSPName = Encrypt(dr["FBaseUnit_DSPName"].ToString(), key);
                work.FBaseQty = Convert.ToDecimal(dr["FBaseQty"].ToString());
                work.FSecCoefficient = Encrypt(dr["FSecCoefficient"].ToString(),key);
                work.FSecQty = Convert.ToDecimal(dr["FSecQty"].ToString());
                work.FRequestQty = Convert.ToDecimal(dr["FRequestQty"].ToString());
                work.FRequestAmount = Encrypt(dr["FRequestAmount"].ToString(),key);
                work.FMonthSaleQty = Convert.ToDecimal(dr["FMonthSaleQty"].ToString());
                work.FOrderPrice = Convert.ToDecimal(dr["FOrderPrice"].ToString());
                work.FPrice = Convert.ToDecimal(dr["FPrice"].ToString());
                work.FOutRate = Encrypt(dr["FOutRate"].ToString(),key);
                work.FID_SRC1 = Encrypt(dr["FID_SRC1"].ToString(),key);
                work.FEntryID_SRC1 = Encrypt(dr["FEntryID_SRC1"].ToString(),key);
                work.FSupplierID = Convert.ToInt32(dr["FSupplierID"].ToString());
                work.FSupplierID_FNDName = Encrypt(dr["FSupplierID_FNDName"].ToString(),key);
                work.FSupplierID_DSPName = Encrypt(dr["FSupplierID_DSPName"].ToString(),key);
                work.FNOTE1 = Encrypt(dr["FNOTE1"].ToString(),key);
                work.FClassID_SRC1 = Encrypt(dr["FClassID_SRC1"].ToString(),key);
                work.FClassID_SRC1_FNDName = Encrypt(dr["FClassID_SRC1_FNDName"].ToString(),key);
                work.FClassID_SRC1_DSPName = Encrypt(dr["FClassID_SRC1_DSPName"].ToString(), key);
                work.FBillNo_SRC1 = Encrypt(dr["FBillNo_SRC1"].ToString(),key);
                // The && short-circuits, so a DBNull cell gives false without calling ToBoolean.
                work.FIsPositionsManage1 = (dr["FIsPositionsManage1"] != DBNull.Value) && Convert.ToBoolean(dr["FIsPositionsManage1"]);
                work.FAllocateCargoDate = Encrypt(dr["FAllocateCargoDate"].ToString(),key);
                work.FBiller = Encrypt(dr["FBiller"].ToString(), key);
                work.FBiller_FNDName = Encrypt(dr["FBiller_FNDName"].ToString(), key);
                work.FBiller_DSPName = Encrypt(dr["FBiller_DSPName"].ToString(),key);
                work.FBillDate = Encrypt(dr["FBillDate"].ToString(),key);
                work.FEntryID_Request = Encrypt(dr["FEntryID_Request"].ToString(),key);
                work.FID_Request = Encrypt(dr["FID_Request"].ToString(),key);
                // FLastTime round-trips through ToString and back with the current culture. The
                // cell must be a non-null date.
                work.FLastTime = Convert.ToDateTime(dr["FLastTime"].ToString());
                work.FNote = Encrypt(dr["FNote"].ToString(),key);
                work.FRequestPlaceID = Encrypt(dr["FRequestPlaceID"].ToString(),key);
                work.FRequestPlaceID_FNDName = Encrypt(dr["FRequestPlaceID_FNDName"].ToString(),key);
                work.FRequestPlaceID_DSPName = Encrypt(dr["FRequestPlaceID_DSPName"].ToString(), key);
                work.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                work.FItemID_FNDName = Encrypt(dr["FItemID_FNDName"].ToString(),key);
                work.FItemID_Track = Encrypt(dr["FItemID_Track"].ToString(),key);
                work.FItemID_BatchNoManage = (dr["FItemID_BatchNoManage"] != DBNull.Value) && Convert.ToBoolean(dr["FItemID_BatchNoManage"]);
                // The item's quantity and price decimal settings are parsed as decimal, so a null
                // cell throws.
                work.FItemID_FQtyDecimal = Convert.ToDecimal(dr["FItemID_FQtyDecimal"].ToString());
                work.FItemID_FPriceDecimal = Convert.ToDecimal(dr["FItemID_FPriceDecimal"].ToString());
                work.FItemID_UnitGroupID = Convert.ToInt32(dr["FItemID_UnitGroupID"].ToString());
                work.FItemID_FISKFPeriod = Encrypt(dr["FItemID_FISKFPeriod"].ToString(),key);
                work.FItemID_DSPName = Encrypt(dr["FItemID_DSPName"].ToString(),key);
                work.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                work.FModel_DSPName = Encrypt(dr["FModel_DSPName"].ToString(), key);
                work.FItemName_DSPName = Encrypt(dr["FItemName_DSPName"].ToString(),key);
                work.FBarcode = Encrypt(dr["FBarcode"].ToString(),key);
                // A ternary form of the same null guard: null becomes Encrypt("") and any other
                // value its encrypted text.
                work.FAuxBarCode = dr["FAuxBarCode"] == DBNull.Value ? Encrypt("", key) : Encrypt(dr["FAuxBarCode"].ToString(), key); ;
                // FModel has no null check here. A DBNull cell still encrypts "", because that is
                // DBNull's ToString result.
                work.FModel = Encrypt(dr["FModel"].ToString(), key);
                work.FModel_DSPName = Encrypt(dr["FModel_DSPName"].ToString(),key);
                work.FComCategoryID = Convert.ToInt32(dr["FComCategoryID"].ToString());
                work.FComCategoryID_DSPName = Encrypt(dr["FComCategoryID_DSPName"].ToString(),key);
                work.FRequestStockID = Encrypt(dr["FRequestStockID"].ToString(),key);
                work.FRequestStockID_FNDName = Encrypt(dr["FRequestStockID_FNDName"].ToString(),key);
                work.FRequestStockID_DSPName = Encrypt(dr["FRequestStockID_DSPName"].ToString(), key);
                work.FClassTypeID = Convert.ToInt32(dr["FClassTypeID"].ToString());
                work.FEntryID2 = Convert.ToInt32(dr["FEntryID2"].ToString());
                work.FID2 = Convert.ToInt32(dr["FID2"].ToString());
                work.FIndex2 = Encrypt(dr["FIndex2"].ToString(),key);
                work.FSecUnitID = Convert.ToInt32(dr["FSecUnitID"].ToString());
                work.FSecUnitID_DSPName = Encrypt(dr["FSecUnitID_DSPName"].ToString(),key);
                work.FWeight= Encrypt(dr["FWeight"].ToString(),key);
                work.FCheckMan1 = Encrypt(dr["FCheckMan1"].ToString(),key);
                // Convert.ToDateTime on a null string returns DateTime.MinValue, so a missing
                // check date is stored as that value instead of throwing.
                if (dr["FCheckDate"]==DBNull.Value)
                {
                    work.FCheckDate = Convert.ToDateTime((string)null);
                }
                else
                {
                    work.FCheckDate = Convert.ToDateTime(dr["FCheckDate"].ToString());
                }
                // FCheckDate1 gets the same treatment: null gives DateTime.MinValue, and otherwise
                // the text is parsed under the current culture.
                if (dr["FCheckDate1"] == DBNull.Value)
                {
                    work.FCheckDate1 = Convert.ToDateTime((string)null);
                }
                else
                {
                    work.FCheckDate1 = Convert.ToDateTime(dr["FCheckDate1"].ToString());


                }
                work.FCheckIdea1 = Encrypt(dr["FCheckIdea1"].ToString(),key);
                list.Add(work);
            }
            return list;
        }
        /// <summary>
        /// 取出仓位列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<Select_DistributionMechanism> GetDistributionMechanism(DataTable dt)
        {
            // Id and level are parsed as int, and number and name are encrypted. Null id or level
            // cells throw FormatException.
            List<Select_DistributionMechanism> list = new List<Select_DistributionMechanism>();
            foreach (DataRow dr in dt.Rows)
            {
                Select_DistributionMechanism work = new Select_DistributionMechanism();
                work.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                work.FLevel = Convert.ToInt32(dr["FLevel"].ToString());
                work.FNumber = Encrypt(dr["FNumber"].ToString(),key);
                work.FName = Encrypt(dr["FName"].ToString(),key);
                list.Add(work);
            }
            return list;
        }
        /// <summary>
        /// 取出仓库分单表体数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<StockPH> GetPHStockList(DataTable dt)
        {
            // Every column, including id and level, is encrypted as text rather than parsed. This
            // mapper never fails on a null cell, only on a missing column.
            List<StockPH> list = new List<StockPH>();
            foreach (DataRow dr in dt.Rows)
            {
                StockPH work = new StockPH();
                work.FItemID = Encrypt(dr["FItemID"].ToString(), key);
                work.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                work.FLevel = Encrypt(dr["FLevel"].ToString(), key);
                work.FName = Encrypt(dr["FName"].ToString(), key);
                work.FDeleted = Encrypt(dr["FDeleted"].ToString(), key);
                work.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                work.FDetail = Encrypt(dr["FDetail"].ToString(), key);
                // The flag is encrypted in its ToString form, so a bit column yields the
                // encryption of "True" or "False".
                work.FIsPositionsManage1 = Encrypt(dr["FIsPositionsManage1"].ToString(), key);
             
                list.Add(work);
            }
            return list;
        }
        /// <summary>
        /// 取出调拨提交数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<DistributionSubmit> GetDistributionSubmit(DataTable dt)
        {
            // Builds the transfer submission rows. Branch, stock, place, aux and user ids are
            // parsed as int, while quantity, notes, batch, barcode and request id are encrypted.
            List<DistributionSubmit> list = new List<DistributionSubmit>();
            foreach (DataRow dr in dt.Rows)
            {
                DistributionSubmit work = new DistributionSubmit();
                work.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                // The quantity is kept as encrypted text here, whereas the inventory mappers parse
                // quantities as decimal.
                work.FQty = Encrypt(dr["FQty"].ToString(), key);
                work.FNOTE1 = Encrypt(dr["FNOTE1"].ToString(), key);
                // FExplanation is filled from the FNote column, so the table needs an FNote
                // column, not an FExplanation one.
                work.FExplanation = Encrypt(dr["FNote"].ToString(), key);
                work.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                work.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                work.FAllocateBrID = Convert.ToInt32(dr["FAllocateBrID"].ToString());
                work.FAllocateStockID = Convert.ToInt32(dr["FAllocateStockID"].ToString());
                work.FAllocatePlaceID = Convert.ToInt32(dr["FAllocatePlaceID"].ToString());
                work.FRequestBrID = Convert.ToInt32(dr["FRequestBrID"].ToString());
                work.FRequestStockID = Convert.ToInt32(dr["FRequestStockID"].ToString());
                work.FRequestPlaceID = Convert.ToInt32(dr["FRequestPlaceID"].ToString());
                work.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                work.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                work.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                work.FID_Requcst = Encrypt(dr["FID_Requcst"].ToString(), key);
                // FAllocateCargoUser is parsed as an int here, while GetDistributionList encrypts
                // the same column name as text.
                work.FAllocateCargoUser = Convert.ToInt32(dr["FAllocateCargoUser"].ToString());
                list.Add(work);
            }
            return list;
        }
        

    }
}
