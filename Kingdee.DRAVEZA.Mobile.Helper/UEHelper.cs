/*
 * Resolves connection strings for accounting databases and sends approval messages to chosen
 * users. A connection string is built in one of two ways. When DBConfig.Load() succeeds, it is
 * built from DBConfig. Otherwise it comes from the t_ad_kdAccount_gl rows of the control database
 * AcctCtl_KEE; those rows are cached in AcctInforTable and decoded through a COM object when the
 * registry version is at least 3.0.0. SendXTMsg calls GetAcctCnnStr first, because that call sets
 * the static fAcctID its recipient query needs. It then sends the message and appends the outcome
 * to a daily text log. All state is static, so every caller shares the cached table, version, COM
 * objects and account ID.
 */
using Kingdee.DRAVEZA.MobWeb.Utility;
using PDAServer;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.DRAVEZA.Mobile.Helper
{
    public class UEHelper
    {
        #region 参数定义

        private const string C_UEVERKEY = @"SOFTWARE\{0}Kingdee\KDPRODUCT\KEE";

        private static Security security = new Security();

        #region 帐套控制台

        /// <summary>
        /// Account ID of the last row matched by GetAcctCnnStr, in both branches. SendXTMsg puts it
        /// into its open-ID query, so a GetAcctCnnStr call must come first. A failed match leaves it
        /// unchanged.
        /// </summary>
        public static string fAcctID = "";
        /// <summary>
        /// 帐套控制库连接字符串
        /// </summary>
        private const string C_ACCTCTRLDB = "Data Source=.{0};Initial Catalog=AcctCtl_KEE;Integrated Security=True";
        /// <summary>
        /// Filled in the order server, catalog, user, password. The connect attempt gives up after
        /// 5 seconds.
        /// </summary>
        private const string C_ACCTCTRLDB_1 = "data source={0};initial catalog={1};uid={2};pwd={3};Connect Timeout=5;MultipleActiveResultSets=true;";

        /// <summary>
        /// 帐套权限
        /// </summary>
        private static dynamic m_ACCTMGR;
        /// <summary>
        /// Creates the COM object for the ProgID on first read and returns the same instance
        /// afterwards. Type.GetTypeFromProgID returns null for an unregistered ProgID, and
        /// Activator.CreateInstance then throws.
        /// </summary>
        public static dynamic ACCTMGR
        {
            get
            {
                if (m_ACCTMGR == null)
                {
                    Type type = Type.GetTypeFromProgID("KdSvrmgr.AcctMgr"); //帐套权限类
                    m_ACCTMGR = Activator.CreateInstance(type);
                }
                return m_ACCTMGR;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Empty means either not yet read or no Version value found, so GetUEVer reads the
        /// registry again in both cases.
        /// </summary>
        private static string m_UEVer = "";

        #region UE连接

        /// <summary>
        /// Replaces the shared AcctInforTable on every call. On failure the cache becomes null and
        /// errMsg carries the reason.
        /// </summary>
        public static DataTable GetAcctsDataTable(out string errMsg)
        {
            AcctInforTable = GetAcctsDataTableForV3(out errMsg);
            return AcctInforTable;
        }

        /// <summary>
        /// 根据账套名返回账套连接字符串
        /// 账套名编码未区别大小写,自行转换
        /// </summary>
        /// <param name="acctDBName"></param>
        /// <returns></returns>
        public static string GetAcctCnnStr(string acctDBName)
        {
            if (acctDBName.Equals(string.Empty) || acctDBName.Equals(string.Empty))
            {
                return "";
            }

            string cnnStr = "";
            //V4.x的WMS供应链登录 后台无法调用UE服务 向上
            // 从DBConfig读取
            string errMsg = "";
            // With DBConfig loaded, the account database name becomes the catalog directly; the
            // account table gives only the account ID, and an unreadable table leaves it unchanged.
            if (DBConfig.Load())
            {
                cnnStr = string.Format(C_ACCTCTRLDB_1, DBConfig.Server, acctDBName, DBConfig.UID, security.Decrypt(DBConfig.PWD));
                DataTable accts = AcctInforTable ?? GetAcctsDataTable(out errMsg);
                DataRow acct = accts == null ? null : accts.Rows.Cast<DataRow>().FirstOrDefault(r => r["FDBName"].ToString().Equals(acctDBName, StringComparison.CurrentCultureIgnoreCase));
                if (acct != null)
                    fAcctID = acct["FAcctID"].ToString();
            }
            else
            {
                // The account table is loaded only once and is then reused for every later lookup.
                if (AcctInforTable == null)
                {
                    GetAcctsDataTable(out errMsg);
                }
                // Matching on FDBName ignores case under the current culture, and the first match
                // ends the loop. With no match the result stays empty.
                foreach (DataRow dataRow in AcctInforTable.Rows)
                {
                    if (dataRow["FDBName"].ToString().Equals(acctDBName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // From version 3.0.0 the stored FConnectString is encoded and goes through
                        // DecodeCnnStr. Earlier versions store it as plain text. In both branches
                        // a DBNull column becomes an empty string, and the OLE DB provider clause
                        // is removed because SqlConnection does not accept that keyword.
                        if (IsNewV3UE)
                        {
                            fAcctID = dataRow["FAcctID"].ToString();
                            cnnStr = DecodeCnnStr(dataRow["FConnectString"] is DBNull ? "" : dataRow["FConnectString"].ToString()).Replace("Provider=SQLOLEDB.1;", "");
                            break;
                        }
                        else
                        {
                            fAcctID = dataRow["FAcctID"].ToString();
                            cnnStr = (dataRow["FConnectString"] is DBNull ? "" : dataRow["FConnectString"].ToString()).Replace("Provider=SQLOLEDB.1;", "");
                            break;
                        }
                    }
                }
            }

            return cnnStr;
        }

        #endregion

        /// <summary>
        /// Uses string.Compare, a culture-aware text comparison, not a numeric one. For example
        /// "3.1.0" gives true, "2.5" gives false, and an empty version sorts before "3.0.0" and
        /// gives false.
        /// </summary>
        public static bool IsNewV3UE
        {
            get
            {
                return string.Compare(GetUEVer(), "3.0.0") >= 0;
            }
        }

        /// <summary>
        /// 获取unisql版本
        /// </summary>
        /// <returns></returns>
        public static string GetUEVer()
        {
            if (string.IsNullOrEmpty(m_UEVer))
            {
                string key = "";
                // 32-bit products register under WOW6432Node on 64-bit Windows, so that branch is
                // read there.
                if (Environment.Is64BitOperatingSystem)
                {
                    //kee 64位路径
                    key = string.Format(C_UEVERKEY, @"WOW6432Node\");
                }
                else//32位操作系统
                {
                    key = string.Format(C_UEVERKEY, @"");
                }
                // The key is opened read-only; only the Version value is read from it.
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);

                object oUEValue = regKey.GetValue("Version"); //先看下有没有或者是Unisql
                // A missing Version value leaves m_UEVer empty, so the next call reads the
                // registry again.
                if (oUEValue != null)
                {
                    m_UEVer = oUEValue.ToString();
                }
            }

            return m_UEVer;
        }

        /// <summary>
        /// 获取UE对应帐套
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        public static DataTable GetAcctsDataTableForV3(out string err)
        {
            // Turns any exception from GetAcctLstForV3 into a null result plus a message.
            err = "";
            try
            {
                return GetAcctLstForV3();
            }
            catch (Exception ex)
            {
                err = "获取帐套失败:" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Reads every row of t_ad_kdAccount_gl from AcctCtl_KEE; GetAcctCnnStr later searches
        /// these rows by FDBName and reads FAcctID and FConnectString. The connection uses
        /// DBConfig's server and login when that loads, otherwise the local instance.
        /// </summary>
        public static DataTable GetAcctLstForV3()
        {
            try
            {
                DataTable dt = new DataTable();
                //获取帐套信息
                string sOT_ConnectString = "";
                //V4.x的WMS供应链登录 后台无法调用UE服务 向上
                // 从DBConfig读取
                if (DBConfig.Load())
                {
                    sOT_ConnectString = string.Format(C_ACCTCTRLDB_1, DBConfig.Server, "AcctCtl_KEE", DBConfig.UID, security.Decrypt(DBConfig.PWD));
                }
                else
                {                    
                    sOT_ConnectString = string.Format(C_ACCTCTRLDB, SqlInstanceDAL.GetUESQLInstanceAndPort());
                }
                using (SqlConnection myConn = new SqlConnection(sOT_ConnectString))
                {
                    myConn.Open();
                    using (SqlDataAdapter adapter = new SqlDataAdapter("Select * From t_ad_kdAccount_gl", myConn))
                    {
                        adapter.Fill(dt);
                    }
                    myConn.Close();
                    myConn.Dispose();
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 连接字符串加密串解密
        /// </summary>
        /// <param name="encodeCnnStr"></param>
        /// <returns></returns>
        public static string DecodeCnnStr(string encodeCnnStr)
        {
            // Creates the decoding COM object on first use and keeps it. GetABCString is bound
            // late through dynamic, so a missing member fails only at run time.
            if (m_InterOp == null)
            {
                Type type = Type.GetTypeFromProgID("KdSvrmgr.clsInterOP");//解密接口
                m_InterOp = Activator.CreateInstance(type);
            }
            return m_InterOp.GetABCString(encodeCnnStr);//解密
        }

        private static dynamic m_InterOp;

        /// <summary>
        /// 缓存帐套信息
        /// </summary>
        private static DataTable AcctInforTable;

        /// <summary>
        /// Opens a new connection for each call and returns every row the query yields. The query
        /// text runs exactly as given, and exceptions reach the caller.
        /// </summary>
        public static DataTable ExSql(string con, string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection myConn = new SqlConnection(con))
                {
                    myConn.Open();
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sql, myConn))
                    {
                        adapter.Fill(dt);
                    }
                    myConn.Close();
                    myConn.Dispose();
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>切割字符串
        /// 
        /// </summary>
        /// <param name="text">要匹配的操作文本</param>
        /// <param name="pattern">正则表达式（匹配到的字符作为切割标记）</param>
        /// <returns></returns>
        public static List<string> MatchSplit(string text, string pattern)
        {
            // Regex.Split keeps empty pieces. For example, "a=1;b=2;" split on ";" gives "a=1",
            // "b=2" and a final "".
            return Regex.Split(text, pattern).ToList();
        }

        /// <summary>切割键值对
        /// 
        /// </summary>
        /// <param name="nameValue">键值对字符串</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns></returns>
        public static Dictionary<string, string> NameValueMatchSplit(string nameValue, string pattern)
        {
            List<string> nameValues = MatchSplit(nameValue, pattern);

            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            foreach (string vName in nameValues)
            {
                int indexEqual = vName.IndexOf("=");
                // The loop stops at the first piece with no '='. The trailing empty piece
                // therefore ends it, and any pairs after such a piece are dropped. A repeated key
                // makes Dictionary.Add throw.
                if (indexEqual == -1)
                {
                    break;
                }
                string key = vName.Substring(0, indexEqual);
                // The split happens at the first '=', so a value may itself contain '='. For
                // example, "pwd=a=b" gives key "pwd" and value "a=b".
                string value = vName.Substring(indexEqual + 1, vName.Length - indexEqual - 1);
                keyValue.Add(key, value);
            }
            return keyValue;
        }

        /// <summary>合并键值对
        /// 
        /// </summary>
        /// <param name="text">键值对</param>
        /// <param name="pattern">匹配表达式</param>
        /// <returns></returns>
        public static string SplitMatch(IDictionary<string, string> text, string pattern)
        {
            List<string> nameValues = new List<string>();
            foreach (KeyValuePair<string, string> nameValue in text)
            {
                // The catalog is replaced with the control database: AcctCtl_KEE from version
                // 3.0.0, AcctCtlUE before that. The key is matched ignoring case, as connection
                // strings take it. Other pairs keep their values and their order.
                if (nameValue.Key.Equals("Initial Catalog", StringComparison.OrdinalIgnoreCase))
                {
                    string cataLog = string.Empty;
                    if (IsNewV3UE)
                    {
                        cataLog = "AcctCtl_KEE";
                    }
                    else
                    {
                        cataLog = "AcctCtlUE";
                    }
                    nameValues.Add(nameValue.Key + "=" + cataLog);
                }
                else
                {
                    nameValues.Add(nameValue.Key + "=" + nameValue.Value);
                }
            }
            return SplitMatch(nameValues, pattern);
        }

        /// <summary>合并值.注意字符
        /// 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static string SplitMatch(IList<string> text, string pattern)
        {
            // Joins with pattern as a literal separator, not as a regular expression.
            return string.Join(pattern, text.ToArray());
        }

        /// <summary>
        /// Recipient open IDs used in place of the database lookup when kismobplatform.db exists in
        /// the application base folder. They must be set before SendXTMsg runs in that mode.
        /// </summary>
        public static List<string> Openids { get; set; }
        /// <summary>
        /// 发送社区消息
        /// </summary>
        /// <param name="acctcnnstr"></param>
        /// <param name="toUsers"></param>
        /// <param name="title"></param>
        /// <param name="text"></param>
        /// <param name="url"></param>
        /// <param name="errMsg"></param>
        /// <param name="typeId"></param>
        /// <param name="billId"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool SendXTMsg(string acctcnnstr, string toUsers, string title, string text, string url, out string errMsg, int typeId, int billId, string path)
        {
            // path is reassigned below to the config file, and the log must still go to the
            // original folder.
            string oldPath = path;
            errMsg = string.Empty;
            try
            {
                List<string> listOpenid = new List<string>();
                if (File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "kismobplatform.db"))
                {
                    //移动平台
                    listOpenid = UEHelper.Openids;
                    // In platform mode an empty or unset Openids list ends the call with false,
                    // before anything is logged.
                    if (listOpenid == null || listOpenid.Count == 0)
                        return false;
                }
                else
                {
                    // This call also sets fAcctID for the query below. The split and join then
                    // swap the catalog for the control database, where t_op_OpenUser is read.
                    string cnnStr = GetAcctCnnStr(acctcnnstr);
                    //和表格的连接分隔符不同
                    Dictionary<string, string> dict = UEHelper.NameValueMatchSplit(cnnStr, ";");
                    cnnStr = UEHelper.SplitMatch(dict, ";");

                    if (string.IsNullOrEmpty(toUsers)) return false;
                    toUsers = toUsers.TrimEnd(',');
                    // toUsers must be comma-separated numeric user IDs, because it is placed
                    // directly into the IN clause. A trailing comma is trimmed first, so "3,7,"
                    // becomes "3,7". Any character other than digits, whitespace or commas rejects
                    // the call.
                    if (!Regex.IsMatch(toUsers, @"^[\d\s,]+$")) return false;

                    // Selects only each user's default open ID (FIsDefault=1) for the current
                    // account.
                    string sql = @"SELECT FOpenID
                              FROM 
                              [dbo].[t_op_OpenUser] WHERE FIsDefault=1
                              AND FAcctID=" + fAcctID + " AND FUserID IN(" + toUsers + ")";

                    DataTable dt = UEHelper.ExSql(cnnStr, sql);
                    // No rows means no recipients, and the call returns false without sending or
                    // logging.
                    if (dt == null || dt.Rows.Count == 0) return false;

                    foreach (DataRow dr in dt.Rows)
                    {
                        listOpenid.Add(dr["FOpenID"].ToString());
                    }
                }

                // The "address" setting comes from MobileApprove.config in the given folder. A
                // missing file or empty value falls back to the built-in address.
                path = path + "\\MobileApprove.config";
                //加载配置文件
                url = GetIndexConfigValue("address", path);
                if (string.IsNullOrEmpty(url))
                    url = "http://downloads.example/appcenter/lightapp/APP002202/htdocs/index.html";

                // The link carries the bill type and ID. For example, typeId 2 and billId 15
                // append "?typeId=2&billId=15" to the address.
                Kingdee.DRAVEZA.MobAppSer.XTService.XTMsgBody body = new Kingdee.DRAVEZA.MobAppSer.XTService.XTMsgBody()
                {
                    date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    title = title,
                    text = text,
                    url = url + string.Format("?typeId={0}&billId={1}", typeId, billId)
                };

                string app = "kispubacc";
                //发送消息
                bool IsSend = Kingdee.DRAVEZA.MobAppSer.XTService.XTMsgHelper.SendXTMsg(body, listOpenid, app, out errMsg);

                // Restores the original folder so the log is written beside the config file, not
                // inside a path ending in the file name.
                path = oldPath;
                //写入日志
                WriteLog(path, "IsSucess:" + IsSend + "\r\n"
                    + "ToUser:" + toUsers + "\r\n"
                    + "ToOpends:" + string.Join(",", listOpenid.ToArray()) + "\r\n"
                    + "Body:" + "\r\n"
                    + "title:" + body.title + "\r\n"
                    + "text:" + body.text + "\r\n"
                    + "date:" + body.date + "\r\n"
                    + "url:" + body.url + "\r\n"
                    + "errmsg:" + errMsg);
                return IsSend;
            }
            catch (Exception ex)
            {
                // Any exception is reported through errMsg and the log, and the method returns
                // false instead of throwing.
                errMsg = ex.Message;
                WriteLog(oldPath, "IsSucess:false" + "\r\n"
                     + "errmsg:" + errMsg);
                return false;
            }
        }

        /// <summary>
        /// 读取配置文件值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetIndexConfigValue(string key, string path)
        {
            // Opens the file as a mapped exe configuration and reads its appSettings. An empty
            // path or a missing file returns an empty string without opening anything.
            string fileName = path;
            if (string.IsNullOrEmpty(fileName)) return string.Empty;
            if (!File.Exists(fileName)) return string.Empty;
            ExeConfigurationFileMap exeConfig = new ExeConfigurationFileMap();
            exeConfig.ExeConfigFilename = fileName;
            System.Configuration.Configuration cfa = ConfigurationManager.OpenMappedExeConfiguration(exeConfig, ConfigurationUserLevel.None);
            return cfa.AppSettings.Settings[key].Value;
        }

        /// <summary>
        /// Post方式提交
        /// </summary>
        /// <param name="postUrl">提交的Url地址</param>
        /// <param name="sData">提交的数据 string.Format("key1={0}&key2={1}", value1, value2)</param>
        /// <param name="dataEncode">编码方式 UTF8</param>
        /// <param name="resultStr">返回的结果</param>
        /// <returns>是否提交成功</returns>
        public static bool PostData(string postUrl, string sData, Encoding dataEncode, out string resultStr)
        {
            // On success resultStr holds the response body and the result is true. On any
            // exception it holds the exception message and the result is false.
            resultStr = "";
            try
            {
                byte[] btArray = dataEncode.GetBytes(sData);
                HttpWebRequest httpWRequest = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                httpWRequest.Method = "POST";
                httpWRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                // Content-Length is the byte count after encoding, not the character count. For
                // example, two Chinese characters in UTF-8 are 6 bytes.
                httpWRequest.ContentLength = btArray.Length;
                Stream stream = httpWRequest.GetRequestStream();
                stream.Write(btArray, 0, btArray.Length);
                stream.Close();

                //接收返回信息：
                HttpWebResponse httpWResponse = (HttpWebResponse)httpWRequest.GetResponse();
                // The response is decoded with the same encoding that was used for the request
                // body.
                StreamReader streamReader = new StreamReader(httpWResponse.GetResponseStream(), dataEncode);
                resultStr = streamReader.ReadToEnd(); //返回的值(可能是一页HTML) 
                streamReader.Close();
                httpWResponse.Close();
                stream.Close();
                return true;
            }
            catch (Exception ex)
            {
                resultStr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Each day gets its own file, named KDWeiboMsg followed by the yyyy-MM-dd date and .txt,
        /// in the given folder.
        /// </summary>
        private static void WriteLog(string path, string msg)
        {
            FileOperatorDAL.WriteFile(path + @"\KDWeiboMsg" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt", msg, false);
        }
    }
}
