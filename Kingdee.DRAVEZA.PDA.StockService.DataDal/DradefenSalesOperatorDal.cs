/*
 * Creates sales outbound stock bills from PDA sales lines and records the result of each line in
 * t_PDASalesLog. GenerateDradefenSalesDelivery first calls CheckedICInventoryAction, which totals
 * the requested quantities per item and warehouse in a temporary table and rejects the whole batch
 * if a warehouse that forbids negative stock would fall below zero. It then handles the lines in
 * order: each line gets a new internal ID and bill number and a log row marked Failed. When the
 * line's warehouse and item resolve, a bill is built from SqlRemark templates and run as one
 * script. All log rows of a call share one timestamp, and that timestamp is how the results are
 * read back. Caller-supplied text spliced into SQL goes through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.K3;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using System.Data;
using System.Globalization;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    public class DradefenSalesOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// Returns the log rows written under this call's timestamp. If the stock check fails, it
        /// returns an empty table and errMsg holds the check's message. Otherwise errMsg is empty,
        /// and per-line failures appear only in the returned ErrMsg column.
        /// </summary>
        public static DataTable GenerateDradefenSalesDelivery(List<DradefenSales> conditions, out string errMsg)
        {
            DataTable returnDt = new DataTable();
            
            ExecuteSQL(SqlRemark.DradefenSaleslog_Sql);    

            // One timestamp for the whole call, formatted into every log insert, update and
            // read-back, so all rows of this batch match it and rows of other calls do not.
            DateTime dateStamp = DateTime.Now;
            if (!CheckedICInventoryAction(conditions,dateStamp,out errMsg))
            {
                return returnDt;
            }


            StringBuilder sb = new StringBuilder();
            //单据
            for (int i = 0; i < conditions.Count; i++)
            {
                sb.Clear();
                // Each line becomes its own bill, with its own bill number and internal ID, even
                // when several lines share a source bill number.
                string BillID = GetNewBillID(new Dictionary { { "FBillType", "21" }, {"FDate",DateTime.Now}}, true, "");               
                string newInterid = string.Empty;
                DataTable dtInterid = QueryToDataTable(SqlRemark.FNewInterID);
                newInterid = dtInterid.Rows[0][0].ToString();
                DradefenSales condition = conditions[i];
                string stockID = "0";
                // A missing warehouse number becomes "0", the lookup finds nothing, stockID stays
                // "0", and the line is later logged as having a missing warehouse or item.
                string StockNumber = condition.FStockNumber == null ? "0" : condition.FStockNumber;
                string sql = String.Format(@"select  FItemID  FROM  t_Stock  where FNumber='{0}'", EscapeSql(StockNumber));
                DataTable dtStock = QueryToDataTable(sql);
                if (dtStock != null && dtStock.Rows.Count > 0)
                {
                    stockID = dtStock.Rows[0]["FItemID"].ToString();
                }

                string FItemID = condition.FItemID == null ? "0" : condition.FItemID;
                string FUnitID = "0";

                sql = String.Format(@"select FSaleUnitID,FUnitID  FROM  t_ICItem  where FItemID ='{0}'", EscapeSql(FItemID));
                DataTable dtItemUnit = QueryToDataTable(sql);
                if (dtItemUnit != null && dtItemUnit.Rows.Count > 0)
                {
                    // The bill gets the item's sale unit, not its base unit; FUnitID stays "0"
                    // when the item is not found.
                    FUnitID = dtItemUnit.Rows[0]["FSaleUnitID"].ToString();
                }

                string FPrice = condition.FPrice == null ? "0" : condition.FPrice;
                // FBOR defaults to "1"; only "-1" changes anything: the quantity is negated (FQty
                // 5 becomes -5) and UpdateROB is added to the script.
                string FBOR = condition.FBOR == null ? "1" : condition.FBOR;
                double calQty = condition.FQty == null ? 0 : Convert.ToDouble(condition.FQty);

                if (FBOR == "-1")          //如果是负单，那么出库数量去负
                {
                    calQty = -1 * calQty;
                }

                //每次执行扣货，写一条扣货日志
                sql = String.Format(@"INSERT INTO t_PDASalesLog(FInterID, FSourceBillNo, FStockNumber, FItemID, FStatus, ErrMsg, FPag, FDate)
	                                  VALUES ('{0}', '{1}', '{2}', '{4}', 'Failed', '生成销售出库单失败！', 1, '{3}')",
                                                   newInterid, EscapeSql(conditions[i].FSourceBillNo), EscapeSql(condition.FStockNumber), dateStamp, EscapeSql(FItemID));
                // The row starts as Failed with the generic message, and only the branches below
                // overwrite it.
                ExecuteSQL(sql);

                // Looks for an earlier line of the same source bill in this batch that failed with
                // a specific message. The generic message is excluded so that this line's own new
                // row does not match.
                DataTable dt_log = QueryToDataTable(String.Format(@"SELECT  1 FROM  t_PDASalesLog where  FSourceBillNo='{0}' and FStatus='Failed' and FDate='{1}' and ErrMsg<>'生成销售出库单失败！' ", EscapeSql(conditions[i].FSourceBillNo), dateStamp));
                if (dt_log.Rows.Count > 0)
                {
                    sql = String.Format(@" UPDATE t_PDASalesLog
	                                  SET ErrMsg='此源单已有失败分录！'
	                                  WHERE  FInterID='{0}'
	                                  and FSourceBillNo='{1}'
	                                  AND FStockNumber='{2}'
	                                  AND FDate='{3}'
                                      And FItemID='{4}' ", newInterid, EscapeSql(conditions[i].FSourceBillNo), EscapeSql(condition.FStockNumber), dateStamp, EscapeSql(FItemID));
                    // Such a line is not posted, so a source bill with a failed line gets no
                    // further bills in this call.
                    ExecuteSQL(sql);
                }
                else if (stockID == "0" || FItemID == "0")
                {
                    sql = String.Format(@" UPDATE t_PDASalesLog
	                                  SET ErrMsg='店铺仓库或者物料不存在！'
	                                  WHERE  FInterID='{0}'
	                                  and FSourceBillNo='{1}'
	                                  AND FStockNumber='{2}'
	                                  AND FDate='{3}'
                                      And FItemID='{4}' ", newInterid, EscapeSql(conditions[i].FSourceBillNo), EscapeSql(condition.FStockNumber), dateStamp, EscapeSql(FItemID));
                    ExecuteSQL(sql);
                }
                else
                {
                    int itemIdValue = Convert.ToInt32(FItemID, CultureInfo.InvariantCulture);
                    // Fills the entry template with this line's internal ID, its loop position
                    // plus one (1 for the first line), the signed quantity, item, warehouse,
                    // source bill number and sale unit. The price is passed as the literal text
                    // @FPrice, which stays a parameter name in the script and is bound at
                    // execution.
                    sb.Append(string.Format(SqlRemark.Dradefen_Sales_Deivery_Sql + "\r\n", newInterid, i+1, calQty, itemIdValue, stockID,
                        EscapeSql(conditions[i].FSourceBillNo), 0,0,0,0,
                        0, null, null, null, FUnitID, null,
                        0, 0, "", "@FPrice"));

                    // Every bill takes its header date from the first condition, not from its own
                    // line.
                    DradefenSales billHead = conditions[0];//获取表头

                    sb.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql + "\r\n", newInterid));
                    // The header gets this line's internal ID, the new bill number, and the first
                    // line's FDateTime in two places.
                    sb.Append(string.Format(SqlRemark.Sale_InsertICStockBill_Sql+"\r\n", newInterid, BillID, EscapeSql(billHead.FDateTime), 0, "0", 0, 0, 0,0, EscapeSql(billHead.FDateTime)));
                    //FBOR
                    if (FBOR == "-1")
                    {
                        sb.Append(string.Format(SqlRemark.UpdateROB_Sql + "\r\n", newInterid));
                    }
                    sb.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", newInterid));
                    sb.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", newInterid));
                    //更新是否保存即更新及时库存参数
                    string isSaveUpdateAndInActStock = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
                    if (isSaveUpdateAndInActStock == "1")
                    {
                        sb.Append(string.Format(SqlRemark.Sale_Update_ICInventory_Sql + "\r\n", newInterid));
                    }


                    string stip = sb.ToString();
                    try
                    {
                        // The whole script for this line goes through one ExecuteInTran call with
                        // @FPrice as its only parameter. The log updates before and after it run
                        // separately through ExecuteSQL.
                        StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(stip, StockOperatorDal.P("@FPrice", StockOperatorDal.Num(FPrice))));
                        sql = String.Format(@" UPDATE t_PDASalesLog
	                                  SET ErrMsg='',
                                      FStatus='Successful'
	                                  WHERE  FInterID='{0}'
	                                  and FSourceBillNo='{1}'
	                                  AND FStockNumber='{2}'
	                                  AND FDate='{3}'
                                      And FItemID='{4}' ", newInterid, EscapeSql(conditions[i].FSourceBillNo), EscapeSql(condition.FStockNumber), dateStamp, EscapeSql(FItemID));
                        ExecuteSQL(sql);
                    }
                    catch(Exception ex)
                    {
                        // Replaces the generic message with the exception text, escaped because it
                        // is spliced into a quoted literal.
                        sql = String.Format(@" UPDATE t_PDASalesLog
	                                  SET ErrMsg='{5}'
	                                  WHERE  FInterID='{0}'
	                                  and FSourceBillNo='{1}'
	                                  AND FStockNumber='{2}'
	                                  AND FDate='{3}'
                                      And FItemID='{4}'  ", newInterid, EscapeSql(conditions[i].FSourceBillNo), EscapeSql(condition.FStockNumber), dateStamp, EscapeSql(FItemID), EscapeSql(ex.Message));
                        ExecuteSQL(sql);

                        // This runs only when stock is updated on save. It finds every bill logged
                        // under this source bill and timestamp that still exists in ICStockBill,
                        // and runs the inventory-restoring template once for each internal ID.
                        if (isSaveUpdateAndInActStock == "1")
                        {
                            //并发时分录做了负数存储，需要再还原回来
                            string paraSql = String.Format(@" select t2.FInterID
                                    from t_PDASalesLog t2
                                    inner  join ICStockBill t1
                                    on    t1.FInterID=t2.FInterID                              
                                    WHERE t2.FSourceBillNo='{0}' and  t2.FDate='{1}'
                                         ", EscapeSql(conditions[i].FSourceBillNo), dateStamp);
                            DataTable dtPara = QueryToDataTable(paraSql);
                            if (dtPara.Rows.Count > 0)
                            {
                                for (int ipr = 0; ipr < dtPara.Rows.Count; ipr++)
                                {
                                    sb.Clear();
                                    string FIntID = dtPara.Rows[ipr]["FInterID"].ToString();
                                    sb.Append(string.Format(SqlRemark.up_ICInventory_sql + "\r\n", FIntID));
                                    ExecuteSQL(sb.ToString());
                                }
                            }
                        }

                        //出现异常，需要执行回滚  
                        string sqlsp = String.Format(@" DELETE t2
                                    from ICStockBillEntry t1
                                    inner JOIN  ICStockBill t2
                                    on t1.FInterID=t2.FInterID
                                    WHERE t1.FSourceBillNo='{0}'

                                    DELETE t1
                                    from ICStockBillEntry t1
                                    WHERE t1.FSourceBillNo='{0}'  ", EscapeSql(conditions[i].FSourceBillNo));

                        // Appended after the deletes. Those remove the header and entries of every
                        // stock bill with this source bill number, not only this call's bills.
                        // Headers go first because they are found through their entries. This
                        // update likewise marks every log row of the source bill Failed, so
                        // earlier successful lines of the same source bill are undone as well.
                        sqlsp += String.Format(@" 

                                    Update t_PDASalesLog
                                    set FStatus='Failed'
                                    WHERE  FSourceBillNo='{0}'  ", EscapeSql(conditions[i].FSourceBillNo));
                        //生成单据失败返回提示
                        ExecuteSQL(sqlsp);

                        // Stops at the first line whose script throws. Later lines get no log row,
                        // so the table holds only the rows logged so far under this timestamp.
                        returnDt = QueryToDataTable(String.Format(@"SELECT  FSourceBillNo,FStockNumber,FStatus,ErrMsg,FItemID,FPag  FROM  t_PDASalesLog where  FDate='{0}' ", dateStamp));
                        return returnDt;
                    }
                }
            }
            // Reached when every line has been handled; each line has exactly one log row under
            // this timestamp.
            returnDt = QueryToDataTable(String.Format(@"SELECT  FSourceBillNo,FStockNumber,FStatus,ErrMsg,FItemID,FPag  FROM  t_PDASalesLog where  FDate='{0}' ", dateStamp));


            return returnDt;
        }

        /// <summary>
        /// 检查当前参数启用了负库存仓库不能为负库存的情况下提示物料代码信息提示
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="dateStamp"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private static bool CheckedICInventoryAction(List<DradefenSales> conditions,DateTime dateStamp,out string errMsg)
        {
            StringBuilder sb = new StringBuilder();

            // The temporary table, the inserts and the final select are sent as one batch through
            // QueryToDataTable, and the batch drops #TempBill at its end.
            sb.Append(
@" CREATE TABLE #TempBill  (FID INT IDENTITY (1,1),FBrNo VARCHAR(10) NOT NULL DEFAULT(''),   FInterID INT NOT NULL DEFAULT(0),   FEntryID INT NOT NULL DEFAULT(0),   FTranType INT NOT NULL DEFAULT(0),   FItemID INT NOT NULL DEFAULT(0),   FQty DECIMAL(28,10) NOT NULL DEFAULT(0),   FSecQty DECIMAL(28,10) NOT NULL DEFAULT(0),   FStockID INT NOT NULL DEFAULT(0)  )  ");
            for (int i = 0; i < conditions.Count; i++)
            {
                string stockID ="0";
                string stockSql = String.Format(@"select  FItemID  FROM  t_Stock  where FNumber='{0}'", EscapeSql(conditions[i].FStockNumber));
                DataTable dtStock = QueryToDataTable(stockSql);
                if (dtStock != null && dtStock.Rows.Count > 0)
                {
                    stockID = dtStock.Rows[0]["FItemID"].ToString();
                }
                string FItemID = conditions[i].FItemID == null ? "0" : conditions[i].FItemID;
                // A line with a missing warehouse or item is left out of the totals. The log
                // update matches rows by this timestamp and warehouse number only.
                if (stockID == "0" || FItemID == "0")
                {
                    string sql = String.Format(@" UPDATE t_PDASalesLog
	                                  SET ErrMsg='店铺仓库或者商品不存在！'
	                                  WHERE  FDate='{0}'
	                                  AND FStockNumber='{1}'
	                                   ", dateStamp, EscapeSql(conditions[i].FStockNumber));
                    ExecuteSQL(sql);
                    errMsg = "";
                    continue;//该行在生成单据时记失败，其余行照常检查
                }

                int itemIdValue = Convert.ToInt32(FItemID, CultureInfo.InvariantCulture);
                // The "R" format with the invariant culture keeps a dot as the decimal separator,
                // so the number can be embedded directly as SQL text: 2.5 becomes "2.5".
                string qtyValue = Convert.ToDouble(conditions[i].FQty).ToString("R", CultureInfo.InvariantCulture);

                sb.Append("INSERT INTO #TempBill\r\n");
                sb.Append("(FBrNo,FInterID,FEntryID,FTranType,FItemID ,FStockID\r\n");
                sb.Append(",FQty,FSecQty)\r\n");
                sb.Append("VALUES\r\n");
                sb.Append("(\r\n");
                // FInterID is always 1 in the temporary table.
                sb.Append("'',"+1+",");
                // FEntryID is i followed by the text "1": i = 0 gives 01, which is 1, and i = 2
                // gives 21. FTranType is fixed at 21.
                sb.Append(i +"1"+"/*FEntryID*/,21," + itemIdValue + "/*FItemID*/,"+stockID+"\r\n");
                // Both quantity columns get the negated FQty, as outgoing stock, for every line
                // whatever its FBOR.
                sb.Append(",-1*"+qtyValue+"/*FQty*/,-1*"+qtyValue+ "/*FSecQty*/)\r\n");

            }

            // Sums the negated quantities per item and warehouse. It keeps the pairs whose current
            // ICInventory quantity (0 when there is no row) plus that sum is below zero, in a
            // warehouse with FUnderStock = 0. Example: stock of 5 and two lines of 3 give 5 - 6 =
            // -1, so the item is reported.
            sb.Append(@"
        SELECT t2.FName,t3.FName as FItemName,t3.FNumber 
        FROM 
           (SELECT FItemID ,FStockID,SUM(FQty) AS FQty,SUM(FSecQty) AS FSecQty   FROM #TempBill   GROUP BY FItemID ,FStockID ) u1 
        INNER JOIN t_ICItem t3 on u1.FItemID =t3.FItemID   
        LEFT JOIN
           ICInventory t1 
            ON t1.FItemID=u1.FItemID AND t1.FStockID=u1.FStockID
        LEFT JOIN dbo.t_Stock t2 ON u1.FStockID=t2.FItemID 
        WHERE 
        (ISNULL(t1.FQty,0)+ISNULL(u1.FQty,0))<0 
        AND 
        t2.FUnderStock=0

        DROP TABLE #TempBill
        
");
            DataTable dt = QueryToDataTable(sb.ToString());
            // Each offending item adds a line with its number and name. Returning false makes the
            // caller return an empty table before any bill or log row is written.
            if (dt.Rows.Count > 0)
            {
                errMsg = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！";
                foreach (DataRow dr in dt.Rows)
                {
                    errMsg = errMsg + "\r\n" + dr["FNumber"].ToString() + " " + dr["FItemName"].ToString();
                }
                return false;
            }

            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal: a'b becomes a''b.
        /// Null passes through, and string.Format renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
