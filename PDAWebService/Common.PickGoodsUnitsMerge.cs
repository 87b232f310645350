/*
 * Turns database result tables into model lists, and wraps model data in a nested JSON response
 * for the PDA service. GetPickGoodsItemSnInfo and Serch_ItemUnit each map every DataRow of a
 * DataTable to one entity. The pick-goods mapper passes many columns through the class's Encrypt
 * with the shared key field before storing them. The Merge overloads take that data, an error
 * message and a method name, and put Method, Result and ErrMsg in an outer Hashtable. They nest a
 * second Hashtable under DataJson holding fixed paging values and the data, then serialize it with
 * LitJson's JsonMapper; the ItemAux overload instead builds and returns its own row string.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using PDAWebService.model;
using LitJson;

namespace PDAWebService
{
    public partial class Common
    {
        #region 把表数据转成实体列表

        /// <summary>
        /// 把表数据转成PickGoodsItemSnInfo列表
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <returns></returns>
        public static List<PickGoodsItemSnInfo> GetPickGoodsItemSnInfo(DataTable dt)
        {
            // Produces one entity per row, in table order. An empty table returns an empty list,
            // and any column missing from the table makes the DataRow indexer throw before a list
            // is returned.
            List<PickGoodsItemSnInfo> li = new List<PickGoodsItemSnInfo>();
            PickGoodsItemSnInfo s;
            foreach (DataRow dr in dt.Rows)
            {
                // Needs a new instance on each pass because the object is added to the list;
                // reusing one instance would make every element the same object.
                s = new PickGoodsItemSnInfo();
                // The serial number stays in plain text, while most descriptive columns below go
                // through Encrypt with the shared key, so consumers must handle a mix of plain and
                // encrypted fields.
                s.FSerialNum = dr["FSerialNum"].ToString();//序列号、明细编码

                // A null batch number is passed to Encrypt as an empty string, so FBatchNo always
                // holds Encrypt output and never a null.
                if (dr["FBatchNo"] == DBNull.Value)
                {
                    s.FBatchNo = Encrypt("", key); //批次号
                }
                else
                {
                    s.FBatchNo = Encrypt(dr["FBatchNo"].ToString(), key); //批次号
                }
                // Stock and stock-place names have no DBNull check; a DBNull value turns into an
                // empty string through ToString before it is encrypted.
                s.FStockName = Encrypt(dr["FStockName"].ToString(), key);  //仓库
                s.FStockPlaceName = Encrypt(dr["FStockPlaceName"].ToString(), key); //仓位

                s.FItemNumber = Encrypt(dr["FItemNumber"].ToString(), key); //物料代码
                s.FItemName = Encrypt(dr["FItemName"].ToString(), key); //物料名称

                // Auxiliary property, model and the date columns below follow the same pattern: on
                // DBNull, Encrypt receives an empty string.
                if (dr["FAuxPropName"] == DBNull.Value)
                {
                    s.FAuxPropName = Encrypt("", key);     //辅助属性
                }
                else
                {
                    s.FAuxPropName = Encrypt(dr["FAuxPropName"].ToString(), key);
                }
                if (dr["FModel"] == DBNull.Value)
                {
                    s.FModel = Encrypt("", key);      //规格型号
                }
                else
                {
                    s.FModel = Encrypt(dr["FModel"].ToString(), key);
                }

                // On DBNull, the shelf-life column is stored as a plain empty string without
                // calling Encrypt, unlike the null branches of the other columns.
                if (dr["FKFPeriod"] == DBNull.Value)
                {
                    s.FKFPeriod = "";   //保质期
                }
                else
                {
                    s.FKFPeriod = Encrypt(dr["FKFPeriod"].ToString(), key);
                }
                if (dr["FKFDate"] == DBNull.Value)
                {
                    s.FKFDate = Encrypt("", key); //生产日期
                }
                else
                {
                    s.FKFDate = Encrypt(dr["FKFDate"].ToString(), key);
                }
                if (dr["FLimitDate"] == DBNull.Value)
                {
                    s.FLimitDate = Encrypt("", key); //截至日期
                }
                else
                {
                    s.FLimitDate = Encrypt(dr["FLimitDate"].ToString(), key);
                }

                // Serial class, serial ID and status are encrypted, but the internal sequence
                // F_S001 that follows is kept as read.
                s.FSerialClassID = Encrypt(dr["FSerialClassID"].ToString(), key); // 序列号类别
                s.FSerialID = Encrypt(dr["FSerialID"].ToString(), key);        // 序列号ID
                s.F_S001 = dr["F_S001"].ToString();// 内部序号
                s.FStatus = Encrypt(dr["FStatus"].ToString(), key);   // 状态
                // Source and outbound stock and place codes and names are all stored unencrypted,
                // even the names, while FStockName and FStockPlaceName above are encrypted.
                s.FStockNumber = dr["FStockNumber"].ToString();// 源仓库
                s.FStockPlaceNumber = dr["FStockPlaceNumber"].ToString(); //源仓位
                s.FOutStockNumber = dr["FOutStockNumber"].ToString(); //出库仓库编码
                s.FOutStockName = dr["FOutStockName"].ToString(); //出库仓库名称
                s.FOutStockPlaceNumber = dr["FOutStockPlaceNumber"].ToString();//出库仓位编码
                s.FOutStockPlaceName = dr["FOutStockPlaceName"].ToString(); //出库仓位名称

                // The source bill type is encrypted like the other descriptive text.
                s.FLasttranType = Encrypt(dr["FLasttranType"].ToString(), key); // 源单据类型

                // A null counterparty name is encrypted as an empty string, the same as the other
                // nullable columns except shelf life.
                if (dr["FWanglaiName"] == DBNull.Value)
                {
                    s.FWanglaiName = Encrypt("", key);  //往来单位
                }
                else
                {
                    s.FWanglaiName = Encrypt(dr["FWanglaiName"].ToString(), key);
                }

                // Source bill and entry identifiers, FSumSort and FOrder stay plain strings
                // exactly as read from the row.
                s.FInterID = dr["FInterID"].ToString(); // 源单内码
                s.FSNListID = dr["FSNListID"].ToString(); // 源单分录内码
                s.FSumSort = dr["FSumSort"].ToString();
                s.FOrder = dr["FOrder"].ToString();

                li.Add(s);
            }
            return li;
        }

        /// <summary>
        /// 把表数据转成SerchItemUnit列表
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <returns></returns>
        public static List<UnitGroup> Serch_ItemUnit(DataTable dt)
        {
            // Copies FItemID and FName from each row as plain ToString values, without encryption.
            // An empty table gives an empty list.
            List<UnitGroup> li = new List<UnitGroup>();
            foreach (DataRow dr in dt.Rows)
            {
                
                UnitGroup s = new UnitGroup();
                s.FItemID = dr["FItemID"].ToString();
                s.FName = dr["FName"].ToString();
                li.Add(s);               
            }
            return li;
        }

        #endregion

        #region 合并数据

        /// <summary>
        /// Builds three levels. has1 holds Method, Result and ErrMsg; has2 under DataJson repeats
        /// ErrMsg with a string Result and fixed paging; has3 under has2's Data repeats the paging
        /// with an empty Result and holds the account list in its own Data key.
        /// </summary>
        public static string Merge(List<AcctEntity> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            // Result is set to the number 200 whatever errmsg contains, so an error message passed
            // in does not change the status value.
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            // has2 is linked into has1 before it is filled; the Hashtable stores the reference, so
            // the entries added afterwards still appear in the serialized output.
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            // Paging values are fixed literals, not derived from the data: a list of 37 rows still
            // reports TotalPage 5, CurrentPage 1 and ItemsOfPage 10.
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            Hashtable has3 = new Hashtable();
            has2["Data"] = has3;
            // The innermost Result is an empty string, so DataJson.Data.Result reads "" while
            // DataJson.Result reads "200".
            has3["Result"] = "";
            has3["ErrMsg"] = errmsg;
            has3["AccountDB"] = "";
            has3["TotalPage"] = "5";
            has3["CurrentPage"] = "1";
            has3["ItemsOfPage"] = "10";
            has3["Data"] = data;

            // JsonMapper walks the nested Hashtables and the list. The top Result comes out as a
            // JSON number and the inner Result values as strings.
            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Uses the same three-level layout as the account overload, placing the user list at
        /// DataJson.Data.Data.
        /// </summary>
        public static string Merge(List<UserEntity> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            Hashtable has3 = new Hashtable();
            has2["Data"] = has3;
            has3["Result"] = "";
            has3["ErrMsg"] = errmsg;
            has3["AccountDB"] = "";
            has3["TotalPage"] = "5";
            has3["CurrentPage"] = "1";
            has3["ItemsOfPage"] = "10";
            has3["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Puts the dictionary straight into DataJson.Data, so it has two levels; JsonMapper writes
        /// the dictionary's keys as members of a JSON object.
        /// </summary>
        public static string Merge(Dictionary<string, object> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            Hashtable Data = new Hashtable();
            // The dictionary must contain both FSucess and FUserID; reading a missing key through
            // the indexer throws KeyNotFoundException, and then no JSON is returned.
            Data["FSucess"] = data["FSucess"];
            Data["FUserID"] = data["FUserID"];
            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// The two-level form used by most remaining overloads: the list sits directly in
        /// DataJson.Data, with no inner Hashtable repeating the paging fields.
        /// </summary>
        public static string Merge(List<CostObj> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Serializes a stock list in the two-level envelope; an empty list comes out as an empty
        /// JSON array under DataJson.Data.
        /// </summary>
        public static string Merge(List<Stock> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Follows the Stock overload exactly; only the element type differs.
        /// </summary>
        public static string Merge(List<StockPlace> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// The item list goes in the two-level envelope, and JsonMapper writes each item's public
        /// members as a JSON object.
        /// </summary>
        public static string Merge(List<ItemInfo> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Source transaction types use the same two-level envelope and the same fixed paging
        /// values.
        /// </summary>
        public static string Merge(List<SourTranType> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Takes the list built by GetPickGoodsItemSnInfo. Its encrypted fields pass through
        /// JsonMapper as ordinary string values, so clients must decrypt them themselves.
        /// </summary>
        public static string Merge(List<PickGoodsItemSnInfo> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Takes the list built by Serch_ItemUnit, writing each unit's FItemID and FName under
        /// DataJson.Data.
        /// </summary>
        public static string Merge(List<UnitGroup> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Serial-number query results are wrapped in the two-level envelope; the paging literals
        /// do not reflect the number of rows.
        /// </summary>
        public static string Merge(List<Select_SerialNO> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Distribution-list rows use the same two-level form as the Stock overload.
        /// </summary>
        public static string Merge(List<Select_DistributionList> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Source bill numbers go directly under DataJson.Data.
        /// </summary>
        public static string Merge(List<SourBillNo> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Sales order rows are wrapped the same way; Result stays 200 even when errmsg is
        /// non-empty.
        /// </summary>
        public static string Merge(List<Sale_SEOrder> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Distribution-mechanism rows use the same two-level envelope.
        /// </summary>
        public static string Merge(List<Select_DistributionMechanism> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// StockPH rows go into the two-level envelope without any transformation.
        /// </summary>
        public static string Merge(List<StockPH> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Distribution submit results are returned in the same two-level form.
        /// </summary>
        public static string Merge(List<DistributionSubmit> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Outbound stock rows use the same envelope and fixed paging values.
        /// </summary>
        public static string Merge(List<Sale_SEOutStock> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Stock-bill rows use the same two-level envelope as the others.
        /// </summary>
        public static string Merge(List<Sale_Product_ICStockBill> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);

        }

        /// <summary>
        /// Buyer setup rows are serialized under DataJson.Data.
        /// </summary>
        public static string Merge(List<SetUp_Buyer> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Staff member setup rows are serialized under DataJson.Data.
        /// </summary>
        public static string Merge(List<SetUp_StaffMember> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Supplier setup rows are serialized under DataJson.Data.
        /// </summary>
        public static string Merge(List<SetUp_Supplier> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// SetUp_Tpye rows are serialized in the same two-level envelope.
        /// </summary>
        public static string Merge(List<SetUp_Tpye> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Unlike the other overloads, returns the hand-built row string in data1 rather than a
        /// serialized envelope. That string is a comma-joined run of row objects without enclosing
        /// brackets.
        /// </summary>
        public static string Merge(ItemAux data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";
            string data1 = "";
            // Each row becomes {"FNumber":…,"FPropName":…,"F_101":…,"FItemID":n}. The first three
            // values are encrypted and quoted, while FItemID is written bare, so it parses as a
            // JSON number only when the column holds a numeric value.
            foreach (DataRow dr in data.AuxpropInfo.Rows)
            {
                data1 += "{";
                data1 += "\"" + "FNumber" + "\"" + ":";
                data1 += "\"" + Encrypt(dr["FNumber"].ToString(), key) + "\"";
                data1 += "," + "\"" + "FPropName" + "\"" + ":";
                data1 += "\"" + Encrypt(dr["FPropName"].ToString(), key) + "\"";
                data1 += "," + "\"" + "F_101" + "\"" + ":";
                data1 += "\"" + Encrypt(dr["F_101"].ToString(), key) + "\"";
                data1 += "," + "\"" + "FItemID" + "\"" + ":";
                data1 += dr["FItemID"].ToString();
                // Every row ends with "},", which leaves one surplus comma after the last row for
                // the step below to remove.
                data1 += "},";
            }
            // Strips the trailing comma: two rows give "{…},{…}," and become "{…},{…}". For an
            // empty table, data1 stays empty, LastIndexOf returns -1 and nothing is removed.
            int lastComma = data1.LastIndexOf(',');
            if (lastComma >= 0)
            {
                data1 = data1.Remove(lastComma, 1);
            }
            has2["Data"] = data1;

            return data1;
        }

        /// <summary>
        /// Batch numbers are wrapped in the two-level envelope.
        /// </summary>
        public static string Merge(List<BatchNo> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Batch settings are wrapped in the two-level envelope.
        /// </summary>
        public static string Merge(List<BatchSet> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }


        /// <summary>
        /// Takes a single NotifyMsg rather than a list, so DataJson.Data is serialized as one JSON
        /// object instead of an array.
        /// </summary>
        public static string Merge(NotifyMsg data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Outsourcing purchase orders use the same two-level envelope.
        /// </summary>
        public static string Merge(List<Outsourcing_PurchaseOrder> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// Outsourcing receipt notices use the same two-level envelope.
        /// </summary>
        public static string Merge(List<Outsourcing_ReceiptNotice> data, string errmsg, string method)
        {
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        /// <summary>
        /// 其他数据(其他实体的列表、布尔值等)按同样的格式返回
        /// </summary>
        public static string Merge(object data, string errmsg, string method)
        {
            // Overloads are chosen by the argument's compile-time type, so this one is used only
            // when no typed overload matches, for example a list of some other entity or a bool.
            // Its output has the same two-level layout.
            Hashtable has1 = new Hashtable();
            has1["Method"] = method;
            has1["Result"] = 200;
            has1["ErrMsg"] = errmsg;

            Hashtable has2 = new Hashtable();
            has1["DataJson"] = has2;
            has2["Result"] = "200";
            has2["ErrMsg"] = errmsg;
            has2["AccountDB"] = "";
            has2["TotalPage"] = "5";
            has2["CurrentPage"] = "1";
            has2["ItemsOfPage"] = "10";

            has2["Data"] = data;

            return JsonMapper.ToJson(has1);
        }

        #endregion

    }
}
