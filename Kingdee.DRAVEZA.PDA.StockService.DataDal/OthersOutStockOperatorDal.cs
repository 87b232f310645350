/*
 * Saves an other-outbound stock bill from a list of Condition rows by building one SQL script and
 * running it in a single call. Others_Delivery reads a setting first, and when it is "1" it checks
 * for negative stock through CheckedICInventoryAction. It then takes a new bill number and
 * interior id and checks each row's stock place and serial numbers. For each row it adds an entry
 * insert plus any serial updates. Next come the header insert, related updates, the write-back to
 * a source bill of type 83 or 10, and an optional inventory update, all passed to
 * ExecuteSqlWithGoUseTran. SqlText and SqlNumber screen every value spliced into the SQL text.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Kingdee.K3;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;

#endregion

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    public class OthersOutStockOperatorDal : BaseOperatorDal
    {
        public static DataTable Search_Customer()
        {
            return QueryToDataTable(SqlRemark.Search_Customer_Sql);
        }

        public static DataTable Search_OthersOut_FSourTranType()
        {
            return QueryToDataTable(SqlRemark.OthersOut_FSourTranType_Sql);
        }


        #region ---其他出库---
        public static DataTable Search_OthersOut_OthersInStock()//其他入库单中
        {
            return QueryToDataTable(SqlRemark.SCLL_OthersInStock_Sql);
        }
        //零售退货单
        public static DataTable Search_OthersOut_FFTZ()
        {
            return QueryToDataTable(SqlRemark.OthersOut_FFTZ_Sql);
        }
        /// <summary>
        /// Returns the first cell of the GetSecQty query as a decimal, or 0 when the query returns
        /// no rows; SqlNumber throws FormatException for non-numeric input.
        /// </summary>
        internal static decimal GetSecQty(string itemid, string unitid, string qty)
        {
            decimal result = 0;
            // The placeholders are filled in the order item, quantity, unit, which is not the
            // parameter order.
            DataTable dt = QueryToDataTable(string.Format(SqlRemark.GetSecQty, SqlNumber(itemid), SqlNumber(qty), SqlNumber(unitid)));
            if (dt != null && dt.Rows.Count > 0)
            {
                result = Convert.ToDecimal(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 其他出库类型
        /// </summary>
        /// <param name="con"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static NotifyMsg Others_Delivery(List<Condition> con, out string errMsg)
        {
            NotifyMsg nMsg = new NotifyMsg();

            // The first cell of the setting query decides two steps: "1" runs the negative-stock
            // check here and appends the ICInventory update at the end. An empty result throws
            // here.
            string isUpstockWhenSave = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            if (isUpstockWhenSave == "1")
            {
                if (!CheckedICInventoryAction(con, out errMsg))
                {
                    nMsg.IsSucess = false;
                    nMsg.Msg = errMsg;
                    return nMsg;
                }
            }
            Dictionary param = new Dictionary();
            param.Add("FBillType", "29");
            param.Add("FDate", DateTime.Now);
            // Bill type 29 and the current time go to GetNewBillID; the resulting bill number goes
            // into the header insert and the log message.
            string fBillID = GetNewBillID(param, true, "");

            string fInterID = string.Empty;
            DataTable dt = QueryToDataTable(SqlRemark.FNewInterID);
            // One interior id is shared by every entry insert, serial update, header insert and
            // follow-up update in the script.
            fInterID = dt.Rows[0][0].ToString();

            string fSourceInterID = string.Empty;
            string fSourceTranTypeID = string.Empty;
            double fSourceBillQty = 0;

            double fBillQty = 0;

            // The explanation comes from the first row only. An empty list already throws
            // ArgumentOutOfRangeException here.
            string fExplanation = con[0].FExplanation == null ? "" : SqlText(con[0].FExplanation);

            StringBuilder fBillEntrySql = new StringBuilder();
            // The serial temp update goes first in the script, ahead of every entry.
            fBillEntrySql.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");

            for (int i = 0; i < con.Count; i++)
            {
                // Optional numeric fields default to "0" when null. An empty string passes through
                // SqlNumber unchanged and stays empty.
                string fSCSPID = con[i].FSCSPID == null ? "0" : SqlNumber(con[i].FSCSPID);

                string fKFPeriod = con[i].FKFPeriod == null ? "0" : SqlNumber(con[i].FKFPeriod);
                string fAuxpropid = con[i].FAuxPropID == null ? "0" : SqlNumber(con[i].FAuxPropID);

                string fBarCode = con[i].FBarcode == null ? "" : SqlText(con[i].FBarcode);

                // Required fields get no default. A null text value stays null through SqlText,
                // and string.Format then writes it as empty.
                string fItemID = SqlNumber(con[i].FItemID);
                string fStock = SqlNumber(con[i].FStock);
                string fQty = SqlNumber(con[i].FQty);
                string fUnitID = SqlNumber(con[i].FUnitID);
                string fBatchNo = SqlText(con[i].FBatchNo);
                string fKFDate = SqlText(con[i].FKFDate);
                string fPeriodDate = SqlText(con[i].FPeriodDate);

                Condition oCon = con[i];
                // The first row that fails the stock place check returns at once with its message,
                // before any SQL has run, so nothing is written.
                nMsg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(oCon, out errMsg, false, true);
                nMsg.Msg = errMsg;
                if (!nMsg.IsSucess)
                {
                    return nMsg;
                }
                string fAuxPrice = con[i].FAuxPrice == null ? "0" : SqlNumber(con[i].FAuxPrice);

                string fPrice = con[i].FPrice == null ? "0" : SqlNumber(con[i].FPrice);
                string fTaxPrice = con[i].FAuxTaxPrice == null ? "0" : SqlNumber(con[i].FAuxTaxPrice);
                string fDCStockLocID = "";
                string fNote = con[i].FNote == null ? "" : SqlText(con[i].FNote);
                #region 检查序列号状态
                // FPDASN holds serial numbers separated by '|', and empty pieces are skipped:
                // "A|B|" checks A and B. Each serial must be found by both searches. A null
                // DataTable from either search skips that check.
                if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                {
                    string[] sn = con[i].FPDASN.Split('|');
                    DataTable dtStockSN = null;
                    for (int j = 0; j < sn.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(sn[j].ToString()))
                        {
                            // The raw FStock and FSCSPID strings go to the searches, defaulted to
                            // "0" but not passed through SqlNumber.
                            string fstockID = con[i].FStock == null ? "0" : con[i].FStock;
                            string fsPID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;
                            dtStockSN = StockOperatorDal.Search_ItemStockSerial(con[i].FItemID, fstockID, fsPID, sn[j].ToString(), fAuxpropid, con[i].FBatchNo, con[i].FKFDate);
                            if (dtStockSN != null)
                            {
                                if (dtStockSN.Rows.Count == 0)
                                {
                                    nMsg.Msg = string.Format("该序列号{0}未入库或不可用。", sn[j].ToString());
                                    nMsg.IsSucess = false;
                                    return nMsg;
                                }
                            }
                            dtStockSN = StockOperatorDal.Search_ItemStockSnStatus(con[i].FItemID, fstockID, fsPID, sn[j].ToString(), fAuxpropid, con[i].FBatchNo, con[i].FKFDate);
                            if (dtStockSN != null)
                            {
                                if (dtStockSN.Rows.Count == 0)
                                {
                                    nMsg.Msg = string.Format("该序列号{0}未审核！", sn[j].ToString());
                                    nMsg.IsSucess = false;
                                    return nMsg;
                                }
                            }
                        }
                    }
                }
                #endregion

                //检查关联单数量
                if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !string.IsNullOrEmpty(con[i].FSourTranTypeID) ) //关联源单下推数据
                {
                    //源单类型 FSourTranTypeID
                    // 83 零售退货单
                    // 10 其他入库单

                    DataTable orderInfo = null;
                    // The lambda sums FAuxQty over the lookup rows with this bill number. Any
                    // exception, such as CopyToDataTable on zero matches, yields 0. It reads
                    // orderInfo when called, so it must run after the switch fills that table.
                    Func<double> getFSourceQty = () =>
                    {
                        try
                        {
                            string num = orderInfo.Select("FSourBillNo='" + SqlText(con[i].FSourBillNo) + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();
                            double v;
                            double.TryParse(num, out v);
                            return v;
                        }
                        catch
                        {
                            return 0;
                        }
                    };

                    // The source type chooses the lookup table: 83 uses the retail return query
                    // and 10 uses the other inbound query. Any other type fails before any SQL
                    // runs.
                    switch (con[i].FSourTranTypeID)
                    {
                        case "83":
                            orderInfo = Search_OthersOut_FFTZ();
                            break;
                        case "10":
                            orderInfo = SCLLDOperatorDal.Search_SCLL_OthersInStock();
                            break;
                        default:
                            nMsg.Msg = errMsg = "源单信息有误或者暂不支持该类型!";
                            nMsg.IsSucess = false;
                            return nMsg;
                    }
                    // The lookup needs a row that matches bill number, item and source entry id
                    // together. For example, bill X, item 5 and entry 2 need a row with all three
                    // values.
                    if (orderInfo.Rows.Count == 0 || orderInfo.Select("FSourBillNo='" + SqlText(con[i].FSourBillNo) + "' And FItemID=" + fItemID + " And FSourEntryID=" + SqlNumber(con[i].FSourEntryID)).Count() == 0)
                    {
                        errMsg = nMsg.Msg = "订单信息未找到!";
                        nMsg.IsSucess = false;
                        return nMsg;
                    }
                    //计算订单数量
                    if (fSourceBillQty == 0)
                    {
                        fSourceBillQty = getFSourceQty();
                    }

                    // This value is read from the first lookup row and carries over to later rows.
                    // After the loop it fills the header source type and picks the write-back
                    // branch.
                    fSourceTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                    string fSourceBillInterID = con[i].FInterID == null ? "0" : SqlNumber(con[i].FInterID);
                    string fOrderInterID = con[i].FOrderInterID == null ? "0" : SqlNumber(con[i].FOrderInterID);
                    string fOrderEntryID = con[i].FOrderEntryID == null ? "0" : SqlNumber(con[i].FOrderEntryID);
                    string fOrderBillNo = con[i].FOrderBillNo == null ? "" : SqlText(con[i].FOrderBillNo);

                    double qtyTemp = 0;
                    double.TryParse(con[i].FQty, out qtyTemp);
                    fBillQty += qtyTemp;
                    // Holds the value from the last linked row so far. Serial updates use it, and
                    // after the loop a non-empty value turns on the source write-back.
                    fSourceInterID = fSourceBillInterID;
                    double fSourceAuQtyMust = 0;
                    double.TryParse(con[i].FAuxQtyMust, out fSourceAuQtyMust);
                    decimal fSourceSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);

                    // FEntryID is i + 1, so entries are numbered from 1 in list order. This branch
                    // does not catch exceptions, so a FormatException from SqlNumber propagates to
                    // the caller.
                    fBillEntrySql.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n",fInterID, i + 1, fQty,fItemID, fStock, SqlText(con[i].FSourBillNo),fSourceTranTypeID,
                        fSourceBillInterID, SqlNumber(con[i].FSourEntryID), fSCSPID, fAuxpropid, fKFDate, fPeriodDate, fKFPeriod, fUnitID, fBatchNo, fOrderInterID, fOrderEntryID,
                        fOrderBillNo, fBarCode, fSourceAuQtyMust, fSourceSecQty, fAuxPrice,
                        fTaxPrice, fNote, fDCStockLocID, fPrice));
                }
                else
                {
                    try
                    {
                        // A free entry passes empty or zero source and order fields and reuses
                        // FQty as the must quantity. Any exception here, such as a
                        // FormatException, becomes a failure result.
                        decimal fSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        fBillEntrySql.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n", fInterID, i + 1, fQty,
                            fItemID, fStock, "", 0, 0, 0, fSCSPID, fAuxpropid, fKFDate, fPeriodDate,
                            fKFPeriod, fUnitID, fBatchNo, 0, 0, "", fBarCode, fQty, fSecQty,
                            fAuxPrice, fTaxPrice, fNote, fDCStockLocID, fPrice));//自由上架
                    }
                    catch (Exception ex)
                    {
                        nMsg.Msg = errMsg = ex.Message;
                        nMsg.IsSucess = false;
                        return nMsg;
                    }
                }
                // A row with serials gets its own temp table, #SerialTable plus the row index. The
                // script creates it, adds one update per non-empty serial with tran type 29, then
                // the SN-list update and a drop. For example, row 0 with "S1|S2" adds five
                // statements.
                if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                {
                    fBillEntrySql.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                    string[] sn = con[i].FPDASN.Split('|');
                    for (int j = 0; j < sn.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(sn[j].ToString()))
                        {
                            // fSourceInterID is the value at this point in the loop. It is still
                            // empty for free rows that come before any linked row.
                            fBillEntrySql.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n", 29, fSourceInterID, fInterID, fItemID, fStock, fSCSPID, SqlText(sn[j].ToString()), i + 1, fAuxpropid, fBatchNo, fKFDate, "#SerialTable" + i, 0, 0));
                        }
                    }
                    fBillEntrySql.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n", fItemID, fInterID, i + 1, 29));
                    fBillEntrySql.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                }
            }
            //按单据头拼写交换SQL
            Condition optc = con[0];
            // Header fields come only from the first Condition. Department defaults to "0" when
            // null.
            string fDeptID = optc.FDeptID == null ? "0" : SqlNumber(optc.FDeptID);
            fBillEntrySql.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql+ "\r\n",fInterID));//更新相关数据
            // After this replacement the type is never empty, so the write-back below depends only
            // on whether fSourceInterID was set by a linked row.
            if (string.IsNullOrEmpty(fSourceTranTypeID))fSourceTranTypeID = "0";//josn 中 empty 无法传入 服务端故  0

            // The header insert follows the entries and the related-data update in the script.
            fBillEntrySql.Append(string.Format(SqlRemark.Sale_InsertOthersStockBill_Sql+ "\r\n",
            fInterID, fBillID,SqlText(optc.Fdate), SqlNumber(optc.FSupplyID), SqlNumber(optc.FSaleStyle), SqlNumber(optc.FFManagerID), SqlNumber(optc.FSManagerID), SqlNumber(optc.FUserID), SqlNumber(optc.FMarketingStyle), SqlText(optc.FSettleDate), fDeptID, fSourceTranTypeID, fExplanation));
            fBillEntrySql.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", fInterID));//更新日期
            fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", fInterID));
            //检查是否有关联单
            if (fSourceInterID != string.Empty && !string.IsNullOrEmpty(fSourceTranTypeID))
            {
                //更新零售退货单已出库数量
                if (fSourceTranTypeID == "83")
                {
                    // A type 83 source gets four follow-up updates keyed by the new interior id.
                    fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql1 + "\r\n", fInterID));
                    fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql2 + "\r\n", fInterID));
                    fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql3 + "\r\n", fInterID));
                    fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql4 + "\r\n", fInterID));
                }//更新其他原因下推的数据
                else if (fSourceTranTypeID == "10")
                {
                    #region 更新其他原因下推的数据
                    // A type 10 source gets a single follow-up update.
                    fBillEntrySql.Append(string.Format(SqlRemark.othersOut_OutersIn_Sql1 + "\r\n", fInterID));
                    #endregion
                }
                else
                {
                    // Any other type returns a failure after every row has been checked, and the
                    // script is never run.
                    nMsg.Msg = errMsg = "暂不支持该源单类型!";
                    nMsg.IsSucess = false;
                    return nMsg;
                }

            }

            //更新库存
            if (isUpstockWhenSave == "1")
            {
                // Inventory is updated in the same script only when the setting read at the start
                // is "1".
                fBillEntrySql.Append(string.Format(SqlRemark.Sale_Update_ICInventory_Sql + "\r\n", fInterID));
            }
            string sqlSale = fBillEntrySql.ToString();

            try
            {
                // The whole script goes in one call. On an exception, its message becomes the
                // result and errMsg.
                BaseOperatorDal.ExecuteSqlWithGoUseTran(sqlSale);
            }
            catch (Exception ex)
            {
                nMsg.Msg = errMsg = ex.Message;
                nMsg.IsSucess = false;
                return nMsg;
            }
            errMsg = "OK!";
            string strMsg = "PDA出库操作：FBillID:" + fBillID + "FInterID:" + fInterID;
            // The log records the bill number and interior id under the first row's user id.
            LogHelper.WriteLog(App.Stock, con.Count > 0 ? con[0].FUserID : "-1", strMsg, BaseOperatorDal.Con);
            nMsg.IsSucess = true;
            nMsg.BillID = fBillID;
            nMsg.Msg = strMsg;
            return nMsg;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' SQL literal: O'Neil becomes
        /// O''Neil. Null stays null.
        /// </summary>
        internal static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the input unchanged when it is null, empty, or parses as a decimal with the
        /// invariant culture and NumberStyles.Float. That style allows a sign, a decimal point, an
        /// exponent and surrounding spaces, so "1.5e2" passes and "1,5" throws FormatException. The
        /// original text is returned, not a normalized number.
        /// </summary>
        internal static string SqlNumber(string value)
        {
            decimal number;
            if (string.IsNullOrEmpty(value) || decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            throw new FormatException("Invalid numeric value: " + value);
        }

        //检查库存库位
        internal static bool CheckedICInventoryAction(List<Condition> conditions, out string errMsg)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" CREATE TABLE #TempBill "+
			" (FID INT IDENTITY (1,1),"+
			" FBrNo VARCHAR(10) NOT NULL DEFAULT(''),"+
			" FInterID INT NOT NULL DEFAULT(0),"+
			" FEntryID INT NOT NULL DEFAULT(0),"+
			" FTranType INT NOT NULL DEFAULT(0),"+
			" FItemID INT NOT NULL DEFAULT(0),"+
			" FBatchNo NVARCHAR(255) NOT NULL DEFAULT(''),"+
			" FMTONo NVARCHAR(255) NOT NULL DEFAULT(''),"+
			" FAuxPropID INT NOT NULL DEFAULT(0),"+
			" FStockID INT NOT NULL DEFAULT(0),"+
			" FStockPlaceID INT NOT NULL DEFAULT(0),"+
			" FKFPeriod INT NOT NULL DEFAULT(0),"+
			" FKFDate VARCHAR(20) NOT NULL DEFAULT(''),"+
			" FQty DECIMAL(28,10) NOT NULL DEFAULT(0),"+
			" FSecQty DECIMAL(28,10) NOT NULL DEFAULT(0))" +
            " ");
            for (int i = 0; i < conditions.Count; i++)
            {
                string fSCSPID = conditions[i].FSCSPID == null ? "0" : SqlNumber(conditions[i].FSCSPID);
                string fKFPeriod = conditions[i].FKFPeriod == null ? "0" : SqlNumber(conditions[i].FKFPeriod);
                string fAuxpropid = conditions[i].FAuxPropID == null ? "0" : SqlNumber(conditions[i].FAuxPropID);
                sb.Append("INSERT INTO #TempBill\r\n");
                sb.Append("(FBrNo,FInterID,FEntryID,FTranType,FItemID\r\n");
                sb.Append(",FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID\r\n");
                sb.Append(",FKFPeriod,FKFDate,FQty,FSecQty)\r\n");
                sb.Append("VALUES\r\n");
                sb.Append("(\r\n");
                // FInterID is fixed at 1 and FTranType at 21. FEntryID concatenates i and 1 as
                // text, so i=0 gives 1 and i=2 gives 21. The check query groups without these
                // columns.
                sb.Append("'',"+1+","+i+""+1+"/*FEntryID*/,"+"21"+","+SqlNumber(conditions[i].FItemID)+"/*FItemID*/\r\n");
                // FMTONo is always '' here, so it matches only inventory rows with an empty
                // FMTONo.
                sb.Append(",'"+SqlText(conditions[i].FBatchNo)+"',''," + fAuxpropid + "/*FAuxPropID*/,"+SqlNumber(conditions[i].FStock)+"/*FDCStockID*/," + fSCSPID+ "/*ISNULL(u1.FDCSPID,0)*/\r\n");
                // FQty and FSecQty both take the negated row quantity. For example, rows of 3 and
                // 2 on the same batch and location sum to -5. With 4 in stock, 4 + -5 = -1, which
                // flags the item.
                sb.Append("," + fKFPeriod + ",'" + SqlText(conditions[i].FKFDate) + "',-1*" + SqlNumber(conditions[i].FQty) + "/*FQty*/,-1*" + SqlNumber(conditions[i].FQty) + "/*FSecQty*/)\r\n");
            }
            // The LEFT JOIN to ICInventory counts a missing inventory row as 0. The condition
            // t2.FUnderStock=0 leaves out keys whose warehouse is not found in t_Stock. The temp
            // table is dropped at the end of the same batch.
            sb.Append( @"
        SELECT t2.FName,t3.FName as FItemName,t3.FNumber 
        FROM 
           (SELECT FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate
          ,SUM(FQty) AS FQty,SUM(FSecQty) AS FSecQty
   FROM #TempBill
   GROUP BY FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate
  ) u1 
        INNER JOIN t_ICItem t3 on u1.FItemID =t3.FItemID   
        LEFT JOIN
           ICInventory t1 
            ON t1.FItemID=u1.FItemID AND t1.FBatchNo=u1.FBatchNo AND t1.FMTONo=u1.FMTONo AND t1.FAuxPropID=u1.FAuxPropID
     AND t1.FStockID=u1.FStockID AND t1.FStockPlaceID=u1.FStockPlaceID
     AND t1.FKFPeriod=u1.FKFPeriod AND t1.FKFDate=u1.FKFDate
   
        LEFT JOIN dbo.t_Stock t2 ON u1.FStockID=t2.FItemID 
        WHERE 
        (ISNULL(t1.FQty,0)+ISNULL(u1.FQty,0))<0 
        AND 
        t2.FUnderStock=0

        DROP TABLE #TempBill
        ");
            // The create, inserts, select and drop all run as one batch, and the result holds only
            // the offending items.
            DataTable dt = QueryToDataTable(sb.ToString());
            if (dt.Rows.Count > 0)
            {
                errMsg = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！";
                foreach (DataRow row in dt.Rows)
                {
                    // Each offending item adds a new line with its code, then its name.
                    errMsg = errMsg + "\r\n" + row["FNumber"].ToString() + " " + row["FItemName"].ToString();
                }
                return false;
            }
            errMsg = string.Empty;
            return true;
        }
        #endregion 
    }
}
