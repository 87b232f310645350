/*
 * Builds a new bill number for a bill type from its rows in t_billcoderule and can write the
 * advanced counter back to the database. GetNewBillID turns each rule row into a tagged piece in a
 * Dictionary keyed 1..n. If the type has an FIsBy row, it reads a per-prefix counter from
 * t_billcodeby. It then joins the pieces and, when asked, hands the code to UpdateSeqNo or
 * UpdateCurNo to store the next number. The static Con connection string is shared: GetNewBillID
 * stores a non-empty strCnn in it, and ExecuteSqlWithGoUseTran, QueryToDataTable and SystemProfile
 * read it, so Con must be set before those are called.
 */
namespace Kingdee.DRAVEZA.Mobile.Helper
{
    using Kingdee.K3;
    using Kingdee.DRAVEZA.MobWeb.Utility;
    using System;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// Static helpers only; every member works through a new SQLDBHelper built from a connection
    /// string.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Static, so one value is shared by every caller in the process; set directly or as a side
        /// effect of GetNewBillID.
        /// </summary>
        public static string Con
        {
            get; set;
        }

        /// <summary>
        /// Returns an empty string when the rule query returns null. When blnUpdateMaxNo is true,
        /// the sequence piece is wrapped in pipes so later steps can find it, and the counters are
        /// written back before returning.
        /// </summary>
        public static string GetNewBillID(Dictionary vDict, bool blnUpdateMaxNo, string strCnn = "")
        {
            // An empty strCnn falls back to the shared Con; any other value replaces Con for later
            // calls.
            if (strCnn == string.Empty)
            {
                strCnn = Con;
            }
            else
            {
                Con = strCnn;
            }
            SQLDBHelper sqlHelper = new SQLDBHelper(strCnn);
            string billCode = "";
            string seqFormat = "";
            // Starts as the start value from the sequence rule row and is replaced by FNumMax when
            // a per-prefix counter row exists.
            long seqNo = 0L;
            string formatChar = "";
            try
            {
                //取单据生成规则,填充这张表
                string sql = string.Format("  SELECT a.* ,  ISNULL(b.ftable, '') AS ftable ,  ISNULL(e.ffieldname, '') AS FieldName  FROM t_billcoderule a  LEFT JOIN t_option e ON a.fprojectid = e.fprojectid  AND a.fformatindex = e.fid  LEFT OUTER JOIN t_checkproject b ON a.fbilltype = b.fbilltypeid  AND a.fprojectval = \r\n                b.ffield  WHERE a.fbilltypeid = '{0}'  ORDER BY a.FClassIndex ", Common.SqlText(vDict.GetValue("FBillType", 0)));
                DataTable dataTable = sqlHelper.QueryToDataTable(sql);
                if (dataTable != null)
                {
                    // Advances only for kept rows, so the keys run 1..rule.Count without gaps,
                    // which both later loops rely on.
                    long index = 1L;
                    long byIndex = 0L;
                    Dictionary rule = new Dictionary();
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        string dateSuffix = "";
                        // byIndex takes the index current when an FIsBy row is read; if that row
                        // is then skipped, the value equals the index the next kept row receives.
                        if (Convert.ToInt32(dataRow["FIsBy"]) == 1)
                        {
                            byIndex = index;
                        }
                        long projectID = Convert.ToInt32(dataRow["FProjectID"]);
                        // Rows with FProjectID 10 or 100 add no piece and do not advance index.
                        if (projectID != 10 && projectID != 100)
                        {
                            // Each piece is a three-character tag followed by its text, and the
                            // tag is later cut off with Substring(3). Tag 001 is literal text, 002
                            // a date, 003 the sequence, and other rows use the zero-padded project
                            // ID, so ID 7 gives "007".
                            switch (projectID)
                            {
                                case 1L:
                                    rule[index] = "001" + dataRow["fprojectval"].ToString();
                                    break;
                                case 2L:
                                    // With an empty FDate, the row's frechar text replaces the
                                    // date.
                                    if (vDict["FDate"].ToString() == "")
                                    {
                                        rule[index] = "002" + dataRow["frechar"].ToString();
                                    }
                                    else
                                    {
                                        string dateFormat = dataRow["fprojectval"].ToString();
                                        // A format such as "yyyymm|X" splits into format and
                                        // suffix only when there are exactly two parts; a
                                        // non-empty suffix makes the piece use frechar instead of
                                        // the formatted date.
                                        if (dateFormat.Contains("|"))
                                        {
                                            string[] formatParts = dateFormat.Split(new char[]
                                            {
                                                '|'
                                            });
                                            if (formatParts.Length == 2)
                                            {
                                                dateFormat = formatParts[0];
                                                dateSuffix = formatParts[1];
                                            }
                                        }
                                        if (dateFormat.Contains("/"))
                                        {
                                            string[] dateParts = dateFormat.Split(new char[]
                                            {
                                                '/'
                                            });
                                            dateFormat = "";
                                            foreach (string datePart in dateParts)
                                            {
                                                dateFormat = dateFormat + datePart + "/";
                                            }
                                            dateFormat = dateFormat.Substring(0, dateFormat.Length - 1);
                                        }
                                        // Lowercase m becomes month, so "yyyymmdd" is read as
                                        // "yyyyMMdd".
                                        dateFormat = dateFormat.Replace("m", "M");
                                        if (dateSuffix.Length == 0)
                                        {
                                            // A new DateTimeFormatInfo uses "/" as its date
                                            // separator, so a "/" in the format stays "/"
                                            // regardless of the thread culture; a missing FDate
                                            // falls back to the current time.
                                            DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
                                            dateTimeFormatInfo.ShortDatePattern = "yyyy/MM/dd";
                                            rule[index] = "002" + Convert.ToDateTime(vDict.GetValue("FDate", DateTime.Now)).ToString(dateFormat, dateTimeFormatInfo);
                                        }
                                        else
                                        {
                                            rule[index] = "002" + dataRow["frechar"].ToString();
                                        }
                                    }
                                    break;
                                case 3L:
                                    {
                                        // Builds a zero-padded format from flength: 4 gives
                                        // "{0:0000}", so start value 12 becomes "0012".
                                        seqFormat = "0:";
                                        for (int j = 0; j < Convert.ToInt32(dataRow["flength"]); j++)
                                        {
                                            seqFormat += "0";
                                        }
                                        seqFormat = "{" + seqFormat + "}";
                                        seqNo = Convert.ToInt32(dataRow["fprojectval"]);
                                        // With MoreBillID, the piece holds the "$$$" placeholder
                                        // instead of a number.
                                        if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                                        {
                                            if (blnUpdateMaxNo)
                                            {
                                                rule[index] = "003|" + string.Format(seqFormat, Convert.ToInt32(dataRow["fprojectval"])) + "|";
                                            }
                                            else
                                            {
                                                rule[index] = "003" + string.Format(seqFormat, Convert.ToInt32(dataRow["fprojectval"]));
                                            }
                                        }
                                        else
                                        {
                                            rule[index] = "003$$$";
                                        }
                                        break;
                                    }
                                default:
                                    // The vDict entry named by FProjectVal supplies an item ID,
                                    // and GetItemVal turns it into text from the row's table and
                                    // field.
                                    rule[index] = string.Format("{0:000}", Convert.ToInt32(dataRow["fprojectid"])) + Common.GetItemVal(sqlHelper, Convert.ToInt32(vDict.GetValue(dataRow["FProjectVal"], 0)), dataRow["FTable"].ToString(), dataRow["FieldName"].ToString(), Convert.ToInt32(dataRow["FLength"]), dataRow["FAddChar"].ToString(), dataRow["FReChar"].ToString());
                                    break;
                            }
                            index += 1L;
                        }
                    }
                    // If several FIsBy rows come back, the last one's values are what remain in
                    // byInfo.
                    sql = string.Format("SELECT FBillTypeID ,  FProjectID ,  FProjectVal ,  FClassIndex  \r\n                       FROM t_billcoderule  WHERE FBillTypeID = '{0}'  AND FIsBy = 1", Common.SqlText(vDict["FBillType"]));
                    dataTable = sqlHelper.QueryToDataTable(sql);
                    Dictionary byInfo = new Dictionary();
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        foreach (DataRow byRow in dataTable.Rows)
                        {
                            byInfo["BillTypeID"] = byRow["FBillTypeID"];
                            byInfo["ProjectID"] = byRow["FProjectID"];
                            byInfo["ProjectVal"] = byRow["FProjectVal"];
                            byInfo["ClassIndex"] = byRow["FClassIndex"];
                            byInfo["strTemp"] = seqFormat;
                            byInfo["CurSeq"] = seqNo;
                            byInfo["IsBy"] = true;
                        }
                    }
                    else
                    {
                        byInfo["IsBy"] = false;
                    }
                    string seqText = "";
                    if (Convert.ToBoolean(byInfo["IsBy"]))
                    {
                        //按序时 
                        bool onlyBySeqNo = false;
                        //生成出整个流水码规则
                        sql = "SELECT FValue FROM t_systemprofile WHERE FCategory='IC' AND FKey='IndustryBillCodeOnlyBySeqNo'";
                        dataTable = sqlHelper.QueryToDataTable(sql);
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            if (string.IsNullOrEmpty(Convert.ToString(dataTable.Rows[0]["FValue"])))
                            {
                                onlyBySeqNo = false;
                            }
                            else if (Convert.ToString(dataTable.Rows[0]["FValue"]) == "0")
                            {
                                onlyBySeqNo = false;
                            }
                            else if (Convert.ToString(dataTable.Rows[0]["FValue"]) == "1")
                            {
                                onlyBySeqNo = true;
                            }
                            else
                            {
                                onlyBySeqNo = false;
                            }
                        }
                        bool byFormat = false;
                        if (onlyBySeqNo)
                        {
                            byFormat = true;
                        }
                        else if (Convert.ToInt32(vDict["FBillType"]) > 1000000)
                        {
                            byFormat = true;
                        }
                        // Builds the counter key. In byFormat mode, only the piece at byIndex is
                        // used, and only when the FIsBy row's ClassIndex equals that position.
                        // Otherwise every non-sequence piece is joined: "001PO", "002XY",
                        // "0030001" give "POXY".
                        for (long i = 1L; i <= rule.Count; i += 1L)
                        {
                            if (byFormat)
                            {
                                //8.0之前库存序时
                                if (byIndex == i && Convert.ToInt32(byInfo.GetValue("ClassIndex", 0)) == i)
                                {
                                    formatChar += rule[i].ToString().Substring(3, rule[i].ToString().Length - 3);
                                }
                            }
                            else if (rule[i].ToString().Substring(0, 3) != "003")
                            {
                                formatChar += rule[i].ToString().Substring(3, rule[i].ToString().Length - 3);
                            }
                        }
                        byInfo["FormatChar"] = formatChar;
                        // Looks up the counter row for this bill type and key; formatChar is
                        // passed through SqlText before being placed in the query.
                        sql = string.Format("\r\n                                select FBillTypeID,FFormatChar,FProjectVal,FNumMax from t_billcodeby\r\n                                where FBillTypeID = '{0}' AND FFormatChar='{1}'\r\n                                ", Common.SqlText(vDict["FBillType"]), Common.SqlText(formatChar));
                        dataTable = sqlHelper.QueryToDataTable(sql);
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // An existing counter's FNumMax becomes the number used; with no row,
                            // IsInsert is set so UpdateSeqNo creates one and the rule's start
                            // value is used.
                            seqNo = Convert.ToInt32(dataTable.Rows[0]["FNumMax"]);
                            if (blnUpdateMaxNo)
                            {
                                seqText = "|" + string.Format(seqFormat, seqNo) + "|";
                            }
                            else
                            {
                                seqText = string.Format(seqFormat, seqNo);
                            }
                        }
                        else
                        {
                            byInfo["IsInsert"] = true;
                            if (blnUpdateMaxNo)
                            {
                                seqText = "|" + string.Format(seqFormat, seqNo) + "|";
                            }
                            else
                            {
                                seqText = string.Format(seqFormat, seqNo);
                            }
                        }
                    }
                    string fullCode = "";
                    formatChar = "";
                    // Replaces each sequence piece with seqText when counter numbering produced
                    // one, and joins all pieces without their tags: "PO", "XY", "|0001|" give
                    // "POXY|0001|".
                    for (long i = 1L; i <= rule.Count; i += 1L)
                    {
                        if (rule[i].ToString().Substring(0, 3) == "003")
                        {
                            if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                            {
                                if (seqText.Length != 0)
                                {
                                    rule[i] = "003" + seqText;
                                }
                            }
                            else
                            {
                                rule[i] = "003$$$";
                            }
                        }
                        else
                        {
                            formatChar += rule[i].ToString().Substring(3, rule[i].ToString().Length - 3);
                        }
                        fullCode += rule[i].ToString().Substring(3, rule[i].ToString().Length - 3);
                    }
                    billCode = fullCode;
                    byInfo["Rule"] = rule;
                    //序号类型（false）
                    if (!Convert.ToBoolean(vDict.GetValue("MoreBillID", false)))
                    {
                        // UpdateSeqNo advances the stored counter and returns the code with its
                        // pipes removed; the 255-character cut applies after that.
                        if (blnUpdateMaxNo)
                        {
                            byInfo["Interface"] = false;
                            billCode = Common.UpdateSeqNo(sqlHelper, vDict["FBillType"].ToString(), billCode, seqNo, seqFormat, byInfo);
                        }
                        billCode = ((billCode.Length <= 255) ? billCode : billCode.Substring(0, 255));
                    }
                    else
                    {
                        // In this branch the code keeps "$$$" where the number goes. With
                        // AutoUpdateCurNo, the stored current number becomes BillNumber plus
                        // seqNo, for example 3 and 5 giving 8.
                        long billNumber = Convert.ToInt32(vDict["BillNumber"]);

                        billCode = billCode.Replace("|", "");
                        if (Convert.ToBoolean(vDict.GetValue("AutoUpdateCurNo", false)))
                        {
                            Dictionary curNoInfo = new Dictionary();
                            curNoInfo["NewCurNo"] = billNumber + seqNo;
                            curNoInfo["BillTypeID"] = vDict["FBillType"];
                            Common.UpdateCurNo(sqlHelper, curNoInfo);
                        }
                    }
                }

                return billCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// In one batch, sets the bill type's sequence rule row (FProjectID 3) to NewCurNo and
        /// widens FLength to its digit count when needed, so 12345 against FLength 4 gives 5. It
        /// also sets ICBillNo.FCurNo. NewCurNo is placed unquoted as a number. The method returns
        /// true on success, and errors propagate to the caller.
        /// </summary>
        private static bool UpdateCurNo(SQLDBHelper sqlHelper, Dictionary vDictUpdate)
        {
            string sql = "";
            try
            {
                sql = string.Format(" Declare @TmpID INT \r\n                    SET @TmpID = (SELECT FID FROM t_BillCodeRule WITH(READUNCOMMITTED) WHERE FBillTypeID = '{0}' And FProjectID = 3)\r\n                    Update t_BillCodeRule Set FProjectVal = {1} ,\r\n                                            FLength = case when FLength <= IsNull(Len({1}) ,0) then IsNull(Len({1}),0)\r\n                                                        else FLength end Where FID = @TmpID \r\n                    Update ICBillNo Set FCurNo ={1} where fbillid ='{0}' \r\n                ", Common.SqlText(vDictUpdate["BillTypeID"]), vDictUpdate["NewCurNo"]);
                sqlHelper.ExecuteSqlWithGoUseTran(sql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// The first queries check the bill type against icclasstype and either the class-table
        /// tables or the transaction template. The last SELECT text built remains in sql, so in
        /// counter mode it runs at the head of the same batch as the counter statement. An empty
        /// template lookup throws an Exception with a fixed message.
        /// </summary>
        private static string UpdateSeqNo(SQLDBHelper sqlHelper, string vBillType, string vNewBillCode, long vSeqNo, string vFormat, Dictionary vDict = null)
        {
            string sql = "";
            string billCode = "";
            try
            {
                sql = string.Format("select fid from icclasstype where FID>0 And FBillTypeID Not In(5,6) and FBillTypeID<> 1 and fid ='{0}' ", Common.SqlText(vBillType));
                DataTable dataTable = sqlHelper.QueryToDataTable(sql);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    sql = string.Format("select ffieldname, FPage from icclasstableinfo where fclasstypeid= '{0}' and fkeyword='BILLNO' ", Common.SqlText(vBillType));
                    dataTable = sqlHelper.QueryToDataTable(sql);
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        sql = string.Format("select ftablename from icclasstypeentry where fparentid= '{0}' and findex={1}", Common.SqlText(vBillType), dataTable.Rows[0]["FPage"]);
                    }
                }
                else
                {
                    sql = string.Format("select distinct a.fheadtable as TableName,b.ffieldname as BillFieldName from ictransactiontype a inner join ictemplate b on a.ftemplateid = b.fid and  \r\n        \r\n        b.fctltype = 4 and a.fid ='{0}' ", Common.SqlText(vBillType));
                    dataTable = sqlHelper.QueryToDataTable(sql);
                    if (dataTable == null || dataTable.Rows.Count == 0)
                    {
                        // Raised only when the transaction-type path finds no template row with
                        // control type 4.
                        throw new Exception("单据模板错误!");
                    }
                }
                // The returned code is the incoming code with all pipe markers removed.
                billCode = vNewBillCode.Replace("|", "");
                if (Convert.ToBoolean(vDict.GetValue("IsBy", false)))
                {
                    // A new counter row stores vSeqNo + 1, so the next call reads the following
                    // number. An existing row is raised by one, so a used FNumMax of 7 becomes 8.
                    if (Convert.ToBoolean(vDict.GetValue("IsInsert", false)))
                    {
                        sql += string.Format(" insert into t_billcodeby(FBillTypeID,FFormatChar,FProjectVal,FNumMax) values ( '{0}','{1}','{2}',{3}) ", Common.SqlText(vDict["BillTypeID"]), Common.SqlText(vDict["FormatChar"]), Common.SqlText(vDict["ProjectVal"]), vSeqNo + 1L);
                    }
                    else
                    {
                        sql += string.Format(" Update t_billcodeby set FNumMax=FNumMax+1 where FBillTypeID = '{0}' and FFormatChar='{1}' ", Common.SqlText(vDict["BillTypeID"]), Common.SqlText(vDict["FormatChar"]));
                    }
                }
                else
                {
                    // Replaces sql entirely. It raises the rule's fprojectval by one and widens
                    // flength if needed. ICBillNo.FCurNo gets the value from before the increment,
                    // because in SQL Server the right side of an UPDATE SET reads the column's old
                    // value.
                    sql = string.Format(" DECLARE @TmpID INT DECLARE @fprojectval varchar(80) select @fprojectval='' SET @TmpID =  \r\n\r\n            (SELECT FID FROM t_BillCodeRule WITH(READUNCOMMITTED) WHERE fbilltypeid='{0}' and fprojectid=3) update t_billcoderule set fprojectval = fprojectval+1,@fprojectval=isnull(fprojectval,1),flength=case when (flength-len(fprojectval)) >= 0 then flength else len(fprojectval) end where FID = @TmpID Update ICBillNo Set FCurNo = @fprojectval where fbillid = '{0}' ", Common.SqlText(vBillType));
                }
                // All statements for this call run as one batch through the helper's transaction
                // method.
                sqlHelper.ExecuteSqlWithGoUseTran(sql);
                return billCode;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Selects vFieldName from vTableName by FUserID when the table is T_USER (any case),
        /// otherwise by FItemID. When no row is found, it returns vReChar. Only the first row is
        /// used, since each branch returns.
        /// </summary>
        private static string GetItemVal(SQLDBHelper sqlHelper, long vItemID, string vTableName, string vFieldName, long vLength, string vAddChar, string vReChar)
        {
            string sql = "";
            string itemValue = "";
            long padLength = 0L;
            string keyField = "";
            try
            {
                if (vTableName.ToUpper() == "T_USER")
                {
                    keyField = "FUserID";
                }
                else
                {
                    keyField = "FItemID";
                }
                sql = string.Format("select {0} from {1} where {2} = {3}", new object[]
                {
                    vFieldName,
                    vTableName,
                    keyField,
                    vItemID
                });
                DataTable dataTable = sqlHelper.QueryToDataTable(sql);
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        itemValue = dataRow[vFieldName].ToString();
                        // A vLength of 0 leaves the value unchanged, and a value longer than
                        // vLength is cut to vLength characters.
                        if (vLength == 0L)
                        {
                            padLength = 0L;
                        }
                        else
                        {
                            padLength = vLength - itemValue.Length;
                        }
                        if (padLength > 0L)
                        {
                            // A shorter value is space-padded and then trimmed, so surrounding
                            // spaces are dropped before filling with vAddChar.
                            itemValue += new string(' ', (int)padLength);
                            itemValue = itemValue.Trim();
                            if (vLength - itemValue.Length > 0L)
                            {
                                if (vAddChar.Length > 0)
                                {
                                    // Repeats vAddChar and takes only the missing count: "AB" with
                                    // length 5 and "0" gives "AB000", and with "xy" it gives
                                    // "ABxyx".
                                    return itemValue + new string(' ', (int)vLength).Replace(" ", vAddChar).Substring(0, (int)(vLength - itemValue.Length));
                                }
                                return itemValue;
                            }
                            return itemValue;
                        }
                        if (padLength < 0L)
                        {
                            return itemValue.Substring(0, (int)vLength);
                        }
                        return itemValue;
                    }
                }
                else
                {
                    return vReChar;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return itemValue;
        }

        /// <summary>
        /// Converts to text and doubles each single quote, so a'b becomes a''b; a null value
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Uses the shared Con, so Con must already be set.
        /// </summary>
        public static void ExecuteSqlWithGoUseTran(string sql)
        {
            SQLDBHelper sqlHelper = new SQLDBHelper(Con);
            sqlHelper.ExecuteSqlWithGoUseTran(sql);
        }

        /// <summary>
        /// Builds a new helper on the shared Con for each query.
        /// </summary>
        public static DataTable QueryToDataTable(string sql)
        {
            SQLDBHelper sqlHelper = new SQLDBHelper(Con);
            return sqlHelper.QueryToDataTable(sql);
        }

        /// <summary>
        /// Returns the first column of the first matching t_SystemProfile row as text, or an empty
        /// string when no row matches.
        /// </summary>
        public static string SystemProfile(string fcategory, string fkey)
        {
            string sql = string.Format("SELECT FValue FROM  t_SystemProfile WHERE FCategory='{0}' and FKey='{1}'\r\n                ", Common.SqlText(fcategory), Common.SqlText(fkey));
            DataTable dataTable = Common.QueryToDataTable(sql);
            if (dataTable.Rows.Count > 0)
            {
                return dataTable.Rows[0][0].ToString();
            }
            return string.Empty;
        }
    }
}
