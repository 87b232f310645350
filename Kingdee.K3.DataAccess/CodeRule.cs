/*
 * Builds document numbers ("bill IDs") from the ordered segment rules stored for a bill type in
 * t_BillCodeRule, and keeps the stored counters in step. GetNewBillID reads the segments in
 * FClassIndex order and appends text for each one: fixed text, a formatted date, a zero-padded
 * sequence number, a column of a supplied data row, or a value looked up in another table. When a
 * segment is flagged as a category (FIsBy = 1), a separate counter kept in t_billcodeby per
 * category value replaces the shared sequence. UpdateSeqNo then probes the bill's own table until
 * the number is unused and advances the counters. UpdateBillDesc rewrites a readable pattern of
 * the rule. The file also holds helpers that allocate internal IDs, and a thin logging wrapper.
 */
#region using ..
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Kingdee.K3.FIG.Fileservice;

#endregion

namespace Kingdee.K3.DataAccess
{
    /// <summary>
    /// Stateless set of static helpers; each public entry point works on the CDataSource or
    /// connection string it is given, and several of them close that data source before returning.
    /// </summary>
    public class CodeRule
    {

        /// <summary>
        /// 取得新的单据ID
        /// </summary>
        /// <param name="DataSource"></param>
        /// <returns></returns>
        public static string GetNewBillID(CDataSource DataSource)
        {
            // Uses a fixed bill type and the current time, and asks for the stored counters to be
            // advanced (bSave is true).
            Dictionary dctBillNo = new Dictionary { { "FBillType", 1007101 }, { "FDate", DateTime.Now } };
            return GetNewBillID(DataSource, dctBillNo, true);
        }

        /// <summary>
        /// 取得新的单据ID
        /// </summary>
        /// <param name="sDsn"></param>
        /// <param name="dctBillNo"></param>
        /// <param name="bSave"></param>
        /// <returns></returns>
        public static string GetNewBillID(K3ConnectString sDsn, Dictionary dctBillNo, bool bSave)
        {
            // Throwaway dictionary for the multi-bill output, which this overload ignores.
            Dictionary dctTmp = new Dictionary();
            return GetNewBillID(sDsn, dctBillNo, bSave, ref dctTmp);
        }

        /// <summary>
        /// 取得新的单据ID
        /// </summary>
        /// <param name="sDsn"></param>
        /// <param name="vDict"></param>
        /// <param name="blnUpdateMaxNo"></param>
        /// <param name="vDictMoreBill"></param>
        /// <returns></returns>
        public static string GetNewBillID(K3ConnectString sDsn, Dictionary vDict, bool blnUpdateMaxNo, ref Dictionary vDictMoreBill)
        {
            // A new data source is opened for each call and closed in the finally block, so the
            // caller's connection is not used.
            CDataSource vDataSource = new CDataSource(sDsn);
            StringBuilder vStr = new StringBuilder();

            // Holds the current sequence value read from the sequence segment; it is used again
            // after the loop, both to pad numbers in multi-bill mode and by UpdateSeqNo.
            int vIntSeqNo = 0;

            try
            {
                vDataSource.Open();
                string vLanguage = vDataSource.Language;
                string vBillType = vDict["FBillType"].ToString();

                // The self-assignment changes no data. It runs in the same batch just before the
                // select, and only when the counters will be advanced.
                if (blnUpdateMaxNo)
                {
                    vStr.Append(" Update t_BillCodeRule Set FReChar = FReChar Where FBillTypeID =@FBillTypeID ");
                }
                // The t_option join supplies the field name and the t_checkproject join supplies
                // the table name that lookup segments read. ISNULL turns a missing match into an
                // empty string.
                vStr.Append(" select a.*,isnull(b.ftable,'') as ftable,isnull(e.ffieldname,'') as FieldName from t_billcoderule a WITH(nolock) ");
                vStr.Append(" left join t_option e on a.fprojectid=e.fprojectid and a.fformatindex=e.fid");
                vStr.Append(" left outer join t_checkproject b on a.fbilltype=b.fbilltypeid and a.fprojectval=b.ffield");
                vStr.Append(" where a.fbilltypeid = @FBillTypeID order by a.FClassIndex");

                SqlParameter paramaters = new SqlParameter("@FBillTypeID", vBillType);
                paramaters.SqlDbType = SqlDbType.VarChar;
                // Rows come back ordered by FClassIndex, so segments are appended in that order.
                // An unknown bill type gives no rows and an empty result.
                DataTable vDT = SqlHelper.ExecuteDataset(vDataSource.Connection, CommandType.Text, vStr.ToString(), paramaters).Tables[0];

                // Set only by a segment with FIsBy = 1. If several segments carry the flag, the
                // last one wins.
                BillCodeBy billBy = null;

                BillCodeRule billRule = null;
                BillCodeRuleList billRuleList = new BillCodeRuleList();

                // When dctTableInfo is present, lookup and column segments read from the dctData
                // row instead of reading keys of vDict.
                Dictionary vDctTableInfo = vDict.GetValue("dctTableInfo", null) as Dictionary;
                DataRow vDrTable = vDict.GetValue("dctData", null) as DataRow;


                int vIsBy = 0;
                int vProjectID = 0;
                string vProjectVal = string.Empty;
                string vRc = string.Empty;
                string vTableName = string.Empty;
                StringBuilder vSbCode = new StringBuilder();
                if (vDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in vDT.Rows)
                    {
                        // fprojectid selects the kind of segment: 1 fixed text, 2 date, 3
                        // sequence, 100 a column of the data row, and any other value an item
                        // looked up in a table.
                        vProjectID = Convert.ToInt32(dr["fprojectid"]);
                        vProjectVal = dr["fprojectval"].ToString();
                        switch (vProjectID)
                        {
                            // Fixed text is appended as is, and its real value equals its
                            // configured value.
                            case 1:
                                {
                                    vSbCode.Append(vProjectVal);
                                    billRule = new BillCodeRule(1, vProjectVal, vProjectVal);
                                    billRuleList.Add(billRule);
                                }
                                break;
                            // Date segment. fprojectval holds a .NET date format, optionally
                            // followed by "|FieldName" to say where the date is read from.
                            case 2:
                                {
                                    string strRealValue = "";
                                    // A null FIsBy counts as 0, meaning the date is not a category
                                    // for its own counter.
                                    vIsBy = (dr.IsNull("FIsBy") ? 0 : int.Parse(dr["FIsBy"].ToString()));

                                    // An empty FDate falls back to the stored replacement text
                                    // frechar. In that case strRealValue stays empty.
                                    if (string.IsNullOrEmpty(vDict["FDate"].ToString()))
                                    {
                                        vSbCode.Append(dr["frechar"]);
                                    }
                                    else
                                    {

                                        #region 日期格式
                                        string vDateFormat = vProjectVal;
                                        string vFieldName = "";

                                        // The text before the first '|' is the format and the
                                        // second part is the field name. A value with a '|' but
                                        // nothing after it keeps the whole string as the format.
                                        if (vDateFormat.Contains("|"))
                                        {
                                            string[] arrDateFormat = vDateFormat.Split('|');
                                            if (arrDateFormat.Length >= 2)
                                            {
                                                vDateFormat = arrDateFormat[0];
                                                vFieldName = arrDateFormat[1];
                                            }
                                        }

                                        // Slashes become '-' before formatting and are turned back
                                        // after it, and the next statement turns "mm" into "MM" so
                                        // it means month rather than minute. For example,
                                        // "yyyy/mm" is formatted as "yyyy-MM" and its hyphens
                                        // become slashes again.
                                        bool IsReplace2 = false;
                                        if (vDateFormat.IndexOf('/') >= 0)
                                        {
                                            IsReplace2 = true;
                                            vDateFormat = vDateFormat.Replace("/", "-");
                                        }

                                        //统一格式为 yyyy-MM-dd
                                        vDateFormat = vDateFormat.Replace("mm", "MM");


                                        string str_Date = string.Empty;

                                        // Without a field name the date comes from vDict["FDate"],
                                        // or from the current time if that key is absent.
                                        if (string.IsNullOrEmpty(vFieldName))
                                        {
                                            DateTime date = DateTime.Now;
                                            // If TryParse fails it sets date to DateTime.MinValue,
                                            // not to the DateTime.Now assigned above, so that
                                            // minimum date is what gets formatted.
                                            DateTime.TryParse(vDict.GetValue("FDate", DateTime.Now).ToString(), out date);
                                            str_Date = date.ToString(vDateFormat);
                                        }
                                        else
                                        {
                                            // Without table info, a named field's value is taken
                                            // from vDict trimmed but not reformatted, and nothing
                                            // is appended if the upper-cased key is missing.
                                            if (vDctTableInfo == null)
                                            {
                                                if (vDict.ContainsKey(vFieldName.ToUpper()))
                                                    str_Date = vDict[vFieldName].ToString().Trim();
                                            }
                                            else
                                            {
                                                // With table info, the field must be listed in
                                                // dctTableInfo and be a non-null column of the row.
                                                // Otherwise the segment adds nothing.
                                                if (vDctTableInfo != null && vDctTableInfo.Contains(vFieldName)
                                                    && vDrTable.Table.Columns.Contains(vFieldName) && !vDrTable.IsNull(vFieldName))
                                                {
                                                    DateTime date = DateTime.Now;
                                                    DateTime.TryParse(vDrTable[vFieldName].ToString(), out date);
                                                    str_Date = date.ToString(vDateFormat);
                                                }
                                            }
                                        }


                                        // Restores slashes only when the format originally had
                                        // them, which also converts any hyphen produced by the
                                        // formatted value.
                                        str_Date = IsReplace2 ? str_Date.Replace("-", "/") : str_Date;
                                        strRealValue = str_Date;
                                        vSbCode.Append(str_Date);
                                        #endregion


                                    }


                                    // The real value kept for a date segment is the appended text,
                                    // and BillCodeRuleList.GetBillNo reuses it when the number is
                                    // rebuilt for a category.
                                    billRule = new BillCodeRule(2, vProjectVal, strRealValue);
                                    billRuleList.Add(billRule);

                                    // GetBillCodeBy is keyed by bill type and this real value, so
                                    // each distinct date text, for example each month, gets its
                                    // own counter.
                                    if (vIsBy == 1)
                                    {
                                        billBy = GetBillCodeBy(vDataSource, int.Parse(vBillType), strRealValue, vProjectVal);
                                    }
                                }
                                break;
                            // Sequence segment. fprojectval holds the current number, possibly
                            // with '-' characters, and flength holds the target width.
                            case 3:
                                {
                                    bool IsMinus = false;
                                    if (vProjectVal.Contains("-"))
                                    {
                                        IsMinus = true;
                                    }
                                    // Dashes are removed before parsing. A value that is not
                                    // numeric after that throws and is rethrown as a database
                                    // exception.
                                    vIntSeqNo = Convert.ToInt32(vProjectVal.Replace("-", string.Empty));
                                    // Pad count is width minus digit count. With fprojectval "42"
                                    // and flength 5 the pad is 3 characters long, while a number
                                    // as long as or longer than flength gets no pad.
                                    vRc = StringLib.Space(Convert.ToInt32(dr["flength"]) - vIntSeqNo.ToString().Length, "0");

                                    string BillNo = "";
                                    if (IsMinus)
                                    {
                                        // With dashes, the padding is put in front of the digits
                                        // inside the original text, so the dashes stay in place.
                                        BillNo = vProjectVal.Replace(vIntSeqNo.ToString(), vRc + vIntSeqNo.ToString());
                                    }
                                    else
                                    {
                                        BillNo = vRc + vIntSeqNo.ToString();
                                    }


                                    #region 多张单据编号值获取
                                    // In single-bill mode the number is written directly. In
                                    // multi-bill mode the placeholder "$$$" is written and filled
                                    // in after the loop for each requested bill.
                                    if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                                    {
                                        // Pipes mark where the number sits, so UpdateSeqNo can
                                        // split the code into prefix, number and suffix and
                                        // rebuild it with a higher number.
                                        if (blnUpdateMaxNo && UpdateSeqNoByBillType(vBillType))
                                        {
                                            vSbCode.AppendFormat("|{0}|", BillNo);
                                        }
                                        else
                                        {
                                            vSbCode.Append(BillNo);
                                        }
                                    }
                                    else
                                    {
                                        vSbCode.Append("$$$");
                                    }
                                    #endregion

                                    // For a sequence segment the real value holds the width
                                    // (FLength) rather than the number, and GetBillNo pads to that
                                    // width.
                                    billRule = new BillCodeRule(3, vProjectVal, dr["FLength"].ToString());
                                    billRuleList.Add(billRule);
                                }
                                break;
                            // Column segment: fprojectval names a column of the data row. If there
                            // is no table info, no row, no such column or a null value, nothing is
                            // appended and no rule is recorded.
                            case 100:
                                {
                                    if (vDctTableInfo != null && vDrTable != null &&
                                        vDrTable.Table.Columns.Contains(vProjectVal) &&
                                        vDrTable[vProjectVal] != DBNull.Value)
                                    {
                                        vSbCode.Append(vDrTable[vProjectVal].ToString());
                                        billRule = new BillCodeRule(vProjectID, vProjectVal, vDrTable[vProjectVal].ToString());
                                        billRuleList.Add(billRule);
                                    }
                                }
                                break;
                            // Lookup segment. The item ID comes either from vDict under the key
                            // fprojectval (default 0) or from the data row column with that name,
                            // and GetItemVal turns it into text of FLength characters.
                            default:
                                {
                                    string strVal = string.Empty;
                                    vIsBy = (dr.IsNull("FIsBy") ? 0 : int.Parse(dr["FIsBy"].ToString()));
                                    // Without table info a missing key gives item ID 0. With table
                                    // info, the data row must have that column or the read throws.
                                    if (vDctTableInfo == null)
                                    {
                                        strVal = GetItemVal(vDataSource, System.Convert.ToInt32(vDict.GetValue(vProjectVal, 0)),
                                           dr["FTable"].ToString(),
                                           dr["FieldName"].ToString(),
                                           System.Convert.ToInt32(dr["FLength"]),
                                           dr["FAddChar"].ToString(),
                                           dr["FReChar"].ToString());
                                        vSbCode.Append(strVal);
                                    }
                                    else
                                    {
                                        // Here fprojectval is used as a column name of the data
                                        // row, not as a table name.
                                        vTableName = vProjectVal;
                                        strVal = GetItemVal(vDataSource, System.Convert.ToInt32(vDrTable[vTableName]),
                                           dr["FTable"].ToString(),
                                           dr["FieldName"].ToString(),
                                           System.Convert.ToInt32(dr["FLength"]),
                                           dr["FAddChar"].ToString(),
                                           dr["FReChar"].ToString());
                                        vSbCode.Append(strVal);
                                    }
                                    billRule = new BillCodeRule(vProjectID, vProjectVal, strVal);
                                    billRuleList.Add(billRule);

                                    if (vIsBy == 1)
                                    {
                                        billBy = GetBillCodeBy(vDataSource, int.Parse(vBillType), strVal, vProjectVal);
                                    }
                                }
                                break;
                        }
                    }
                }

                #region 计算现流水号
                // A category counter rebuilds the whole code from the recorded segments with its
                // own number, which drops the pipes and "$$$" appended above.
                if (billBy != null)
                {
                    vSbCode = new StringBuilder(billRuleList.GetBillNo(billBy));
                }

                // The counters are advanced only in single-bill mode, when the caller asked for
                // it, and when the bill type is not one of those UpdateSeqNoByBillType excludes.
                if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                {
                    if (blnUpdateMaxNo && UpdateSeqNoByBillType(vBillType))
                    {
                        // UpdateSeqNo may return a different number than the one built here if
                        // that number is already used in the bill's table.
                        vSbCode = new StringBuilder(UpdateSeqNo(vDataSource, vBillType, vSbCode.ToString(), vIntSeqNo, vRc, billBy, billRuleList));
                    }
                }
                else
                {
                    // BillNumber is how many consecutive numbers to produce. Output keys run from
                    // 1 to BillNumber, and a value of 0 or less leaves the dictionary empty.
                    int vResult = Convert.ToInt32(vDict["BillNumber"]);
                    vDictMoreBill.Clear();
                    // Each number is padded to the original width. With sequence 42, flength 5 and
                    // BillNumber 3, keys 1 to 3 get 00042, 00043 and 00044. The returned string
                    // itself still contains "$$$".
                    for (int i = vIntSeqNo; i <= (vIntSeqNo + vResult - 1); i++)
                    {
                        vDictMoreBill[i - vIntSeqNo + 1] = vSbCode.ToString().Replace
                            ("$$$", StringLib.Space(vRc.Length + vIntSeqNo.ToString().Length - i.ToString().Length, "0") + i.ToString());
                    }

                    // The stored current number is set to the first unused value, 42 + 3 = 45 in
                    // the example above.
                    if (Convert.ToBoolean(vDict.GetValue("AutoUpdateCurNo", false)))
                    {
                        Dictionary vDictUpdate = new Dictionary();
                        vDictUpdate["NewCurNo"] = vResult + vIntSeqNo;
                        vDictUpdate["BillTypeID"] = vDict["FBillType"];
                        UpdateCurNo(vDataSource, vDictUpdate);
                        vDictUpdate = null;
                    }
                }

                #endregion


                return vSbCode.ToString();
            }
            catch (Exception ex)
            {
                // All failures, including those from helpers, are rethrown with the error code and
                // the text of the main query.
                throw new KDExceptionDatabase("000372", vStr.ToString(), ex.Message);
            }
            finally
            {
                // Closes the data source this method opened, whether it returns or fails.
                vDataSource.Close();
            }
        }

        /// <summary>
        /// 修改单据开始流水号
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="vDictUpdate"></param>
        /// <returns></returns>
        public static bool UpdateCurNo(CDataSource DataSource, Dictionary vDictUpdate)
        {
            string vStr = string.Empty;
            try
            {
                // Sets the sequence segment's configured value to the new number and widens
                // FLength when the number has at least as many digits. ICBillNo.FCurNo receives
                // the same number, and the description is then rebuilt.
                vStr += " Update t_BillCodeRule Set FProjectVal =@FProjectVal ,";
                vStr += " FLength = case when FLength <= IsNull(Len( @FProjectVal ),0) then IsNull(Len(@FProjectVal),0)";
                vStr += " else FLength end Where FBillTypeID =@FBillTypeID And FProjectID = 3 ";
                // Both updates run as one batch on the caller's connection. This method neither
                // opens nor closes that connection.
                vStr += " Update ICBillNo Set FCurNo =@FProjectVal where fbillid =@FBillTypeID";
                SqlParameter[] prams ={
                                       new SqlParameter("@FBillTypeID",vDictUpdate["BillTypeID"].ToString()),
                                       new SqlParameter("@FProjectVal",Convert.ToInt32(vDictUpdate["NewCurNo"]))
                                   };
                prams[0].SqlDbType = SqlDbType.VarChar;
                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, vStr, prams);
                // Regenerates the readable pattern so it shows the new starting number.
                UpdateBillDesc(DataSource, Convert.ToInt32(vDictUpdate["BillTypeID"]));
                return true;
            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000373", vStr, ex.Message);
            }
        }

        /// <summary>
        /// Writes ICBillNo.FDesc as a readable pattern of the rule, with segments joined by '+',
        /// for example "PO+Date+00042", cut to at most 200 characters.
        /// </summary>
        private static void UpdateBillDesc(CDataSource DataSource, int vBillID)
        {
            string vStr = string.Empty;
            try
            {
                string vSql = "";
                string vLanguage = DataSource.Language;
                // The check-project name column is picked by language suffix, for example
                // FItemName_EN.
                string mLCID = "FItemName_" + vLanguage.ToUpper();
                vStr = "Select * From t_BillCodeRule WITH(nolock)  Where FBillTypeID =@FBillTypeID Order By FClassIndex";
                SqlParameter paramaters = new SqlParameter("@FBillTypeID", vBillID.ToString());
                paramaters.SqlDbType = SqlDbType.VarChar;
                DataTable vDT = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, vStr, paramaters).Tables[0];
                if (vDT.Rows.Count > 0)
                {
                    foreach (DataRow dr in vDT.Rows)
                    {
                        int vProjectID = Convert.ToInt32(dr["FProjectID"]);
                        switch (vProjectID)
                        {
                            // Fixed text shows as itself.
                            case 1:
                                {
                                    vSql += dr["FProjectVal"].ToString() + "+";
                                }
                                break;
                            // Date segments show as a localized "Date" label, or as the literal
                            // English word when the language is EN.
                            case 2:
                                {
                                    if (vLanguage.ToUpper() != "EN")
                                    {
                                        vSql += ResManager.LoadKDString("日期", "007004015866", DataSource.Language, SubSystemType.SALE) + "+";
                                    }
                                    else
                                    {
                                        vSql += "Date+";
                                    }
                                }
                                break;
                            // Sequence segments show the stored number padded to FLength.
                            case 3:
                                {
                                    vSql += StringLib.Space(Convert.ToInt32(dr["FLength"])
                                        - dr["FProjectVal"].ToString().Length, "0") + dr["FProjectVal"].ToString() + "+";
                                }
                                break;
                            // Project ID 9 shows the check-project name of the field in the
                            // current language. If no matching row is found, Rows[0] throws and
                            // the error is rethrown as a database exception.
                            case 9:
                                {
                                    vStr = "Select Top 1 " + mLCID + " From t_CheckProject Where FField = @FField and FBillTypeID=@FBillTypeID";
                                    SqlParameter[] checkParams = {
                                                                     new SqlParameter("@FField", dr["FProjectVal"].ToString()),
                                                                     new SqlParameter("@FBillTypeID", vBillID.ToString())
                                                                 };
                                    checkParams[1].SqlDbType = SqlDbType.VarChar;
                                    DataTable dt = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, vStr, checkParams).Tables[0];
                                    vSql += dt.Rows[0][0].ToString() + "+";
                                }
                                break;
                            // Any other kind of segment contributes nothing to the pattern.
                            default:
                                {
                                    vSql += "";
                                }
                                break;
                        }
                    }
                    // Drops the trailing '+' left by the last appended segment.
                    vSql = vSql.Substring(0, vSql.Length - 1);
                }

                vStr = "Update ICBillNo Set FDesc = @FDesc Where FBillID =@FBillID";
                // Keeps the description within 200 characters by cutting the end.
                if (vSql.Length > 200) vSql = vSql.Substring(0, 200);

                {
                    SqlParameter[] paramater = {
                                                   new SqlParameter("@FBillID",vBillID),
                                                   new SqlParameter("@FDesc",vSql)
                                               };
                    SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, vStr, paramater);
                }

            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000374", vStr, ex.Message);
            }
        }

        /// <summary>
        /// Returns false for the three listed bill types, whose stored sequence is never advanced
        /// here, and true for every other type.
        /// </summary>
        private static bool UpdateSeqNoByBillType(string vBillType)
        {
            bool IsUpate = false;

            switch (vBillType)
            {
                case "52":  //装配单（装配、拆卸）
                case "502": //要货申请单
                case "1002507": //领料单
                    IsUpate = false;
                    break;
                default:
                    IsUpate = true;
                    break;
            }
            return IsUpate;
        }

        /// <summary>
        /// 修改单据开始流水号
        /// </summary>
        /// <param name="DataSource"></param>
        /// <param name="vBillType"></param>
        /// <returns></returns>
        private static string UpdateSeqNo(CDataSource DataSource, string vBillType,
            string vNewBillCode, int vSeqNo, string vFormat, BillCodeBy billCode, BillCodeRuleList billRuleList)
        {
            StringBuilder vStr = new StringBuilder();
            DataTable vDT = null;
            int vVal = vSeqNo;
            string vKeyField = string.Empty;
            // Candidate number without the pipe markers, for example "PO00042X" from "PO|00042|X".
            string vKeyValue = vNewBillCode.Replace("|", string.Empty);
            string vTabName = string.Empty;
            // Parts of the marked code: [0] is the prefix, [1] is the number and [2] is the
            // suffix. Without pipes there is a single part.
            string[] vReCaps = vNewBillCode.Split('|');
            try
            {
                //求出指定单据类型对应的物理表
                vStr.Append(" declare @FBillTypeID int");
                // Resolves the physical table and bill-number column. Class types other than 1, 5
                // and 6 use icclasstableinfo (keyword BILLNO); otherwise the transaction type's
                // head table and its template field with control type 4 are used.
                vStr.Append(" select @FBillTypeID=FBillTypeID from icclasstype where fid =@FID");
                vStr.Append(" if @FID>0 and @FBillTypeID<>1 and @FBillTypeID <> 5 and @FBillTypeID <> 6");
                vStr.Append(" begin");
                vStr.Append(" select info.ffieldname as fieldname,en.ftablename as tablename from icclasstableinfo info");
                vStr.Append(" inner join icclasstypeentry en on info.fclasstypeid=en.fparentid and info.FPage=en.findex");
                vStr.Append(" where info.fclasstypeid=@fid and info.fkeyword='BILLNO'");
                vStr.Append(" end");
                vStr.Append(" else");
                vStr.Append(" begin");
                vStr.Append(" select distinct a.fheadtable as tablename,b.ffieldname as fieldname from ictransactiontype a");
                vStr.Append(" inner join ictemplate b on a.ftemplateid = b.fid");
                vStr.Append(" and b.fctltype = 4 and a.fid =@FID");
                vStr.Append(" end");
                SqlParameter param = new SqlParameter("@FID", Convert.ToInt32(vBillType));
                vDT = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text,
                    vStr.ToString(), param).Tables[0];
                // Only the first row is used. When neither source gives a row, an exception
                // carrying the query text is thrown.
                if (vDT.Rows.Count > 0)
                {
                    vKeyField = vDT.Rows[0]["fieldname"].ToString();
                    vTabName = vDT.Rows[0]["tablename"].ToString();
                }
                else
                {
                    throw new Exception("Error Sql:" + vStr.ToString());
                }

                // Reused on every probe below and by the final counter update.
                SqlParameter vSqlEx = new SqlParameter("@fbilltypeid", vBillType);
                vSqlEx.SqlDbType = SqlDbType.VarChar;
                short vShort = 1;
                do
                {
                    vStr.Remove(0, vStr.Length);
                    // Table and column names come from the lookup above and are inserted as text,
                    // while the candidate number is passed as a parameter.
                    vStr.AppendFormat(" if exists(select 1 from {0} with(nolock) where {1} =@BillNo)",
                        vTabName, vKeyField);
                    vStr.Append(" begin");
                    // Each collision also adds one to the stored sequence value, so the stored
                    // counter advances together with vVal.
                    vStr.AppendFormat(" update t_billcoderule set fprojectval=fprojectval+1 where fbilltypeid=@fbilltypeid and fprojectid=3", new object[0]);
                    vStr.Append(" select 0");
                    vStr.Append(" end");
                    vStr.Append(" else");
                    vStr.Append(" select 1");
                    // The candidate is compared trimmed and in upper case.
                    SqlParameter vSqlBillNo = new SqlParameter("@BillNo", vKeyValue.Trim().ToUpper());
                    vShort = Convert.ToInt16(SqlHelper.ExecuteScalar(DataSource.Connection, CommandType.Text,
                        vStr.ToString(), vSqlEx, vSqlBillNo));
                    // 0 means the candidate already exists; the loop retries with the next number
                    // until a probe returns 1.
                    if (vShort == 0)
                    {
                        vVal++;
                        if (billCode == null)
                        {
                            // Rebuilds prefix + padded number + suffix at the original width.
                            // Starting from 42, a collision on 00042 gives 00043.
                            vKeyValue = vReCaps[0] + StringLib.Space(vFormat.Length + vSeqNo.ToString().Length - vVal.ToString().Length, "0")
                                + vVal.ToString() + (vReCaps.Length > 2 ? vReCaps[2] : "");
                        }
                        else
                        {
                            //按类别编号：以该类别的下一个流水号重组编号
                            billCode.FNumMax++;
                            // Marking the counter as existing stops GetBillNo from reseeding
                            // FNumMax from the rule's stored value.
                            billCode.IsExist = true;
                            vKeyValue = billRuleList.GetBillNo(billCode);
                        }
                    }

                } while (vShort == 0);

                // Advancing the stored counters happens only for bill types that
                // UpdateSeqNoByBillType allows.
                if (UpdateSeqNoByBillType(vBillType))
                {
                    if (billCode == null)
                    {
                        vStr.Remove(0, vStr.Length);
                        vStr.Append(" DECLARE @FID INT");
                        vStr.Append(" DECLARE @FPrlVal varchar(80)");
                        // Adds one more to the stored value. Starting at 42 with two collisions,
                        // the loop leaves 44 stored and returns a number ending in 44, and this
                        // step stores 45.
                        vStr.Append(" SELECT @FID=FID,@FPrlVal=fprojectval+1 FROM t_BillCodeRule WITH(nolock) WHERE fbilltypeid=@fbilltypeid and fprojectid=3");
                        vStr.Append(" update t_billcoderule set fprojectval=@FPrlVal,flength=case when (flength-len(@FPrlVal))>=0 then flength else len(@FPrlVal) end where FID=@FID");
                        // If there is no sequence segment, @FPrlVal stays null and FCurNo is set
                        // to 1.
                        vStr.Append(" Update ICBillNo Set FCurNo=isnull(@FPrlVal,1) where fbillid =@fbilltypeid ");
                        SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, vStr.ToString(), vSqlEx);
                    }

                    // Saves the category counter. With no category it returns at once.
                    SaveBillCodeBy(DataSource, billCode);
                }

                // The description is only rebuilt for the shared sequence, since a category
                // counter leaves t_BillCodeRule unchanged.
                if (billCode == null)
                {
                    UpdateBillDesc(DataSource, Convert.ToInt32(vBillType));
                }
                return vKeyValue;
            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000375", vStr.ToString(), ex.Message);
            }
        }

        /// <summary>
        /// 获取一个单据编号项目的存储记录
        /// </summary>
        /// <param name="dataSource">数据库连接</param>
        /// <param name="billTypeID">单据类型</param>
        /// <param name="formatChar">编码格式</param>
        /// <param name="projectVal">项目值</param>
        /// <returns></returns>
        private static BillCodeBy GetBillCodeBy(CDataSource dataSource, int billTypeID, string formatChar, string projectVal)
        {
            // Loads the counter for one bill type and one category text, or returns an unsaved one
            // if none is stored.
            BillCodeBy billBy = new BillCodeBy();

            string sql = @" select * from t_billcodeby where FBillTypeID=@FBillTypeID and FFormatChar=@FFormatChar ";

            SqlParameter[] prams = new SqlParameter[2];
            prams[0] = new SqlParameter("@FBillTypeID", SqlDbType.Int);
            prams[0].Value = billTypeID;
            prams[1] = new SqlParameter("@FFormatChar", SqlDbType.NVarChar, 255);
            prams[1].Value = formatChar;
            DataTable table = SqlHelper.ExecuteDataset(dataSource.Connection, CommandType.Text, sql, prams).Tables[0];
            if (table == null || table.Rows.Count == 0)
            {
                billBy.FBillTypeID = billTypeID;
                billBy.FFormatChar = formatChar;
                billBy.FProjectVal = projectVal;
                // FNumMax stays 0 here. GetBillNo seeds it from the sequence segment because
                // IsExist is false.
                billBy.IsExist = false; 
            }
            else
            {
                billBy.FBillTypeID = int.Parse(table.Rows[0]["FBillTypeID"].ToString());
                billBy.FFormatChar = table.Rows[0]["FFormatChar"].ToString();
                billBy.FProjectVal = table.Rows[0]["FProjectVal"].ToString();
                billBy.FNumMax = int.Parse(table.Rows[0]["FNumMax"].ToString());
                billBy.IsExist = true;
            }

            return billBy;
        }

        /// <summary>
        /// 保存一个单据编号项目的存储记录
        /// </summary>
        /// <param name="dataSource">数据库连接</param>
        /// <param name="billCodeBy">单据编号项目的存储记录</param>
        private static void SaveBillCodeBy(CDataSource dataSource, BillCodeBy billCodeBy)
        {
            // A null counter means no segment was marked as a category, so there is nothing to
            // save.
            if (billCodeBy == null)
                return;

            string sql = "";


            // A new row is inserted with @FNumMax (in-memory value + 1). An existing row adds one
            // to its stored FNumMax and does not use @FNumMax.
            sql = @" if not exists(select * from t_billcodeby where FBillTypeID=@FBillTypeID and FFormatChar=@FFormatChar)
                        insert into t_billcodeby(FBillTypeID,FFormatChar,FProjectVal,FNumMax) 
                                          values(@FBillTypeID,@FFormatChar,@FProjectVal,@FNumMax)
                     else 
                        update t_billcodeby set FProjectVal=@FProjectVal,FNumMax=FNumMax+1 where FBillTypeID=@FBillTypeID and FFormatChar=@FFormatChar";



            List<SqlParameter> pars = new List<SqlParameter>();
            SqlParameter param = null;
            param = new SqlParameter("@FBillTypeID", SqlDbType.Int);
            param.Value = billCodeBy.FBillTypeID;
            pars.Add(param);
            param = new SqlParameter("@FFormatChar", SqlDbType.NVarChar, 255);
            param.Value = billCodeBy.FFormatChar;
            pars.Add(param);
            param = new SqlParameter("@FProjectVal", SqlDbType.NVarChar, 255);
            param.Value = billCodeBy.FProjectVal;
            pars.Add(param);
            param = new SqlParameter("@FNumMax", SqlDbType.Int);
            // The stored value is one past the number just used. A new category seeded with 42 is
            // saved as 43.
            param.Value = billCodeBy.FNumMax + 1;
            pars.Add(param);

            SqlHelper.ExecuteNonQuery(dataSource.Connection, CommandType.Text, sql, pars.ToArray());
        }

        /// <summary>
        /// 获取编码项目的真正的编码值(常用与基础资料及操作员)
        /// </summary>
        /// <param name="DataSource">数据库连接对像</param>
        /// <param name="vItemID">当前的单据ID</param>
        /// <param name="vTableName">项目表名</param>
        /// <param name="vFieldName">项目获取值字段名</param>
        /// <param name="vLength">需要的编码长度</param>
        /// <param name="vAddChar">不足时候添加的格式</param>
        /// <returns></returns>
        private static string GetItemVal(CDataSource DataSource, int vItemID,
            string vTableName, string vFieldName, int vLength, string vAddChar, string vReChar)
        {
            string vStr = string.Empty;
            try
            {
                int vInt = 0;
                string vName = "";
                string vFormat = "";
                string vRealVal = "";
                // Users are keyed by FUserID; every other table is keyed by FItemID.
                switch (vTableName.ToUpper())
                {
                    case "T_USER":
                        {
                            vName = "FUserID";
                        }
                        break;
                    default:
                        {
                            vName = "FItemID";
                        }
                        break;
                }

                // The table and field names come from the rule joins and are inserted as text into
                // the statement.
                vStr = "select " + vFieldName + " from " + vTableName + " where " + vName + " = " + vItemID;
                DataTable vDT = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, vStr).Tables[0];
                if (vDT.Rows.Count > 0)
                {
                    vFormat = vDT.Rows[0][0].ToString();


                    // A length of 0 means the value is used at its natural length.
                    if (vLength == 0)
                    {
                        vInt = 0;
                    }
                    else
                    {
                        vInt = vLength - vFormat.Length;
                    }

                    // Shorter values are padded: when vAddChar is set, padding is appended and
                    // each vAddChar-length run of it is replaced by vAddChar, then any shortfall
                    // is taken from the start of vAddChar.
                    if (vInt > 0)
                    {
                        try
                        {
                            if (vAddChar.Trim().Length > 0)
                            {
                                vFormat += StringLib.Space(vInt, "0").Replace(StringLib.Space(vAddChar.Length, "0"), vAddChar);
                            }
                            vFormat = vFormat.Trim();
                            // When vAddChar is empty or shorter than the remaining gap, Substring
                            // throws and the catch below keeps the value as far as it got.
                            if ((vLength - vFormat.Length) > 0)
                            {
                                vRealVal = vFormat + (vAddChar.Substring(0, vLength - vFormat.Length));
                            }
                            else
                            {
                                vRealVal = vFormat;
                            }
                        }
                        catch (Exception)
                        {
                            vRealVal = vFormat;
                        }
                    }
                    else if (vInt < 0)
                    {
                        // Longer values are cut to their first vLength characters.
                        vRealVal = vFormat.Substring(0, vLength);
                    }
                    else
                    {
                        vRealVal = vFormat;
                    }
                }
                else
                {
                    // If no row matches the ID, the stored replacement text is used instead.
                    vRealVal = vReChar;
                }
                return vRealVal;
            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000376", vStr, ex.Message);
            }
        }

        /// <summary>
        /// 取得当前单据类型的最大编号
        /// </summary>
        /// <param name="DataSource">数据库连接对象</param>
        /// <param name="sTable">表名</param>
        /// <returns></returns>
        public static int GetMaxBillID(CDataSource DataSource, string sTable)
        {
            string vStr = string.Empty;
            int vInt = 0;
            try
            {
                // GetICMaxNum is given the table name, an increment of 1 and the user ID, and
                // returns the allocated number through the output parameter @FInterID.
                SqlParameter[] vPrams ={
                                           new SqlParameter("@TableName",sTable),
                                           new SqlParameter("@FInterID",SqlDbType.Int),
                                           new SqlParameter("@Increment",1),
                                           new SqlParameter("@UserID",DataSource.UserID)
                                       };

                vPrams[1].Direction = ParameterDirection.Output;
                vPrams[1].Value = 0;
                SqlHelper.ExecuteNonQuery(DataSource.Connection, "GetICMaxNum", vPrams);
                vInt = (int)vPrams[1].Value;

                // For t_Item the t_Identity next value is also moved to one past the allocated
                // number.
                if (sTable.Trim().ToUpper() == "T_ITEM")
                {
                    vStr = string.Format("UPDATE t_Identity SET FNext = {0} WHERE FName='t_Item'", vInt + 1);
                    SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, vStr);
                }



                return vInt;
            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000377", vStr, ex.Message);
            }
            finally
            {
                // Closes the caller's data source and its connection, so callers must reopen it
                // before using it again.
                DataSource.Connection.Close();
                DataSource.Close();
            }
        }


        /// <summary>
        /// 取得当前生产入库单据类型的最大编号
        /// </summary>
        /// <param name="DataSource">数据库连接对象</param>
        /// <param name="sTable">表名</param>
        /// <returns></returns>
        public static int GetMaxBillIDForRP(CDataSource DataSource, string sTable)
        {
            string vStr = string.Empty;
            int vInt = 0;
            int vStep = 0;
            try
            {
                // Allocates by reading and then advancing t_Identity. FNext 100 with FStep 1
                // returns 100 and stores 101.
                vStr = "SELECT FNext,FStep FROM t_Identity WHERE FName =@FName";
                DataTable vDT = SqlHelper.ExecuteDataset(DataSource.Connection, CommandType.Text, vStr,
                    new SqlParameter("@FName", sTable)).Tables[0];
                if (vDT.Rows.Count > 0)
                {
                    vInt = Convert.ToInt32(vDT.Rows[0]["FNext"].ToString());
                    vStep = Convert.ToInt32(vDT.Rows[0]["FStep"].ToString());
                    // The same next value is written to IcMaxNum.FMaxNum so both counters stay
                    // equal.
                    vStr = "UPDATE t_Identity SET FNext =@FNext WHERE FName=@FName \r\n ";
                    vStr += "UPDATE IcMaxNum SET FMaxNum =@FNext WHERE FTableName = @FName";
                    SqlParameter[] vPrams ={
                                               new SqlParameter("@FNext",vInt + vStep),
                                               new SqlParameter("@FName",sTable)
                                           };
                    SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, vStr, vPrams);
                }
                // Returns 0 and changes nothing when the name has no t_Identity row.
                return vInt;
            }
            catch (Exception ex)
            {
                throw new KDExceptionDatabase("000377", vStr, ex.Message);
            }
            finally
            {
                // As with GetMaxBillID, the caller's data source and connection are closed on
                // return.
                DataSource.Connection.Close();
                DataSource.Close();
            }
        }
    }



    /// <summary>
    /// One row of t_billcodeby: a counter per bill type and category text (FFormatChar). FNumMax is
    /// the number to use next.
    /// </summary>
    public class BillCodeBy
    {
        private int m_FBillTypeID;
        public int FBillTypeID
        {
            get { return m_FBillTypeID; }
            set { m_FBillTypeID = value; }
        }

        private string m_FFormatChar = "";
        public string FFormatChar
        {
            get { return m_FFormatChar; }
            set { m_FFormatChar = value; }
        }

        private string m_FProjectVal = "";
        public string FProjectVal
        {
            get { return m_FProjectVal; }
            set { m_FProjectVal = value; }
        }

        private int m_FNumMax;
        public int FNumMax
        {
            get { return m_FNumMax; }
            set { m_FNumMax = value; }
        }

        /// <summary>
        /// False means the row is not stored yet, so GetBillNo takes the starting number from the
        /// rule and SaveBillCodeBy inserts the row.
        /// </summary>
        private bool m_IsExist;
        public bool IsExist
        {
            get { return m_IsExist; }
            set { m_IsExist = value; }
        }

    }



    /// <summary>
    /// 单据编码基础类
    /// </summary>
    public class BillCodeRule
    {

        /// <summary>
        /// Defaults describe a fixed-text segment with empty values.
        /// </summary>
        private int m_FProjectID = 1;
        private string m_FProjectVal = "";
        private string m_FRealValue = "";

        public BillCodeRule()
        {

        }

        /// <summary>
        /// realValue is the text the segment produced, except for sequence segments, where it holds
        /// the width.
        /// </summary>
        public BillCodeRule(int projectID, string projectVal, string realValue)
        {
            m_FProjectID = projectID;
            m_FProjectVal = projectVal;
            m_FRealValue = realValue;
        }

        public int FProjectID
        {
            get { return m_FProjectID; }
            set { m_FProjectID = value; }
        }

        public string FProjectVal
        {
            get { return m_FProjectVal; }
            set { m_FProjectVal = value; }
        }

        public string FRealValue
        {
            get { return m_FRealValue; }
            set { m_FRealValue = value; }
        }
    }

    /// <summary>
    /// 单据编码基础类集合
    /// </summary>
    public class BillCodeRuleList : List<BillCodeRule>
    {
        /// <summary>
        /// 转换为单据编号
        /// </summary>
        /// <returns></returns>
        public string GetBillNo(BillCodeBy bcb)
        {
            StringBuilder sb = new StringBuilder();

            if (this.Count > 0)
            {
                foreach (BillCodeRule item in this)
                {
                    // A sequence segment is replaced by the category counter. Every other segment
                    // reuses its recorded text.
                    if (item.FProjectID == 3)//流水号
                    {
                        // A counter that is not yet stored is seeded from the segment's configured
                        // number, and this changes the passed object, which SaveBillCodeBy later
                        // relies on.
                        if (!bcb.IsExist)
                        {
                            bcb.FNumMax = int.Parse(item.FProjectVal);
                        }

                        // Pads FNumMax to the width stored in FRealValue. Width 5 and counter 7
                        // give a pad length of 4.
                        string formatStr = StringLib.Space(int.Parse(item.FRealValue) - bcb.FNumMax.ToString().Length, "0");
                        sb.Append(formatStr + bcb.FNumMax.ToString());

                    }
                    else
                    {
                        sb.Append(item.FRealValue);
                    }
                }
            }
            return sb.ToString();
        }

    }



    /// <summary>
    /// 系统日志
    /// </summary>
    public class Log
    {
        /// <summary>
        ///  写日志
        /// </summary>
        /// <param name="FFunctionID">功能ID</param>
        /// <param name="FStatement">语句</param>
        public static void Writelog(CDataSource DataSource, string FFunctionID, string FStatement)
        {
            // Each overload passes empty strings for the parts it does not take and forwards to
            // ExecuteWritelog.
            ExecuteWritelog(DataSource, FFunctionID, FStatement, "", "", "");
        }


        /// <summary>
        ///  写日志
        /// </summary>
        /// <param name="FFunctionID">功能ID</param>
        /// <param name="FStatement">语句</param>
        public static void Writelog(CDataSource DataSource, string FFunctionID, string FStatement,
            string sMachineName, string sIPAddress)
        {
            ExecuteWritelog(DataSource, FFunctionID, FStatement, "", sMachineName, sIPAddress);
        }

        /// <summary>
        ///  写日志
        /// </summary>
        /// <param name="FFunctionID">功能ID</param>
        /// <param name="FStatement">语句</param>
        public static void Writelog(CDataSource DataSource, string FFunctionID, string FStatement, string Description)
        {
            ExecuteWritelog(DataSource, FFunctionID, FStatement, Description, "", "");
        }

        /// <summary>
        ///  写日志
        /// </summary>
        /// <param name="FFunctionID">功能ID</param>
        /// <param name="FStatement">语句</param>
        public static void Writelog(CDataSource DataSource, string FFunctionID, string FStatement, string Description,
             string sMachineName, string sIPAddress)
        {
            ExecuteWritelog(DataSource, FFunctionID, FStatement, Description, sMachineName, sIPAddress);
        }


        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="FFunctionID"></param>
        /// <param name="FStatement"></param>
        /// <param name="Description"></param>
        private static void ExecuteWritelog(CDataSource DataSource, string FFunctionID, string FStatement, string Description,
            string sMachineName, string sIPAddress)
        {
            //新日志记录
            BaseLog vBaseLog = new Kingdee.K3.FIG.Fileservice.BaseLog();
            // A new BaseLog is created for every entry and receives all six values unchanged.
            vBaseLog.Writelog(DataSource, FFunctionID, FStatement, Description, sMachineName, sIPAddress);
        }
    }

}
