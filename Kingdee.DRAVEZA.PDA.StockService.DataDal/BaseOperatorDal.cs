/*
 * Runs SQL against the connection string held per thread in Con, checks user logins and builds new
 * bill numbers from coding rules stored in the database. A login check prepends a fixed prefix to
 * the password, packs the bytes into a printable string and matches it against the stored FSID.
 * GetNewBillID turns each rule row into a tagged segment, joins the segments and can reserve the
 * next serial through UpdateSeqNo or UpdateCurNo. The derived class writes YaoHuoDan header and
 * line rows, each bill numbered by GetNewBillID, then reads back log rows stamped with the same
 * time. Con must be set on the calling thread before the Con-based helpers run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.DRAVEZA.MobWeb.Utility;
using System.Data;
using System.Data.SqlClient;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.K3;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// Static helpers only; each Con-based call builds its own SQLDBHelper, so no connection object
    /// is shared between calls.
    /// </summary>
    public class BaseOperatorDal
    {

        /// <summary>
        /// ThreadStatic gives each thread its own copy, and a thread that never assigned Con sees
        /// null, so Con has to be set on the same thread that later runs the queries.
        /// </summary>
        [ThreadStatic]
        private static string cnnString;

        /// <summary>
        /// 账套连接串：每个线程(服务里即每个请求)各一份
        /// </summary>
        public static string Con { get { return cnnString; } set { cnnString = value; } }


        /// <summary>
        /// Uses whatever Con holds on the current thread at the moment of the call.
        /// </summary>
        protected static DataTable QueryToDataTable(string sql)
        {
            SQLDBHelper sqlHelper = new SQLDBHelper(Con);

            return sqlHelper.QueryToDataTable(sql);

        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql"></param>
        protected static void ExecuteSqlWithGoUseTran(string sql)
        {

            // UpdateCurNo passes both of its UPDATE statements through this single call.
            SQLDBHelper sqlHelper = new SQLDBHelper(Con);



            sqlHelper.ExecuteSqlWithGoUseTran(sql);

        }
        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql"></param>
        protected static void ExecuteSQL(string sql)
        {

            SQLDBHelper sqlHelper = new SQLDBHelper(Con);

            sqlHelper.ExecuteSQL(sql);

        }

        /// <summary>
        /// Takes the connection string as an argument instead of reading Con, so it works on a
        /// thread where Con has not been set.
        /// </summary>
        public static DataTable GetAllUser(string con)
        {
            String strSql = "select * from t_user";
            SQLDBHelper SqlHelper = new SQLDBHelper(con);
            return SqlHelper.QueryToDataTable(strSql);
        }





        public static DataTable GetUsers()
        {

            // Forbidden users are dropped, with a null FForbidden counted as 0, along with a fixed
            // list of built-in account names; the result is ordered by name.
            string strSql = @"select fuserid,fname from t_user where isnull(FForbidden,0)=0  and 
                     FName not in('System','HROpenUser','NONE','Workflow','ReportUsers','Cashiers','Administrators','Guest','Users') order by FName";

            DataTable dt = QueryToDataTable(strSql);



            return dt;


        }
        public static string GetFUserIDByFUserName(Condition con)
        {
            // Condition.FUserID is matched against the FName column here. Null becomes empty text
            // and single quotes are doubled so the value stays inside the SQL literal. No matching
            // row gives an empty string.
            string strSql = string.Format(@"select FUserID from t_user where FName='{0}'", (con.FUserID ?? "").Replace("'", "''"));
            DataTable dt = QueryToDataTable(strSql);
            string userid = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                userid = dt.Rows[0]["FUserID"].ToString();

            }

            return userid;
        }

        /// <summary>
        /// The result always holds two keys: FSucess (bool) and FUserID, which is empty text when
        /// no row matched.
        /// </summary>
        public static Dictionary<string, Object> ValidateUser(Condition con)
        {
            Dictionary<string, Object> di = new Dictionary<string, object>();

            // Encodes the password the same way the stored FSID is encoded, so the two can be
            // compared as plain text.
            Object sid = GetSID(con.FPwd);

            // Both values have their quotes doubled. A login succeeds when at least one row comes
            // back, and the first row's FUserID is taken.
            string strSql = string.Format(@"select FUserID from t_user where (FName='{0}') AND FSID='{1}'", (con.FUserID ?? "").Replace("'", "''"), sid.ToString().Replace("'", "''"));
            DataTable dt = QueryToDataTable(strSql);
            string userid = string.Empty;
            bool FSucess = false;
            if (dt != null && dt.Rows.Count > 0)
            {
                userid = dt.Rows[0]["FUserID"].ToString();

                FSucess = true;
            }
            di.Add("FSucess", FSucess);

            di.Add("FUserID", userid);

            return di;

        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns></returns>
        protected static Object GetSID(string password)
        {
            string sid = string.Empty;
            try
            {
                // A fixed prefix is prepended before encoding, so the same password always yields
                // the same SID.
                string jieMi = "<SID_SALT>";
                string jieMiPwd = jieMi + password;
                // Encoding.Unicode is UTF-16 little-endian, two bytes per character: a prefix of p
                // characters plus a password of n characters gives 2(p+n) bytes.
                byte[] passbyte = System.Text.Encoding.Unicode.GetBytes(jieMiPwd);

                sid = BinaryToString(passbyte);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return sid;
        }
        /// <summary>
        /// Splits the input into 6-bit groups and maps each group to a character code from 32 to
        /// 95. The output has ceil(8n/6) characters for n bytes, and empty input gives an empty
        /// string. Example: the single byte 65 (binary 01000001) gives groups 010000 and 01+0000,
        /// both 16, so the result is "00".
        /// </summary>
        protected static string BinaryToString(byte[] sourceByteArray)
        {
            List<byte> byteArray = new List<byte>();
            string str;
            int i;
            int bits = 0;
            int scale = 1;
            for (i = 0; i < sourceByteArray.Count<byte>(); i++)
            {
                // bits holds the bits not yet emitted and scale is 2 raised to their count, so
                // bits always stays below scale.
                bits = bits * 256 + sourceByteArray[i];
                scale *= 256;
                // Loops while six or more bits are pending and emits the top six each time. After
                // one byte, scale 256 becomes 4, so 2 bits remain pending.
                while (scale >= 64)
                {
                    scale /= 64;
                    // Adding 32 moves the values 0..63 into the printable range 32..95, which
                    // always fits a byte.
                    byteArray.Add(Convert.ToByte(bits / scale + 32));
                    // A zero high byte after each code makes the pair one UTF-16LE character when
                    // the bytes are decoded at the end.
                    byteArray.Add(Convert.ToByte(0));
                    bits %= scale;
                }
            }
            // The 2 or 4 leftover bits are shifted up by six and divided by scale, which pads them
            // on the right with zeros to a full group.
            if (scale > 1)
            {
                bits *= 64;
                byteArray.Add(Convert.ToByte(bits / scale + 32));
                byteArray.Add(Convert.ToByte(0));
            }
            str = Encoding.Unicode.GetString(byteArray.ToArray());
            return str;
        }
        /// <summary>
        /// 查询
        /// P.S. 获取dataset
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet QueryToDataSet(string sql)
        {
            // Opens its own SqlConnection from Con instead of going through SQLDBHelper. Fill adds
            // one DataTable for each result set the SQL returns.
            string connStr = Con;
            SqlConnection conn = new SqlConnection(connStr);
            conn.Open();
            SqlDataAdapter command = new SqlDataAdapter(sql, conn);
            DataSet ds = new DataSet();
            command.Fill(ds);
            conn.Close();
            return ds;
        }


        /// <summary>
        /// 取得单据编码
        /// </summary>
        /// <param name="vDict"></param>
        /// <param name="blnUpdateMaxNo">生成单据号后是否更新表（调整到保存时更新数据库）</param>
        /// <param name="strCnn"></param>
        /// <returns></returns>

        public static string GetNewBillID(Dictionary vDict, bool blnUpdateMaxNo, string strCnn = "")
        {

            // An empty strCnn falls back to the calling thread's Con.
            if (strCnn == "")
            {
                strCnn = Con;
            }

            SQLDBHelper sqlHelper = new SQLDBHelper(strCnn);

            String sql;
            string curBillID = "";
            string strParameter;

            long i;
            string projVal;

            long iBy = 0;
            string strFlag;
            long iSeqNo = 0;
            string strTemp = "";
            string strSeqNo = "";

            // di maps each 1-based segment position to text. The first three characters tag the
            // segment kind: 001 for a constant, 002 for a date, 003 for the serial, and otherwise
            // the project id padded to three digits. diParam collects the values UpdateSeqNo
            // needs.
            Dictionary di = new Dictionary();
            Dictionary diParam = new Dictionary();
            string FormatChar;
            string strDate = "";
            bool blnIsBy = false;
            bool blnIndBillCode = false;

            try
            {
                // Rule rows come back in FClassIndex order, which fixes the segment order. The
                // left joins supply the lookup table and field used by the default case, or empty
                // text when there is no match.
                sql = string.Format(@"  SELECT a.* ,  ISNULL(b.ftable, '') AS ftable ,  ISNULL(e.ffieldname, '') AS FieldName  FROM t_billcoderule a  LEFT JOIN t_option e ON a.fprojectid = e.fprojectid  AND a.fformatindex = e.fid  LEFT OUTER JOIN t_checkproject b ON a.fbilltype = b.fbilltypeid  AND a.fprojectval = 
                b.ffield  WHERE a.fbilltypeid = '{0}'  ORDER BY a.FClassIndex ", vDict.GetValue("FBillType", 0));

                var tmpRecord = sqlHelper.QueryToDataTable(sql);

                // A null query result yields an empty bill number.
                if (tmpRecord == null)
                {
                    return "";
                }

                i = 1;

                foreach (DataRow record in tmpRecord.Rows)
                {
                    strDate = "";
                    // iBy is set before the switch. A flagged row of kind 10 or 100 therefore sets
                    // iBy to the position the next kept row will take.
                    if (Convert.ToInt32(record["FIsBy"]) == 1)
                    {
                        iBy = i;
                    }
                    switch (Convert.ToInt32(record["FProjectID"]))
                    {
                        // continue skips the increment of i, so kinds 10 and 100 leave no gap in
                        // the positions.
                        case 10:
                            continue;//不占编号位置
                        case 100: // PROJECTID_EVAL:
                            continue;
                        case 1: // PROJECTID_CONST:
                            di[i] = "001" + record["fprojectval"].ToString();
                            break;
                        case 2: // PROJECTID_DATE:

                            // An empty FDate entry uses the rule's frechar text instead of
                            // formatting a date.
                            if (vDict["FDate"].ToString() == "")//为了兼容之前导出单据的代码所做的修改
                            {
                                di[i] = "002" + record["frechar"].ToString();
                                break;
                            }
                            //为其它按日期产生单号的决定所做解决方案处理
                            projVal = "";
                            projVal = record["fprojectval"].ToString();

                            //增加编码规则2014.01.27
                            if (projVal.Contains("|"))
                            {
                                // fprojectval may hold "format|text". With exactly two parts, a
                                // non-empty second part makes the segment use frechar further
                                // down.
                                string[] strArray = projVal.Split(new char[] { '|' });
                                if (strArray.Length == 2)
                                {
                                    projVal = strArray[0];
                                    strDate = strArray[1];
                                }
                            }

                            if (projVal.Contains("/"))
                            {
                                string[] strSpilProjVal = projVal.Split(new char[] { '/' });
                                projVal = "";

                                foreach (string vProjVal in strSpilProjVal)
                                {
                                    projVal += vProjVal + "/";
                                }
                                projVal = projVal.Substring(0, projVal.Length - 1);//把最后一位的"/"去掉

                            }
                            // Lowercase m becomes M, so a pattern such as yyyymmdd renders the
                            // month instead of the minutes.
                            projVal = projVal.Replace("m", "M");//格式化大小写
                            if (strDate.Length == 0)
                            {
                                // A new DateTimeFormatInfo is culture-independent, so a "/" in the
                                // pattern prints "/" whatever the thread's culture is.
                                System.Globalization.DateTimeFormatInfo usDtfi = new System.Globalization.DateTimeFormatInfo();
                                usDtfi.ShortDatePattern = "yyyy/MM/dd";
                                di[i] = "002" + Convert.ToDateTime(vDict.GetValue("FDate", DateTime.Now)).ToString(projVal, usDtfi);
                            }
                            else
                            {
                                di[i] = "002" + record["frechar"].ToString();
                            }

                            break;
                        case 3: // PROJECTID_SEQ:
                            // Builds a composite format from flength: a length of 4 gives
                            // "{0:0000}", which renders the serial 7 as "0007".
                            strTemp = "0:";
                            for (int j = 0; j < Convert.ToInt32(record["flength"]); j++)
                            {
                                strTemp = strTemp + "0";
                            }
                            strTemp = "{" + strTemp + "}";
                            // iSeqNo starts from the rule's stored current number. It is the
                            // serial used unless a grouped counter replaces it further down.
                            iSeqNo = Convert.ToInt32(record["fprojectval"]);


                            //批量生成参数
                            if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                            {
                                if (blnUpdateMaxNo)
                                {
                                    // When blnUpdateMaxNo is set, the serial is wrapped in pipes
                                    // so UpdateSeqNo can find it and swap in the number it
                                    // actually reserves.
                                    di[i] = "003" + "|" + string.Format(strTemp, Convert.ToInt32(record["fprojectval"])) + "|";
                                }
                                else
                                {
                                    di[i] = "003" + string.Format(strTemp, Convert.ToInt32(record["fprojectval"]));
                                }
                            }
                            else
                            {
                                di[i] = "003" + "$$$";
                            }


                            break;
                        default:
                            // The project id padded to three digits becomes the tag, for example 4
                            // gives "004". FProjectVal names the vDict key that holds the item id
                            // GetItemVal looks up.
                            strParameter = string.Format("{0:000}", Convert.ToInt32(record["fprojectid"]));
                            di[i] = strParameter + GetItemVal(sqlHelper, Convert.ToInt32(vDict.GetValue(record["FProjectVal"], 0)), record["FTable"].ToString(), record["FieldName"].ToString(), Convert.ToInt32(record["FLength"]), record["FAddChar"].ToString(), record["FReChar"].ToString());
                            break;
                    }
                    i = i + 1;
                }

                //判断条码流水号
                sql = string.Format(@"SELECT FBillTypeID ,  FProjectID ,  FProjectVal ,  FClassIndex  
                       FROM t_billcoderule  WHERE FBillTypeID = '{0}'  AND FIsBy = 1", vDict["FBillType"]);
                // If several FIsBy rows come back, the last one wins in diParam. strTemp and
                // iSeqNo come from the last serial rule seen in the loop above.
                tmpRecord = sqlHelper.QueryToDataTable(sql);
                if (tmpRecord != null && tmpRecord.Rows.Count > 0)
                {

                    foreach (DataRow row in tmpRecord.Rows)
                    {
                        diParam["BillTypeID"] = row["FBillTypeID"];
                        diParam["ProjectID"] = row["FProjectID"];
                        diParam["ProjectVal"] = row["FProjectVal"];
                        diParam["ClassIndex"] = row["FClassIndex"];
                        diParam["strTemp"] = strTemp;
                        diParam["CurSeq"] = iSeqNo;

                        diParam["IsBy"] = true;
                    }
                }
                else
                {
                    diParam["IsBy"] = false;
                }

                //检验 
                strFlag = "";

                // For grouped serials, strFlag is built as the key under which t_billcodeby keeps
                // its own counter.
                if (Convert.ToBoolean(diParam["IsBy"]))
                {
                    blnIndBillCode = false;
                    // Only the profile value "1" turns blnIndBillCode on. A missing row, empty
                    // text, "0" or any other value leaves it off.
                    sql = "SELECT FValue FROM t_systemprofile WHERE FCategory='IC' AND FKey='IndustryBillCodeOnlyBySeqNo'";

                    tmpRecord = sqlHelper.QueryToDataTable(sql);

                    if (tmpRecord != null && tmpRecord.Rows.Count > 0)
                    {
                        if (string.IsNullOrEmpty(Convert.ToString(tmpRecord.Rows[0]["FValue"])))
                        {
                            blnIndBillCode = false;
                        }
                        else if (Convert.ToString(tmpRecord.Rows[0]["FValue"]) == "0")
                        {
                            blnIndBillCode = false;
                        }
                        else if (Convert.ToString(tmpRecord.Rows[0]["FValue"]) == "1")
                        {
                            blnIndBillCode = true;
                        }
                        else
                            blnIndBillCode = false;
                    }

                    // Key-only mode applies when the profile flag is on or when the bill type id
                    // is above 1000000. YaoHuoDan's bill type 1005457 takes this path.
                    if (blnIndBillCode) // 编号规则中不含流水号模式
                        blnIsBy = true;
                    else if (Convert.ToInt32(vDict["FBillType"]) > 1000000)
                        blnIsBy = true;

                    i = 1;

                    // In key-only mode the key is the one segment at iBy, used only when iBy also
                    // equals ClassIndex. Otherwise the key joins every non-serial segment:
                    // "001PO", "003|0007|", "004WH" gives the key "POWH".
                    for (; i <= di.Count; i++)
                    {
                        if (blnIsBy)
                        {
                            if (iBy == i && Convert.ToInt32(diParam.GetValue("ClassIndex", 0)) == i)
                            {

                                strFlag += di[i].ToString().Substring(3, di[i].ToString().Length - 3);
                            }
                        }
                        else if (di[i].ToString().Substring(0, 3) != "003")
                        {
                            strFlag += di[i].ToString().Substring(3, di[i].ToString().Length - 3);
                        }
                    }

                    diParam["FormatChar"] = strFlag;
                    sql = string.Format(@"
                                select FBillTypeID,FFormatChar,FProjectVal,FNumMax from t_billcodeby
                                where FBillTypeID = '{0}' AND FFormatChar='{1}'
                                ", vDict["FBillType"], strFlag);

                    tmpRecord = sqlHelper.QueryToDataTable(sql);
                    if (tmpRecord != null && tmpRecord.Rows.Count > 0)
                    {
                        // When a counter row already exists for this key, its FNumMax replaces the
                        // rule's serial.
                        iSeqNo = Convert.ToInt32(tmpRecord.Rows[0]["FNumMax"]);
                        if (blnUpdateMaxNo)
                        {
                            strSeqNo = "|" + string.Format(strTemp, iSeqNo) + "|";
                        }
                        else
                        {
                            strSeqNo = string.Format(strTemp, iSeqNo);
                        }
                    }
                    else
                    {
                        // When no counter row exists, IsInsert tells UpdateSeqNo to create one,
                        // and the rule's serial is kept.
                        diParam["IsInsert"] = true;
                        if (blnUpdateMaxNo)
                        {
                            strSeqNo = "|" + string.Format(strTemp, iSeqNo) + "|";
                        }
                        else
                        {
                            strSeqNo = string.Format(strTemp, iSeqNo);
                        }
                    }
                }

                //生成新的单据编码
                curBillID = "";
                FormatChar = "";
                i = 1;
                // Assembles the number by stripping each three-character tag. Serial segments take
                // strSeqNo when one was computed, or $$$ in batch mode.
                for (; i <= di.Count; i++)
                {
                    if (di[i].ToString().Substring(0, 3) == "003")
                    {

                        //批量生成参数
                        if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                        {
                            if (strSeqNo.Length != 0)
                                di[i] = "003" + strSeqNo;
                        }
                        else
                        {
                            di[i] = "003" + "$$$";
                        }
                    }
                    else
                    {
                        FormatChar += di[i].ToString().Substring(3, di[i].ToString().Length - 3);
                    }

                    curBillID = curBillID + di[i].ToString().Substring(3, di[i].ToString().Length - 3);
                }

                diParam["Rule"] = di;

                //批量生成参数
                if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                {
                    if (blnUpdateMaxNo)
                    {
                        diParam["Interface"] = false;
                        // UpdateSeqNo reserves a number in the database and swaps it in between
                        // the pipes.
                        curBillID = UpdateSeqNo(vDict["FBillType"].ToString(), curBillID, iSeqNo, strTemp, diParam);
                    }
                    // The single bill number is cut to at most 255 characters.
                    curBillID = curBillID.Length > 255 ? curBillID.Substring(0, 255) : curBillID;
                }
                else
                {
                    long i1 = 0;
                    i1 = Convert.ToInt32(vDict["BillNumber"]);
                    curBillID = curBillID.Replace("|", "");
                    Dictionary BillIDs = new Dictionary();//BatchGenerateBillID调用
                    long j;
                    for (j = iSeqNo; j < iSeqNo + i1 - 1; j++)
                    {
                        BillIDs[j - iSeqNo + 1] = curBillID.Replace("$$$", string.Format(strTemp, j.ToString()));
                    }

                    // Moves the rule's current number past the whole batch. For example, a serial
                    // of 5 with BillNumber 3 stores 8.
                    if (Convert.ToBoolean(vDict.GetValue("AutoUpdateCurNo", false)))
                    {
                        Dictionary vDictUpdate = new Dictionary();
                        vDictUpdate["NewCurNo"] = (i1 + iSeqNo);
                        vDictUpdate["BillTypeID"] = vDict["FBillType"];
                        UpdateCurNo(vDictUpdate);
                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return curBillID;
        }
        /// <summary>
        /// Writes NewCurNo into the serial rule (project 3) of the bill type and into
        /// ICBillNo.FCurNo. FLength grows when the new number has more digits: a length of 3 with
        /// 1000 becomes 4. It returns true or throws.
        /// </summary>
        private static bool UpdateCurNo(Dictionary vDictUpdate)
        {
            string strSql = "";
            try
            {
                strSql = string.Format(@" Declare @TmpID INT 
                    SET @TmpID = (SELECT FID FROM t_BillCodeRule WITH(READUNCOMMITTED) WHERE FBillTypeID = '{0}' And FProjectID = 3)
                    Update t_BillCodeRule Set FProjectVal = {1} ,
                                            FLength = case when FLength <= IsNull(Len({1}) ,0) then IsNull(Len({1}),0)
                                                        else FLength end Where FID = @TmpID 
                    Update ICBillNo Set FCurNo ={1} where fbillid ={0} 
                ", vDictUpdate["BillTypeID"], vDictUpdate["NewCurNo"]);

                ExecuteSqlWithGoUseTran(strSql);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Checks that the bill type maps to a bill table and throws when it is neither in
        /// icclasstype nor found through ictransactiontype and ictemplate. It then reserves the
        /// next serial and returns vNewBillCode with that serial in place of the piped one.
        /// </summary>
        private static string UpdateSeqNo(string vBillType, string vNewBillCode, long vSeqNo, string vFormat, Dictionary vDict = null)
        {
            string strSql = "";
            string newBillID = "";
            try
            {

                strSql = string.Format("select fid from icclasstype where FID>0 And FBillTypeID Not In(5,6) and FBillTypeID<> 1 and fid ={0} ", vBillType);

                DataTable tmp = QueryToDataTable(strSql);
                if (tmp != null && tmp.Rows.Count > 0)
                {
                    strSql = string.Format("select ffieldname, FPage from icclasstableinfo where fclasstypeid= {0} and fkeyword='BILLNO' ", vBillType);
                    tmp = QueryToDataTable(strSql);
                    if (tmp != null && tmp.Rows.Count > 0)
                    {
                        string strBillFieldName = tmp.Rows[0]["ffieldname"].ToString();
                        strSql = string.Format("select ftablename from icclasstypeentry where fparentid= {0} and findex={1}", vBillType, tmp.Rows[0]["FPage"]);
                        tmp = QueryToDataTable(strSql);
                        if (tmp != null && tmp.Rows.Count > 0)
                        {
                            string strTablename = tmp.Rows[0]["ftablename"].ToString();
                        }
                    }
                }
                else
                {
                    strSql = string.Format(@"select distinct a.fheadtable as TableName,b.ffieldname as BillFieldName from ictransactiontype a inner join ictemplate b on a.ftemplateid = b.fid and  
        
        b.fctltype = 4 and a.fid ={0} ", vBillType);

                    tmp = QueryToDataTable(strSql);
                    if (tmp != null && tmp.Rows.Count > 0)
                    {
                        string strTableName = tmp.Rows[0]["TableName"].ToString();
                        string strBillFieldName = tmp.Rows[0]["BillFieldName"].ToString();

                    }
                    else
                    {
                        throw new Exception("单据模板错误!");
                    }
                }
                //流水号在加一的同一语句中取得，同时取号的请求各得一个
                SqlParameter seqNo = new SqlParameter("@FSeqNo", (int)vSeqNo) { Direction = ParameterDirection.InputOutput };
                // For grouped serials, a new key inserts a counter row with FNumMax = vSeqNo + 1,
                // and @FSeqNo keeps vSeqNo. An existing key increments FNumMax and, in the same
                // UPDATE, hands the value before the increment to @FSeqNo: 7 becomes 8 and the
                // caller gets 7.
                if (Convert.ToBoolean(vDict.GetValue("IsBy", false)))
                {
                    if (Convert.ToBoolean(vDict.GetValue("IsInsert", false)))
                    {
                        strSql += string.Format(@" insert into t_billcodeby(FBillTypeID,FFormatChar,FProjectVal,FNumMax) values ( '{0}','{1}','{2}',{3}) "
                            , vDict["BillTypeID"], vDict["FormatChar"], vDict["ProjectVal"], vSeqNo + 1);
                    }
                    else
                    {
                        strSql += string.Format(@" Update t_billcodeby set FNumMax=FNumMax+1,@FSeqNo=FNumMax where FBillTypeID = '{0}' and FFormatChar='{1}' "
                            , vDict["BillTypeID"], vDict["FormatChar"]);
                    }

                }
                else
                {
                    // Replaces the whole statement. It increments the rule's fprojectval, returns
                    // the value before the increment through @FSeqNo, widens flength when needed
                    // and copies the old value into ICBillNo.FCurNo.
                    strSql = string.Format(@" DECLARE @TmpID INT DECLARE @fprojectval varchar(80) select @fprojectval='' SET @TmpID =  

            (SELECT FID FROM t_BillCodeRule WITH(READUNCOMMITTED) WHERE fbilltypeid='{0}' and fprojectid=3) update t_billcoderule set fprojectval = fprojectval+1,@fprojectval=isnull(fprojectval,1),@FSeqNo=fprojectval,flength=case when (flength-len(fprojectval)) >= 0 then flength else len(fprojectval) end where FID = @TmpID Update ICBillNo Set FCurNo = @fprojectval where fbillid = {0} ", vBillType);

                }


                // seqNo is passed as an InputOutput parameter, and its Value is read on the next
                // line as the reserved number.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(strSql, seqNo));
                // Example with format {0:0000}, a passed serial of 7 and 9 reserved: "PO|0007|"
                // becomes "PO0009". Any other pipes are removed.
                newBillID = vNewBillCode.Replace("|" + string.Format(vFormat, vSeqNo) + "|", string.Format(vFormat, seqNo.Value)).Replace("|", "");//处理老的蓝色单据编码不可编辑时有|的问题

                return newBillID;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Reads one field for one id; T_USER is keyed by FUserID and every other table by FItemID.
        /// No row returns vReChar, and only the first row is used. A vLength of 0 keeps the value
        /// as it is, a shorter value is padded on the right with vAddChar, and a longer one is cut
        /// to vLength.
        /// </summary>
        private static string GetItemVal(SQLDBHelper sqlHelper, long vItemID, string vTableName, string vFieldName, long vLength, string vAddChar, string vReChar)
        {
            string sql = "";
            string strReturn = "";
            long l;
            string strItemIDField = "";

            try
            {
                switch (vTableName.ToUpper())
                {
                    case "T_USER":
                        strItemIDField = "FUserID";
                        break;
                    default:
                        strItemIDField = "FItemID";
                        break;
                }

                sql = string.Format("select {0} from {1} where {2} = {3}", vFieldName, vTableName, strItemIDField, vItemID);

                var tmpRecord = sqlHelper.QueryToDataTable(sql);

                if (tmpRecord.Rows.Count > 0)
                {
                    foreach (DataRow record in tmpRecord.Rows)
                    {
                        strReturn = record[vFieldName].ToString();
                        if (vLength == 0)
                        {
                            l = 0;
                        }
                        else
                        {
                            l = vLength - strReturn.Length;

                        }

                        if (l > 0)//前补字符
                        {
                            string sCharFlag;
                            string sRP;

                            // Example: value "AB", vLength 5, vAddChar "XY". Three spaces with
                            // pairs replaced give "XY ", so the value becomes "ABXY " and then
                            // "ABXY" after the trim. One character is still missing, so "X" is
                            // added, giving "ABXYX".
                            sCharFlag = new string(' ', (int)l);
                            sRP = new string(' ', vAddChar.Length);

                            strReturn += sRP.Length > 0 ? sCharFlag.Replace(sRP, vAddChar) : sCharFlag;//不足的位数以补位字符补足
                            // Trim drops the leftover spaces. With an empty vAddChar, the padding
                            // vanishes completely and the value comes back unpadded.
                            strReturn = strReturn.Trim();

                            if (vLength - strReturn.Length > 0)
                            {
                                if (vAddChar.Length > vLength - strReturn.Length)
                                {
                                    return strReturn + vAddChar.Substring(0, (int)(vLength - strReturn.Length));
                                }
                                else
                                {
                                    return strReturn;
                                }

                            }
                            else
                            {
                                return strReturn;
                            }
                        }
                        else if (l < 0)
                        {
                            // A value longer than vLength is cut: "ABCDEF" with 4 gives "ABCD".
                            return strReturn.Substring(0, (int)vLength);
                        }
                        else
                        {
                            return strReturn;
                        }


                    }

                    return strReturn;
                }
                else
                {
                    return vReChar;
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    public class YaoHuoDanOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// Runs the two SqlRemark init scripts only when the given HR_TS_User row is absent. It
        /// returns true on success and false on any exception.
        /// </summary>
        static bool InitHQstockSubComp()
        {
            bool flag = false;
            try
            {
                DataTable table = QueryToDataTable("select ID from HR_TS_User where EM_ID='B9EAE070-17B9-44DC-90A6-183D32D81170'");
                if (table.Rows.Count == 0)
                {
                    ExecuteSQL(SqlRemark.YaoHuoDanInit_Sql);
                    ExecuteSQL(SqlRemark.YaoHuoDanHQStockInit_Sql);
                }
                flag = true;
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// For each condition, one header and then its lines are written, each run as a separate
        /// ExecuteSQL call. All rows share the timestamp captured before the loop, and GetYHDLogs
        /// uses that timestamp to read the results back.
        /// </summary>
        public static List<YaoHuoDanlog> YaoHuoDan(List<YaoHuoDan> conditions)
        {
            List<YaoHuoDanlog> logs = new List<YaoHuoDanlog>();
            StringBuilder builder = new StringBuilder();
            InitHQstockSubComp();
            Dictionary ayparam = new Dictionary();
            int index = 0;

            DateTime now = DateTime.Now; ;
            foreach (YaoHuoDan wuliu in conditions)
            {
                string newInterId = string.Empty;
                DataTable table = QueryToDataTable(SqlRemark.YHDNewInterID);
                // The first cell of the first row is the new internal id; an empty result throws
                // here.
                newInterId = table.Rows[0][0].ToString();

                // ayparam is cleared and refilled for each bill. Passing true makes GetNewBillID
                // reserve the serial in the database.
                ayparam.Clear();
                ayparam.Add("FBillType", "1005457");
                ayparam.Add("FDate", DateTime.Now);
                string billNo = BaseOperatorDal.GetNewBillID(ayparam, true);

                // Null header fields become empty text and quotes are doubled before the values go
                // into the SqlRemark templates.
                string ck = wuliu.FStockNumber == null ? "" : wuliu.FStockNumber.Replace("'", "''");
                string ckmc = wuliu.FStockName == null ? "" : wuliu.FStockName.Replace("'", "''");
                string mlbh = wuliu.FSourceBillNo == null ? "" : wuliu.FSourceBillNo.Replace("'", "''");
                builder.Clear();
                builder.Append(string.Format(SqlRemark.GenerateYaoHuoDanHeader_Sql, ck, ckmc, billNo, newInterId, mlbh, now));
                string sql=builder.ToString();
                ExecuteSQL(sql);

                YaoHuoDanEntry[] items = wuliu.body;
                index = 0;
                foreach (YaoHuoDanEntry item in items)
                {
                    // A null item or quantity becomes "0". index numbers the lines from 0 within
                    // each header.
                    string wlbh = item.FItemID == null ? "0" : item.FItemID.Replace("'", "''");
                    string sl = item.FDistQty == null ? "0" : item.FDistQty.Replace("'", "''");
                    builder.Clear();
                    builder.Append(string.Format(SqlRemark.GenerateYaoHuoDanBody_Sql, ck, ckmc, billNo, newInterId, mlbh, wlbh, sl, index, now));
                    sql = builder.ToString();
                    ExecuteSQL(sql);
                    index++;
                }
            }
            logs = GetYHDLogs(now);
            return logs;
        }

        private static List<YaoHuoDanlog> GetYHDLogs(DateTime dateStamp)
        {
            List<YaoHuoDanlog> list = new List<YaoHuoDanlog>();
            StringBuilder builder = new StringBuilder();
            DataTable dt = new DataTable();
            // FDate is compared as text, rendered with the current culture's default DateTime
            // format.
            builder.Append(string.Format("SELECT  FSourceBillNo,FStockNumber,FStatus,ErrMsg,FItemID,FPag  FROM  t_PDAYaoHuoDanLog where  FDate='{0}' ", dateStamp));
            string sql = builder.ToString();
            dt = QueryToDataTable(sql);
            // FPag 1 rows are headers and FPag 2 rows are their lines, matched by FSourceBillNo.
            DataRow[] rows = dt.Select(" FPag=1 ");
            foreach (DataRow dr in rows)
            {
                YaoHuoDanlog log = new YaoHuoDanlog();
                log.FSourceBillNo = dr["FSourceBillNo"].ToString();
                log.FStockNumber = dr["FStockNumber"].ToString();
                log.FStatus = dr["FStatus"].ToString();
                log.ErrMsg = dr["ErrMsg"].ToString();
                // Quotes are doubled because the bill number sits inside a DataTable.Select string
                // literal.
                DataRow[] entryRows = dt.Select(" FPag=2 and FSourceBillNo='" + log.FSourceBillNo.Replace("'", "''") + "'");
                List<YaoHuoDanEntrylog> lstentry = new List<YaoHuoDanEntrylog>();
                foreach (DataRow er in entryRows)
                {
                    YaoHuoDanEntrylog entrylog = new YaoHuoDanEntrylog();
                    entrylog.FItemID = er["FItemID"].ToString();
                    entrylog.FStatus = er["FStatus"].ToString();
                    entrylog.ErrMsg = er["ErrMsg"].ToString();
                    lstentry.Add(entrylog);
                }
                log.body = lstentry.ToArray();
                list.Add(log);
            }
            return list;
        }

    }
}
