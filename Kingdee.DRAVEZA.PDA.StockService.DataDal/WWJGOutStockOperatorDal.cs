/*
 * Saves outsourced-processing outbound stock bills sent from a PDA, and supplies the lookup
 * queries used to pick a source outsourcing order. WWJG_Delivery checks every line (stock
 * location, serial numbers, matching order line) and builds one SQL batch. The batch holds entry
 * inserts, serial bindings, the header insert, order status updates and an optional inventory
 * update, and is sent once at the end through StockOperatorDal.ExecuteInTran. Client values are
 * bound as SqlParameters whose names carry the line index, while the SQL text comes from SqlRemark
 * templates filled by string.Format. When the save-updates-inventory setting reads "1",
 * CheckedICInventoryAction first refuses the bill if any warehouse that disallows negative stock
 * would drop below zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using System.Data;
using System.Data.SqlClient;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.DRAVEZA.Mobile.Helper;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// Stateless data-access helpers: every member is static and builds on the query helpers of
    /// BaseOperatorDal and StockOperatorDal.
    /// </summary>
    public class WWJGOutStockOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// 查询委外加工出库-选单-单据类型
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_WWJGOut_FSourTranType()
        {
            // Runs the fixed SqlRemark query without parameters and returns the source bill types
            // offered when picking a source.
            string sql = SqlRemark.WWJGOut_FSourTranType_Sql;
            return QueryToDataTable(sql);
        }

        #region  04:委外订单出库单

        /// <summary>
        /// 委外加工出库 - 选单 - 委外订单
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_WWJGOut_WWDD()
        {
            // Returns the whole outsourcing-order list unfiltered. WWJG_Delivery reuses this table
            // to match each order-linked line, reading the columns FSourBillNo, FItemID,
            // FSourEntryID and FSourTranTypeID from it, so those columns must remain in the query.
            string sql = SqlRemark.WWJGOut_WWDD_Sql;

            DataTable dt = QueryToDataTable(sql);

            return dt;
        }


        /// <summary>
        /// Runs WWJGOut_WWDD_JustID_Sql as it stands and returns its rows; it takes no filter.
        /// </summary>
        public static DataTable Search_WWJGOut_WWDD_JustID()
        {
            string sql = SqlRemark.WWJGOut_WWDD_JustID_Sql;

            return QueryToDataTable(sql);
        }

        /// <summary>
        /// 委外加工出库 - 选单 - 委外订单(按源单号)
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_WWJGOut_WWDD_WithID(Condition conditions)
        {
            // Filters by source bill number through @FBillNo. A null FSourBillNo is sent as an
            // empty string, so the parameter always carries a string value.
            return StockOperatorDal.Query(SqlRemark.WWJGOut_WWDD_WithID_Sql, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        #endregion

        /// <summary>
        /// Converts a quantity in the given unit into the secondary quantity by asking the
        /// database. It returns 0 when the query yields no rows, and each argument passes through
        /// StockOperatorDal.Num before binding.
        /// </summary>
        private static Decimal GetSecQty(string itemid, string unitid, string qty)
        {
            Decimal sesQty = 0;
            // The three placeholders are filled with parameter names, not values, so the SQL text
            // is the same on every call. The item, quantity and unit values arrive as the bound
            // parameters below, and the placeholder order is item, quantity, unit.
            string sql = string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID");
            DataTable dtSecQty = StockOperatorDal.Query(sql, StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)), StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)),
                StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));
            if (dtSecQty != null && dtSecQty.Rows.Count > 0)
            {

                // Only the first column of the first row is read; any further rows are ignored.
                sesQty = Convert.ToDecimal(dtSecQty.Rows[0][0]);

            }
            return sesQty;
        }

        /// <summary>
        /// 委外加工 --保存委外加工出库单
        /// </summary>
        /// <param name="con"></param>
        /// <param name="errMsg"></param>
        public static NotifyMsg WWJG_Delivery(List<Condition> con, out string errMsg)
        {

            NotifyMsg msg = new NotifyMsg();

            // The save-updates-inventory setting is read before the try block, so a failure of
            // this query reaches the caller as an exception instead of a NotifyMsg. Only the exact
            // string "1" turns on the negative-stock precheck and the inventory update appended
            // near the end.
            string FIsUpInvWhenSave = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            try
            {
                if (FIsUpInvWhenSave == "1")
                {
                    // Runs over all lines at once, before any single line is checked. A bill that
                    // would push a restricted warehouse negative is therefore refused before any
                    // SQL is built.
                    if (!CheckedICInventoryAction(con, out errMsg))
                    {
                        msg.IsSucess = false;
                        msg.Msg = errMsg;
                        return msg;
                    }
                }

                // Bill type 28 and the current time are passed to GetNewBillID to get the outbound
                // bill number. FInterID below is a separate internal key used by every statement
                // in the batch.
                Kingdee.K3.Dictionary parame = new Kingdee.K3.Dictionary();
                parame.Add("FBillType", "28");
                parame.Add("FDate", DateTime.Now);

                //出库单号
                string FBillID = BaseOperatorDal.GetNewBillID(parame, true, "");

                string FInterID = string.Empty;
                //新内码
                DataTable dtInterID = QueryToDataTable(SqlRemark.FNewInterID);

                // The new internal ID is inlined as literal text into the header, entry, serial
                // and update templates alike, so all rows of the batch share it.
                FInterID = dtInterID.Rows[0][0].ToString();
                string FSourInterID = string.Empty;//源单内码
                string FSourTranTypeID = string.Empty;
                double Fqty = 0, Fqty_total = 0;
                StringBuilder strSql = new StringBuilder();
                List<SqlParameter> ps = new List<SqlParameter>();

                //批量添加出库单明细
                strSql.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");
                for (int i = 0; i < con.Count; i++)
                {
                    // Optional numeric fields default to "0" and the barcode to an empty string
                    // when the client leaves them null.
                    string FSCSPID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;
                    string FAuxPropId = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;
                    string Fbarcode = con[i].FBarcode == null ? "" : con[i].FBarcode;
                    Condition condition = con[i];

                    //检查库位是否可用
                    msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(condition, out errMsg, false, true);
                    msg.Msg = errMsg;
                    if (!msg.IsSucess) return msg;


                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;
                    string FPrice = con[i].FPrice == null ? "0" : con[i].FPrice;
                    string FAuxTaxPrice = con[i].FAuxTaxPrice == null ? "0" : con[i].FAuxTaxPrice;
                    string FExplanation = "";

                    //检查序列号是否未入库及库存状态
                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {

                        // Serial numbers arrive as one pipe-separated string. Empty pieces, as in
                        // "A||B" or from a trailing pipe, are skipped. Each remaining serial must
                        // pass two lookups keyed by the line's item, warehouse, location,
                        // auxiliary property, batch and production date.
                        string[] fpdasnli = con[i].FPDASN.Split(new char[] { '|' });
                        DataTable dtserialnocount = null;
                        for (int k = 0; k < fpdasnli.Length; k++)
                        {
                            if (!string.IsNullOrEmpty(fpdasnli[k].ToString()))
                            {
                                string FStockID = con[i].FStock == null ? "0" : con[i].FStock;
                                string FStockPlaceID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;
                                //检查序列号是否未入库
                                dtserialnocount = StockOperatorDal.Search_ItemStockSerial(con[i].FItemID, FStockID, FStockPlaceID, fpdasnli[k].ToString(),
                                    FAuxPropId,
                                    con[i].FBatchNo, con[i].FKFDate);
                                // An empty result means the serial is not in this stock position.
                                // A null table is not treated as a failure.
                                if (dtserialnocount != null && dtserialnocount.Rows.Count == 0)
                                {
                                    msg.Msg = string.Format("该序列号{0}未入库或不可用。", fpdasnli[k].ToString());
                                    msg.IsSucess = false;
                                    return msg;
                                }

                                //检查序列号库存状态
                                dtserialnocount = StockOperatorDal.Search_ItemStockSnStatus(con[i].FItemID, FStockID, FStockPlaceID, fpdasnli[k].ToString(),
                                    FAuxPropId,
                                    con[i].FBatchNo, con[i].FKFDate);
                                // The second lookup checks the serial's stock status; if it finds
                                // no row, the not-audited message for that serial is returned.
                                if (dtserialnocount != null && dtserialnocount.Rows.Count == 0)
                                {
                                    msg.Msg = string.Format("该序列号{0}未审核！", fpdasnli[k].ToString());
                                    msg.IsSucess = false;
                                    return msg;
                                }
                            }
                        }
                    }

                    // A line counts as order-linked only when both the source bill number and the
                    // source type are non-empty. Otherwise it takes the branch that writes zeros
                    // for all source and order fields.
                    if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !string.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        //是否有源单信息
                        DataTable orderInfo;

                        #region 源单信息
                        string fsourTranType = con[i].FSourTranTypeID;
                        orderInfo = null;
                        // Only source type 1007105 is accepted; any other non-empty type rejects
                        // the whole bill.
                        if (fsourTranType == "1007105")//委外订单
                        {
                            orderInfo = Search_WWJGOut_WWDD();
                        }
                        else
                        {
                            errMsg = msg.Msg = "源单信息有误或者暂不支持该类型!";
                            msg.IsSucess = false;
                            return msg;
                        }

                        // The line must match an order row by bill number, item and source entry.
                        // The bill number sits inside quotes in the DataTable filter expression,
                        // while item and entry are inserted unquoted, so they must be numeric text
                        // for the expression to parse.
                        if (orderInfo.Rows.Count == 0 || orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "' And FItemID=" + con[i].FItemID + " And FSourEntryID=" + con[i].FSourEntryID).Count() == 0)
                        {
                            errMsg = msg.Msg = "订单信息未找到!";
                            msg.IsSucess = false;
                            return msg;
                        }
                        if (Fqty == 0)
                        {
                            Fqty = new Func<double>(() =>
                             {
                                 try
                                 {
                                     string k = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();
                                     double fq;
                                     double.TryParse(k, out fq);
                                     return fq;

                                 }
                                 catch
                                 {
                                     return 0;
                                 }

                             })();
                        }
                        #endregion
                        // The source type is taken from the first row of the order table, not from
                        // the matched row. The value left by the last order-linked line is the one
                        // the header uses.
                        FSourTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                        // The line's own FInterID is bound as @FSourInterID and kept in
                        // FSourInterID for the header step and the serial bindings.
                        string FSourInterId = con[i].FInterID == null ? "0" : con[i].FInterID;
                        string FOrderInterID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID;
                        string FOrderEntryID = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID;
                        string FOrderBillNo = con[i].FOrderBillNo == null ? "" : con[i].FOrderBillNo;
                        double fqty1 = 0, fqtymust = 0;
                        double.TryParse(con[i].FQty, out fqty1);
                        Fqty_total += fqty1;
                        FSourInterID = FSourInterId;
                        // FAuxQtyMust fills the FAuxQty slot for order-linked lines; text that
                        // fails to parse leaves 0 there.
                        double.TryParse(con[i].FAuxQtyMust, out fqtymust);//辅助单位 ，参考fauxqty
                        // The secondary quantity is looked up per line from item, unit and
                        // quantity, and is inlined into the SQL as a literal rather than bound.
                        decimal FSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);

                        #region 添加出库表
                        // Order reference parameters are added only in this branch. The shared
                        // per-line parameters are added after the if/else, so the template can
                        // reference both sets.
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo), StockOperatorDal.P("@FSourInterID" + i, StockOperatorDal.Num(FSourInterId)),
                            StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)), StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)),
                            StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)), StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo) });
                        strSql.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n",
                                   FInterID,               //FInterID,//新内码
                                   i + 1,                  //FEntryID行数
                                   "@FQty" + i,        //FQty--数量
                                   "@FItemID" + i,     //物料内码
                                   "@FStock" + i,      //仓库ID
                                   "' + @FSourBillNo" + i + " + '",   //源单单号
                                   FSourTranTypeID,       //来源类型
                                   "@FSourInterID" + i,           //Source InterID--源单InterID
                                   "@FSourEntryID" + i,   //Source EntryID
                                   "@FSCSPID" + i,                //FStockPlaceID (库位) --如果有启用库位管理,就需要有库位
                                   "@FAuxPropID" + i,                 //FAuxPropID 辅助属性
                                   "' + @FKFDate" + i + " + '",        //FKFDate--生产日期
                                   "' + @FPeriodDate" + i + " + '",    //FPeriodDate到期日
                                   "@FKFPeriod" + i,               //FKFPeriod 保质天数
                                   "@FUnitID" + i,        //FUnitID --出库表单明细.funitid(单位)
                                   "' + @FBatchNo" + i + " + '",    //FBatchNo --批次号
                                   "@FOrderInterID" + i,                     //FOrderInterID
                                   "@FOrderEntryID" + i,                     //FOrderEntryID
                                   "' + @FOrderBillNo" + i + " + '",          //FOrderBillNo
                                   "' + @FBarcode" + i + " + '",              //Fbarcode
                                   fqtymust,             //FAuxQty--数量
                                   FSecQty,              //FSecQty
                                   "@FAuxPrice" + i,             //FAuxPrice
                                   "@FAuxTaxPrice" + i,          //FAuxTaxPrice
                                   "' + @FNote" + i + " + '",          //FNote
                                   FExplanation,          //FExplanation
                                   "@FPrice" + i                  //FPrice
                            ));
                        #endregion
                    }
                    else
                    {
                        try
                        {
                            #region 添加出库表(没有订单)
                            // With no source order, the same entry template gets zeros and empty
                            // text for the source and order fields. FAuxQty is bound to @FQty, the
                            // line quantity, instead of FAuxQtyMust.
                            decimal FSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                            strSql.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n",
                                FInterID,               //FInterID,//新内码
                                i + 1,                  //FEntryID行数
                                "@FQty" + i,        //FQty--数量
                                "@FItemID" + i,     //物料内码
                                "@FStock" + i,      //仓库ID
                                "",   //源单单号
                                0,       //来源类型
                                0,           //Source InterID
                                0,   //Source EntryID
                                "@FSCSPID" + i,                //FStockPlaceID (库位) --如果有启用库位管理,就需要有库位
                                "@FAuxPropID" + i,                 //FAuxPropID 辅助属性
                                "' + @FKFDate" + i + " + '",        //FKFDate--生产日期
                                "' + @FPeriodDate" + i + " + '",    //FPeriodDate到期日
                                "@FKFPeriod" + i,               //FKFPeriod 保质期
                                "@FUnitID" + i,        //FUnitID --出库表单明细.funitid(单位)
                                "' + @FBatchNo" + i + " + '",    //FBatchNo --批次号
                                0,  //FOrderInterID
                                0,               //FOrderEntryID
                                "",          //FOrderBillNo
                                "' + @FBarcode" + i + " + '", //Fbarcode
                                "@FQty" + i,             //FAuxQty--数量
                                FSecQty,              //FSecQty--辅数量
                                "@FAuxPrice" + i,             //FAuxPrice
                                "@FAuxTaxPrice" + i,          //FAuxTaxPrice
                                "' + @FNote" + i + " + '",            //FNote
                                FExplanation,          //FExplanation
                                "@FPrice" + i                  //FPrice
                             ));
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // A failure while looking up the secondary quantity or formatting the
                            // entry ends the save, with the exception text in both msg and errMsg.
                            msg.Msg = errMsg = ex.Message;
                            msg.IsSucess = false;
                            return msg;
                        }
                    }

                    //本行客户端传来的值作参数，名字带行号；共用语句中带引号的文字位置填 ' + @参数 + '
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(condition.FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(condition.FItemID)),
                        StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(condition.FStock)), StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(FSCSPID)),
                        StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropId)), StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""),
                        StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                        StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FBatchNo" + i, condition.FBatchNo ?? ""), StockOperatorDal.P("@FBarcode" + i, Fbarcode),
                        StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)), StockOperatorDal.P("@FAuxTaxPrice" + i, StockOperatorDal.Num(FAuxTaxPrice)),
                        StockOperatorDal.P("@FNote" + i, con[i].FNote ?? ""), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });

                    #region 保存绑定出库表序列号




                    // Serial binding repeats the pipe split used for checking, so the same
                    // non-empty serials are written. Each line that has serials gets its own temp
                    // table, #SerialTable plus the line index, which is created, filled and
                    // dropped within the batch.
                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {
                        strSql.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                        // @FSNSourInterID holds the latest source inter ID seen so far in the
                        // loop. It is empty when no order-linked line has been handled yet.
                        ps.Add(StockOperatorDal.P("@FSNSourInterID" + i, FSourInterID));
                        string[] fpdasnli = con[i].FPDASN.Split(new char[] { '|' });
                        for (int k = 0; k < fpdasnli.Length; k++)
                        {
                            if (!string.IsNullOrEmpty(fpdasnli[k].ToString()))
                            {
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + k, fpdasnli[k].ToString()));
                                strSql.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n",
                                    28,//billtype
                                    "' + @FSNSourInterID" + i + " + '",
                                    FInterID,
                                    "@FItemID" + i,
                                    "@FStock" + i,
                                    "@FSCSPID" + i,
                                    "' + @FSerialNum" + i + "_" + k + " + '",
                                    i + 1,
                                    "@FAuxPropID" + i,
                                    "' + @FBatchNo" + i + " + '",
                                    "' + @FKFDate" + i + " + '",
                                    "#SerialTable" + i,
                                    0, 0));
                            }
                        }

                        // Once all serials of the line are staged, the serial list ID is updated
                        // for the item, the new FInterID, entry i + 1 and bill type 28. This
                        // happens before the line's temp table is dropped.
                        strSql.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n",
                                    "@FItemID" + i,
                                    FInterID,
                                    i + 1,
                                  28));

                        strSql.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                    }

                    #endregion


                }

                #region  添加出库单基本信息

                //查询出单据信息
                Condition cc = con[0];
                // Header fields come only from the first line, so department, purpose, supplier,
                // dates and users on later lines are ignored. An empty line list fails here, and
                // the catch below handles it.
                string FDeptID = con[0].FDeptID == null ? "0" : con[0].FDeptID;//出库部门
                string FPurposeID = con[0].FPurposeID == null ? "0" : con[0].FPurposeID;//用途
                //更新关联信息
                strSql.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql + "\r\n", FInterID));
                //保存表头

                if (string.IsNullOrEmpty(FSourTranTypeID))
                    FSourTranTypeID = "0";
                // A missing source type is written as 0. The header placeholders receive the
                // internal ID, the bill number and the source type; the remaining header values
                // are bound by name.
                strSql.Append(string.Format(SqlRemark.Sale_InsertWWStockBill_Sql + "\r\n", FInterID, FBillID, FSourTranTypeID));
                // Header parameter names have no line suffix, so they cannot clash with the
                // per-line names. Text values turn null into an empty string, while department and
                // purpose go through Num.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@Fdate", cc.Fdate ?? ""), StockOperatorDal.P("@FSupplyID", cc.FSupplyID ?? ""), StockOperatorDal.P("@FSaleStyle", cc.FSaleStyle ?? ""),
                    StockOperatorDal.P("@FFManagerID", cc.FFManagerID ?? ""), StockOperatorDal.P("@FSManagerID", cc.FSManagerID ?? ""), StockOperatorDal.P("@FUserID", cc.FUserID ?? ""),
                    StockOperatorDal.P("@FMarketingStyle", cc.FMarketingStyle ?? ""), StockOperatorDal.P("@FSettleDate", cc.FSettleDate ?? ""),
                    StockOperatorDal.P("@FDeptID", StockOperatorDal.Num(FDeptID)), StockOperatorDal.P("@FPurposeID", StockOperatorDal.Num(FPurposeID)) });

                //保存出库表FSettleDate
                strSql.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", FInterID));
                strSql.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", FInterID));//FUUID


                // The three order status updates are appended only when an order-linked line
                // supplied a source inter ID and the source type is 1007105. Each update is keyed
                // by the new FInterID.
                if (FSourInterID != string.Empty && !string.IsNullOrEmpty(FSourTranTypeID) && FSourTranTypeID == "1007105")
                {
                    #region 关联操作更新

                    //更新委外订单状态（订单关闭）
                    strSql.Append(string.Format(SqlRemark.WWOutStock_Update_WW_Sql2 + "\r\n", FInterID));
                    //更新委外订单状态 出库关闭
                    strSql.Append(string.Format(SqlRemark.WWOutStock_Update_WW_Sql3 + "\r\n", FInterID));
                    //更新委外订单状态
                    strSql.Append(string.Format(SqlRemark.WWOutStock_Update_WW_Sql4 + "\r\n", FInterID));

                    #endregion
                }

                #region  审核出库单(更新库存)

                // With the setting on, the inventory update for the new bill joins the same batch,
                // after the header and entries have been appended.
                if (FIsUpInvWhenSave == "1")
                {
                    strSql.Append(string.Format(SqlRemark.Sale_Update_ICInventory_Sql + "\r\n", FInterID));
                }
                //批量执行sql
                string dataSql = strSql.ToString();

                #endregion

                // Everything appended above is sent as one command with all parameters through
                // ExecuteInTran. An exception here lands in the catch below.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(dataSql, ps.ToArray()));
                errMsg = "OK!";

                #endregion
                // The log line and the success message both carry the bill number and the internal
                // ID; errMsg is set only to "OK!", while msg.Msg holds this text.
                string strMessage = "PDA出库操作：FBillID:" + FBillID + "FInterID:" + FInterID;
                Kingdee.DRAVEZA.Mobile.Helper.LogHelper.WriteLog(Kingdee.DRAVEZA.Mobile.Helper.App.PDA, con.Count > 0 ? con[0].FUserID : "-1", strMessage, BaseOperatorDal.Con);
                msg.IsSucess = true;
                msg.BillID = FBillID;
                msg.Msg = strMessage;

                return msg;
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including one from an empty line list, returns a
                // failed NotifyMsg with the exception message in both msg and errMsg.
                msg.Msg = errMsg = ex.Message;
                msg.IsSucess = false;
                return msg;
            }
        }

        /// <summary>
        /// 检查出库后是否出现不允许的负库存
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private static bool CheckedICInventoryAction(List<Condition> conditions, out string errMsg)
        {
            // Models the outbound bill in a temp table with negated quantities. It then reports
            // every stock position in a warehouse with FUnderStock = 0 whose current inventory
            // plus that change falls below zero. All statements run in one query call, which also
            // drops the temp table.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" CREATE TABLE #TempBill " +
                "(FID INT IDENTITY (1,1)," +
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
                "FSecQty DECIMAL(28,10) NOT NULL DEFAULT(0)" +
                " ) ");
            List<SqlParameter> ps = new List<SqlParameter>();
            for (int i = 0; i < conditions.Count; i++)
            {
                string FSCSPID = conditions[i].FSCSPID == null ? "0" : conditions[i].FSCSPID;
                string FKFPeriod = conditions[i].FKFPeriod == null ? "0" : conditions[i].FKFPeriod;
                string FAuxPropId = conditions[i].FAuxPropID == null ? "0" : conditions[i].FAuxPropID;
                // Quotes are doubled because batch number and production date are written into the
                // SQL text as literals. A null value concatenates as empty text, giving ''.
                string FBatchNo = conditions[i].FBatchNo == null ? null : conditions[i].FBatchNo.Replace("'", "''");
                string FKFDate = conditions[i].FKFDate == null ? null : conditions[i].FKFDate.Replace("'", "''");
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(conditions[i].FItemID)), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropId)),
                    StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(conditions[i].FStock)), StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(FSCSPID)),
                    StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)), StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(conditions[i].FQty)) });

                strSql.Append("INSERT INTO #TempBill\r\n");
                strSql.Append("(FBrNo,FInterID,FEntryID,FTranType,FItemID\r\n");
                strSql.Append(",FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID\r\n");
                strSql.Append(",FKFPeriod,FKFDate,FQty,FSecQty)\r\n");
                strSql.Append("VALUES\r\n");
                strSql.Append("(\r\n");
                strSql.Append("'',");  //FBrNo
                // Every temp row uses internal ID 1 and transaction type 21.
                strSql.Append(1 + ",");      //FInterID
                strSql.Append(i + "" + 1 + "/*FEntryID*/,21,@FItemID" + i
                    + "/*FItemID*/\r\n");
                strSql.Append(",'" + FBatchNo + "'" + ",''"
                    + ",@FAuxPropID" + i + "/*FAuxPropID*/,@FStock" + i + "/*FDCStockID*/,@FSCSPID" + i + "/*ISNULL(u1.FDCSPID,0)*/\r\n");
                // Both FQty and FSecQty are set to minus the line quantity, so the check compares
                // stock against the primary quantity only.
                strSql.Append(",@FKFPeriod" + i + ",'" + FKFDate + "',-1*@FQty" + i + "/*FQty*/,-1*@FQty" + i + "/*FSecQty*/)\r\n");

            }
            // Rows are grouped by item, batch, MTO number, auxiliary property, warehouse,
            // location, shelf life and production date, so lines drawing on the same position are
            // summed. With 5 in stock and two lines of 3 and 4, the sum is -7, and 5 - 7 = -2
            // flags the item. A position with no ICInventory row counts as 0, so any outbound
            // quantity there is flagged. A warehouse missing from t_Stock never passes the
            // FUnderStock filter.
            strSql.Append(@"
        SELECT t2.FName,t3.FName as FItemName,t3.FNumber 
        FROM 
           (SELECT FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate          ,SUM(FQty) AS FQty,SUM(FSecQty) AS FSecQty   FROM #TempBill   GROUP BY FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate  ) u1 
        INNER JOIN t_ICItem t3 on u1.FItemID =t3.FItemID   
        LEFT JOIN
           ICInventory t1 
            ON t1.FItemID=u1.FItemID AND t1.FBatchNo=u1.FBatchNo AND t1.FMTONo=u1.FMTONo AND t1.FAuxPropID=u1.FAuxPropID     AND t1.FStockID=u1.FStockID AND t1.FStockPlaceID=u1.FStockPlaceID      AND t1.FKFPeriod=u1.FKFPeriod AND t1.FKFDate=u1.FKFDate   
        LEFT JOIN dbo.t_Stock t2 ON u1.FStockID=t2.FItemID 
        WHERE 
        (ISNULL(t1.FQty,0)+ISNULL(u1.FQty,0))<0 
        AND 
        t2.FUnderStock=0

        DROP TABLE #TempBill
        
");
            DataTable dt = StockOperatorDal.Query(strSql.ToString(), ps.ToArray());
            // Each offending group adds one line of item number and name to the message. An item
            // short in several positions therefore appears more than once.
            if (dt.Rows.Count > 0)
            {
                errMsg = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！";
                foreach (DataRow item in dt.Rows)
                {
                    errMsg = errMsg + "\r\n" + item["FNumber"].ToString() + " " + item["FItemName"].ToString();
                }
                return false;
            }
            else
            {
                // On success the method returns true with an empty message, and WWJG_Delivery does
                // not use that message.
                errMsg = string.Empty;
                return true;
            }
        }
    }
}
