/*
 * Exposes an ASMX SOAP service that handheld scanners call to read warehouse master data and
 * source bills, and to submit stock movements. Almost every web method takes one JSON string and
 * parses it with LitJson. It copies fields from the request's "Data" object or array into
 * Condition objects and passes them to a static data-access class. The returned DataTable goes
 * through a Common converter into typed rows, and the method returns whatever Common.Merge builds
 * from them. Submits also encrypt the Msg of the returned NotifyMsg with Common.key, and most of
 * them first copy the caller's "UserID" onto their conditions. The database is chosen per client
 * address: GetUsers, ValidateUser or Get_AcctCnnStr store a connection string in the static
 * cnnStrs map, and the constructor of every later request loads that entry into
 * BaseOperatorDal.Con, so each address must make one of those calls first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.Services;
using PDAWebService.model;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using System.Data.SqlClient;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using LitJson;

namespace PDAWebService
{
    /// <summary>
    /// PDAService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class PDAService : System.Web.Services.WebService
    {
        /// <summary>
        /// Holds the string built by the last Common.Merge call. ASMX creates a new instance for
        /// every request, so this field and the other instance fields below never carry data from
        /// one call to the next.
        /// </summary>
        string msg = "";  //  返回的JSon格式
        /// <summary>
        /// Starts empty on each request. It is filled only by calls that take it as ref or out:
        /// GetAccts, Sales_Delivery, SCLL_Delivery, WWJG_Delivery, Others_Delivery, DiaoBoDan,
        /// SubmitCheckGoods and the two repair methods. Most other methods pass a literal empty
        /// string to Merge instead.
        /// </summary>
        string errMsg = "";// 执行方法的返回的错误信息
        /// <summary>
        /// Passed as the last argument of every Common.Merge call. Inside guanyierptest a local
        /// variable of the same name hides this field.
        /// </summary>
        string method = "";//方法名称
        /// <summary>
        /// Static, so it is shared by all requests and threads for the life of the application
        /// domain. It is keyed by Context.Request.UserHostAddress. Writes go through the indexer,
        /// so a later account-set choice from the same address replaces the earlier one. Devices
        /// that reach the server through one shared address also share one entry.
        /// </summary>
        static ConcurrentDictionary<string, string> cnnStrs = new ConcurrentDictionary<string, string>();//各PDA(按请求地址)选定的账套连接串

        /// <summary>
        /// The parsed request of the current call. LitJson throws when a missing key is indexed,
        /// and most methods do not catch it. A request lacking a field a method reads therefore
        /// ends that call with an exception, which ASP.NET returns to the client as a SOAP fault.
        /// </summary>
        private JsonData json;
        //单个条件
        private Condition condition;
        //多个条件
        private List<Condition> listCondition;

        /// <summary>
        /// Result of a submit call. Its Msg is overwritten with an encrypted copy before it is
        /// merged, so the plain text never leaves the server.
        /// </summary>
        private NotifyMsg notifyMsg;

        /// <summary>
        /// 每个请求用发出它的PDA所选账套的连接串
        /// </summary>
        public PDAService()
        {
            // Runs before every web method, because ASMX builds a fresh instance per call. It
            // rebinds BaseOperatorDal.Con, which is reached through the type and is therefore
            // shared by every request in flight.
            string cnnString;
            // When the address has no entry yet, TryGetValue sets cnnString to null. A device that
            // has not chosen an account set then runs with a null connection string.
            cnnStrs.TryGetValue(Context.Request.UserHostAddress, out cnnString);
            // The account-selecting methods assign Con again themselves, because the value set
            // here is either the previous choice for this address or null.
            BaseOperatorDal.Con = cnnString;
        }

        #region 连通性测试 +作用:连通性测试 +返回值:-1:失败,1:成功
        /// <summary>
        /// 连通性测试 +作用:连通性测试 +返回值:-1:失败,1:成功
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public int ConnectTest(int result)
        {
            try
            {
                // Works as an echo check: an input of 1 returns 1, and any other value (0, 2, -5)
                // returns -1. Nothing outside this method is touched, so a 1 only proves the
                // service answers.
                if (result == 1)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region 2012-11-08 +作用:获取文件版本 +返回值:文件版本号
        /// <summary>
        /// 2012-11-08 获取文件版本
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetFileVersion()
        {
            string retrunValue = "";
            try
            {
                AppDomain domain = AppDomain.CurrentDomain;
                // Moves up one directory from the web application's base directory and appends a
                // separator. For example, a base of "D:\Srv\Web\" gives "D:\Srv\", and the
                // executable is then looked for at "D:\Srv\bin\PDAServer.exe".
                string basePath = new DirectoryInfo(domain.BaseDirectory).Parent.FullName + @"\";
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(basePath + @"bin\PDAServer.exe");
                string currVersion = info.FileMajorPart + "." + info.FileMinorPart + "." + info.FileBuildPart;
                retrunValue = currVersion;
            }
            catch
            {
                // A missing executable throws inside GetVersionInfo and ends up here. So does a
                // base directory at a drive root, where Parent is null. Either way the caller gets
                // an empty string instead of a version.
                retrunValue = "";
            }
            return retrunValue;
        }
        #endregion

        #region 账套管理
        #region 获取账套信息
        /// <summary>
        /// 获取账套信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetAccts()
        {
            try
            {
                // The helper fills errMsg through out, and it is merged next to the account list,
                // so a reply can carry rows and an error text together. This method neither reads
                // nor writes cnnStrs.
                List<AcctEntity> accEntityList = Common.GetAccStr(UEHelper.GetAcctsDataTable(out errMsg));
                msg = Common.Merge(accEntityList, errMsg, method);
                return msg;
            }
            catch (Exception e)
            {
                // On any exception the full exception text, including the stack trace, is returned
                // in place of a Merge result. The client must handle a reply that is not in the
                // usual merged format.
                return e.ToString();
            }
        }

        #endregion
        #region 用户验证信息
        /// <summary>
        /// 获取用户信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetUsers(string result)
        {
            json = JsonMapper.ToObject(result);
            // "AccountDB" is read from the top level of the request, not from "Data". UEHelper
            // turns that account-set name into a connection string.
            string cnnString = UEHelper.GetAcctCnnStr(json["AccountDB"].ToString());

            // The chained assignment adds or replaces the entry for this client address and also
            // points the current request at the new database. This is needed because the
            // constructor ran before the choice was known.
            BaseOperatorDal.Con = cnnStrs[Context.Request.UserHostAddress] = cnnString;

            // Users are therefore read from the account set named in this very request, not from
            // the one chosen before.
            List<UserEntity> useEntityList = Common.GetUserStr(BaseOperatorDal.GetUsers());
            msg = Common.Merge(useEntityList, "", method);
            return msg;
        }

        /// <summary>
        /// 验证用户信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string ValidateUser(string result)
        {
            json = JsonMapper.ToObject(result);

            // Like GetUsers, validating a user also makes its account set the active one for this
            // address. Later calls from the device use it, whether or not validation succeeds.
            string cnnString = UEHelper.GetAcctCnnStr(json["AccountDB"].ToString());
            BaseOperatorDal.Con = cnnStrs[Context.Request.UserHostAddress] = cnnString;

            condition = new Condition();
            // The credentials come from the top-level keys "UserID" and "PassWord", for example
            // {"AccountDB":"A","UserID":"u1","PassWord":"p"}. Key names are case-sensitive in
            // LitJson.
            condition.FUserID = json["UserID"].ToString();
            condition.FPwd = json["PassWord"].ToString();

            // The data layer returns a dictionary instead of a DataTable, and it is merged as is
            // without a Common converter.
            Dictionary<string, object> map = BaseOperatorDal.ValidateUser(condition);
            msg = Common.Merge(map, "", method);
            return msg;
        }

        /// <summary>
        /// 获取账套连接信息，为发出请求的PDA(按请求地址)重新赋值 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public bool Get_AcctCnnStr(string result)
        {
            try
            {
                // Switches the account set for this address without reading any data, and reports
                // the outcome as a plain bool instead of a merged string.
                json = JsonMapper.ToObject(result);

                string cnnString = UEHelper.GetAcctCnnStr(json["AccountDB"].ToString());
                BaseOperatorDal.Con = cnnStrs[Context.Request.UserHostAddress] = cnnString;
                return true;
            }
            catch
            {
                // Any failure returns false: unparsable JSON, a missing "AccountDB", or an
                // exception from the lookup. Because the dictionary is written only after the
                // lookup succeeds, a failure leaves the previous entry for this address unchanged.
                return false;
            }
        }
        #endregion
        #region 管易WMS调用接口
        /// <summary>
        /// 管易WMS调用接口 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string guanyierptest(string result)
        {
            // Forwards the caller's JSON unchanged as the body of a login post to an external ERP
            // service. The reply must contain appKey, appSecret and sessionKey. A reply that is
            // not JSON or lacks any of those keys throws here, and nothing in this method catches
            // it.
            msg = HttpClient.postData("http://login.guanyierp.com/csPrint/login/emailLogin",result);
            json = JsonMapper.ToObject(msg);
            string appKey = json["appKey"].ToString();
            string appSecret = json["appSecret"].ToString();
            string sessionKey = json["sessionKey"].ToString();

            // This local variable hides the class field of the same name for the rest of the
            // method, so the field is left untouched.
            string method = "gy.erp.warehouse.get";//加载仓库列表
            // Only the first page, at most 100 warehouses, is requested. Any further warehouses
            // are not fetched by this call.
            int page_no = 1;//页码数
            int page_size = 100;//每页记录条数
            // Builds the request body by string concatenation. The JSON is deliberately left
            // unclosed so that the marker text can be appended where the sign field will later go.
            msg = "{\"appkey\":\"" + appKey + "\",\"method\":\"" + method + "\",\"page_no\":" + page_no + ",\"page_size\":" + page_size + ",\"sessionkey\":\"" + sessionKey + "\"";
            msg += "signplace";//这个地方不要改
            msg += "}";        
            //计算签名
            string str = msg.Replace("signplace", "");
            // The signature covers the body with the marker removed, which is the complete body
            // without any sign field. For example,
            // {"appkey":"k","method":"m","page_no":1,"page_size":100,"sessionkey":"s"} is signed
            // with appSecret.
            string sign = HttpClient.Sign(appSecret, str);

            // Replaces the same marker with ,"sign":"<value>". The posted body is therefore
            // exactly the signed body plus one trailing field. Moving or renaming the marker would
            // change what is signed and what is sent.
            string requestJson = msg.Replace("signplace", ",\"sign\":\"" + sign + "\"");
            // The external service's reply is returned unchanged. It is not passed through Merge,
            // unlike the replies of the other methods.
            msg = HttpClient.RequestPost("http://api.guanyierp.com/rest/erp_open", requestJson);
            return msg;
        }
        #endregion
        #endregion

        #region 基础资料获取
        #region 获取成本中心
        /// <summary>
        /// 获取成本中心 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_CostObjInfo()
        {
            // This lookup reads no request input. The rows come from the data layer and are shaped
            // into CostObj entries by Common.GetCostObjList before merging.
            DataTable dt = StockOperatorDal.Search_CostObjInfo();
            List<CostObj> list = Common.GetCostObjList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取仓库信息
        /// <summary>
        /// 获取仓库信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_StockInfo()
        {
            // Returns every warehouse as Stock rows. A client can then pass one warehouse's value
            // as Data.FStock to Get_StockPlace or to the inventory queries.
            DataTable dt = StockOperatorDal.Search_StockInfo();
            List<Stock> list = Common.GetStockList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取仓位信息
        /// <summary>
        /// 获取仓位信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_StockPlace(string result)
        {
            json = JsonMapper.ToObject(result);

            condition = new Condition();
            // The warehouse filter sits under "Data", as in {"Data":{"FStock":"12"}}. Its value is
            // passed on as text, and a request without it throws before any query runs.
            condition.FStock = json["Data"]["FStock"].ToString();

            DataTable dt = StockOperatorDal.Search_StockPlace(condition);
            List<StockPlace> list = Common.GetStockPlaceList(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 2013年7月8日 销售发货 +作用:获取销售发货单类型 +返回值:
        /// <summary>
        /// 2013年7月8日 +作用:获取销售发货单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_FsourTranType()
        {
            // Uses the sales-delivery variant of the source-type query. It shares
            // GetSourTranTypeList with the other *_FSourTranType methods, so every source-type
            // picker receives the same SourTranType row shape.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取物料信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetT_ItemInfo(string result)
        {
            json = JsonMapper.ToObject(result);

            condition = new Condition();

            try
            {
                // The item can be identified by either "FBarcode" or "FNumber". Reading FBarcode
                // throws when that key is absent, and the catch falls back to FNumber. Both end up
                // in condition.FBarcode, so the data layer cannot tell which was sent.
                condition.FBarcode = json["Data"]["FBarcode"].ToString();
            }
            catch
            {
                // If neither key is present this second read throws out of the method, because it
                // sits inside the catch block and nothing handles it.
                condition.FBarcode = json["Data"]["FNumber"].ToString();
            }


            try
            {
                // FUnitName is optional. For example, {"Data":{"FNumber":"A01"}} searches with
                // FBarcode "A01" and an empty FUnitName.
                condition.FUnitName = json["Data"]["FUnitName"].ToString();
            }
            catch
            {
                condition.FUnitName = string.Empty;
            }

            DataTable dt = StockOperatorDal.SearchItemInfo(condition);
            List<ItemInfo> list = Common.GetItemList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #endregion

        #region 销售发货
        #region 获取销售订单ID +返回值:
        /// <summary>
        /// 获取销售订单ID +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_SEOrder_JustID()
        {
            // The *_JustID lookups all convert through GetSourBillNo into SourBillNo rows. The
            // matching *_WithID methods each take a single bill number as Data.FSourBillNo.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_SEOrder_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取销售出库单ID +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_SEOutStock_JustID()
        {
            // Same bill-number list shape as the sales order variant, but drawn from the sales
            // outbound query.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_SEOutStock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

       #region 2013-8-1 +作用:获取产品出库单ID +返回值:
        /// <summary>
        /// 2013-8-1 获取产品出库单ID(选单/即扫即发) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_Product_ICStockBill_JustID()
        {
            // Returns product outbound bill numbers in the shared SourBillNo shape.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_Product_ICStockBill_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取单据信息
        /// <summary>
        /// 获取销售订单 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_SEOrder_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Only the bill number is read, as in {"Data":{"FSourBillNo":"S001"}}. The rows are
            // converted into Sale_SEOrder entries.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();

            DataTable dt = Sales_DeliveryOperator.Search_Sale_SEOrder_WithID(condition);
            List<Sale_SEOrder> list = Common.GetSEOrderList(dt);

            msg = Common.Merge(list, "", method);
            return msg;

        }
        #endregion

        #region 获取即扫即发单据
        #region 销售出库
        /// <summary>
        /// 销售出库 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_SEOutStock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same request shape as Get_Sale_SEOrder_WithID. The rows come from the outbound query
            // and are shaped as Sale_SEOutStock entries.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();

            DataTable dt = Sales_DeliveryOperator.Search_Sale_SEOutStock_WithID(condition);
            List<Sale_SEOutStock> list = Common.GetSEOutStockList(dt);

            msg = Common.Merge(list, "", method);
            return msg;

        }
        #endregion

        #region 2013-8-1 +作用:获取产品出库单(即扫即发) +返回值:
        /// <summary>
        /// 2013-8-1 获取产品出库单(即扫即发) +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_Product_ICStockBill_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same request shape again. The rows are converted by GetSaleProductList into
            // Sale_Product_ICStockBill entries.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();

            DataTable dt = Sales_DeliveryOperator.Search_Sale_Product_ICStockBill_WithID(condition);
            List<Sale_Product_ICStockBill> list = Common.GetSaleProductList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 获取销售出库单类型信息
        /// <summary>
        /// 获取销售出库单类型信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_SaleStype()
        {
            // GetTypeList and the SetUp_Tpye row are shared with Get_Sale_BussinessStype,
            // Get_POStyle, GetT_WWType, GetT_LLType and Get_DiaoBoDan_FRefType, so every type
            // picker gets one row shape.
            DataTable dt = Sales_DeliveryOperator.Search_SaleStype();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取销售发货单业务类型 +作用:获取销售发货单业务类型 +返回值:
        /// <summary>
        /// 获取销售发货单业务类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Sale_BussinessStype()
        {
            // Business types come from their own query but use the same SetUp_Tpye rows as the
            // bill types above.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_BussinessStype();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取销售组织 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_SaleOrganization()
        {
            // Sales organizations are shaped by GetBuyerList into SetUp_Buyer rows.
            DataTable dt = Sales_DeliveryOperator.Search_Sale_Organization();
            List<SetUp_Buyer> list = Common.GetBuyerList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取职员信息
        /// <summary>
        /// 获取职员信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetT_EmpInfo()
        {
            // Employees are shaped by GetPersonList into SetUp_StaffMember rows. Get_Customer uses
            // the same converter, so customers and employees reach the client in one shape.
            DataTable dt = StockOperatorDal.Search_T_EmpInfo();
            List<SetUp_StaffMember> list = Common.GetPersonList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 采购入库
        #region 获取采购类型
        /// <summary>
        /// 获取采购类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_POStyle()
        {
            // Purchase types reuse the shared type converter.
            DataTable dt = StockOperatorDal.Search_POType();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取供应商信息
        /// <summary>
        /// 获取供应商信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Supplier()
        {
            // Suppliers are shaped by GetSupplierList into SetUp_Supplier rows. GetT_DeptInfo
            // reuses this converter.
            DataTable dt = StockOperatorDal.Search_Supplier();
            List<SetUp_Supplier> list = Common.GetSupplierList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 委外加工入库
        #region 获取委外类型
        /// <summary>
        /// 获取委外类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetT_WWType()
        {
            // Types for the WWJG inbound flow use the same SetUp_Tpye rows as the other type
            // lists.
            DataTable dt = WWJGInStrockOperatorDal.Search_T_WWType();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 生产领料
        #region 获取生产领料出库类型
        /// <summary>
        /// 获取生产领料出库类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetT_LLType()
        {
            // Requisition outbound types use the shared type converter as well.
            DataTable dt = SCLLDOperatorDal.Search_LLStype();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取生产部门
        /// <summary>
        /// 获取生产部门 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetT_DeptInfo()
        {
            // Departments are converted with GetSupplierList, so they come back as SetUp_Supplier
            // rows, the same shape as suppliers.
            DataTable dt = ProductInStockOperatorDal.Search_T_DeptInfo();
            List<SetUp_Supplier> list = Common.GetSupplierList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 杂项出库
        #region 获取客户
        /// <summary>
        /// 获取客户 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Customer()
        {
            // Customers come from the OthersOut data layer but are converted with GetPersonList,
            // the same as employees.
            DataTable dt = OthersOutStockOperatorDal.Search_Customer();
            List<SetUp_StaffMember> list = Common.GetPersonList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 杂项调拨单
        #region 杂项调拨单来源类型 +返回值:杂项调拨单来源类型
        /// <summary>
        /// 杂项调拨单来源类型 +返回值:杂项调拨单来源类型
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_FRefType()
        {
            // Reference types for transfer bills use the shared SetUp_Tpye rows.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_FRefType();
            List<SetUp_Tpye> list = Common.GetTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion


        /// <summary>
        /// 获取产品辅助属性信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_ItemAuxPropInfo(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // The item ID is taken as text from Data.FItemID.
            condition.FItemID = json["Data"]["FItemID"].ToString();
            // Here the data layer returns one ItemAux object instead of a DataTable, and it is
            // merged directly without a Common converter.
            ItemAux itemAux = StockOperatorDal.Search_ItemAuxPropInfo(condition);
            msg = Common.Merge(itemAux, "", method);
            return msg;
        }

        #region 获取批次信息
        /// <summary>
        /// 获取批次信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_ICStockBill_BatchNo(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Lists batch numbers for the single item named by Data.FItemID, converted into
            // BatchNo rows.
            condition.FItemID = json["Data"]["FItemID"].ToString();
            DataTable dt = StockOperatorDal.GetStockBatchNo(condition);
            List<BatchNo> list = Common.GetBatchList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 发货提交
        #region 出库
        /// <summary>
        /// 发货保存提交 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Sales_Delivery(string result)
        {
            json = JsonMapper.ToObject(result);
            // "Data" is an array. Serializing it back to JSON and deserializing it as
            // List<Condition> maps each element's keys onto Condition properties in one step.
            string jsonStr = json["Data"].ToJson();
            // The next statement writes the user ID only to the first element, whereas most other
            // submits write it to every element. An empty Data array makes that index throw before
            // the delivery call is made.
            listCondition = JsonMapper.ToObject<List<Condition>>(jsonStr);

            //获取用户Code
            listCondition[0].FUserID = json["UserID"].ToString();
            // errMsg is passed by ref, so it enters with its empty starting value and holds
            // whatever the operator leaves in it.
            notifyMsg = Sales_DeliveryOperator.Sales_Delivery(listCondition, ref errMsg);
            // Only the NotifyMsg text is encrypted. errMsg is merged alongside it as plain text.
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_FsourTranType()
        {
            // The general stock variant of the source-type query, using the shared SourTranType
            // converter.
            DataTable dt = StockOperatorDal.Search_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取采购单
        #region 获取采购单ID
        /// <summary>
        /// 获取采购订单ID +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetPOOrderInfo()
        {
            // Purchase order numbers in the shared SourBillNo shape.
            DataTable dt = StockOperatorDal.SearchPOOrder();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取采购入库单ID
        /// <summary>
        /// 获取采购入库单ID +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_POInstock_No()
        {
            // Purchase inbound bill numbers, also as SourBillNo rows.
            DataTable dt = StockOperatorDal.Search_POInstock_No();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取采购入库单详细信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_POInstock(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // This lookup is keyed by Data.FBillNo, not FSourBillNo, so clients must use that key.
            // The rows are shaped as Outsourcing_ReceiptNotice.
            condition.FBillNo = json["Data"]["FBillNo"].ToString();
            DataTable dt = StockOperatorDal.Search_POInstock(condition);
            List<Outsourcing_ReceiptNotice> list = Common.GetOutsourcingRNList(dt);
            msg = Common.Merge(list, "", method);
            return msg;

        }

        /// <summary>
        /// 获取采购单信息 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetPOOrderInfoByID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Also keyed by Data.FBillNo. The rows are converted into Outsourcing_PurchaseOrder
            // entries.
            condition.FBillNo = json["Data"]["FBillNo"].ToString();

            DataTable dt = StockOperatorDal.InitPOOrderInfoByID(condition);
            List<Outsourcing_PurchaseOrder> list = Common.GetOutsourcingPOList(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取生产车间 +作用: +返回值:
        /// <summary>
        /// 获取生产车间 +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetT_ProductionWorkshop()
        {
            // Production workshops are shaped by GetWorkshopList into Workshop rows.
            DataTable dt = ProductInStockOperatorDal.Search_T_ProductionWorkshop();
            List<Workshop> list = Common.GetWorkshopList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 采购入库
        #region 采购单即扫即单
        /// <summary>
        /// 采购入库 采购单单据 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Purchase_Receipt(string result)
        {
            json = JsonMapper.ToObject(result);
            string jsonStr = json["Data"].ToJson();
            // One Condition is produced per row of the submitted bill.
            listCondition = JsonMapper.ToObject<List<Condition>>(jsonStr);

            // Every row receives the same top-level UserID. Because the read happens inside the
            // loop, a missing UserID throws on the first row, while an empty Data array skips the
            // loop and passes an empty list to the data layer.
            foreach (Condition c in listCondition)
            {
                c.FUserID = json["UserID"].ToString();
            }
            // This data layer reports only through the returned NotifyMsg, so Merge receives an
            // empty error string.
            notifyMsg = StockOperatorDal.Purchase_Receipt(listCondition);
            // Msg is encrypted with the shared Common.key, so the client must hold the same key to
            // read the outcome.
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 产品入库
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_ProductIn_FSourTranType()
        {
            // Source types for product inbound, in the shared SourTranType shape.
            DataTable dt = ProductInStockOperatorDal.Search_ProductIn_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取生产入库任务单信息 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Product_ICMORpt()
        {
            // Returns all rows of this kind. Get_Product_ICMORpt_WithID uses the same converter
            // for a single bill, so both replies have the same row shape.
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMORpt();
            List<ProductStorage_TaskReport> list = Common.GetProductICMORptList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取生产任务单ID +作用: +返回值:
        /// <summary>
        /// 获取生产任务单ID +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Product_ICMORpt_JustID()
        {
            // Task bill numbers as SourBillNo rows.
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMORpt_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;

        }
        #endregion

        /// <summary>
        /// 获取生产入库任务单信息 +返回值:
        /// </summary>
        [WebMethod]
        public string Get_Product_ICMORpt_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo and reuses GetProductICMORptList.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMORpt_WithID(condition);
            List<ProductStorage_TaskReport> list = Common.GetProductICMORptList(dt);
            msg = Common.Merge(list, "", method);
            return msg;

        }


        /// <summary>
        /// 获取生产任务单 +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Product_ICMO()
        {
            // Full list of production tasks. Get_Product_ICMO_WithID returns the same
            // ProductStorage_ProductionTask rows for one bill.
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMO();
            List<ProductStorage_ProductionTask> list = Common.GetProductICMOList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取生产任务单ID +作用: +返回值:
        /// <summary>
        /// 获取生产任务单ID +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_Product_ICMO_JustID()
        {
            // Production task numbers in the SourBillNo shape.
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMO_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;

        }
        #endregion

        #region 获取生产任务单 通过生产任务单ID +返回值:
        /// <summary>
        /// 获取生产任务单 通过生产任务单ID +返回值:
        /// </summary>
        [WebMethod]
        public string Get_Product_ICMO_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same converter as Get_Product_ICMO, narrowed to the bill named by Data.FSourBillNo.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = ProductInStockOperatorDal.Search_Product_ICMO_WithID(condition);
            List<ProductStorage_ProductionTask> list = Common.GetProductICMOList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 产品入库
        #region 产品入库-单据产品入库
        /// <summary>
        /// 产品入库-单据产品入库 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string ProductInStock(string result)
        {
            json = JsonMapper.ToObject(result);
            // Same submit pipeline as Purchase_Receipt. The Data array is serialized and
            // deserialized inline, without an intermediate string variable.
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Every row is stamped with the top-level UserID before the data layer sees it.
                c.FUserID = json["UserID"].ToString();
            }

            // The product-inbound result is reported only through NotifyMsg, so an empty error
            // string is merged.
            notifyMsg = ProductInStockOperatorDal.ProductInStock(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 生产领料
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLLOut_FSourTranType()
        {
            // Source types for production requisition, in the shared SourTranType shape.
            DataTable dt = SCLLDOperatorDal.Search_SCLLOut_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取生产任务单ID +作用: +返回值:
        /// <summary>
        /// 获取生产任务单ID +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_SCLLOut_SCRWD_JustID()
        {
            // Task numbers for requisition, returned as SourBillNo rows.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_SCRWD_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取生产任务单 +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLLOut_SCRWD_WithID(string result)
        {
            json = JsonMapper.ToObject(result);

            condition = new Condition();
            // The single bill number is read from Data.FSourBillNo. The rows are shaped by
            // GetProductChukuTaskList.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();

            DataTable dt = SCLLDOperatorDal.Search_SCLL_SCRWD_WithID(condition);
            List<ProductionChuku_Task> list = Common.GetProductChukuTaskList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 查看外购入库单(入库通知单) +参数: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLL_WGInStock_JustID()
        {
            // Bill numbers from the requisition data layer's WGInStock query, in the SourBillNo
            // shape.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_WGInStock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 查看外购入库单 +参数: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLL_WGInStock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo and converts the rows into ProductionChuku_Invln
            // entries.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = SCLLDOperatorDal.Search_SCLL_WGInStock_WithID(condition);
            List<ProductionChuku_Invln> list = Common.GetProductChukuInvlnList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 查看其他入库通知单(其它入库通知单) +参数: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLL_OthersInStock()
        {
            // Uses the same query as Get_OthersOut_OthersInStock but a different converter,
            // producing ProductionChuku_OtherWarehouses rows.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock();
            List<ProductionChuku_OtherWarehouses> list = Common.GetProductChukuOWList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 出库
        /// <summary>
        /// 领料保存提交 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string SCLL_Delivery(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each requisition row gets the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // errMsg is an out argument here, so the operator must assign it and its value
            // replaces the empty start. It is merged as plain text next to the encrypted Msg.
            notifyMsg = SCLLDOperatorDal.SCLL_Delivery(listCondition, out errMsg);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 委外加工入库
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGIn_FSourTranType()
        {
            // Source types for the WWJG inbound flow.
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region +作用:获取外购入库单(委外加工入库申请单) +返回值:
        /// <summary>
        /// +作用:获取外购入库单(委外加工入库申请单) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGIn_POInstock()
        {
            // Returns all such notices as OutsourceStorage_ReceiptNotice rows. The WithID variant
            // below returns the same shape for a single bill.
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_POInstock();
            List<OutsourceStorage_ReceiptNotice> list = Common.GetOutsourceStorageReceiptNoticeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取外购入库通知单ID +作用: +返回值:
        /// <summary>
        /// 获取外购入库通知单ID +作用 +返回值:
        /// </summary>
        [WebMethod]
        public string Get_WWJGIn_POInstock_JustID()
        {
            // Notice numbers in the SourBillNo shape.
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_POInstock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取外购入库单(委外加工入库申请单) 通过外购入库单ID +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGIn_POInstock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo with the same converter as Get_WWJGIn_POInstock.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_POInstock_WithID(condition);
            List<OutsourceStorage_ReceiptNotice> list = Common.GetOutsourceStorageReceiptNoticeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 查看委外订单 +参数: +作用: +返回值:
        /// <summary>
        /// 查看委外订单 +作用:装配派工单 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGIn_WWOrder()
        {
            // Full order list as OutsourceStorage_commission rows, the same shape as the
            // single-bill variant.
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_WWOrder();
            List<OutsourceStorage_commission> list = Common.GetOutsourceStorageCommissionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取委外订单ID +作用: +返回值:
        /// <summary>
        /// 获取委外订单ID +作用 +返回值:
        /// </summary>
        [WebMethod]
        public string Get_WWJGIn_WWDD_JustID()
        {
            // Order numbers in the SourBillNo shape.
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_WWDD_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取委外订单 通过委外订单ID +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGIn_WWDD_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo with the same converter as Get_WWJGIn_WWOrder.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = WWJGInStrockOperatorDal.Search_WWJGIn_WWDD_WithID(condition);
            List<OutsourceStorage_commission> list = Common.GetOutsourceStorageCommissionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 委外加工入库
        #region 委外加工入库-单据委外加工入库 +返回值:
        /// <summary>
        /// 委外加工入库-单据委外加工入库 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string WWJGInStock(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each WWJG inbound row is stamped with the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // This data layer returns no error text, so Merge receives an empty error string.
            notifyMsg = WWJGInStrockOperatorDal.WWJGInStock(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 委外加工出库
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGOut_FSourTranType()
        {
            // Source types for the WWJG outbound flow.
            DataTable dt = WWJGOutStockOperatorDal.Search_WWJGOut_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 查看委外订单 +作用:装配派工单 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGOut_WWDD()
        {
            // Outbound order list, converted into OutsourceChuKu_commission rows. This is a
            // different shape from the inbound variant.
            DataTable dt = WWJGOutStockOperatorDal.Search_WWJGOut_WWDD();
            List<OutsourceChuKu_commission> list = Common.GetOutsourceChuKuCommissionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取委外订单ID +作用: +返回值:
        /// <summary>
        /// 获取委外订单ID +作用 +返回值:
        /// </summary>
        [WebMethod]
        public string Get_WWJGOut_WWDD_JustID()
        {
            // Order numbers for the outbound flow, as SourBillNo rows.
            DataTable dt = WWJGOutStockOperatorDal.Search_WWJGOut_WWDD_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取委外出库单 通过委外订单ID +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_WWJGOut_WWDD_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo, giving the same row shape as Get_WWJGOut_WWDD.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = WWJGOutStockOperatorDal.Search_WWJGOut_WWDD_WithID(condition);
            List<OutsourceChuKu_commission> list = Common.GetOutsourceChuKuCommissionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 出库
        /// <summary>
        /// 委外加工出库-单据委外加工出库 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string WWJG_Delivery(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each outbound row is stamped with the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // errMsg is filled through out and merged as plain text, the same as in the other
            // out-style submits.
            notifyMsg = WWJGOutStockOperatorDal.WWJG_Delivery(listCondition, out errMsg);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 其他入库
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersIn_FSourTranType()
        {
            // Source types for other inbound, in the shared SourTranType shape.
            DataTable dt = OthersInStockOperatorDal.Search_OthersIn_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取外购入库单(入库通知单) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_Others_POInstock()
        {
            // Converted by GetInventpdxzReceiptNoticeList into Inventpdxz_ReceiptNotice rows.
            DataTable dt = OthersInStockOperatorDal.Search_Others_POInstock();
            List<Inventpdxz_ReceiptNotice> list = Common.GetInventpdxzReceiptNoticeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取其他出库单(其它出库通知单) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersIn_OthersOut()
        {
            // Converted into Inventpdxz_OtherChuKu rows.
            DataTable dt = OthersInStockOperatorDal.Search_Others_OthersOut();
            List<Inventpdxz_OtherChuKu> list = Common.GetInventpdxzOtherChuKuList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 其他入库-单据其他入库 +返回值:
        /// <summary>
        /// 其他入库-单据其他入库 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string OthersInStock(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each other-inbound row is stamped with the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // Reports only through NotifyMsg, so an empty error string is merged.
            notifyMsg = OthersInStockOperatorDal.OthersInStock(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 杂项出库
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersOut_FSourTranType()
        {
            // Source types for other outbound.
            DataTable dt = OthersOutStockOperatorDal.Search_OthersOut_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 获取杂项出库通知单(杂项出库通知单) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersOut_FFTZ()
        {
            // Converted into OtherChuKu_NoticeDelivery rows.
            DataTable dt = OthersOutStockOperatorDal.Search_OthersOut_FFTZ();
            List<OtherChuKu_NoticeDelivery> list = Common.GetOtherChuKuNoticeDeliveryList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取其他入库单(其它入库通知单) +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersOut_OthersInStock()
        {
            // Runs the same requisition-layer query as Get_SCLL_OthersInStock but converts with
            // GetOtherChuKuInventpdxzList, so the rows come back as OtherChuKu_Inventpdxz instead
            // of ProductionChuku_OtherWarehouses.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock();
            List<OtherChuKu_Inventpdxz> list = Common.GetOtherChuKuInventpdxzList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取其他入库通知单ID +作用: +返回值:
        /// <summary>
        /// 获取其他入库通知单ID +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_OthersOut_OthersInStock_JustID()
        {
            // Same query and converter as Get_SCLL_OthersInStock_JustID, so the two methods return
            // identical data.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取其他入库单 通过其他入库单ID +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_OthersOut_OthersInStock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo. It shares its query with Get_SCLL_OthersInStock_WithID
            // but produces OtherChuKu_Inventpdxz rows.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock_WithID(condition);
            List<OtherChuKu_Inventpdxz> list = Common.GetOtherChuKuInventpdxzList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取其他入库通知单ID +作用: +返回值:
        /// <summary>
        /// 获取其他入库通知单ID +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_SCLL_OthersInStock_JustID()
        {
            // Identical in query and output to Get_OthersOut_OthersInStock_JustID.
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取其他入库单 通过其他入库单ID +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_SCLL_OthersInStock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same filtered query as Get_OthersOut_OthersInStock_WithID, but shaped as
            // ProductionChuku_OtherWarehouses rows.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = SCLLDOperatorDal.Search_SCLL_OthersInStock_WithID(condition);
            List<ProductionChuku_OtherWarehouses> list = Common.GetProductChukuOWList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 出库
        /// <summary>
        /// 杂项出库保存提交 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Others_Delivery(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each outbound row is stamped with the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // errMsg is filled through out by the operator and merged as plain text.
            notifyMsg = OthersOutStockOperatorDal.Others_Delivery(listCondition, out errMsg);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 杂项调拨单
        #region 获取源转换单类型
        /// <summary>
        /// 获取源转换单类型 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_FSourTranType()
        {
            // Source types for transfer bills.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_FSourTranType();
            List<SourTranType> list = Common.GetSourTranTypeList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取杂项调拨单生产任务单 +作用: +返回值:
        /// <summary>
        /// 获取杂项调拨单生产任务单 +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_SCRWD()
        {
            // Full task list as Allocation_Task rows. The WithID variant returns the same shape
            // for one bill.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_SCRWD();
            List<Allocation_Task> list = Common.GetAllocationTaskList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取杂项调拨单生产任务单ID+作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_DiaoBoDan_SCRWD_JustID()
        {
            // Task numbers for transfers, in the SourBillNo shape.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_SCRWD_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取杂项调拨单生产任务单 +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_SCRWD_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo using GetAllocationTaskList.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_SCRWD_WithID(condition);
            List<Allocation_Task> list = Common.GetAllocationTaskList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 查看调拨通知单 +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_FFTZ()
        {
            // Uses GetAllocationNoticeDeliveryList, as Get_DiaoBoDan_THTZ does, so both notice
            // lists share the Allocation_NoticeDelivery shape.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_FFTZ();
            List<Allocation_NoticeDelivery> list = Common.GetAllocationNoticeDeliveryList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 查看调拨通知单 +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_THTZ()
        {
            // A separate query, with the same row shape as Get_DiaoBoDan_FFTZ.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_THTZ();
            List<Allocation_NoticeDelivery> list = Common.GetAllocationNoticeDeliveryList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 获取外购入库通知单 +作用: +返回值:
        /// <summary>
        /// 获取外购入库通知单 +作用 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_WGInStock()
        {
            // Converted into Allocation_Invln rows. The WithID variant produces the same rows for
            // a single notice.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_WGInStock();
            List<Allocation_Invln> list = Common.GetAllocationInvlnList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取外购入库通知单ID +作用
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_WGInStock_JustID()
        {
            // Notice numbers in the SourBillNo shape.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_WGInStock_JustID();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        /// <summary>
        /// 获取外购入库通知单 通过入库通知单ID +作用 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_WGInStock_WithID(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Filters by Data.FSourBillNo using GetAllocationInvlnList.
            condition.FSourBillNo = json["Data"]["FSourBillNo"].ToString();
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_WGInStock_WithID(condition);
            List<Allocation_Invln> list = Common.GetAllocationInvlnList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 查看委外订单 +作用:装配派工单 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_DiaoBoDan_WWDD()
        {
            // Converted into Allocation_Commission rows.
            DataTable dt = DiaoBoDanOperatorDal.Search_DiaoBoDan_WWDD();
            List<Allocation_Commission> list = Common.GetAllocationCommissionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 杂项调拨单-单据杂项调拨单 +返回值:
        /// <summary>
        /// 杂项调拨单-单据杂项调拨单 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string DiaoBoDan(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each transfer row is stamped with the caller's user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // The operator assigns errMsg through out, and it is merged as plain text next to the
            // encrypted Msg.
            notifyMsg = DiaoBoDanOperatorDal.DiaoBoDan(listCondition, out errMsg);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 库存盘点
        #region 获取库存盘点数据
        /// <summary>
        /// 获取库存盘点数据 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Get_StockCheckProcess()
        {
            // Stock-count rows are read by CheckProcess and shaped as Inventory entries.
            DataTable dt = CheckProcess.StockCheckProcess();
            List<Inventory> list = Common.GetInventoryList(dt);
            msg = Common.Merge(list, "", method);
            return msg;

        }
        #endregion

        /// <summary>
        /// 给暂时没有进行盘点的数据进行初始化 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Add_ICInvBackup(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Each stock-count row is stamped with the caller's user ID before initialisation.
                c.FUserID = json["UserID"].ToString();
            }

            // Reports only through NotifyMsg, so an empty error string is merged.
            notifyMsg = CheckProcess.Add_ICInvBackup(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion

        #region 获取捡货信息

        #region 根据物流单号判断是否已经进行过了拣配
        /// <summary>
        /// 根据物流单号判断是否已经进行过了拣配 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string IsOrderPicked(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Keyed by Data.FLogisticsOrder. The rows are converted into IsOrderPicked entries.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();

            DataTable dt = CheckGoods.IsOrderPicked(condition);
            List<IsOrderPicked> list = Common.GetIsOrderPickedList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 清理内存中的出入库单的概要数据
        /// <summary>
        /// 清理内存中的出入库单的概要数据 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string ClearPickGoodsStatus(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            // The outcome is a bare bool. errMsg is reset to empty so that Merge never carries
            // text into this reply.
            bool flag = CheckGoods.ClearPickGoodsStatus(condition);
            errMsg = string.Empty;
            msg = Common.Merge(flag, errMsg, method);
            return msg;
        }
        #endregion

        #region 获取数据
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetGoodsInfo(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Also keyed by Data.FLogisticsOrder. The rows are converted into Select_ItemInfo
            // entries.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            DataTable dt = CheckGoods.GetGoodsInfo(condition);
            List<Select_ItemInfo> list = Common.GetSelectItemInfoList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 捡货单提交
        /// <summary>
        /// 捡货单提交 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string SubmitCheckGoods(string result)
        {
            try
            {
                json = JsonMapper.ToObject(result);
                listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

                foreach (Condition c in listCondition)
                {
                    c.FUserID = json["UserID"].ToString();
                }

                // Unlike the other submits there is no NotifyMsg. The result is a bool, and any
                // explanation travels in errMsg, which is why the error text itself is encrypted
                // before merging.
                bool flag = CheckGoods.SubmitCheckGoods(listCondition, out errMsg);

                //加密错误信息
                msg = Common.Merge(flag, Common.Encrypt(errMsg, Common.key), method);
                return msg;
            }
            catch (Exception e)
            {
                // Any exception, such as malformed JSON, a missing UserID or a data-layer failure,
                // returns the raw exception text. That text is neither encrypted nor merged.
                return e.ToString();
            }
        }
        #endregion
        #endregion

        #region 返修 +参数: +作用:返修 +返回值:
        #region 获取销售退货信息 +参数: +作用: +返回值:
        /// <summary>
        /// 获取销售退货信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnInfoBySn_RepairIn(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // The serial number is read from Data.FPDASN in upper case. LitJson keys are
            // case-sensitive, and several later methods expect "FPDASn" instead.
            condition.FPDASN = json["Data"]["FPDASN"].ToString();
            DataTable dt = Sales_DeliveryOperator.SearchPDASNInfoBySn_RepairIn(condition);
            List<RepairInfo> list = Common.GetRepairInfoList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取返修出库信息 +参数: +作用: +返回值:
        /// <summary>
        /// 获取返修出库信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnInfoBySn_RepairOut(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same input as the repair-in lookup, and the same RepairInfo converter.
            condition.FPDASN = json["Data"]["FPDASN"].ToString();
            DataTable dt = Sales_DeliveryOperator.SearchPDASNInfoBySn_RepairOut(condition);
            List<RepairInfo> list = Common.GetRepairInfoList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion


        /// <summary>
        /// 删除数据  +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnDel(string result)
        {
            json = JsonMapper.ToObject(result);
            // Deletion rows are passed on without a user ID, and the bool result is merged with an
            // empty error string.
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());
            bool flag = Sales_DeliveryOperator.DeletePDASNBySN(listCondition);
            msg = Common.Merge(flag, "", method);
            return msg;
        }

        #region 返修入库 +作用:返修入库 +返回值:
        /// <summary>
        /// 返修入库 +作用:返修入库 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDARepair_In(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());
            // No user ID is stamped here. errMsg goes in by ref with its empty start and comes
            // back as plain text.
            bool flag = Sales_DeliveryOperator.PDARepair_In(listCondition, ref errMsg);
            msg = Common.Merge(flag, errMsg, method);
            return msg;
        }
        #endregion

        #region 返修出库 +作用:返修出库 +返回值:
        /// <summary>
        /// 返修出库 +作用:返修出库 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDARepair_Out(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());
            // Mirrors PDARepair_In: no user ID, errMsg by ref, and no encryption of any part of
            // the reply.
            bool flag = Sales_DeliveryOperator.PDARepair_Out(listCondition, ref errMsg);
            msg = Common.Merge(flag, errMsg, method);
            return msg;
        }
        #endregion
        #endregion

        #region 产品序列号处理
        #region 获取SN序列号信息 +参数: +作用: +返回值:
        /// <summary>
        /// 获取SN序列号信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnInfoBySn(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same FPDASN key as the repair lookups. GetSnInfoList produces the same RepairInfo
            // row type as those lookups.
            condition.FPDASN = json["Data"]["FPDASN"].ToString();
            DataTable dt = Sales_DeliveryOperator.SearchPDASNInfoBySn(condition);
            List<RepairInfo> list = Common.GetSnInfoList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 根据物流单获取SN序列号信息 +参数: +作用: +返回值:
        /// <summary>
        /// 根据物流单获取SN序列号信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnInfoByOrder(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Keyed by Data.FLogisticsOrder and converted by GetSnInfoListByOrder, again into
            // RepairInfo rows.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            DataTable dt = Sales_DeliveryOperator.SearchPDASNInfoByOrder(condition);
            List<RepairInfo> list = Common.GetSnInfoListByOrder(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 根据物流单获取物料信息 +参数: +作用: +返回值:
        /// <summary>
        /// 根据物流单获取物料信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnItemInfoByOrder(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Items on one logistics order, converted into BaseInfo rows.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            DataTable dt = Sales_DeliveryOperator.SearchPDASNItemInfoByOrder(condition);
            List<BaseInfo> list = Common.GetBaseInfoList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 填写SN序列号 +参数: +作用: +返回值:
        /// <summary>
        /// 填写SN序列号 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnUpdateByOrder(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // All three keys (FLogisticsOrder, FItemID and FPDASN) must be present. The bool
            // outcome is merged with an empty error string.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            condition.FItemID = json["Data"]["FItemID"].ToString();
            condition.FPDASN = json["Data"]["FPDASN"].ToString();
            bool flag = Sales_DeliveryOperator.UpdatePDASNByOrder(condition);
            msg = Common.Merge(flag, "", method);
            return msg;
        }
        #endregion

        #region 查询SN序列号 +参数: +作用: +返回值:
        /// <summary>
        /// 查询SN序列号 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string PDASnInfo(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Lists serials for one item on one logistics order, as SnInfo rows.
            condition.FLogisticsOrder = json["Data"]["FLogisticsOrder"].ToString();
            condition.FItemID = json["Data"]["FItemID"].ToString();
            DataTable dt = Sales_DeliveryOperator.PDASNInfo(condition);
            List<SnInfo> list = Common.GetSnList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 记录故障原因 +参数: +作用:记录故障原因 +返回值:
        /// <summary>
        /// 记录故障原因 +参数: +作用:记录故障原因 +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Insert_BreakenReason(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            condition.FFailureCause = json["Data"]["FFailureCause"].ToString();
            // FSourInterId is parsed with Convert.ToInt32, so "12" becomes 12. Non-numeric text
            // throws FormatException and a value beyond the int range throws OverflowException,
            // and neither is caught here.
            condition.FSourInterId = Convert.ToInt32(json["Data"]["FSourInterId"].ToString());
            // FInterID and FItemID stay as text, unlike FSourInterId.
            condition.FInterID = json["Data"]["FInterID"].ToString();
            condition.FItemID = json["Data"]["FItemID"].ToString();

            bool flag = Sales_DeliveryOperator.Insert_BreakenReason(condition);
            msg = Common.Merge(flag, "", method);
            return msg;
        }
        #endregion
        #endregion

        #region 通过条码进行搜索 +参数: +作用: +返回值:
        /// <summary>
        /// 通过条码进行搜索 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetInventoryByBarcode(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            // Uses the same FBarcode-or-FNumber fallback as GetT_ItemInfo but reads no FUnitName.
            // If both keys are absent, the catch block throws out of the method.
            try
            {
                condition.FBarcode = json["Data"]["FBarcode"].ToString();
            }
            catch
            {
                condition.FBarcode = json["Data"]["FNumber"].ToString();
            }

            DataTable dt = StockOperatorDal.GetInventoryByBarcode(condition);
            List<InvByBarcode> list = Common.GetInvByBarcode(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 根据仓库、仓位查找库存明细 +参数: +作用: +返回值:
        /// <summary>
        /// 根据仓库、仓位查找库存明细 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetInventoryStockAndStockPlace(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            // Both warehouse and location are required. The rows are shaped by GetInvByStock,
            // which differs from the GetInv converter used by the next three methods.
            condition.FStock = json["Data"]["FStock"].ToString();//仓库
            condition.FStockPlace = json["Data"]["FStockPlace"].ToString();//仓位

            DataTable dt = StockOperatorDal.GetInventoryStockAndStockPlace(condition);
            List<InvByStock> list = Common.GetInvByStock(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取仓库的订单库存
        /// <summary>
        /// 获取仓库的订单库存 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetInvLockStock(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            // All five filters must be present in Data, even if the client means "any". A missing
            // key throws before the query runs.
            condition.FItemID = json["Data"]["FItemID"].ToString();//物料ID
            condition.FStock = json["Data"]["FStock"].ToString();//仓库
            condition.FStockPlace = json["Data"]["FStockPlace"].ToString();//仓位
            condition.FPropID = json["Data"]["FPropID"].ToString();//辅助属性
            condition.FBatchNo = json["Data"]["FBatchNo"].ToString();//批次

            DataTable dt = StockOperatorDal.GetInvLockStock(condition);
            List<InvByStock> list = Common.GetInv(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取拣配单锁库数量
        /// <summary>
        /// 获取拣配单锁库数量 +参数: +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string GetLockStockQty(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            // Both identifiers stay strings. Results use the same InvByStock shape and GetInv
            // converter as GetInvLockStock and GetInventory.
            condition.FInterID = json["Data"]["FInterID"].ToString();//拣配单FInterID
            condition.FOrderEntryID = json["Data"]["FOrderEntryID"].ToString();//拣配单FEntryID

            DataTable dt = StockOperatorDal.GetLockStockQty(condition);
            List<InvByStock> list = Common.GetInv(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取某物料在某仓位某批次某辅助属性下的库存 +参数: +作用: +返回值:
        /// <summary>
        /// 获取某物料在某仓位某批次某辅助属性下的库存 +参数: +作用: +返回值:
        /// </summary>
        [WebMethod]
        public string GetInventory(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Six filters, the five from GetInvLockStock plus FUnitID, are all required and passed
            // as text.
            condition.FItemID = json["Data"]["FItemID"].ToString();
            condition.FStock = json["Data"]["FStock"].ToString();
            condition.FStockPlace = json["Data"]["FStockPlace"].ToString();
            condition.FPropID = json["Data"]["FPropID"].ToString();
            condition.FBatchNo = json["Data"]["FBatchNo"].ToString();
            condition.FUnitID = json["Data"]["FUnitID"].ToString();

            DataTable dt = StockOperatorDal.GetInventory(condition);
            List<InvByStock> list = Common.GetInv(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取序列号设置 +参数: +作用: +返回值:
        /// <summary>
        /// 获取序列号设置 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Get_SNBatchSet(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Serial settings are looked up by Data.FSerialClassID and returned as BatchSet rows.
            condition.FSerialClassID = json["Data"]["FSerialClassID"].ToString();
            DataTable dt = StockOperatorDal.Search_SNBatchSet(condition);
            List<BatchSet> list = Common.GetBatchSet(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 序列号保存提交
        #region +功能:序列号（序列号保存提交） +返回值:
        /// <summary>
        /// +功能:序列号（序列号保存提交） +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string Save_SNBatchSet(string result)
        {
            json = JsonMapper.ToObject(result);

            string jsonStr = json["Data"].ToJson();
            listCondition = JsonMapper.ToObject<List<Condition>>(jsonStr);
            // Each serial-settings row gets the caller's user ID.
            foreach (Condition c in listCondition)
            {
                c.FUserID = json["UserID"].ToString();
            }
            // Reports only through NotifyMsg, so an empty error string is merged.
            notifyMsg = StockOperatorDal.Save_SNBatchSet(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;

        }
        #endregion
        #endregion

        #region 2012-10-22 保存PDA生成的序列号
        /// <summary>
        /// 2012-09 保存PDA生成的序列号
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Save_SerialNO(string result)
        {
            json = JsonMapper.ToObject(result);

            string jsonStr = json["Data"].ToJson();
            listCondition = JsonMapper.ToObject<List<Condition>>(jsonStr);
            // Each row of PDA-generated serials is stamped with the caller's user ID.
            foreach (Condition c in listCondition)
            {
                c.FUserID = json["UserID"].ToString();
            }

            // Encrypted and merged the same way as Save_SNBatchSet.
            notifyMsg = StockOperatorDal.Save_SerialNO(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);
            return msg;
        }
        #endregion

        #region 通过本系统生成的SN序列号获取SN序列号信息
        /// <summary>
        /// 通过本系统生成的SN序列号获取SN序列号信息 +参数:Code +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetPDASnFromStockBill(string result)
        {
            json = JsonMapper.ToObject(result);

            condition = new Condition();
            // This method reads the key "FPDASn" with a lower-case n. A request built for
            // PDASnInfoBySn, which uses "FPDASN", would throw here.
            condition.FPDASN = json["Data"]["FPDASn"].ToString();

            DataTable dt = StockOperatorDal.GetPDASnFromStockBill(condition);
            // Converted by GetSnInfoFromSB into SnInfoFromStockBill rows.
            List<SnInfoFromStockBill> list = Common.GetSnInfoFromSB(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 通过PDA-SN查找出对应的相关信息,包含已出库和已入库的SN序列号也存在在这里

        #region  通过PDA-SN查找出对应的相关信息
        /// <summary>
        /// 通过PDA-SN查找出对应的相关信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_ItemSerial(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            condition.FItemID = json["Data"]["FItemID"].ToString();//产品ID
            // Requires both the item ID and the serial under "FPDASn". The rows are shaped by
            // GetItemSnInfo.
            condition.FPDASN = json["Data"]["FPDASn"].ToString();//SN序列号
            DataTable dt = StockOperatorDal.Search_ItemSerial(condition);
            List<ItemSnInfo> list = Common.GetItemSnInfo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 根据产品ID、仓库、仓位、辅助属性、批次号等库存信息获取对应的PDA-SN等信息最近来的PDA序列号
        /// <summary>
        /// 根据产品ID、仓库、仓位、辅助属性、批次号等库存信息获取对应的PDA-SN等信息最近来的PDA序列号 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_ItemStockSerial(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            condition.FItemID = json["Data"]["FItemID"].ToString();
            condition.FStock = json["Data"]["FStock"].ToString();
            condition.FStockPlace = json["Data"]["FStockPlace"].ToString();
            condition.FAuxPropID = json["Data"]["FAuxPropID"].ToString();
            condition.FBatchNo = json["Data"]["FBatchNo"].ToString();
            // FKFDate is passed on as text, so no date parsing or culture handling happens in this
            // method.
            condition.FKFDate = json["Data"]["FKFDate"].ToString();
            condition.FPDASN = json["Data"]["FPDASn"].ToString();

            // Seven filters go to the data layer, and the reply uses the same ItemSnInfo shape as
            // Search_ItemSerial.
            DataTable dt = StockOperatorDal.Search_ItemStockSerial(condition);
            List<ItemSnInfo> list = Common.GetItemSnInfo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 2012-10-23 按照产品-仓库-仓位-临时SN信息查询数量
        /// <summary>
        /// 按照产品-仓库-仓位-临时SN信息查询数量 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_TempPDASN(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            condition.TempPDASN = json["Data"]["TempPDASN"].ToString();
            // Only TempPDASN and FROB are read. The rows are converted by GetPDASnCount into
            // SnInfo entries.
            condition.FROB = json["Data"]["FROB"].ToString();

            DataTable dt = StockOperatorDal.Search_TempPDASN(condition);
            List<SnInfo> list = Common.GetPDASnCount(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 根据产品ID、仓库、仓位、辅助属性、批次号等库存信息获取对应的SN序列的状态信息
        /// <summary>
        /// 根据产品ID、仓库、仓位、辅助属性、批次号等库存信息获取对应的SN序列的状态信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_ItemStockSnStatus(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            condition.FItemID = json["Data"]["FItemID"].ToString();
            condition.FStock = json["Data"]["FStock"].ToString();
            condition.FStockPlace = json["Data"]["FStockPlace"].ToString();
            condition.FAuxPropID = json["Data"]["FAuxPropID"].ToString();
            condition.FBatchNo = json["Data"]["FBatchNo"].ToString();
            condition.FKFDate = json["Data"]["FKFDate"].ToString();
            // Takes the same seven inputs as Search_ItemStockSerial, but the query and converter
            // return ItemStockSnStatus rows.
            condition.FPDASN = json["Data"]["FPDASn"].ToString();

            DataTable dt = StockOperatorDal.Search_ItemStockSnStatus(condition);
            List<ItemStockSnStatus> list = Common.GetItemStockSnStatus(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #endregion

        #region 捡货物流单
        #region 捡货物流单 捡货物流单ID+作用: +返回值:
        /// <summary>
        /// 捡货物流单 捡货物流单ID+作用: +返回值:
        /// </summary>
        [WebMethod]
        public string Get_DistributionListNumber()
        {
            // Pick-list bill numbers in the shared SourBillNo shape.
            DataTable dt = CheckGoods.GetDistributionBillNumber();
            List<SourBillNo> list = Common.GetSourBillNo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 物流单明细 +参数: +作用: +返回值:
        /// <summary>
        /// 物流单明细 +参数: +作用: +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetDistributionList()
        {
            // All pick-list detail rows, shaped as Select_DistributionList.
            DataTable dt = CheckGoods.GetDistributionList();
            List<Select_DistributionList> list = Common.GetDistributionList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 物流机构 配货单据获取机构 +返回值:
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public string GetDistributionMechanism()
        {
            // Converted into Select_DistributionMechanism rows.
            DataTable dt = CheckGoods.GetDistributionMechanism();
            List<Select_DistributionMechanism> list = Common.GetDistributionMechanism(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }

        #region 配货单 换货获取仓库 +参数: +作用: +返回值:
        /// <summary>
        /// 配货单 换货获取仓库 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetDistributionSTOCK(string result)
        {
            json = JsonMapper.ToObject(result);

            condition = new Condition();
            // The branch filter is read from Data.FAllocateBrID. The rows are converted by
            // GetPHStockList into StockPH entries.
            condition.FAllocateBrID = json["Data"]["FAllocateBrID"].ToString();

            DataTable dt = CheckGoods.GetDistributionStockList(condition);
            List<StockPH> list = Common.GetPHStockList(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        /// <summary>
        /// 配货单 提交 +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetDistributionSubmit(string result)
        {
            json = JsonMapper.ToObject(result);
            listCondition = JsonMapper.ToObject<List<Condition>>(json["Data"].ToJson());

            foreach (Condition c in listCondition)
            {
                // Despite the Get prefix this is a submit: every row is stamped with the caller's
                // user ID.
                c.FUserID = json["UserID"].ToString();
            }

            // Reports only through NotifyMsg, whose Msg is encrypted before merging.
            notifyMsg = CheckGoods.GetDistributionSubmit(listCondition);
            notifyMsg.Msg = Common.Encrypt(notifyMsg.Msg, Common.key);
            msg = Common.Merge(notifyMsg, "", method);

            return msg;
        }

        #endregion

        #region 根据SN获取物料信息，委外及采购需要
        #region 获取序列号信息 +参数: +作用: +返回值:                        
        /// <summary>
        /// 获取序列号信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetPDASelectSN(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Reads the serial under "FPDASn". The rows are converted by GetSelectSN into
            // Select_SerialNO entries.
            condition.FPDASN = json["Data"]["FPDASn"].ToString();
            DataTable dt = StockOperatorDal.GetSelectPDASN(condition);
            List<Select_SerialNO> list = Common.GetSelectSN(dt);

            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 保存干线单中的SN信息 -- 根据FEntryID、FPDASN查找PDA-SNList中的信息  这里查找到的信息并不一定是真正备货的
        /// <summary>
        /// 保存干线单中的SN信息 -- 根据FEntryID、FPDASN查找PDA-SNList中的信息 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Search_PickGoodsItemSN(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // Same single-key input as GetPDASelectSN. The rows are shaped by
            // GetPickGoodsItemSnInfo.
            condition.FPDASN = json["Data"]["FPDASn"].ToString();
            DataTable dt = StockOperatorDal.SN_PickGoodsItemSerial(condition);
            List<PickGoodsItemSnInfo> list = Common.GetPickGoodsItemSnInfo(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取辅助属性公式 +参数: +作用: +返回值:
        /// <summary>
        /// 获取辅助属性公式 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string Serch_ItemUnit(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();
            // The unit group is looked up by Data.FItemID and returned as UnitGroup rows.
            condition.FItemID = json["Data"]["FItemID"].ToString();
            DataTable dt = StockOperatorDal.GetItemUnitGroup(condition);
            List<UnitGroup> list = Common.Serch_ItemUnit(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion

        #region 获取辅助属性对应的基本单位数量 +参数: +作用: +返回值:
        /// <summary>
        /// 获取辅助属性对应的基本单位数量 +参数: +作用: +返回值:
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [WebMethod]
        public string GetICPrcPly(string result)
        {
            json = JsonMapper.ToObject(result);
            condition = new Condition();

            condition.FItemID = json["Data"]["FItemID"].ToString();
            condition.FRelatedID = json["Data"]["FRelatedID"].ToString();
            condition.FUnitID = json["Data"]["FUnitID"].ToString();
            condition.FAuxPropID = json["Data"]["FAuxPropID"].ToString();
            // FQty is passed on as text, while FCoefficient below is parsed to a decimal.
            condition.FQty = json["Data"]["FQty"].ToString();
            // Convert.ToDecimal uses the server's current culture. With a dot as the decimal
            // separator "0.5" becomes 0.5m, and non-numeric text throws FormatException without
            // being caught.
            condition.FCoefficient = Convert.ToDecimal(json["Data"]["FCoefficient"].ToString());


            DataTable dt = StockOperatorDal.GetICPrcPly(condition);
            // Converted by Find_ICPrcPly into ICPrcPly rows.
            List<ICPrcPly> list = Common.Find_ICPrcPly(dt);
            msg = Common.Merge(list, "", method);
            return msg;
        }
        #endregion
        #endregion
    }
}
