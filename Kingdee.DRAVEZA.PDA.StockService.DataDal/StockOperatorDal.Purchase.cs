/*
 * Provides the source-document lookups for purchase receipts and posts a receipt from the PDA.
 * Purchase_Receipt first checks every submitted line: user, stock place, serial numbers not
 * already in stock, and a matching source entry. It then builds one SQL batch of entry and serial
 * inserts under a single new internal ID, and queues the header insert, an optional inventory
 * update and the source write-back as further commands. Nothing runs until every line has passed,
 * and a failed check returns a NotifyMsg with IsSucess false. Numeric values are formatted into
 * the SQL text, while text values are bound as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.K3;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 采购入库(外购入库单)
    /// </summary>
    public partial class StockOperatorDal
    {
        #region 源单
        /// <summary>
        /// 源单类型：采购订单、收料通知单
        /// </summary>
        public static DataTable Search_FSourTranType()
        {
            return Query(SqlRemark.Stock_PurchaseSourTranType_Sql);
        }

        /// <summary>
        /// 未入库完的采购订单号
        /// </summary>
        public static DataTable SearchPOOrder()
        {
            return Query(SqlRemark.Stock_POOrderNo_Sql);
        }

        /// <summary>
        /// 采购订单明细(未入库部分)
        /// </summary>
        public static DataTable InitPOOrderInfoByID(Condition condition)
        {
            return Query(SqlRemark.Stock_POOrder_Sql, P("@FBillNo", condition.FBillNo ?? ""));
        }

        /// <summary>
        /// 未入库完的收料通知单号
        /// </summary>
        public static DataTable Search_POInstock_No()
        {
            return Query(SqlRemark.Stock_POInstockNo_Sql);
        }

        /// <summary>
        /// 收料通知单明细(未入库部分)
        /// </summary>
        public static DataTable Search_POInstock(Condition condition)
        {
            return Query(SqlRemark.Stock_POInstock_Sql, P("@FBillNo", condition.FBillNo ?? ""));
        }
        #endregion

        #region 采购入库提交
        /// <summary>
        /// 采购入库：保存外购入库单(表头、分录、序列号)，回写源单入库数量，保存时更新库存的系统更新即时库存，一个事务完成
        /// </summary>
        public static NotifyMsg Purchase_Receipt(List<Condition> con)
        {
            NotifyMsg result = new NotifyMsg();
            // The user, like the header fields further down, is read only from the first line, so
            // later lines' values for these are ignored.
            string UserID = con[0].FUserID;
            if (string.IsNullOrEmpty(UserID))
            {
                result.Msg = "用户ID未找到";
                result.IsSucess = false;
                return result;
            }

            // One internal ID is fetched up front and shared by every entry row, every serial row
            // and the header, so they all belong to the same bill.
            string FInterID = QueryToDataTable(SqlRemark.FNewInterID).Rows[0][0].ToString();
            string SourInterID = string.Empty;
            string SourTranType = string.Empty;
            // SumQty holds the source bill's total quantity. SumQty2 adds up the submitted
            // quantities of source-linked lines, and the two give the completion percentage at the
            // end.
            double SumQty = 0.0;
            double SumQty2 = 0.0;

            StringBuilder sbSQL = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            string checkMsg;
            try
            {
                // Insert_SerialNO_Temp_Sql starts the batch, so it comes before every entry and
                // serial statement appended in the loop.
                sbSQL.Append(SqlRemark.Insert_SerialNO_Temp_Sql + "\r\n");
                for (int i = 0; i < con.Count; i++)
                {
                    string FDCSPID = con[i].FDCSPID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FDCSPID);
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FKFPeriod);
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FAuxPropID);
                    string FItemID = OthersOutStockOperatorDal.SqlNumber(con[i].FItemID);
                    string FQty = OthersOutStockOperatorDal.SqlNumber(con[i].FQty);
                    string FDCStockID = OthersOutStockOperatorDal.SqlNumber(con[i].FDCStockID);
                    string FUnitID = OthersOutStockOperatorDal.SqlNumber(con[i].FUnitID);
                    // Text values are bound under names suffixed with the line index, e.g.
                    // @FBatchNo0 and @FBatchNo1, so all lines can share one batch without name
                    // clashes.
                    ps.AddRange(new SqlParameter[] { P("@FBarcode" + i, con[i].FBarcode ?? ""), P("@FBatchNo" + i, con[i].FBatchNo ?? ""), P("@FKFDate" + i, con[i].FKFDate ?? ""),
                        P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), P("@FNote" + i, con[i].FNote ?? "") });
                    // A stock-place failure on any line stops the whole submission with the
                    // message from CheckStockPlaceIsOK. Lines already built are discarded, because
                    // nothing has been executed yet.
                    if (!CheckStockPlaceIsOK(con[i], out checkMsg, true, false))
                    {
                        result.IsSucess = false;
                        result.Msg = checkMsg;
                        return result;
                    }

                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FAuxPrice);
                    string FPrice = con[i].FPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FPrice);
                    string FAuxTaxPrice = con[i].FAuxTaxPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FAuxTaxPrice);
                    string FTaxRate = "";
                    // FPDASN holds serial numbers joined by '|' and empty pieces are dropped, so
                    // "A||B|" yields A and B, and a null or empty value yields none.
                    string[] serialNumbers = string.IsNullOrEmpty(con[i].FPDASN) ? new string[0] : con[i].FPDASN.Split('|').Where(sn => sn.Length > 0).ToArray();
                    foreach (string sn in serialNumbers)
                    {
                        // Any returned row means the serial is already in stock for this item, and
                        // the submission is rejected with a message naming the item number and
                        // serial.
                        DataTable queryData = Search_ItemSerial(con[i].FItemID, sn);
                        if (queryData.Rows.Count > 0)
                        {
                            result.Msg = string.Format("{0}物料的序列号{1}已经在库。", queryData.Rows[0]["FNumber"], queryData.Rows[0]["FSerialNum"]);
                            result.IsSucess = false;
                            return result;
                        }
                    }

                    // Only lines that carry both a source bill number and a source type are linked
                    // to a source document; all other lines take the plain branch below.
                    if (!string.IsNullOrEmpty(con[i].FSourBillNo) && !string.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        DataTable orderInfo;
                        // Type "71" is checked against the purchase-order detail and "72" against
                        // the receipt-notice detail; any other type is rejected.
                        if (con[i].FSourTranTypeID == "71")
                        {
                            orderInfo = Query(SqlRemark.Stock_POOrder_Sql, P("@FBillNo", con[i].FSourBillNo));
                        }
                        else if (con[i].FSourTranTypeID == "72")
                        {
                            orderInfo = Query(SqlRemark.Stock_POInstock_Sql, P("@FBillNo", con[i].FSourBillNo));
                        }
                        else
                        {
                            result.Msg = "原单信息有误!";
                            result.IsSucess = false;
                            return result;
                        }
                        string sourBillNo = OthersOutStockOperatorDal.SqlText(con[i].FSourBillNo);
                        // The submitted bill number, item and source entry must match a row of the
                        // outstanding detail, otherwise the line is refused. The bill number goes
                        // through SqlText because it is placed inside quotes in the filter.
                        if (orderInfo.Select("FSourBillNo='" + sourBillNo + "' And FItemID=" + FItemID + " And FSourEntryID=" + OthersOutStockOperatorDal.SqlNumber(con[i].FSourEntryID)).Length == 0)
                        {
                            result.Msg = "订单信息未找到!";
                            result.IsSucess = false;
                            return result;
                        }
                        // The total is computed only once, from the first source-linked line's
                        // query. For example, source entries of 120 and 80 give a SumQty of 200.
                        if (SumQty == 0)
                        {
                            double.TryParse(orderInfo.Compute("sum(FAuxQty)", "FSourBillNo='" + sourBillNo + "'").ToString(), out SumQty);
                        }
                        // The source type written to the entry and header comes from the query's
                        // row, not from the submitted value. When several lines are linked, the
                        // last one wins, as it does for SourInterID below.
                        SourTranType = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                        string FSourBillInterID = con[i].FInterID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FInterID);
                        string FOrderInterID = con[i].FOrderInterID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FOrderInterID);
                        string FOrderEntryID = con[i].FOrderEntryID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(con[i].FOrderEntryID);
                        ps.AddRange(new SqlParameter[] { P("@FSourBillNo" + i, con[i].FSourBillNo), P("@FOrderBillNo" + i, con[i].FOrderBillNo ?? "") });
                        double tmpQty = 0;
                        // Quantities are parsed with the invariant culture, and text that does not
                        // parse counts as 0 in the total.
                        double.TryParse(con[i].FQty, NumberStyles.Float, CultureInfo.InvariantCulture, out tmpQty);
                        SumQty2 += tmpQty;
                        SourInterID = FSourBillInterID;
                        double FAuxQtyMust = 0;
                        double.TryParse(con[i].FAuxQtyMust, NumberStyles.Float, CultureInfo.InvariantCulture, out FAuxQtyMust);
                        decimal FSecQty = OthersOutStockOperatorDal.GetSecQty(FItemID, FUnitID, FQty);
                        // Linked entries record the source bill, type, internal ID and entry, plus
                        // the order references. The entry number is i + 1, so the first line is
                        // entry 1.
                        sbSQL.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n", FInterID, FQty, FItemID, i + 1, FDCStockID, "@FSourBillNo" + i, SourTranType, FSourBillInterID, OthersOutStockOperatorDal.SqlNumber(con[i].FSourEntryID), FDCSPID, "@FBatchNo" + i, FAuxPropID, "@FKFDate" + i, "@FPeriodDate" + i, FKFPeriod, FUnitID, FOrderInterID, FOrderEntryID, "@FOrderBillNo" + i, "@FBarcode" + i, FAuxQtyMust, FSecQty, FAuxPrice, FAuxTaxPrice, FTaxRate, "@FNote" + i, FPrice));
                    }
                    else
                    {
                        decimal FSecQty = OthersOutStockOperatorDal.GetSecQty(FItemID, FUnitID, FQty);
                        // Unlinked entries pass empty text and zeros for every source and order
                        // field, and also use the entered quantity in the FAuxQtyMust position.
                        sbSQL.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n", FInterID, FQty, FItemID, i + 1, FDCStockID, "''", 0, 0, 0, FDCSPID, "@FBatchNo" + i, FAuxPropID, "@FKFDate" + i, "@FPeriodDate" + i, FKFPeriod, FUnitID, 0, 0, "''", "@FBarcode" + i, FQty, FSecQty, FAuxPrice, FAuxTaxPrice, FTaxRate, "@FNote" + i, FPrice));
                    }

                    if (serialNumbers.Length > 0)
                    {
                        // Each line with serials gets its own temp table (#SerialTable0,
                        // #SerialTable1, and so on). The table is dropped after the line's serial
                        // statements, so no name repeats within the batch.
                        string serialTable = "#SerialTable" + i;
                        sbSQL.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", serialTable));
                        for (int j = 0; j < serialNumbers.Length; j++)
                        {
                            // Each serial is a parameter named by line and position, e.g.
                            // @FSerialNum1_0 for the first serial on the second line.
                            ps.Add(P("@FSerialNum" + i + "_" + j, serialNumbers[j]));
                            sbSQL.Append(string.Format(SqlRemark.Insert_SerialNO_Sql + "\r\n", FItemID, FDCStockID, FDCSPID, 0, 0, FAuxPropID, "@FBatchNo" + i, "@FKFDate" + i, FKFPeriod, FInterID, "@FSerialNum" + i + "_" + j, i + 1, 1, serialTable));
                        }
                        sbSQL.Append(string.Format(SqlRemark.Update_InStockSerialNO_SNListID_Sql + "\r\n", FItemID, FInterID, i + 1));
                        sbSQL.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", serialTable));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the batch, such as from the source queries, end
                // the call with the exception message before anything is executed.
                result.IsSucess = false;
                result.Msg = ex.Message;
                return result;
            }
            sbSQL.Append(string.Format(SqlRemark.UpdateBillRelateData_Sql + "\r\n", FInterID));

            Dictionary parameters = new Dictionary();
            parameters.Add("FBillType", "1");
            parameters.Add("FDate", DateTime.Now);
            // The visible bill number comes from GetNewBillID for bill type 1 and the current
            // time, before any command runs.
            string FBillID = GetNewBillID(parameters, true);

            DateTime billDate = Date(con[0].Fdate, DateTime.Today);
            List<SqlCommand> steps = new List<SqlCommand>();
            // The entry batch is the first step. It is followed by the header insert, which
            // carries the shared internal ID, the new bill number and the first line's header
            // fields.
            steps.Add(Command(sbSQL.ToString(), ps.ToArray()));
            steps.Add(Command(SqlRemark.Stock_Insert_PurchaseInStock_Sql,
                P("@FInterID", Id(FInterID)), P("@FBillNo", FBillID), P("@FDate", billDate), P("@FSettleDate", Date(con[0].FSettleDate, billDate)),
                P("@FSupplyID", Id(con[0].FSupplyID)), P("@FDeptID", Id(con[0].FDeptID)), P("@FPOStyle", Id(con[0].FPOStyle)),
                P("@FSManagerID", Id(con[0].FSManagerID)), P("@FFManagerID", Id(con[0].FFManagerID)), P("@FBillerID", Id(UserID)),
                P("@FSelTranType", Id(SourTranType)), P("@FExplanation", con[0].FExplanation ?? "")));

            // The system setting read here controls the inventory update: only the value "1" adds
            // the ICInventory step for this internal ID.
            string checkUpICinventory = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            if ("1" == checkUpICinventory)
            {
                steps.Add(Command(string.Format(SqlRemark.up_ICInventory_sql, FInterID)));
            }
            // The source write-back and the percentage run only when at least one line was linked
            // to a source bill.
            if (SourInterID != string.Empty)
            {
                //回写源单的入库数量：采购订单；收料通知单(及其采购订单)同委外加工入库的回写
                if (SourTranType == "71")
                {
                    steps.Add(Command(SqlRemark.Stock_Update_POOrder_Sql, P("@FInterID", Id(FInterID))));
                }
                else
                {
                    // Any source type other than "71" takes the receipt-notice write-back, made of
                    // three statements joined into one command and formatted with the internal ID.
                    steps.Add(Command(string.Format(SqlRemark.Sale_Update_POOrder_Sql1 + "\r\n" + SqlRemark.WWJGInStock_SLTZUpdate_Sql3
                        + "\r\n" + SqlRemark.WWJGInStock_SLTZUpdate_Sql4, FInterID)));
                }
                if (SumQty != 0)
                {
                    // Percent is the submitted share of the source total; e.g. lines of 50 and 30
                    // against a SumQty of 200 give "40%".
                    result.Percent = (SumQty2 / SumQty * 100).ToString() + "%";
                }
            }
            try
            {
                // All steps go to ExecuteInTran in list order. An exception leaves IsSucess false
                // with its message, and no log entry is written.
                ExecuteInTran(steps.ToArray());
            }
            catch (Exception e)
            {
                result.IsSucess = false;
                result.Msg = e.Message;
                return result;
            }
            string msg = "PDA采购入库操作：FBillID:" + FBillID + "FInterID:" + FInterID;
            // The log is written only after successful execution, and records the user together
            // with the new bill number and internal ID.
            LogHelper.WriteLog(App.PDA, UserID, msg, Con);
            result.IsSucess = true;
            result.BillID = FBillID;
            result.Msg = msg;
            return result;
        }

        /// <summary>
        /// Parses with the current culture and drops the time part; null or unparsable text returns
        /// defaultDate as given.
        /// </summary>
        private static DateTime Date(string value, DateTime defaultDate)
        {
            DateTime date;
            return DateTime.TryParse(value, out date) ? date.Date : defaultDate;
        }
        #endregion
    }
}
