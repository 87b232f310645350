/*
 * Data access for PDA sales work: lookup lists, undelivered source bills, saving a sales outbound
 * bill, product serial numbers tied to logistics orders, and repair in and out. Reads go through
 * parameterized StockOperatorDal.Query calls or QueryToDataTable. Sales_Delivery instead validates
 * each line, then builds one SQL batch from SqlRemark templates with string.Format. The batch
 * holds #SerialNO, per-line entry and serial statements, relate data, header, settle date, UUID,
 * source writeback and, when stock updates at save, inventory. That batch and a parameterized
 * header update run together through ExecuteInTran; the repair methods likewise check each serial
 * before running their writes in one call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Kingdee.K3;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 销售发货、产品序列号与返修的数据访问类
    /// </summary>
    public class Sales_DeliveryOperator : BaseOperatorDal
    {
        /// <summary>
        /// 销售方式、销售业务类型、销售组织的辅助资料类别
        /// </summary>
        private const int SaleStyleTypeID = 101;
        private const int MarketingStyleTypeID = 102;
        private const int SaleOrganizationTypeID = 103;

        #region 基础资料
        /// <summary>
        /// 销售出库的源单类型
        /// </summary>
        public static DataTable Search_Sale_FSourTranType()
        {
            // Runs the query text with no parameters and returns its rows as a DataTable.
            return QueryToDataTable(SqlRemark.Sale_FSourTranType_Sql);
        }

        /// <summary>
        /// 销售方式
        /// </summary>
        public static DataTable Search_SaleStype()
        {
            // Same Stock_SubMessage_Sql as the other two lookups, filtered by type 101.
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, StockOperatorDal.P("@FTypeID", SaleStyleTypeID));
        }

        /// <summary>
        /// 销售业务类型
        /// </summary>
        public static DataTable Search_Sale_BussinessStype()
        {
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, StockOperatorDal.P("@FTypeID", MarketingStyleTypeID));
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public static DataTable Search_Sale_Organization()
        {
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, StockOperatorDal.P("@FTypeID", SaleOrganizationTypeID));
        }
        #endregion

        #region 源单
        /// <summary>
        /// 未出库完的销售订单分录
        /// </summary>
        public static DataTable Search_Sale_SEOrder()
        {
            // Sends an empty string for @FBillNo, whereas the WithID methods send null through
            // BillNoParam when no number is given; which rows each value yields is decided inside
            // Sale_SEOrder_Sql.
            return StockOperatorDal.Query(SqlRemark.Sale_SEOrder_Sql, StockOperatorDal.P("@FBillNo", ""));
        }

        public static DataTable Search_Sale_SEOrder_JustID()
        {
            // Parameterless variant; its query text is separate from Sale_SEOrder_Sql.
            return QueryToDataTable(SqlRemark.Sale_SEOrder_JustID_Sql);
        }

        public static DataTable Search_Sale_SEOrder_WithID(Condition conditions)
        {
            // Looks up the order lines of the condition's FSourBillNo; Sales_Delivery calls it
            // once for each line with source type 81.
            return StockOperatorDal.Query(SqlRemark.Sale_SEOrder_Sql, BillNoParam(conditions));
        }

        /// <summary>
        /// 未出库完的发货通知单
        /// </summary>
        public static DataTable Search_Sale_SEOutStock_JustID()
        {
            return QueryToDataTable(SqlRemark.Sale_SEOutStock_JustID_Sql);
        }

        public static DataTable Search_Sale_SEOutStock_WithID(Condition conditions)
        {
            // Same pattern as the order lookup, used by Sales_Delivery for source type 83.
            return StockOperatorDal.Query(SqlRemark.Sale_SEOutStock_Sql, BillNoParam(conditions));
        }

        /// <summary>
        /// 未出库完的产品入库单(即扫即发)
        /// </summary>
        public static DataTable Search_Sale_Product_ICStockBill_JustID()
        {
            return QueryToDataTable(SqlRemark.Sale_Product_ICStockBill_JustID_Sql);
        }

        public static DataTable Search_Sale_Product_ICStockBill_WithID(Condition conditions)
        {
            // Used by Sales_Delivery for source type 2, a product inbound bill delivered straight
            // after scanning.
            return StockOperatorDal.Query(SqlRemark.Sale_Product_ICStockBill_Sql, BillNoParam(conditions));
        }

        /// <summary>
        /// 单据编号；没给编号时(NULL)不取任何单据
        /// </summary>
        private static SqlParameter BillNoParam(Condition conditions)
        {
            // Both a null and an empty FSourBillNo become null, so no caller can search for an
            // empty bill number.
            return StockOperatorDal.P("@FBillNo", string.IsNullOrEmpty(conditions.FSourBillNo) ? null : conditions.FSourBillNo);
        }
        #endregion

        #region 销售出库
        /// <summary>
        /// 销售出库：按源单(销售订单81、发货通知83、产品入库2)或直接生成销售出库单，回写源单、序列号和即时库存
        /// </summary>
        public static NotifyMsg Sales_Delivery(List<Condition> con, ref string errMsg)
        {
            // Starts empty; every early return below sets IsSucess to false and puts the same text
            // in errMsg and Msg.
            NotifyMsg msg = new NotifyMsg();
            // The profile query wraps a missing setting in ISNULL(...,'0'), so it returns one row.
            // Only the exact text "1" turns on both the stock pre-check and the inventory
            // statement near the end.
            string isUpstockWhenSave = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            if (isUpstockWhenSave == "1")
            {
                // Checks all lines against stock before anything is built, so a shortage stops the
                // save with no SQL executed.
                if (!OthersOutStockOperatorDal.CheckedICInventoryAction(con, out errMsg))
                {
                    msg.IsSucess = false;
                    msg.Msg = errMsg;
                    return msg;
                }
            }

            // Bill type 21 and the current time feed GetNewBillID, which yields the bill number.
            // The internal ID comes separately from GetICMaxNum through FNewInterID, and both are
            // fetched before the per-line checks.
            Dictionary param = new Dictionary();
            param.Add("FBillType", "21");
            param.Add("FDate", DateTime.Now);
            string fBillID = GetNewBillID(param, true, "");
            string fInterID = QueryToDataTable(SqlRemark.FNewInterID).Rows[0][0].ToString();

            // Stays empty while no line has a source bill, which is what skips the writeback
            // block. Otherwise both values hold those of the last sourced line processed.
            string fSourceInterID = string.Empty;
            string fSourceTranTypeID = string.Empty;
            // fSourceBillQty is the first source bill's total FAuxQty and fBillQty the sum of FQty
            // over sourced lines; their ratio becomes Percent, e.g. 50 of 200 gives "25%".
            double fSourceBillQty = 0;
            double fBillQty = 0;

            StringBuilder sb = new StringBuilder();
            // #SerialNO is created once at the top of the batch because every serial statement for
            // every line inserts into it.
            sb.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");
            // Entry numbers are i + 1, so entries are numbered from 1 in list order, and the same
            // number keys the serial and SNList statements for the line.
            for (int i = 0; i < con.Count; i++)
            {
                Condition c = con[i];
                // Optional fields that are null default to "0" or an empty string before SqlNumber
                // or SqlText formats them. Required fields such as FItemID, FStock and FQty are
                // formatted as they come.
                string fSCSPID = c.FSCSPID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FSCSPID);
                string fKFPeriod = c.FKFPeriod == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FKFPeriod);
                string fAuxPropID = c.FAuxPropID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FAuxPropID);
                string fBarCode = c.FBarcode == null ? "" : OthersOutStockOperatorDal.SqlText(c.FBarcode);
                string fItemID = OthersOutStockOperatorDal.SqlNumber(c.FItemID);
                string fStock = OthersOutStockOperatorDal.SqlNumber(c.FStock);
                string fQty = OthersOutStockOperatorDal.SqlNumber(c.FQty);
                string fUnitID = OthersOutStockOperatorDal.SqlNumber(c.FUnitID);
                // Batch number and production date are put inside quotes by the entry and serial
                // templates themselves.
                string fBatchNo = OthersOutStockOperatorDal.SqlText(c.FBatchNo);
                string fKFDate = OthersOutStockOperatorDal.SqlText(c.FKFDate);
                string fPeriodDate = OthersOutStockOperatorDal.SqlText(c.FPeriodDate);
                string fAuxPrice = c.FAuxPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FAuxPrice);
                string fPrice = c.FPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FPrice);
                string fTaxPrice = c.FAuxTaxPrice == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FAuxTaxPrice);
                string fNote = c.FNote == null ? "" : OthersOutStockOperatorDal.SqlText(c.FNote);

                // Each line's stock and place are checked in order; the first failure returns its
                // message and nothing is written.
                msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(c, out errMsg, false, true);
                msg.Msg = errMsg;
                if (!msg.IsSucess)
                {
                    return msg;
                }

                #region 检查序列号状态
                // Serial numbers are '|'-separated and empty pieces are skipped, so "A|B|" checks
                // A and B. Each must pass two lookups in turn at the line's stock, place, batch,
                // aux property and production date. The first failure returns a message naming
                // that serial.
                if (!string.IsNullOrEmpty(c.FPDASN))
                {
                    foreach (string sn in c.FPDASN.Split('|'))
                    {
                        if (string.IsNullOrEmpty(sn))
                        {
                            continue;
                        }
                        DataTable dtSN = StockOperatorDal.Search_ItemStockSerial(c.FItemID, c.FStock, c.FSCSPID, sn, fAuxPropID, c.FBatchNo, c.FKFDate);
                        if (dtSN.Rows.Count == 0)
                        {
                            msg.Msg = errMsg = string.Format("该序列号{0}未入库或不可用。", sn);
                            msg.IsSucess = false;
                            return msg;
                        }
                        dtSN = StockOperatorDal.Search_ItemStockSnStatus(c.FItemID, c.FStock, c.FSCSPID, sn, fAuxPropID, c.FBatchNo, c.FKFDate);
                        if (dtSN.Rows.Count == 0)
                        {
                            msg.Msg = errMsg = string.Format("该序列号{0}未审核！", sn);
                            msg.IsSucess = false;
                            return msg;
                        }
                    }
                }
                #endregion

                // A line needs both a source number and a source type to be linked; with either
                // missing it is saved through the unlinked branch below.
                if (!string.IsNullOrEmpty(c.FSourBillNo) && !string.IsNullOrEmpty(c.FSourTranTypeID))
                {
                    //源单类型 81 销售订单 83 发货通知单 2 产品入库单(即扫即发)
                    DataTable orderInfo;
                    // Only 81, 83 and 2 are accepted; any other type stops the whole save.
                    switch (c.FSourTranTypeID)
                    {
                        case "81":
                            orderInfo = Search_Sale_SEOrder_WithID(c);
                            break;
                        case "83":
                            orderInfo = Search_Sale_SEOutStock_WithID(c);
                            break;
                        case "2":
                            orderInfo = Search_Sale_Product_ICStockBill_WithID(c);
                            break;
                        default:
                            msg.Msg = errMsg = "源单信息有误或者暂不支持该类型!";
                            msg.IsSucess = false;
                            return msg;
                    }
                    // The source bill is queried again for each sourced line and must contain a
                    // row with this line's item and source entry; an empty result also fails.
                    if (orderInfo.Rows.Count == 0 || orderInfo.Select("FItemID=" + fItemID + " And FSourEntryID=" + OthersOutStockOperatorDal.SqlNumber(c.FSourEntryID)).Length == 0)
                    {
                        msg.Msg = errMsg = "订单信息未找到!";
                        msg.IsSucess = false;
                        return msg;
                    }
                    // Set only from the first sourced line, so later lines from other source bills
                    // add to fBillQty but not to the total, and Percent is measured against the
                    // first bill.
                    if (fSourceBillQty == 0)
                    {
                        double.TryParse(orderInfo.Compute("sum(FAuxQty)", "").ToString(), out fSourceBillQty);
                    }

                    // The type written into the entry comes from the query result, not from the
                    // condition, and is overwritten by each sourced line.
                    fSourceTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                    fSourceInterID = c.FInterID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FInterID);
                    string fOrderInterID = c.FOrderInterID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FOrderInterID);
                    string fOrderEntryID = c.FOrderEntryID == null ? "0" : OthersOutStockOperatorDal.SqlNumber(c.FOrderEntryID);
                    string fOrderBillNo = c.FOrderBillNo == null ? "" : OthersOutStockOperatorDal.SqlText(c.FOrderBillNo);

                    // A value that does not parse leaves qty or fAuxQtyMust at 0, while the raw
                    // FQty text still goes into the entry insert.
                    double qty = 0;
                    double.TryParse(c.FQty, out qty);
                    fBillQty += qty;
                    double fAuxQtyMust = 0;
                    double.TryParse(c.FAuxQtyMust, out fAuxQtyMust);
                    // The second quantity is computed for the line's item, unit and quantity and
                    // written as {21}.
                    decimal fSecQty = OthersOutStockOperatorDal.GetSecQty(c.FItemID, c.FUnitID, c.FQty);

                    // Argument order follows the template's numbered placeholders; the summary
                    // {25} is left empty.
                    sb.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n", fInterID, i + 1, fQty, fItemID, fStock, OthersOutStockOperatorDal.SqlText(c.FSourBillNo), fSourceTranTypeID,
                        fSourceInterID, OthersOutStockOperatorDal.SqlNumber(c.FSourEntryID), fSCSPID, fAuxPropID, fKFDate, fPeriodDate, fKFPeriod, fUnitID, fBatchNo, fOrderInterID, fOrderEntryID,
                        fOrderBillNo, fBarCode, fAuxQtyMust, fSecQty, fAuxPrice, fTaxPrice, fNote, "", fPrice));
                }
                else
                {
                    // Without a source, the source and order fields are 0 or empty, and the due
                    // quantity {20} takes the line's own quantity.
                    decimal fSecQty = OthersOutStockOperatorDal.GetSecQty(c.FItemID, c.FUnitID, c.FQty);
                    sb.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n", fInterID, i + 1, fQty, fItemID, fStock, "", 0, 0, 0, fSCSPID, fAuxPropID,
                        fKFDate, fPeriodDate, fKFPeriod, fUnitID, fBatchNo, 0, 0, "", fBarCode, fQty, fSecQty, fAuxPrice, fTaxPrice, fNote, "", fPrice));
                }

                #region 序列号出库
                // Each line gets its own table, "#SerialTable0" for line index 0. Every serial is
                // moved with type 21 and 0 for the transfer stock and place, so it must be in
                // stock at this line's stock and place, and it is marked out. The SNList update
                // then covers entry i + 1 of type 21, and the table is dropped before the next
                // line.
                if (!string.IsNullOrEmpty(c.FPDASN))
                {
                    sb.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                    foreach (string sn in c.FPDASN.Split('|'))
                    {
                        if (!string.IsNullOrEmpty(sn))
                        {
                            sb.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n", 21, fSourceInterID, fInterID, fItemID, fStock, fSCSPID, OthersOutStockOperatorDal.SqlText(sn), i + 1, fAuxPropID, fBatchNo, fKFDate, "#SerialTable" + i, 0, 0));
                        }
                    }
                    sb.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n", fItemID, fInterID, i + 1, 21));
                    sb.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                }
                #endregion
            }

            #region 单据头
            // Header values come from the first line only; the customer falls back to FCustID when
            // FSupplyID is null.
            Condition head = con[0];
            string fSupplyID = head.FSupplyID == null ? head.FCustID : head.FSupplyID;
            // Appended after all entry inserts because it converts their quantities, and before
            // the header insert, which reads MAX(FSourTranType) from the entries.
            sb.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql + "\r\n", fInterID));
            // Gives the header template a number when no line had a source.
            if (string.IsNullOrEmpty(fSourceTranTypeID))
            {
                fSourceTranTypeID = "0";
            }
            // A blank date makes the template use today's date; a blank settle date is stored as
            // NULL and then filled from FDate by the next statement.
            sb.Append(string.Format(SqlRemark.Sale_InsertICStockBill_Sql + "\r\n", fInterID, fBillID, OthersOutStockOperatorDal.SqlText(head.Fdate),
                OthersOutStockOperatorDal.SqlNumber(fSupplyID ?? "0"), OthersOutStockOperatorDal.SqlNumber(head.FSaleStyle ?? "0"), OthersOutStockOperatorDal.SqlNumber(head.FFManagerID ?? "0"),
                OthersOutStockOperatorDal.SqlNumber(head.FSManagerID ?? "0"), OthersOutStockOperatorDal.SqlNumber(head.FUserID ?? "0"), OthersOutStockOperatorDal.SqlNumber(head.FMarketingStyle ?? "0"),
                OthersOutStockOperatorDal.SqlText(head.FSettleDate)));
            sb.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", fInterID));
            // Gives the new header a fresh NEWID() in FUUID, replacing the empty string the insert
            // wrote.
            sb.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", fInterID));
            #endregion

            #region 回写源单
            // Runs only when some line had a source. For sales orders the second statement is
            // filled with the source bill's internal ID, and every other statement with this
            // bill's.
            if (fSourceInterID != string.Empty)
            {
                if (fSourceTranTypeID == "81")
                {
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql1 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql2 + "\r\n", fSourceInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql3 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql4 + "\r\n", fInterID));
                }
                else if (fSourceTranTypeID == "83")
                {
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql1 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql2 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql3 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_SEOutStock_Sql4 + "\r\n", fInterID));
                }
                else if (fSourceTranTypeID == "2")
                {
                    sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql1 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql2 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql3 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql4 + "\r\n", fInterID));
                    sb.Append(string.Format(SqlRemark.Sale_Update_Product_ICStockBill_Sql5 + "\r\n", fInterID));
                }
            }
            #endregion

            // Placed after the header insert because the inventory statement ends by setting
            // FUpStockWhenSave on that header.
            if (isUpstockWhenSave == "1")
            {
                sb.Append(string.Format(SqlRemark.Sale_Update_ICInventory_Sql + "\r\n", fInterID));
            }

            //部门、业务员、摘要
            SqlCommand headCmd = StockOperatorDal.Command(SqlRemark.Sale_UpdateICStockBillHead_Sql, StockOperatorDal.P("@FInterID", Convert.ToInt32(fInterID)),
                StockOperatorDal.P("@FDeptID", StockOperatorDal.Id(head.FDeptID)), StockOperatorDal.P("@FEmpID", StockOperatorDal.Id(head.FEmpID)),
                StockOperatorDal.P("@FExplanation", head.FExplanation ?? ""));

            try
            {
                // The batch and the parameterized header update go to one ExecuteInTran call, the
                // batch first since the update needs the header row it inserts.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sb.ToString()), headCmd);
                if (fSourceTranTypeID == "81")
                {
                    // Runs through ExecuteSQL after the transactional call returns, for sales
                    // orders only, with the source bill's internal ID. An exception here also
                    // lands in the catch below and is reported as a failure.
                    ExecuteSQL(string.Format(SqlRemark.Sale_Update_SEOrder_Sql6 + "\r\n", fSourceInterID));
                }
            }
            catch (Exception ex)
            {
                // On failure errMsg and Msg carry the exception text and nothing is logged.
                msg.Msg = errMsg = ex.Message;
                msg.IsSucess = false;
                return msg;
            }
            // Skipped when no line was sourced or the source total is 0, so Percent stays unset
            // instead of dividing by zero.
            if (fSourceBillQty != 0)
            {
                msg.Percent = ((fBillQty / fSourceBillQty) * 100) + "%";
            }
            // errMsg is "OK!" while Msg carries the logged text with the bill number and internal
            // ID.
            errMsg = "OK!";
            string strMsg = "PDA出库操作：FBillID:" + fBillID + "FInterID:" + fInterID;
            // Logged under the first line's user.
            LogHelper.WriteLog(App.PDA, head.FUserID, strMsg, Con);
            msg.IsSucess = true;
            msg.BillID = fBillID;
            msg.Msg = strMsg;
            return msg;
        }

        #endregion

        #region 产品序列号
        /// <summary>
        /// 按序列号查询发货信息
        /// </summary>
        public static DataTable SearchPDASNInfoBySn(Condition condition)
        {
            // A null serial is sent as an empty string, as in the other lookups here.
            return StockOperatorDal.Query(SqlRemark.PDASN_InfoBySn_Sql, StockOperatorDal.P("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 按物流单号查询序列号
        /// </summary>
        public static DataTable SearchPDASNInfoByOrder(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDASN_InfoByOrder_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? ""));
        }

        /// <summary>
        /// 按物流单号查询物料
        /// </summary>
        public static DataTable SearchPDASNItemInfoByOrder(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDASN_ItemInfoByOrder_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? ""));
        }

        /// <summary>
        /// 物流单号下某物料的序列号
        /// </summary>
        public static DataTable PDASNInfo(Condition condition)
        {
            // The item ID goes through Id() while the logistics number is passed as text.
            return StockOperatorDal.Query(SqlRemark.PDASN_Info_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? ""),
                StockOperatorDal.P("@FItemID", StockOperatorDal.Id(condition.FItemID)));
        }

        /// <summary>
        /// 为物流单号下的物料登记序列号
        /// </summary>
        public static bool UpdatePDASNByOrder(Condition condition)
        {
            SqlCommand cmd = StockOperatorDal.Command(SqlRemark.PDASN_UpdateByOrder_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? ""),
                StockOperatorDal.P("@FItemID", StockOperatorDal.Id(condition.FItemID)), StockOperatorDal.P("@FPDASN", condition.FPDASN ?? ""));
            // True only when ExecuteInTran returns a count above zero.
            return StockOperatorDal.ExecuteInTran(cmd) > 0;
        }

        /// <summary>
        /// 删除序列号
        /// </summary>
        public static bool DeletePDASNBySN(List<Condition> conditions)
        {
            try
            {
                List<SqlCommand> cmds = new List<SqlCommand>();
                // One command per condition, all given to a single ExecuteInTran call; any
                // exception returns false and its message is dropped.
                foreach (Condition c in conditions)
                {
                    SqlCommand cmd = StockOperatorDal.Command(SqlRemark.PDASN_DeleteBySn_Sql, StockOperatorDal.P("@FPDASN", c.FPDASN ?? ""));
                    cmds.Add(cmd);
                }
                StockOperatorDal.ExecuteInTran(cmds.ToArray());
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 返修
        /// <summary>
        /// 返修入库前：按序列号查询已发货且不在返修中的产品
        /// </summary>
        public static DataTable SearchPDASNInfoBySn_RepairIn(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDARepair_InInfo_Sql, StockOperatorDal.P("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 返修出库前：按序列号查询在修的产品
        /// </summary>
        public static DataTable SearchPDASNInfoBySn_RepairOut(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDARepair_OutInfo_Sql, StockOperatorDal.P("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 返修入库：为每个序列号登记一条在修记录
        /// </summary>
        public static bool PDARepair_In(List<Condition> conditions, ref string errMsg)
        {
            // Checks with the same query SearchPDASNInfoBySn_RepairIn uses, so a serial that
            // search would not list is refused.
            return Repair(conditions, SqlRemark.PDARepair_InInfo_Sql, SqlRemark.PDARepair_In_Sql, "序列号{0}所在的订单未发货或已在返修中！", ref errMsg);
        }

        /// <summary>
        /// 返修出库：在修记录标记为已出库
        /// </summary>
        public static bool PDARepair_Out(List<Condition> conditions, ref string errMsg)
        {
            // Checks with the query SearchPDASNInfoBySn_RepairOut uses.
            return Repair(conditions, SqlRemark.PDARepair_OutInfo_Sql, SqlRemark.PDARepair_Out_Sql, "序列号{0}不在返修中！", ref errMsg);
        }

        /// <summary>
        /// 每个序列号须在 checkSql 中查得到（否则 errMsg 为 refusal），然后在一个事务里执行 sql
        /// </summary>
        private static bool Repair(List<Condition> conditions, string checkSql, string sql, string refusal, ref string errMsg)
        {
            List<SqlCommand> cmds = new List<SqlCommand>();
            foreach (Condition c in conditions)
            {
                // All serials are checked before any write, outside the later transactional call.
                // The first one not found stops with the refusal text filled with that serial.
                if (StockOperatorDal.Query(checkSql, StockOperatorDal.P("@FPDASN", c.FPDASN ?? "")).Rows.Count == 0)
                {
                    errMsg = string.Format(refusal, c.FPDASN);
                    return false;
                }
                SqlCommand cmd = StockOperatorDal.Command(sql, StockOperatorDal.P("@FPDASN", c.FPDASN ?? ""));
                cmds.Add(cmd);
            }
            try
            {
                // Runs only when every serial passed; an exception's text is returned in errMsg.
                StockOperatorDal.ExecuteInTran(cmds.ToArray());
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            // Success clears errMsg.
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// 记录返修产品的故障原因
        /// </summary>
        public static bool Insert_BreakenReason(Condition condition)
        {
            // FSourInterId is passed as given, while the other IDs go through Id().
            SqlCommand cmd = StockOperatorDal.Command(SqlRemark.PDARepair_BreakenReason_Sql, StockOperatorDal.P("@FInterID", StockOperatorDal.Id(condition.FInterID)), StockOperatorDal.P("@FSourceInterId", condition.FSourInterId),
                StockOperatorDal.P("@FItemID", StockOperatorDal.Id(condition.FItemID)), StockOperatorDal.P("@FFailureCause", condition.FFailureCause ?? ""));
            // Same positive-count rule as UpdatePDASNByOrder.
            return StockOperatorDal.ExecuteInTran(cmd) > 0;
        }
        #endregion
    }
}
