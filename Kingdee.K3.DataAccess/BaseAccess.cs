/*
 * Logs a user into an account set after checking it against the customer's authorised list, and
 * builds SQL over the item-detail tables to read item class IDs and assemble combined item names
 * per detail. LoginBkg fetches the authorised accounts, matches the requested number, fills a
 * logon dictionary and wraps a successful logon result in a K3ConnectString. The query helpers run
 * through SqlHelper on DataSource.Connection. GetMultiItemName reads a GL profile through
 * SystemProfile, fills the temporary table #MultiItem with several statements, and returns a
 * SELECT over that table rather than data.
 */
using System;
using System.Data;
using Kingdee.K3.KDSvrMgr;
using System.Net;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.K3.DataAccess
{
	/// <summary>
	/// 基础数据访问类。
	/// </summary>
	public class BaseAccess
	{
		public BaseAccess()
		{
		}

        /// <summary>
        /// 登录指定账套
        /// </summary>
        /// <param name="sSubID">子系统ID</param>
        /// <param name="CompanyNum">管理和演示中心注册的客户编号</param>
        /// <param name="CompanyPwd">管理和演示中心注册的密码</param>
        /// <param name="AcctNumber">要登录账套的序列号</param>
        /// <param name="UserName">登录K3的用户名</param>
        /// <param name="UserPwd">用户密码</param>
        /// <returns>连接字符串</returns>
        public K3ConnectString LoginBkg(string sSubID, string CompanyNum, string CompanyPwd, string AcctNumber, string UserName, string UserPwd)
        {
            // Stays null unless the logon status is positive, so a rejected user or password gives
            // null, not an exception.
            K3ConnectString ConnectString = null;

            // 获得授权账套列表
            KDSvrMgr.Acct acctAgent = new KDSvrMgr.Acct();
            DataTable Accts = acctAgent.GetCompanyAcctList(CompanyNum, CompanyPwd);

            // Single quotes are doubled so the account number stays one string literal in the
            // DataTable.Select filter, and null becomes empty; A'1 becomes FAcctNumber = 'A''1'.
            // With no matching row the method throws KDExceptionValidate.
            DataRow[] objDataRows = Accts.Select("FAcctNumber = '" + (AcctNumber ?? "").Replace("'", "''") + "'");

            // 验证指定的账套是否在客户授权的账套范围内
            if (objDataRows.Length > 0)
            {
                Dictionary objLogonInfo = new Dictionary();
                // 指定登录的子系统
                objLogonInfo["SubID"] = sSubID;
                // 使用账套表FID作为数据库名称参数传入服务器
                objLogonInfo["DbName"] = objDataRows[0]["FAcctID"].ToString();
                // 指定站点名称
                objLogonInfo["Workstation"] = Environment.MachineName;
                // 域用户数据，集成登录模式下使用。另外当用户密码被加密后，该参数需要被设置为null
                objLogonInfo["DomainData"] = null;
                // 标准登录情况下用户名
                objLogonInfo["User"] = UserName;
                // 标准登录情况下密码
                objLogonInfo["Password"] = UserPwd;
                // 登录后的语言环境。目前支持简体中文（chs）、繁体中文（cht）和英语（en）三种语言环境
                objLogonInfo["Language"] = "chs";
                // 登录后的代码页
                objLogonInfo["CodePage"] = 936;
                // 客户端应用程序的IP从IPv4或IPv6类型
                IPAddress[] IPS = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                // Uses the first address the host name resolves to, which may be IPv4 or IPv6; an
                // empty address list would throw here.
                objLogonInfo["IP"] = IPS[0].ToString();
                // 客户端工作站的域名，可选
                objLogonInfo["MachineName"] = System.Environment.MachineName;

                KDSvrMgr.Acct objAcct = new Acct();
                ArrayList objLogonResult = objAcct.Logon(objLogonInfo);
                // Element 0 must be a boxed int for this unboxing cast. The as cast on element 1
                // turns a non-string into null instead of throwing.
                if ((int)objLogonResult[0] > 0)
                {
                    ConnectString = new K3ConnectString(objLogonResult[1] as string);
                }
                return ConnectString;
            }
            else
                throw new KDExceptionValidate("000351", ResManager.LoadKDString("指定的账套不存在，请核对后重新登录!", "007004015856", "chs", SubSystemType.GL));
                
        }

        /// <summary>
        /// Returns the distinct class IDs carried by any detail that also carries one of the
        /// classes in strItemClass; with "1,2", a detail tagged with classes 2 and 5 adds both 2
        /// and 5. strItemClass goes verbatim inside IN (...), so it must be a non-empty,
        /// comma-separated ID list.
        /// </summary>
        public static DataTable GetRsItemCalss(CDataSource DataSource, string strItemClass)
        {
            string FSqlStr = "select distinct fitemclassid from t_itemdetailv a inner join \r\n";
            FSqlStr = string.Format(" {0} (select fdetailid from t_itemdetailv where fitemclassid in ({1})) b on a.fdetailid=b.fdetailid order by fitemclassid ", FSqlStr, strItemClass);

            return SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, FSqlStr).Tables[0];
        }

        public static DataTable GetItemClassIDObj(CDataSource DataSource)
        {
            return GetItemClassIDObj(DataSource, "");
        }
        
        /// <summary>
        /// A non-blank strActFlt is appended as an extra AND condition and can use T_Account
        /// columns through alias a. strActFlt must not be null, because Trim is called on it.
        /// </summary>
        public static DataTable GetItemClassIDObj(CDataSource DataSource, string strActFlt)
        {
            string FSqlStr = "SELECT  distinct FItemClassID from t_itemdetailv v ";
            FSqlStr = string.Format(" {0} LEFT JOIN  T_Account a on v.fdetailid=a.fdetailid ", FSqlStr);
            FSqlStr = string.Format(" {0}  Where FItemClassID<>0 ", FSqlStr);
            if (strActFlt.Trim().Length>0)
            {
                FSqlStr = string.Format(" {0} And {1} ", FSqlStr, strActFlt);
            }
            return SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, FSqlStr).Tables[0];
        }

        /// <summary>
        /// The caller must run the returned text on the same session before #MultiItem is dropped.
        /// #MultiItem must not already exist there, or SELECT INTO fails.
        /// </summary>
        public static string GetMultiItemName(CDataSource DataSource, string sTmpTable)
        {
            // Any profile value other than "0" (also the default when the key is absent) switches
            // segments to the form [number]name.
            bool IsGradeDisplay = !(string.Compare(SystemProfile.GetProfile(DataSource, "GL", "LdgViewItemNumber", "0"), "0") == 0);

            //创建临时表
            string sTempTable = "#MultiItem";
            string FSqlStr = "";
            // A non-empty sTmpTable limits rows to its distinct positive FDetailID values;
            // otherwise every positive detail is taken.
            if (sTmpTable.Length > 0)
            {
                FSqlStr = "Select t1.FDetailID,convert(nvarchar(800), '') FName,convert(nvarchar(800), '') FNumber";
                FSqlStr = string.Format(" {0} Into {1} From t_ItemDetail as t1 Inner join ", FSqlStr, sTempTable);
                FSqlStr = string.Format(" {0} ( Select DistInct FDetailID From {1} Where FDetailID >0)", FSqlStr, sTmpTable);
                FSqlStr = string.Format(" {0} as t2 On t1.FDetailID=t2.FDetailID   Where t1.FDetailID>0 ", FSqlStr);
                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, FSqlStr);
            }
            else
            {
                FSqlStr = string.Format("Select FDetailID,convert(nvarchar(800), '') FName,convert(nvarchar(800), '') FNumber Into {0} From t_ItemDetail Where FDetailID>0 ", sTempTable);
                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, FSqlStr);
            }

            FSqlStr = "Select * from t_Itemclass   Where FType=1 and FItemclassID>0 order by Fnumber";

            DataTable objItemCls = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, FSqlStr).Tables[0];
            foreach (DataRow objP in objItemCls.Rows)
            {
                int ItemClsID = (int)objP["FItemClassID"];

                FSqlStr = string.Format(" UPDATE {0}  SET  FName =Left(FName +'/'+ IsNull(t.FN,''),800),FNumber =Left(FNumber +'/'+ IsNull(t.FNum,''),800) ", sTempTable);
                if (IsGradeDisplay)
                {
                    // Column f plus the class ID is joined to t_item, so class 3 reads column f3.
                    // A detail whose column matches no positive item ID gets no segment for that
                    // class.
                    FSqlStr = string.Format(" {0} FROM (SELECT   FDetailID F1,  '['+FNumber+']'+FName FN,FNumber FNum From t_Itemdetail a, t_item b where b.FitemID>0 And b.FitemID=a.f{1} ) t ", FSqlStr, ItemClsID);
                }
                else
                {
                    FSqlStr = string.Format(" {0} FROM (SELECT  FDetailID F1,  FName FN,FNumber FNum From t_Itemdetail a, t_item b where b.FitemID>0 And b.FitemID=a.f{1} ) t ", FSqlStr, ItemClsID);
                }
                FSqlStr = string.Format(" {0} WHERE FDetailID=t.F1", FSqlStr);
                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, FSqlStr);
            }

            // Every segment was added with a leading slash, so dropping the first character turns
            // /A/B into A/B.
            FSqlStr = string.Format(" UPDATE {0} SET  FName =STUFF(FName, 1, 1, ''),FNumber=STUFF(FNumber, 1, 1, '') ", sTempTable);
            SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, FSqlStr);
     
            FSqlStr = string.Format(" SELECT * FROM {0}", sTempTable);
            return FSqlStr;
        }

	}

}
