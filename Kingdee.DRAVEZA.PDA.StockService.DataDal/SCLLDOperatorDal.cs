/*
 * Builds and saves a material-issue stock bill of type 24 from rows sent by the PDA, and offers
 * lookup queries for the source documents such a bill can be pushed down from. SCLL_Delivery first
 * validates each row: stock place, serial numbers and, when the upstock setting is on, negative
 * stock through CheckedICInventoryAction. It then appends every insert and update statement to one
 * SQL batch while collecting parameters named with a row suffix, and runs the batch in one
 * ExecuteInTran call. Source rows come from the Search_SCLL_* list picked by each row's
 * FSourTranTypeID, and GetSecQty supplies each entry's secondary quantity. The first condition
 * supplies the header fields and the FROB sign for the whole bill.
 */
using Kingdee.DRAVEZA.Mobile.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Kingdee.K3;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// Holds only static methods built on the shared helpers of BaseOperatorDal and
    /// StockOperatorDal, so no state is kept between calls.
    /// </summary>
    public class SCLLDOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// 销售类型查询 
        /// </summary>
        public static DataTable Search_LLStype()
        {

            // Returns the rows of the shared parameterless query as a DataTable, so every caller
            // gets the same result at a given moment.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.Sale_LLStype_Sql);
        }


        /// <summary>
        /// Lists the source transaction types for this issue screen, read through the same
        /// parameterless query helper.
        /// </summary>
        public static DataTable Search_SCLLOut_FSourTranType()
        {

            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLLOut_FSourTranType_Sql);
        }

        /// <summary>
        /// 查询其他生产生产作业单
        /// </summary>
        public static DataTable Search_SCLL_SCRWD()
        {

            // Loads the full production-task list; SCLL_Delivery calls this for source type 85 and
            // then filters it in memory by bill number, item and source entry.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_SCRWD_Sql);
        }

        /// <summary>
        /// 查询其他生产生产作业单
        /// </summary>
        public static DataTable Search_SCLL_SCRWD_JustID()
        {

            // Same source as above, but read through the query that returns identifiers only.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_SCRWD_Sql_JustID);
        }

        /// <summary>
        /// 查询其他生产生产作业单  带CON参数
        /// </summary>
        public static DataTable Search_SCLL_SCRWD_WithID(Condition conditions)
        {
            // The source bill number is bound as the @FBillNo parameter, and a null FSourBillNo is
            // sent as an empty string rather than as DBNull.
            return StockOperatorDal.Query(SqlRemark.SCLL_SCRWD_Sql_WithID, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }

        /// <summary>
        /// 查询其他入库单
        /// </summary>
        public static DataTable Search_SCLL_OthersInStock()
        {

            // Full other-in-stock list, which SCLL_Delivery picks for source type 10.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_OthersInStock_Sql);
        }

        /// <summary>
        /// 查询其他入库单
        /// </summary>
        public static DataTable Search_SCLL_OthersInStock_JustID()
        {

            // Identifier-only variant of the other-in-stock query.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_OthersInStock_Sql_JustID);
        }

        /// <summary>
        /// 查询其他入库单  带CON参数
        /// </summary>
        public static DataTable Search_SCLL_OthersInStock_WithID(Condition conditions)
        {
            // As with the production-task variant, the bill number goes in as a parameter and null
            // becomes an empty string.
            return StockOperatorDal.Query(SqlRemark.SCLL_OthersInStock_Sql_WithID, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }

        /// <summary>
        /// 查询外购入库单
        /// </summary>
        public static DataTable Search_SCLL_WGInStock()
        {

            // Full purchase-in-stock list, which SCLL_Delivery picks for source type 1.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_WGInStock_Sql);
        }

        /// <summary>
        /// 查询外购入库单
        /// </summary>
        public static DataTable Search_SCLL_WGInStock_JustID()
        {

            return BaseOperatorDal.QueryToDataTable(SqlRemark.SCLL_WGInStock_Sql_JustID);
        }

        /// <summary>
        /// 查询外购入库单 带CON参数
        /// </summary>
        public static DataTable Search_SCLL_WGInStock_WithID(Condition conditions)
        {
            return StockOperatorDal.Query(SqlRemark.SCLL_WGInStock_Sql_WithID, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }

        /// <summary>
        /// 获取对应辅助资料
        /// </summary>
        private static decimal GetSecQty(string itemid, string unitid, string qty)
        {
            // Stays 0 when the query returns no rows, so an item without a conversion result
            // contributes 0 as its secondary quantity.
            decimal returnData = 0;
            var findWhere = "";
            // Only the parameter names are formatted into the SQL text, in the order item,
            // quantity, unit; the values are bound below after conversion through Num.
            findWhere = string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID");
            var dt = StockOperatorDal.Query(findWhere, StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)), StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)),
                StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));
            if (dt != null && dt.Rows.Count > 0)
            {
                // Takes the first column of the first row; a DBNull there makes Convert.ToDecimal
                // throw, and SCLL_Delivery's catch then turns the throw into a failed NotifyMsg.
                returnData = Convert.ToDecimal(dt.Rows[0][0]);
            }
            return returnData;
        }

        /// <summary>
        /// Saves one issue bill covering every row in con. Checks that can return early run first;
        /// the batch string sb and the parameter list ps are built next, and both are executed
        /// together at the end, so an early return runs none of the batch. Rows are numbered from 0
        /// in parameter names and from 1 as entry numbers. errMsg is set to "OK!" on success.
        /// </summary>
        public static NotifyMsg SCLL_Delivery(List<Condition> con, out string errMsg)
        {
            NotifyMsg msg = new NotifyMsg();
            // This is read before the try block, so a failure of this query reaches the caller as
            // an exception instead of a NotifyMsg. The value "1" turns on both the negative-stock
            // check below and the inventory update near the end.
            string objUpstock = BaseOperatorDal.QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            try
            {
                if (objUpstock == "1")
                {
                    // The check runs its own separate query before any statement of this bill has
                    // been queued, so a refusal returns before the save batch is built.
                    if (!CheckedICInventoryAction(con, out errMsg))
                    {
                        msg.IsSucess = false;
                        msg.Msg = errMsg;
                        return msg;
                    }
                }


                Dictionary dic = new Dictionary();
                // Bill type 24 is the same value later passed to the serial-number statements.
                // GetNewBillID uses it with the current time to produce the number returned in
                // msg.BillID.
                dic.Add("FBillType", "24");
                dic.Add("FDate", DateTime.Now);
                var BillID = BaseOperatorDal.GetNewBillID(dic, true);
                string FInterID = string.Empty;
                // Header values come from the first row only. A missing FROB counts as "1", and
                // FTranTypeID starts at "0" and is later overwritten by the matched source rows.
                string FTranTypeID = "0", FExplanation = con[0].FExplanation == null ? "" : con[0].FExplanation, FROB = con[0].FROB == null ? "1" : con[0].FROB;
                // The new interior id is read once and formatted straight into every entry, header
                // and follow-up statement, which ties them all to the same bill.
                DataTable dt = BaseOperatorDal.QueryToDataTable(SqlRemark.FNewInterID);
                FInterID = dt.Rows[0][0].ToString();
                string fDeliveryID = string.Empty;
                //源单类型
                string fTranTypeID = string.Empty;
                double qtySum = 0;
                double qtySumMust = 0;

                StringBuilder sb = new StringBuilder();
                List<SqlParameter> ps = new List<SqlParameter>();
                // The batch opens with this serial-number statement, so it runs before any entry
                // insert of this bill.
                sb.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");
                // Each pass validates row i and then appends its entry insert, plus its serial
                // statements when serials are given. Parameter names carry the suffix i, so row 2
                // binds @FQty2 and @FItemID2, and all rows can share one batch without name
                // clashes.
                for (int i = 0; i < con.Count; i++)
                {
                    // Missing ids default to "0" and missing text to "", so the Num conversions
                    // and string parameters below never see null for these fields.
                    string FSCSPID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;
                    string FPurposeID = con[i].FPurposeID == null ? "0" : con[i].FPurposeID;
                    //费用归属
                    string fBarcode = con[i].FBarcode == null ? "" : con[i].FBarcode;
                    string FEntrySelfD0385 = "";
                    string FCostOBJID = con[i].FCostOBJID == null ? "0" : con[i].FCostOBJID;
                    string FNote = con[i].FNote == null ? "" : con[i].FNote;
                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;
                    string FPrice = con[i].FPrice == null ? "0" : con[i].FPrice;
                    string FQty = con[i].FQty == null ? "0" : con[i].FQty;
                    string FAuxQtyMust = con[i].FAuxQtyMust == null ? "0" : con[i].FAuxQtyMust;
                    #region 负数出库单
                    // When the first row's FROB is "-1", quantities become negative through a
                    // prefixed minus sign: FQty "5" becomes "-5", while "0" is left as it is.
                    if (FROB == "-1")
                    {
                        if (FQty != "0")
                        {
                            FQty = "-" + FQty;
                        }
                        if (FAuxQtyMust != "0")
                        {
                            FAuxQtyMust = "-" + FAuxQtyMust;
                        }
                    }
                    #endregion
                    #region 相关校验
                    Condition conTemp = con[i];
                    // The check result and message are copied into msg before the test, so on
                    // failure the caller sees the reason given by CheckStockPlaceIsOK.
                    msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(conTemp, out errMsg, false, true);
                    msg.Msg = errMsg;
                    if (!msg.IsSucess)
                    {
                        // The batch has not been executed yet, so returning here runs none of the
                        // statements collected so far.
                        return msg;
                    }
                    #endregion
                    #region 序列号校验
                    // Serials arrive as one string joined by '|', and empty pieces such as the
                    // middle of "A||B" are skipped. Each remaining serial must be found by both
                    // the stock-serial query and the status query for the same item, stock, place,
                    // aux property, batch and date, or the whole bill is rejected.
                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {
                        string[] snlist = con[i].FPDASN.Split('|');
                        DataTable dt1 = null;
                        for (int n = 0; n < snlist.Length; n++)
                        {
                            if (!string.IsNullOrEmpty(snlist[n].ToString()))
                            {
                                // Null stock and place default to "0" here as well, matching the
                                // values bound later for this row.
                                string strFStockID = con[i].FStock == null ? "0" : con[i].FStock;
                                string strFSCSPID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;
                                dt1 = StockOperatorDal.Search_ItemStockSerial(con[i].FItemID, strFStockID, strFSCSPID, snlist[n].ToString(), FAuxPropID, con[i].FBatchNo, con[i].FKFDate);
                                if (dt1 != null && dt1.Rows.Count == 0)
                                {
                                    // The message names the rejected serial, and the first bad
                                    // serial ends the whole save.
                                    msg.Msg = string.Format("该序列号{0}未入库或不可用。", snlist[n].ToString());
                                    msg.IsSucess = false;
                                    return msg;
                                }

                                dt1 = StockOperatorDal.Search_ItemStockSnStatus(con[i].FItemID, strFStockID, strFSCSPID, snlist[n].ToString(), FAuxPropID, con[i].FBatchNo, con[i].FKFDate);
                                if (dt1 != null && dt1.Rows.Count == 0)
                                {
                                    msg.Msg = string.Format("该序列号{0}未审核！", snlist[n].ToString());
                                    msg.IsSucess = false;
                                    return msg;
                                }
                            }
                        }
                    }
                    #endregion
                    //本行客户端传来的值作参数，名字带行号
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con[i].FItemID)),
                        StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(con[i].FStock)), StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(FSCSPID)),
                        StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)), StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""),
                        StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                        StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FBatchNo" + i, con[i].FBatchNo ?? ""),
                        StockOperatorDal.P("@FBarcode" + i, fBarcode), StockOperatorDal.P("@FCostOBJID" + i, StockOperatorDal.Num(FCostOBJID)), StockOperatorDal.P("@FNote" + i, FNote),
                        StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });
                    #region 下推
                    // A row counts as pushed down from a source bill only when both its bill
                    // number and its source type are non-empty. Otherwise the else branch writes
                    // an entry with blank source fields.
                    if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !string.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        string sourTranType = con[i].FSourTranTypeID;
                        DataTable orderInfo = null;
                        // Only types 85, 10 and 1 are accepted, each mapped to its own full source
                        // list; any other value ends the save with an error before the batch runs.
                        if (sourTranType == "85")
                        {
                            orderInfo = Search_SCLL_SCRWD();
                        }
                        else if (sourTranType == "10")
                        {
                            orderInfo = Search_SCLL_OthersInStock();
                        }
                        else if (sourTranType == "1")
                        {
                            orderInfo = Search_SCLL_WGInStock();
                        }
                        else
                        {
                            msg.Msg = errMsg = "源单信息有误或者暂不支持该类型!";
                            msg.IsSucess = false;
                            return msg;
                        }
                        // Matches the row against the in-memory source list by bill number, item
                        // and source entry. These values are placed directly into the filter text,
                        // so FItemID and FSourEntryID must be numeric for the expression to parse.
                        DataRow[] orderRows = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "' And FItemID=" + con[i].FItemID + " And FSourEntryID=" + con[i].FSourEntryID);
                        // Stops the save when the source list is empty or holds no matching row.
                        if (orderInfo.Rows.Count == 0 || orderRows.Count() == 0)
                        {
                            msg.Msg = errMsg = "订单信息未找到!";
                            msg.IsSucess = false;
                            return msg;
                        }
                        // Request values serve only as fallbacks, because the matched source rows
                        // overwrite them in the loop below.
                        string FICMOInterID = con[i].FICMOInterID == null ? "0" : con[i].FICMOInterID;
                        string FICMOBillNo = con[i].FICMOBillNo == null ? "" : con[i].FICMOBillNo;
                        try
                        {
                            // When several rows match, the last one wins. FTranTypeID receives
                            // that row's FInterID, and its FICMOInterID and FICMOBillNo replace
                            // the request values.
                            foreach (DataRow row in orderRows)
                            {
                                FTranTypeID = row["FInterID"].ToString();
                                FICMOInterID = row["FICMOInterID"].ToString();
                                FICMOBillNo = row["FICMOBillNo"].ToString();
                            }
                            // For production tasks, an extra update keyed by that source FInterID
                            // is queued. Errors raised while reading these columns are absorbed by
                            // the empty catch, which keeps whatever values were set before the
                            // failure.
                            if (sourTranType == "85")
                            {
                                sb.Append(string.Format(SqlRemark.Sale_SCLLOut_SCRWUpdate_Sql4 + "\r\n", FTranTypeID));
                            }
                        }
                        catch
                        {
                        }

                        // Sums FAuxQty over all source rows with this bill number. It returns 0
                        // when the text cannot be parsed or when the selection is empty, since
                        // CopyToDataTable throws on no rows and the catch absorbs the throw.
                        Func<double> SumQty = () =>
                        {
                            try
                            {
                                string sum = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();
                                double GetSum = 0;
                                double.TryParse(sum, out GetSum);
                                return GetSum;
                            }
                            catch
                            {
                                return 0;
                            }
                        };

                        if (qtySumMust == 0)
                        {
                            qtySumMust = SumQty();
                        }
                        // Both the entry's source type and the bill-wide fTranTypeID come from the
                        // first row of the whole source list, not from the matched rows. The last
                        // source-backed row processed decides fTranTypeID for the header and the
                        // follow-up updates.
                        var FSourTranTypeID = fTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();

                        // Request ids missing on the row become "0". FOrderBillNo also defaults to
                        // "0", not to an empty string.
                        var FSourBillInterID = con[i].FInterID == null ? "0" : con[i].FInterID;
                        var FOrderInterID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID;
                        var FOrderEntryID = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID;
                        var FOrderBillNo = con[i].FOrderBillNo == null ? "0" : con[i].FOrderBillNo;

                        double lineQty = 0;
                        // Parses the quantity after any negation, so a red bill adds negative
                        // amounts; text that cannot be parsed counts as 0.
                        double.TryParse(FQty, out lineQty);
                        qtySum += lineQty;
                        // fDeliveryID keeps the source interior id of the latest source-backed
                        // row. It is bound later for the serial statements and used by the
                        // follow-up updates.
                        fDeliveryID = FSourBillInterID;
                        double auxQtyMust = 0;
                        double.TryParse(FAuxQtyMust, out auxQtyMust);
                        double qtyMust = 0;
                        double.TryParse(con[i].FQtyMust, out qtyMust);
                        // The secondary quantity is looked up per row from the signed quantity, so
                        // a red row gets the conversion of a negative amount.
                        decimal SecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, FQty);
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo), StockOperatorDal.P("@FSourInterID" + i, StockOperatorDal.Num(FSourBillInterID)),
                            StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)), StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)),
                            StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)), StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo),
                            StockOperatorDal.P("@FICMOBillNo" + i, FICMOBillNo) });
                        // Request values are passed by parameter name. Server-side values
                        // (FInterID, entry number i + 1, source type, ICMO id) and the parsed
                        // numbers auxQtyMust, SecQty and qtyMust are formatted into the text. The
                        // argument order must match the placeholders of the shared template, which
                        // the else branch fills in the same order.
                        sb.Append(string.Format(
                                                        SqlRemark.Sale_SCLLOut_ICStockBillEntry_Sql + "\r\n"
                                                        , FInterID
                                                        , i + 1
                                                        , "@FQty" + i
                                                        , "@FItemID" + i
                                                        , "@FStock" + i
                                                        , "@FSourBillNo" + i
                                                        , FSourTranTypeID
                                                        , "@FSourInterID" + i
                                                        , "@FSourEntryID" + i
                                                        , "@FSCSPID" + i
                                                        , "@FAuxPropID" + i
                                                        , "@FKFDate" + i
                                                        , "@FPeriodDate" + i
                                                        , "@FKFPeriod" + i
                                                        , "@FUnitID" + i
                                                        , "@FBatchNo" + i
                                                        , "@FOrderInterID" + i
                                                        , "@FOrderEntryID" + i
                                                        , "@FOrderBillNo" + i
                                                        , FICMOInterID
                                                        , "@FICMOBillNo" + i
                                                        , "@FBarcode" + i
                                                        , auxQtyMust
                                                        , SecQty
                                                        , qtyMust
                                                        , FEntrySelfD0385
                                                        , "@FCostOBJID" + i
                                                        , "@FNote" + i
                                                        , "@FAuxPrice" + i
                                                        , "@FPrice" + i)
                        );
                    }
                    #endregion
                    #region 不存在源单情况处理
                    else
                    {
                        // Without a source bill, the same template gets literal '' for text fields
                        // and 0 for ids, and the must-quantities are bound as parameters instead
                        // of being inlined.
                        decimal SecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, FQty);
                        // FAuxQtyMust has already been negated for red bills, while FQtyMust is
                        // read straight from the row without a sign change.
                        ps.Add(StockOperatorDal.P("@FAuxQtyMust" + i, StockOperatorDal.Num(FAuxQtyMust)));
                        ps.Add(StockOperatorDal.P("@FQtyMust" + i, StockOperatorDal.Num(con[i].FQtyMust == null ? "0" : con[i].FQtyMust)));
                        sb.Append(string.Format(
                                                        SqlRemark.Sale_SCLLOut_ICStockBillEntry_Sql + "\r\n"
                                                        , FInterID
                                                        , i + 1
                                                        , "@FQty" + i
                                                        , "@FItemID" + i
                                                        , "@FStock" + i
                                                        , "''"
                                                        , 0
                                                        , 0
                                                        , 0
                                                        , "@FSCSPID" + i
                                                        , "@FAuxPropID" + i
                                                        , "@FKFDate" + i
                                                        , "@FPeriodDate" + i
                                                        , "@FKFPeriod" + i
                                                        , "@FUnitID" + i
                                                        , "@FBatchNo" + i
                                                        , 0
                                                        , 0
                                                        , "''"
                                                        , 0
                                                        , "''"
                                                        , "@FBarcode" + i
                                                        , "@FAuxQtyMust" + i
                                                        , SecQty
                                                        , "@FQtyMust" + i
                                                        , FEntrySelfD0385
                                                        , "@FCostOBJID" + i
                                                        , "@FNote" + i
                                                        , "@FAuxPrice" + i
                                                        , "@FPrice" + i)
                                    );
                    }
                    #endregion

                    #region 序列号处理
                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {
                        // Each row with serials gets its own temporary table named by row index,
                        // such as #SerialTable0, which is created, filled and dropped within the
                        // same batch.
                        sb.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                        // This is bound as text. For a row without a source bill, fDeliveryID
                        // still holds the value of the latest earlier source-backed row, or is
                        // empty if there was none.
                        ps.Add(StockOperatorDal.P("@FDeliveryID" + i, fDeliveryID));
                        string[] snlist = con[i].FPDASN.Split('|');
                        for (int n = 0; n < snlist.Length; n++)
                        {
                            if (!string.IsNullOrEmpty(snlist[n].ToString()))
                            {
                                //共用语句中带引号的文字位置填 ' + @参数 + '，值走参数
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + n, snlist[n].ToString()));
                                // For row 1's first serial, the spliced text is ' + @FSerialNum1_0
                                // + ', and batch number and date are spliced the same way. The 24
                                // matches the bill type used for the header, and i + 1 is the
                                // entry number.
                                sb.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n"
                           , 24
                           , "' + @FDeliveryID" + i + " + '"
                           , FInterID
                           , "@FItemID" + i
                           , "@FStock" + i
                           , "@FSCSPID" + i
                           , "' + @FSerialNum" + i + "_" + n + " + '"
                           , i + 1
                           , "@FAuxPropID" + i
                           , "' + @FBatchNo" + i + " + '"
                           , "' + @FKFDate" + i + " + '"
                           , "#SerialTable" + i
                           , 0
                           , 0
                           ));
                            }
                        }
                        // After all serials of the row are written, this statement links the
                        // outgoing serial list to entry i + 1 of this bill.
                        sb.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n"
                          , "@FItemID" + i
                          , FInterID
                          , i + 1
                          , 24));

                        sb.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                    }
                    #endregion
                }

                #region 添加其他表数据
                // Header parameters come from the first row only, so values that differ on later
                // rows are ignored.
                Condition head = con[0];
                sb.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql + "\r\n", FInterID));
                #region 更新 ICStockBill 表

                // fTranTypeID stays empty when no row referenced a source bill, and "0" is then
                // written as the header's source type.
                if (string.IsNullOrEmpty(fTranTypeID))
                {
                    fTranTypeID = "0";
                }

                sb.Append(string.Format(
                                                SqlRemark.Sale_SCLLOut_Sql + "\r\n"
                                                , FInterID
                                                , BillID
                                                , fTranTypeID
                                                )
                           );
                // These unsuffixed names belong to the header template. FROB goes through Num,
                // while the other header fields go as text with null turned into an empty string.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@Fdate", head.Fdate ?? ""), StockOperatorDal.P("@FSupplyID", head.FSupplyID ?? ""),
                    StockOperatorDal.P("@FSaleStyle", head.FSaleStyle ?? ""), StockOperatorDal.P("@FFManagerID", head.FFManagerID ?? ""),
                    StockOperatorDal.P("@FSManagerID", head.FSManagerID ?? ""), StockOperatorDal.P("@FUserID", head.FUserID ?? ""),
                    StockOperatorDal.P("@FMarketingStyle", head.FMarketingStyle ?? ""), StockOperatorDal.P("@FSettleDate", head.FSettleDate ?? ""),
                    StockOperatorDal.P("@FPurposeID", head.FPurposeID ?? ""), StockOperatorDal.P("@FStock", head.FStock ?? ""), StockOperatorDal.P("@FDeptID", head.FDeptID ?? ""),
                    StockOperatorDal.P("@FUse", head.FUse ?? ""), StockOperatorDal.P("@FExplanation", FExplanation), StockOperatorDal.P("@FROB", StockOperatorDal.Num(FROB)) });
                //更新单据上的审核日期在数据库中取
                sb.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", FInterID));
                sb.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", FInterID));

                #endregion
                #region 出库日志更新
                // Follow-up updates are queued only when some row had a source bill, and the
                // branch is picked by the source type read from the source list. A type without a
                // branch adds nothing.
                if (fDeliveryID != string.Empty && !string.IsNullOrEmpty(fTranTypeID))
                {
                    if (fTranTypeID == "83")
                    {
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql1 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql2 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql3 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql4 + "\r\n", FInterID));
                    } //销售订单
                    else if (fTranTypeID == "81")
                    {
                        // The second statement of this branch is keyed by the source bill id
                        // instead of the new bill's FInterID.
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql1 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql2 + "\r\n", fDeliveryID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql3 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql4 + "\r\n", FInterID));
                    }//生产入库单
                    else if (fTranTypeID == "2")
                    {
                        sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql1 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql2 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql3 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql4 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql5 + "\r\n", FInterID));
                    }
                    else if (fTranTypeID == "85")//其他生产生产作业单
                    {
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_SCRWUpdate_Sql + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_SCRWUpdate_Sql1 + "\r\n", FInterID));
                    }
                    else if (fTranTypeID == "1")//外购入库
                    {
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_WGRKUpdate_Sql1 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_WGRKUpdate_Sql2 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_WGRKUpdate_Sql3 + "\r\n", FInterID));
                    }
                    else if (fTranTypeID == "10")//其他入库单
                    {
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_QTRKUpdate_Sql1 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_QTRKUpdate_Sql2 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_QTRKUpdate_Sql3 + "\r\n", FInterID));
                        sb.Append(string.Format(SqlRemark.Sale_SCLLOut_QTRKUpdate_Sql4 + "\r\n", FInterID));
                    }
                }
                #endregion
                // Mirrors the check at the start: with the setting at "1", the inventory update is
                // queued in the same batch as the bill itself.
                if (objUpstock == "1")
                {
                    sb.Append(string.Format(SqlRemark.SCLL_Update_ICInventory_Sql + "\r\n", FInterID));
                }
                #endregion

                var sql = sb.ToString();
                // Everything queued above (entries, serials, header and follow-up updates) is sent
                // as one command with every collected parameter. Parameter names must be unique
                // across the batch, which the row suffixes provide.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sql, ps.ToArray()));
                // This sales-order statement runs on its own after the batch, through
                // BaseOperatorDal instead of as part of the ExecuteInTran call.
                if (fTranTypeID == "81")
                {
                    BaseOperatorDal.ExecuteSQL(string.Format(SqlRemark.Sale_Update_SEOrder_Sql6 + "\r\n", fDeliveryID));
                }
                errMsg = "OK!";
                // The success text carries both the bill number and the interior id. It is written
                // to the log and also returned in msg.Msg.
                string message = "PDA出库操作：FBillID:" + BillID + "FInterID:" + FInterID;
                LogHelper.WriteLog(App.PDAMobile, (con.Count > 0 ? con[0].FUserID : "-1"), message, BaseOperatorDal.Con);
                msg.IsSucess = true;
                msg.BillID = BillID;
                msg.Msg = message;
                return msg;
            }
            catch (Exception ex)
            {
                msg.Msg = errMsg = ex.Message;
                msg.IsSucess = false;
                return msg;
            }
        }
        #region 检查是否允许负库存
        /// <summary>
        /// 检查是否允许负库存
        /// </summary>
        private static bool CheckedICInventoryAction(List<Condition> conditions, out string errMsg)
        {

            // Builds one batch that creates #TempBill, inserts one row per condition, selects the
            // offending items and drops the table. The method returns false with a list of items
            // when a stock that forbids negative stock would go below zero.
            StringBuilder sb = new StringBuilder();
            sb.Append(" CREATE TABLE #TempBill " +
                " (FID INT IDENTITY (1,1)," +
                "FBrNo VARCHAR(10) NOT NULL DEFAULT('')," +
                "FInterID INT NOT NULL DEFAULT(0)," +
                "FEntryID INT NOT NULL DEFAULT(0)," +
                "FTranType INT NOT NULL DEFAULT(0)," +
                "FItemID INT NOT NULL DEFAULT(0)," +
                "FBatchNo NVARCHAR(255) NOT NULL DEFAULT('')," +
                "FMTONo NVARCHAR(255) NOT NULL DEFAULT('')," +
                "FAuxPropID INT NOT NULL DEFAULT(0)," +
                "FStockID INT NOT NULL DEFAULT(0)," +
                "FStockPlaceID INT NOT NULL DEFAULT(0)," +
                "FKFPeriod INT NOT NULL DEFAULT(0)," +
                "FKFDate VARCHAR(20) NOT NULL DEFAULT('')," +
                "FQty DECIMAL(28,10) NOT NULL DEFAULT(0)," +
                "FSecQty DECIMAL(28,10) NOT NULL DEFAULT(0) " +
                " ) ");
            // Numeric values are bound per row with the suffix i, while batch number and date are
            // written as literals into the insert text.
            List<SqlParameter> ps = new List<SqlParameter>();
            //创建临时表
            for (int i = 0; i < conditions.Count; i++)
            {
                string fSCSPID = conditions[i].FSCSPID == null ? "0" : conditions[i].FSCSPID;
                string fKFPeriod = conditions[i].FKFPeriod == null ? "0" : conditions[i].FKFPeriod;
                string FAuxPropID = conditions[i].FAuxPropID == null ? "0" : conditions[i].FAuxPropID;
                // Single quotes are doubled because these two values are placed inside quoted
                // literals in the insert text below.
                string fBatchNo = (conditions[i].FBatchNo ?? "").Replace("'", "''");
                string fKFDate = (conditions[i].FKFDate ?? "").Replace("'", "''");
                //红字领料单(FROB为-1)是退料，库存增加
                decimal fQty = conditions[0].FROB == "-1" ? -StockOperatorDal.Num(conditions[i].FQty) : StockOperatorDal.Num(conditions[i].FQty);
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(conditions[i].FItemID)), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                    StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(conditions[i].FStock)), StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(fSCSPID)),
                    StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(fKFPeriod)), StockOperatorDal.P("@FQty" + i, fQty) });

                sb.Append("INSERT INTO #TempBill\r\n");
                sb.Append("(FBrNo,FInterID,FEntryID,FTranType,FItemID\r\n");
                sb.Append(",FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID\r\n");
                sb.Append(",FKFPeriod,FKFDate,FQty,FSecQty)\r\n");
                sb.Append("VALUES\r\n");
                sb.Append("(\r\n");
                // The insert stores -1*@FQty, so a normal row of 5 enters as -5 (stock leaving),
                // and a red row already negated above enters as +5. The fixed values 1 and 21 fill
                // FInterID and FTranType, and FMTONo is always empty.
                sb.Append("'',"
                    + 1 + "," + i + 1 + "/*FEntryID*/,21,@FItemID" + i + "/*FItemID*/\r\n"
                    + ",'" + fBatchNo + "','',@FAuxPropID" + i
                    + "/*FAuxPropID*/,@FStock" + i + "/*FDCStockID*/,@FSCSPID" + i
                    + "/*ISNULL(u1.FDCSPID,0)*/\r\n"
                    + ",@FKFPeriod" + i + ",'" + fKFDate
                    + "',-1*@FQty" + i + "/*FQty*/,-1*@FQty" + i + "/*FSecQty*/)\r\n");
            }
            //查询实际库存
            sb.Append(@"
        SELECT t2.FName,t3.FName as FItemName,t3.FNumber 
        FROM 
           (SELECT FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate
          ,SUM(FQty) AS FQty,SUM(FSecQty) AS FSecQty   FROM #TempBill   GROUP BY FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate  ) u1 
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

            // Rows are grouped by item, batch, FMTONo, aux property, stock, place, FKFPeriod and
            // FKFDate, so several rows for the same item and place add up before the comparison. A
            // group is returned when the ICInventory quantity plus the group total is below zero
            // and its stock has FUnderStock = 0. For example, 3 on hand and two rows issuing 2
            // each give 3 + (-4) = -1, so the item is listed. A missing inventory row counts as 0.
            var data = StockOperatorDal.Query(sb.ToString(), ps.ToArray());
            if (data.Rows.Count > 0)
            {
                // Each offending item adds a line with its number and name after the heading.
                // Returning false then makes SCLL_Delivery stop before it builds its batch.
                errMsg = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！";
                foreach (DataRow item in data.Rows)
                {
                    errMsg += "\r\n" + item["FNumber"].ToString() + " " + item["FItemName"].ToString();
                }
                return false;
            }

            // An empty errMsg and a true result let SCLL_Delivery go on to build and run the bill.
            errMsg = string.Empty;
            return true;
        }
        #endregion
    }
}
