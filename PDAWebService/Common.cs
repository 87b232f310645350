/*
 * Converts ADO.NET DataTable rows into typed entity lists for the PDA web service, with one static
 * method per result shape. Each method walks dt.Rows in order, builds a new entity for each row,
 * copies named columns into its properties and appends it, so the list has one entry per row in
 * table order and an empty table gives an empty list. Most text columns pass through Encrypt with
 * the static key of this partial class, while ids, flags and amounts are converted with
 * System.Convert. Only some columns are checked for DBNull; any other column that is absent, null
 * or not convertible throws, and no partial list is returned. The methods share no state besides
 * key and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;


using Kingdee.DRAVEZA.Mobile.Helper;

namespace PDAWebService
{
    public partial class Common
    {
        /// <summary>
        /// 帐套信息列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<AcctEntity> GetAccStr(DataTable dt)
        {
            List<AcctEntity> li = new List<AcctEntity>();
            AcctEntity entity;
            // A null dt throws NullReferenceException here on dt.Rows rather than giving an empty
            // list; a table with no rows skips the loop and returns the empty list.
            foreach (DataRow dr in dt.Rows)
            {
                entity = new AcctEntity();
                // Account number and database name are copied as plain ToString text, and only the
                // account name goes through Encrypt. A null database value becomes an empty
                // string, since DBNull's ToString returns an empty string.
                entity.FAcctNumber = dr["FAcctNumber"].ToString();
                entity.FDBName = dr["FDBName"].ToString();
                entity.FAcctName = Encrypt(dr["FAcctName"].ToString(), key);
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 15.	用户信息列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<UserEntity> GetUserStr(DataTable dt)
        {
            List<UserEntity> li = new List<UserEntity>();
            UserEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new UserEntity();
                // Both user fields stay plain strings with no Encrypt call, so a numeric FUserID
                // arrives as its text, for example an int 7 becomes "7".
                entity.FUserID = dr["FUserID"].ToString();
                entity.FName = dr["FName"].ToString();
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 16.	成本对象列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.CostObj> GetCostObjList(DataTable dt)
        {
            List<model.CostObj> li = new List<model.CostObj>();
            model.CostObj entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.CostObj();
                // The FItemID column fills FCostOBJID. Reading through ToString means a value of
                // 12 becomes "12" and parses back to 12, while a DBNull becomes "" and
                // Convert.ToInt32 throws FormatException.
                entity.FCostOBJID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                // FStdProductID has no null check, so the source query must supply a whole number
                // for every row.
                entity.FStdProductID = Convert.ToInt32(dr["FStdProductID"].ToString());
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 17.	仓库列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.Stock> GetStockList(DataTable dt)
        {
            List<model.Stock> li = new List<model.Stock>();
            model.Stock entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.Stock();
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                // FDeleted is parsed from its text, so the column must hold an integer: a boolean
                // value would give "True" and fail to convert.
                entity.FDeleted = Convert.ToInt32(dr["FDeleted"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                // FDetail and FIsStockMgr are converted from the object itself, not its text, so a
                // bool works and so does a number, with 0 giving false and any other number giving
                // true. A DBNull throws InvalidCastException.
                entity.FDetail = Convert.ToBoolean(dr["FDetail"]);
                entity.FIsStockMgr = Convert.ToBoolean(dr["FIsStockMgr"]);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 18.	仓位列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.StockPlace> GetStockPlaceList(DataTable dt)
        {
            List<model.StockPlace> li = new List<model.StockPlace>();
            model.StockPlace entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.StockPlace();
                // FSPID has no DBNull check in this mapper, whereas GetItemList and the order
                // mappers turn a null FSPID into 0.
                entity.FSPID  = Convert.ToInt32(dr["FSPID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FDescription = Encrypt(dr["FDescription"].ToString(), key); ;
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 19.	商品信息列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.ItemInfo> GetItemList(DataTable dt)
        {
            List<model.ItemInfo> li = new List<model.ItemInfo>();
            model.ItemInfo entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.ItemInfo();
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                // A null FSPID becomes 0 here. The same column is checked and assigned again
                // further down with the same rule, so both assignments give the same value.
                entity.FSPID = dr["FSPID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FSPID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                entity.FFullName = Encrypt(dr["FFullName"].ToString(), key);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                entity.FName1 = Encrypt(dr["FName1"].ToString(), key);
                // FPriceDecimal and FQtyDecimal have no null check: a DBNull gives an empty string
                // and Convert.ToDecimal throws FormatException. A value is formatted and parsed
                // under the same current culture, so 2 becomes "2" and then 2m.
                entity.FPriceDecimal = Convert.ToDecimal(dr["FPriceDecimal"].ToString());
                entity.FQtyDecimal = Convert.ToDecimal(dr["FQtyDecimal"].ToString());
                entity.FBarcode = Encrypt(dr["FBarcode"].ToString(), key);
                entity.FSerialNums = Encrypt(dr["FSerialNums"].ToString(), key);

                // A null FQty reads as 0 rather than throwing, which differs from the other
                // amounts in this method.
                if (dr["FQty"] == DBNull.Value)
                {
                    entity.FQty = 0;
                }
                else
                {
                    entity.FQty = Convert.ToDecimal(dr["FQty"].ToString());
                }

                // FDefaultLoc is converted from the object directly rather than its text, so an
                // int column is taken as it is and a null becomes 0.
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    entity.FDefaultLoc = 0;    //0参数
                }
                else
                {
                    entity.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);    //0参数
                }
                // FSTockName is not null-checked, but a null still reaches Encrypt as an empty
                // string because DBNull's ToString is empty.
                entity.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);

                if (dr["FSPID"] == DBNull.Value)
                {
                    entity.FSPID = 0;    //0参数
                }
                else
                {
                    entity.FSPID = Convert.ToInt32(dr["FSPID"].ToString());    //0参数
                }

                entity.FModel = Encrypt(dr["FModel"].ToString(), key);
                entity.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                // FIsSnManage, FISKFPeriod, FBatchManager and FIsSnManage1 must be non-null. Each
                // is converted from the raw object, so 0 or false maps to false and any other
                // number or true maps to true.
                entity.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                entity.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                entity.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                // FKFPeriod is read whatever FISKFPeriod says, so it must be a non-null number
                // even on rows where that flag is false.
                entity.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                entity.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                entity.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                entity.FIsSnManage1 = Convert.ToBoolean(dr["FIsSnManage1"]);
                entity.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                entity.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());

                // Of the flags in this method, only FIsPDASnManage may be null, and a null reads
                // as false.
                if (dr["FIsPDASnManage"] == DBNull.Value)
                {
                    entity.FIsPDASnManage = false;
                }
                else
                {
                    entity.FIsPDASnManage = Convert.ToBoolean(dr["FIsPDASnManage"]);
                }

                // The prices and FCoefficient must be non-null numbers. For example, 12.50 becomes
                // the text "12.50" and parses back to 12.50m under the same culture.
                entity.FSalePrice = Convert.ToDecimal(dr["FSalePrice"].ToString());
                entity.FOrderPrice = Convert.ToDecimal(dr["FOrderPrice"].ToString());
                entity.FCoefficient = Convert.ToDecimal(dr["FCoefficient"].ToString());
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 22.	下游业务类型
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SourTranType> GetSourTranTypeList(DataTable dt)
        {
            List<model.SourTranType> li = new List<model.SourTranType>();
            model.SourTranType entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SourTranType();
                // Each row keeps only the integer id and the encrypted name.
                entity.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                entity.FName = Encrypt(dr["FName"].ToString(), key);

                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 24.	生成的下游单据号
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SourBillNo> GetSourBillNo(DataTable dt)
        {
            List<model.SourBillNo> li = new List<model.SourBillNo>();
            model.SourBillNo entity;
        
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SourBillNo();
                // Bill numbers are copied as plain text with no Encrypt call, unlike the
                // FSourBillNo fields in the order and outbound mappers, which are encrypted.
                entity.FSourBillNo = dr["FSourBillNo"].ToString();

                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 销售订单表体--订单查询、取销售订单数据方法用到
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.Sale_SEOrder> GetSEOrderList(DataTable dt)
        {
            List<model.Sale_SEOrder> li = new List<model.Sale_SEOrder>();
            model.Sale_SEOrder entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.Sale_SEOrder();
                // FDate goes to Encrypt as ToString text, so a DateTime column is first formatted
                // with the current culture's general date-time pattern.
                entity.FDate = Encrypt(dr["FDate"].ToString(), key);
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                // The sale-type id comes from FSaleStyle here, while GetSEOutStockList reads it
                // from a FSalType column.
                entity.FSaleStyle = Convert.ToInt32(dr["FSaleStyle"].ToString());
                entity.FSaleTypeName = Encrypt(dr["FSaleTypeName"].ToString(), key);
                entity.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                entity.FDeptName = Encrypt(dr["FDeptName"].ToString(), key);
                entity.FEmpID = Convert.ToInt32(dr["FEmpID"].ToString());
                entity.FEmpName = Encrypt(dr["FEmpName"].ToString(), key);
                entity.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());

                // FDefaultLoc and FSPID below default to 0 when null. The other integer ids in
                // this method have no such default and throw on null.
                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    entity.FDefaultLoc = 0;
                }
                else
                {
                    entity.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }

                // A null FSTockName passes an empty string to Encrypt, which is the same text
                // DBNull's ToString would give, so both branches encrypt the same value.
                if (dr["FSTockName"] == DBNull.Value)
                {
                    entity.FSTockName = Encrypt("", key);
                }
                else
                {
                    entity.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);
                }

                if (dr["FSPID"] == DBNull.Value)
                {
                    entity.FSPID =  0;
                }
                else
                {
                    entity.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }


                entity.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                entity.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                entity.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                entity.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                entity.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                entity.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                entity.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                entity.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                entity.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);
                entity.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                entity.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                entity.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                // The column is looked up as Fauxprice. DataRow name lookup falls back to a
                // case-insensitive match, so a column named FAuxPrice is also found.
                entity.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                // Only this mapper reads FAuxTaxPrice. The outbound and sales-product mappers take
                // Fauxprice alone, so their queries need not return a tax price.
                entity.FAuxTaxPrice = Convert.ToDecimal(dr["FAuxTaxPrice"].ToString());
                entity.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                entity.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                entity.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                entity.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                entity.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                entity.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                entity.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                entity.FWorkShopName = Encrypt(dr["FWorkShopName"].ToString(), key);
                entity.FWorkShopNumber = Encrypt(dr["FWorkShopNumber"].ToString(), key);
                entity.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                entity.FNote = Encrypt(dr["FNote"].ToString(), key);
                entity.FICMOBillNo = Encrypt(dr["FICMOBillNo"].ToString(), key);
                entity.FICMOInterID = Convert.ToInt32(dr["FICMOInterID"].ToString());
                entity.FIsSnManage1 = Convert.ToBoolean(dr["FIsSnManage1"]);
                entity.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());

                // FIsPDASnManage may be null here and then reads as false, while FIsSnManage1 just
                // above has no such default and throws on null.
                if (dr["FIsPDASnManage"] == DBNull.Value)
                {
                    entity.FIsPDASnManage = false;
                }
                else
                {
                    entity.FIsPDASnManage = Convert.ToBoolean(dr["FIsPDASnManage"]);
                }

                entity.FBarCode = Encrypt(dr["FBarCode"].ToString(), key);
                entity.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                if (dr["FModel"] == DBNull.Value)
                {
                    entity.FModel = Encrypt("", key);
                }
                else
                {
                    entity.FModel = Encrypt(dr["FModel"].ToString(), key);
                }
                entity.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                entity.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());
                // FLockFlag is parsed as an integer and reduced to a flag: 0 gives false, and any
                // other value such as 1 or 2 gives true. A null becomes an empty string and throws
                // FormatException.
                if (Convert.ToInt32(dr["FLockFlag"].ToString()) == 0)
                {
                    entity.FIsLockStock = false;
                }
                else
                {
                    entity.FIsLockStock = true;
                }

                //收货信息
                if (dr["FReceiverName"] == DBNull.Value)
                {
                    entity.FReceiverName = Encrypt("", key);
                }
                else
                {
                    entity.FReceiverName = Encrypt(dr["FReceiverName"].ToString(), key);
                }

                // This field and the delivery fields after it follow the receiver-name pattern:
                // each is optional, and a null is sent to Encrypt as an empty string instead of
                // throwing.
                if (dr["FDeliveryAddress"] == DBNull.Value)
                {
                    entity.FDeliveryAddress = Encrypt( "", key);
                }
                else
                {
                    entity.FDeliveryAddress =Encrypt( dr["FDeliveryAddress"].ToString(), key);
                }

                if (dr["FMobile"] == DBNull.Value)
                {
                    entity.FMobile = Encrypt("", key);
                }
                else
                {
                    entity.FMobile = Encrypt(dr["FMobile"].ToString(), key);
                }

                if (dr["FDeliveryProvinceName"] == DBNull.Value)
                {
                    entity.FDeliveryProvinceName = Encrypt("", key);
                }
                else
                {
                    entity.FDeliveryProvinceName = Encrypt(dr["FDeliveryProvinceName"].ToString(), key);
                }

                if (dr["FDeliveryCityName"] == DBNull.Value)
                {
                    entity.FDeliveryCityName = Encrypt("", key);
                }
                else
                {
                    entity.FDeliveryCityName = Encrypt(dr["FDeliveryCityName"].ToString(), key);
                }

                if (dr["FDeliveryDistrictName"] == DBNull.Value)
                {
                    entity.FDeliveryDistrictName = Encrypt("", key);
                }
                else
                {
                    entity.FDeliveryDistrictName = Encrypt(dr["FDeliveryDistrictName"].ToString(), key);
                }

                if (dr["FDeliveryTownshipName"] == DBNull.Value)
                {
                    entity.FDeliveryTownshipName = Encrypt("", key);
                }
                else
                {
                    entity.FDeliveryTownshipName = Encrypt(dr["FDeliveryTownshipName"].ToString(), key);
                }

                // Each row adds its own entity, and rows are not grouped by FInterID, so rows
                // sharing an FInterID stay separate items in the list.
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 销售出库单 表体 --获取销售订单数据方法用到
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.Sale_SEOutStock> GetSEOutStockList(DataTable dt)
        {
            List<model.Sale_SEOutStock> li = new List<model.Sale_SEOutStock>();
            model.Sale_SEOutStock entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.Sale_SEOutStock();
                // Like GetSEOrderList, the date is encrypted from its culture-formatted ToString
                // text.
                entity.FDate = Encrypt(dr["FDate"].ToString(), key);
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                // The sale-type id is read from the FSalType column into the FSalType property,
                // which differs from the FSaleStyle column used by GetSEOrderList.
                entity.FSalType = Convert.ToInt32(dr["FSalType"].ToString());
                entity.FSaleTypeName = Encrypt(dr["FSaleTypeName"].ToString(), key);
                entity.FDeptID = Convert.ToInt32(dr["FDeptID"].ToString());
                entity.FDeptName = Encrypt(dr["FDeptName"].ToString(), key);
                entity.FEmpID = Convert.ToInt32(dr["FEmpID"].ToString());
                entity.FEmpName = Encrypt(dr["FEmpName"].ToString(), key);
                entity.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());

                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    entity.FDefaultLoc = 0;
                }
                else
                {
                    entity.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }

                // FSTockName is not null-checked here, but a null still encrypts as an empty
                // string through DBNull's ToString.
                entity.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);

                if (dr["FSPID"] == DBNull.Value)
                {
                    entity.FSPID = 0;
                }
                else
                {
                    entity.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }
                entity.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                entity.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());
                entity.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                entity.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                entity.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                entity.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                entity.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                entity.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                entity.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);
                entity.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                entity.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                entity.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                entity.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                // Only this mapper reads FSCStockID and FSCStockName, so its source query must
                // return both, and FSCStockID must be a non-null integer.
                entity.FSCStockID = Convert.ToInt32(dr["FSCStockID"].ToString());
                entity.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                entity.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                entity.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                entity.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                entity.FOrderBillNo =Encrypt( dr["FOrderBillNo"].ToString(), key);
                entity.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                // FOrderInterID is kept as raw text, neither parsed nor encrypted, so a null
                // becomes an empty string instead of throwing. In the other two order mappers the
                // same column is parsed into an int.
                entity.FOrderInterID =dr["FOrderInterID"].ToString();
                entity.FSCStockName = Encrypt(dr["FSCStockName"].ToString(), key);
                entity.FIsSnManage1 = Convert.ToBoolean(dr["FIsSnManage1"]);
                entity.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                // FIsPDASnManage has no null check here, unlike in GetSEOrderList and GetItemList,
                // so a null value throws InvalidCastException.
                entity.FIsPDASnManage = Convert.ToBoolean(dr["FIsPDASnManage"]);
                entity.FBarCode = Encrypt(dr["FBarCode"].ToString(), key);
                entity.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                entity.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                entity.FNote = Encrypt(dr["FNote"].ToString(), key);
                // FModel is not null-checked here, but a null still encrypts as an empty string,
                // the same result the explicit check in GetSEOrderList produces.
                entity.FModel = Encrypt(dr["FModel"].ToString(), key);
                entity.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                // FInventory must be a non-null number. For example, 0 becomes "0" and then 0m,
                // while a DBNull throws FormatException.
                entity.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());

                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 26.	销售出库单据体
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.Sale_Product_ICStockBill> GetSaleProductList(DataTable dt)
        {
            List<model.Sale_Product_ICStockBill> li = new List<model.Sale_Product_ICStockBill>();
            model.Sale_Product_ICStockBill entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.Sale_Product_ICStockBill();
                // This mapper reads no sale-type, department or employee columns, so its source
                // query need not return them.
                entity.FDate = Encrypt(dr["FDate"].ToString(), key);
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FItemName = Encrypt(dr["FItemName"].ToString(), key);
                entity.FAuxQty = Convert.ToDecimal(dr["FAuxQty"].ToString());

                if (dr["FDefaultLoc"] == DBNull.Value)
                {
                    entity.FDefaultLoc = 0;
                }
                else
                {
                    entity.FDefaultLoc = Convert.ToInt32(dr["FDefaultLoc"]);
                }

                // A null FSTockName gives Encrypt of an empty string, and a null FDefaultLoc or
                // FSPID around it gives 0.
                entity.FSTockName = Encrypt(dr["FSTockName"].ToString(), key);

                if (dr["FSPID"] == DBNull.Value)
                {
                    entity.FSPID = 0;
                }
                else
                {
                    entity.FSPID = Convert.ToInt32(dr["FSPID"].ToString());
                }

                entity.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key);
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);
                entity.FAuxClassID = Convert.ToInt32(dr["FAuxClassID"].ToString());


                // FCustID may be null here and then becomes 0, whereas GetSEOrderList and
                // GetSEOutStockList require a customer id on every row.
                if (dr["FCustID"] == DBNull.Value)
                {
                    entity.FCustID = 0;
                }
                else
                {
                    entity.FCustID = Convert.ToInt32(dr["FCustID"].ToString());
                }



                // The customer display name is still encrypted when FCustID was null, and a null
                // name column also gives Encrypt of an empty string.
                entity.FCustID_DSPName = Encrypt(dr["FCustID_DSPName"].ToString(), key);
                entity.FAuxPropID = Convert.ToInt32(dr["FAuxPropID"].ToString());
                entity.FBatchManager = Convert.ToBoolean(dr["FBatchManager"]);
                entity.FIsSnManage = Convert.ToBoolean(dr["FIsSnManage"]);
                entity.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
                entity.FAuxName = Encrypt(dr["FAuxName"].ToString(), key);
                entity.FISKFPeriod = Convert.ToBoolean(dr["FISKFPeriod"]);
                entity.FKFPeriod = Convert.ToDecimal(dr["FKFPeriod"].ToString());
                entity.FUnitID = Convert.ToInt32(dr["FUnitID"].ToString());
                entity.FAuxPrice = Convert.ToDecimal(dr["Fauxprice"].ToString());
                entity.FInterID = Convert.ToInt32(dr["FInterID"].ToString());
                entity.FSourTranTypeID = Convert.ToInt32(dr["FSourTranTypeID"].ToString());
                entity.FSourEntryID = Convert.ToInt32(dr["FSourEntryID"].ToString());
                entity.FSourBillNo = Encrypt(dr["FSourBillNo"].ToString(), key);
                entity.FOrderBillNo = Encrypt(dr["FOrderBillNo"].ToString(), key);
                entity.FOrderEntryID = Convert.ToInt32(dr["FOrderEntryID"].ToString());
                // FOrderInterID is parsed as an int here, so this query must return a non-null
                // whole number for it, unlike the outbound mapper, which keeps it as text.
                entity.FOrderInterID = Convert.ToInt32(dr["FOrderInterID"].ToString());
                entity.FIsSnManage1 = Convert.ToBoolean(dr["FIsSnManage1"]);
                entity.FSerialClassID = Convert.ToInt32(dr["FSerialClassID"].ToString());
                // As in GetSEOutStockList, FIsPDASnManage has no null default here, so a null
                // value throws InvalidCastException.
                entity.FIsPDASnManage = Convert.ToBoolean(dr["FIsPDASnManage"]);
                entity.FBarCode = Encrypt(dr["FBarCode"].ToString(), key);
                entity.FAuxBarCode = Encrypt(dr["FAuxBarCode"].ToString(), key);
                entity.FExplanation = Encrypt(dr["FExplanation"].ToString(), key);
                entity.FNote = Encrypt(dr["FNote"].ToString(), key);
                entity.FModel = Encrypt(dr["FModel"].ToString(), key);
                entity.FUnitName = Encrypt(dr["FUnitName"].ToString(), key);
                // FInventory is the last field read, and it must be a non-null number for the row
                // to be added.
                entity.FInventory = Convert.ToDecimal(dr["FInventory"].ToString());

                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 29.	类型列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SetUp_Tpye> GetTypeList(DataTable dt)
        {
            List<model.SetUp_Tpye> li = new List<model.SetUp_Tpye>();
            model.SetUp_Tpye entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SetUp_Tpye();
                // FTypeID and FItemID must both be non-null integers, and FSpec is encrypted like
                // the number and name.
                entity.FTypeID = Convert.ToInt32(dr["FTypeID"].ToString());
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                entity.FSpec = Encrypt(dr["FSpec"].ToString(), key);
                li.Add(entity);
            }

            return li;
        }


        /// <summary>
        /// 30.	采购员列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SetUp_Buyer> GetBuyerList(DataTable dt)
        {
            List<model.SetUp_Buyer> li = new List<model.SetUp_Buyer>();
            model.SetUp_Buyer entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SetUp_Buyer();
                // Buyer rows carry the same FTypeID and FItemID pair as the type list but only the
                // name as text, with no number or spec.
                entity.FTypeID = Convert.ToInt32(dr["FTypeID"].ToString());
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 31.	职员列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SetUp_StaffMember> GetPersonList(DataTable dt)
        {
            List<model.SetUp_StaffMember> li = new List<model.SetUp_StaffMember>();
            model.SetUp_StaffMember entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SetUp_StaffMember();
                // FDeleted is parsed from its text, so it must be an integer value, as in
                // GetStockList.
                entity.FDeleted = Convert.ToInt32(dr["FDeleted"].ToString());
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                // FDetail is converted from its text, so only the strings True or False parse, in
                // any letter case. A bool column gives exactly those, but an integer 1 gives "1"
                // and throws FormatException. GetStockList converts the same column from the
                // object instead, which also accepts numbers.
                entity.FDetail = Convert.ToBoolean(dr["FDetail"].ToString());
                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 32.	供应商列表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.SetUp_Supplier> GetSupplierList(DataTable dt)
        {
            List<model.SetUp_Supplier> li = new List<model.SetUp_Supplier>();
            model.SetUp_Supplier entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.SetUp_Supplier();
                entity.FDeleted = Convert.ToInt32(dr["FDeleted"].ToString());
                entity.FItemID = Convert.ToInt32(dr["FItemID"].ToString());
                entity.FNumber = Encrypt(dr["FNumber"].ToString(), key);
                entity.FName = Encrypt(dr["FName"].ToString(), key);
                // The same text-based boolean rule as in GetPersonList applies to FDetail here.
                entity.FDetail = Convert.ToBoolean(dr["FDetail"].ToString());

                // FShortNumber is the one field this mapper reads that the staff list does not,
                // and it is encrypted like the number and name.
                entity.FShortNumber = Encrypt(dr["FShortNumber"].ToString(), key);

                li.Add(entity);
            }

            return li;
        }

        /// <summary>
        /// 33.	生产订单批号返回值
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<model.BatchNo> GetBatchList(DataTable dt)
        {
            List<model.BatchNo> li = new List<model.BatchNo>();
            model.BatchNo entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = new model.BatchNo();
                // Only the batch number is kept. A null or empty batch number still yields an
                // entry through Encrypt of an empty string, and duplicate batch numbers are
                // neither merged nor filtered.
                entity.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key);
              
                li.Add(entity);
            }

            return li;
        }

    }
}
