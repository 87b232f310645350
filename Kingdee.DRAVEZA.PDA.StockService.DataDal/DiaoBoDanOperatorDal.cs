/*
 * Builds and saves a stock bill that moves items from an outgoing stock and place to an incoming
 * one, using rows sent from a handheld client, and offers lookup queries for candidate source
 * bills. DiaoBoDan drives the save: it optionally runs the negative-stock check in
 * CheckedICInventoryAction, obtains a bill number and internal ID, and validates each row's stock
 * place and serial numbers. It then appends entry inserts, serial-number updates, source-bill
 * updates and the header insert into one SQL batch. Client values travel as SqlParameters whose
 * names carry the row index, while generated IDs and computed secondary quantities are formatted
 * straight into the SqlRemark templates. The batch runs once at the end through
 * StockOperatorDal.ExecuteInTran, so an early validation return leaves none of it executed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.K3;
using Kingdee.DRAVEZA.MobWeb.Utility;
using Kingdee.DRAVEZA.Mobile.Helper;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// Holds only static members, so no instance state is shared and each call builds its own SQL
    /// text and parameter list. Parameterless queries go through BaseOperatorDal.QueryToDataTable,
    /// and parameterised ones through StockOperatorDal.Query.
    /// </summary>
    public class DiaoBoDanOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// 调拨单-参照类型
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_FRefType()
        {
            // Runs a fixed, parameterless query from SqlRemark and returns its rows unchanged. The
            // other plain Search_ methods below follow the same pattern.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_FRefType_Sql);
        }
        /// <summary>
        /// 调拨单-源单类型
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_FSourTranType()
        {
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_FSourTranType_Sql);
        }
        /// <summary>
        /// 调拨单-生产任务单
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_SCRWD()
        {
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_SCRWD_Sql);
        }
        /// <summary>
        /// Runs the ID-only variant of the query text, with no filtering done in C#.
        /// </summary>
        public static DataTable Search_DiaoBoDan_SCRWD_JustID()
        {
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_SCRWD_Sql_JustID);
        }
        public static DataTable Search_DiaoBoDan_SCRWD_WithID(ConditionJSonEntity.Condition conditions)
        {
            return StockOperatorDal.Query(SqlRemark.DiaoBoDan_SCRWD_Sql_WithID, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        /// <summary>
        /// 调拨单-返工通知
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_FFTZ()
        {
            // DiaoBoDan loads this for source type 83 and filters it in memory. The result must
            // therefore have FSourBillNo, FItemID, FSourEntryID and FInterID columns.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_FFTZ_Sql);
        }
        /// <summary>
        /// 调拨单-退货通知
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_THTZ()
        {
            // Loaded by DiaoBoDan for source type 82 and searched with the same in-memory filter
            // columns.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_THTZ_Sql);
        }
        /// <summary>
        /// 调拨单-委外入库单
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_WGInStock()
        {
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_WGInStock_Sql);
        }
        public static DataTable Search_DiaoBoDan_WGInStock_JustID()
        {
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_WGInStock_Sql_JustID);
        }
        public static DataTable Search_DiaoBoDan_WGInStock_WithID(ConditionJSonEntity.Condition conditions)
        {
            return StockOperatorDal.Query(SqlRemark.DiaoBoDan_WGInStock_Sql_WithID, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }

        /// <summary>
        /// 调拨单-委外订单
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_DiaoBoDan_WWDD()
        {
            // Loaded in full for source type 1007105 and then filtered with DataTable.Select in
            // DiaoBoDan.
            return BaseOperatorDal.QueryToDataTable(SqlRemark.DiaoBoDan_WWDD_Sql);
        }
        /// <summary>
        /// 通过SqlRemark.GetSecQty获取辅助单位数量
        /// </summary>
        /// <param name="itemid"></param>
        /// <param name="unitid"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        private static decimal GetSecQty(string itemid, string unitid, string qty)
        {
            // Stays 0 when the query returns a null table or no rows, so callers get 0 in those
            // cases instead of an exception.
            decimal result = 0;
            // The template's {0}, {1} and {2} slots receive the parameter names for item, quantity
            // and unit, while the values travel separately after StockOperatorDal.Num conversion.
            // Only the first cell of the first row is read.
            DataTable dt = StockOperatorDal.Query(string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID"), StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)),
                StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)), StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));
            if (dt != null && dt.Rows.Count > 0)
            {
                result = Convert.ToDecimal(dt.Rows[0][0]);
            }
            return result;
        }
        /// <summary>
        /// 调拨单-保存
        /// </summary>
        /// <param name="con"></param>
        public static NotifyMsg DiaoBoDan(List<ConditionJSonEntity.Condition> con, out string errMsg)
        {
            NotifyMsg result = new NotifyMsg();

            // 是否需要加负库存控制
            //FFrmInitData: 1,负库存审核
            string FUpStockWhenSave = BaseOperatorDal.QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();

            //如果需要加负库存控制 --判断调拨是否存在负库存
            try
            {
                // Short-circuit evaluation means CheckedICInventoryAction runs only when the flag
                // is "1". A failure returns its item list before any bill number or ID is
                // requested.
                if (FUpStockWhenSave == "1" && !CheckedICInventoryAction(con, out errMsg))
                {
                    result.IsSucess = false;
                    result.Msg = errMsg;
                    return result;
                }

                Dictionary Dict = new Dictionary();
                Dict.Add("FBillType", "41");
                Dict.Add("FDate", System.DateTime.Now);
                // Bill type "41" and the current time go to GetNewBillID. The number it returns is
                // used in the header insert, the log text and NotifyMsg.BillID.
                string FBillNo = BaseOperatorDal.GetNewBillID(Dict, true, "");

                // 获取FInterID
                string FInterID = string.Empty;
                // Declared outside the row loop. A row whose source lookup finds no match
                // therefore keeps the value left by an earlier row, or "0" for the first one.
                string FSourID = "0";
                DataTable dtFInterID = BaseOperatorDal.QueryToDataTable(SqlRemark.FNewInterID);
                // The new internal ID is formatted as a literal into every entry insert, serial
                // update and header statement, which ties all statements in the batch to one bill.
                FInterID = dtFInterID.Rows[0][0].ToString();

                // Each row that has a source bill overwrites these, so after the loop they hold
                // the last such row's FInterID and source type. They stay empty when no row has a
                // source, and that skips the source-specific updates later.
                string FARSourID = string.Empty;
                string FARSourRefType = string.Empty;
                double QtyMaster = 0;
                // The header explanation comes from the first row. An empty list fails here with
                // an index error, which the catch turns into a failed result.
                string FExplanation = con[0].FExplanation == null ? "" : con[0].FExplanation;

                StringBuilder SqlBuilder = new StringBuilder();
                List<SqlParameter> ps = new List<SqlParameter>();
                // The batch begins with Update_SerialNO_Temp_Sql, ahead of every per-row
                // statement.
                SqlBuilder.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");

                #region 循环生成调拨单明细

                // Each pass registers parameters suffixed with the row index: row 0 uses @FQty0
                // and row 1 uses @FQty1. This keeps parameter names unique across the single
                // shared batch.
                for (int i = 0; i < con.Count; i++)
                {
                    string FDCSPID = con[i].FDCSPID == null ? "0" : con[i].FDCSPID;  //表头调入仓位ID
                    string FSCSPID = con[i].FSCSPID == null ? "0" : con[i].FSCSPID;  //表头调出仓位ID
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;	//辅助属性
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;
                    string FBarcode = con[i].FBarcode == null ? "" : con[i].FBarcode;//条码编号
                    string FNote = con[i].FNote == null ? "" : con[i].FNote;//明细备注
                    string FPrice = con[i].FPrice == null ? "0" : con[i].FPrice;//单价
                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;

                    ConditionJSonEntity.Condition MasterCon = con[i];
                    // The stock place is checked per row before anything for that row is appended.
                    // On failure the method returns with CheckStockPlaceIsOK's message, and
                    // nothing in the batch has run yet.
                    result.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(MasterCon, out errMsg, true, true);
                    result.Msg = errMsg;
                    if (!result.IsSucess)
                    {
                        return result;
                    }

                    if (con[i].FPDASN != null && !String.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length != 0)
                    {
                        // Serial numbers arrive as one '|'-separated string, and empty pieces are
                        // skipped. For "A|B|", only A and B are checked.
                        string[] ItemSn = con[i].FPDASN.Split('|');
                        // The outgoing stock defaults to "0" when the row does not send one.
                        string FStockID = con[i].FStock == null ? "0" : con[i].FStock;
                        for (int j = 0; j < ItemSn.Length; j++)
                        {
                            // Each serial must be found twice. First Search_ItemStockSerial looks
                            // it up in the outgoing stock and place with the row's item, aux
                            // property, batch and kf date; then Search_ItemStockSnStatus checks
                            // it. An empty table from either returns a failure naming that serial.
                            DataTable dtItem4SN = null;
                            if (!string.IsNullOrEmpty(ItemSn[j].ToString()))
                            {
                                //调出仓库
                                dtItem4SN = StockOperatorDal.Search_ItemStockSerial(con[i].FItemID, FStockID, FSCSPID, ItemSn[j].ToString(), FAuxPropID,
                                    con[i].FBatchNo, con[i].FKFDate);
                                if (dtItem4SN != null && dtItem4SN.Rows.Count == 0)
                                {
                                    result.Msg = string.Format("该序列号{0}未入库或不可用。", ItemSn[j].ToString());
                                    result.IsSucess = false;
                                    return result;
                                }

                                //序列号状态
                                dtItem4SN = StockOperatorDal.Search_ItemStockSnStatus(con[i].FItemID, FStockID, FSCSPID, ItemSn[j].ToString(), FAuxPropID,
                                    con[i].FBatchNo, con[i].FKFDate);
                                if (dtItem4SN != null && dtItem4SN.Rows.Count == 0)
                                {
                                    result.Msg = string.Format("该序列号{0}未审核！", ItemSn[j].ToString());
                                    result.IsSucess = false;
                                    return result;
                                }
                            }
                        }
                    }

                    //本行客户端传来的值作参数 @名称+行号
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(MasterCon.FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(MasterCon.FItemID)),
                        StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(MasterCon.FStock)), StockOperatorDal.P("@FDCSPID" + i, StockOperatorDal.Num(FDCSPID)), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                        StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""), StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                        StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FBatchNo" + i, MasterCon.FBatchNo ?? ""), StockOperatorDal.P("@FDCStockID" + i, StockOperatorDal.Num(MasterCon.FDCStockID)),
                        StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(FSCSPID)), StockOperatorDal.P("@FBarcode" + i, FBarcode), StockOperatorDal.P("@FNote" + i, FNote),
                        StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });

                    #region 更改成可以任意转下推条件

                    // A row counts as derived from a source bill only when both FSourBillNo and
                    // FSourTranTypeID are non-empty. All other rows take the else branch and
                    // insert with blank source fields.
                    if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !String.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        string SourType = con[i].FSourTranTypeID;
                        //返工通知单
                        try
                        {
                            // Any exception raised while loading, filtering or appending inside
                            // this block is caught and discarded. The row then still continues to
                            // the chained assignments and the entry insert below.
                            DataTable orderInfo = null;
                            // The source type selects which full list is loaded: 83, 82 or
                            // 1007105.
                            if (SourType == "83")
                            {
                                orderInfo = Search_DiaoBoDan_FFTZ();
                            }
                            else if (SourType == "82")//退货通知单
                            {
                                orderInfo = Search_DiaoBoDan_THTZ();
                            }
                            else if (SourType == "1007105")//委外订单
                            {
                                orderInfo = Search_DiaoBoDan_WWDD();
                            }
                            // The bill number is quoted through SqlQuote, while FItemID and
                            // FSourEntryID are inserted unquoted as numbers. For bill AB'1, item
                            // 12 and entry 3, the filter reads FSourBillNo='AB''1' And FItemID=12
                            // And FSourEntryID=3.
                            DataRow[] drsFormal = orderInfo.Select("FSourBillNo='" + SqlQuote(con[i].FSourBillNo) + "' And FItemID=" + con[i].FItemID + " And FSourEntryID=" + con[i].FSourEntryID);
                            if (drsFormal.Count() > 0)
                            {
                                foreach (DataRow dr in drsFormal)
                                {
                                    // When several rows match, the last one's FInterID is kept.
                                    FSourID = dr["FInterID"].ToString();
                                }
                            }
                            if (SourType == "83")
                            {
                                // Slot {1} receives FSourID as a literal, and the other slots take
                                // parameter names. @FSourEntryID{i} is only added to ps further
                                // down; that order works because parameters are bound when the
                                // whole batch executes. Types 83 and 82 share this template.
                                SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql5 + "\r\n", "@FQty" + i, FSourID, "@FItemID" + i, "@FSourEntryID" + i));
                            }
                            else if (SourType == "82")
                            {
                                SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql5 + "\r\n", "@FQty" + i, FSourID, "@FItemID" + i, "@FSourEntryID" + i));
                            }
                            else if (SourType == "1007105")
                            {
                                // Type 1007105 uses its own update template with the same four
                                // slots.
                                SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_WWInStock_Sql3 + "\r\n", "@FQty" + i, FSourID, "@FItemID" + i, "@FSourEntryID" + i));
                            }
                        }
                        catch
                        {
                        }
                        // Chained assignments copy the row's source type into both FSourTranType
                        // and the outer FARSourRefType, and its FInterID (or "0") into both
                        // FSourInterId and FARSourID. As a result, the header section later acts
                        // on the last sourced row.
                        string FSourTranType =
                            FARSourRefType = con[i].FSourTranTypeID;
                        string FSourInterId =
                            FARSourID = con[i].FInterID == null ? "0" : con[i].FInterID;
                        // Order and ICMO fields default to "0" for IDs and to empty strings for
                        // bill numbers when the client omits them.
                        string FOrderInterID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID;
                        string FOrderEntryID = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID;
                        string FOrderBillNo = con[i].FOrderBillNo == null ? "" : con[i].FOrderBillNo;
                        string FICMOInterID = con[i].FICMOInterID == null ? "0" : con[i].FICMOInterID;
                        string FICMOBillNo = con[i].FICMOBillNo == null ? "" : con[i].FICMOBillNo;
                        //复制的源单表体ID作为新单据的源单ID
                        double tempqty = 0; ;
                        // A quantity that does not parse leaves tempqty at 0, so it adds nothing
                        // to QtyMaster.
                        double.TryParse(con[i].FQty,out tempqty);
                        QtyMaster += tempqty;
                        // The secondary quantity is computed by the database through GetSecQty.
                        // Unlike the client values, it is formatted into the SQL as a literal
                        // number.
                        decimal FsecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo), StockOperatorDal.P("@FSourTranType" + i, StockOperatorDal.Num(FSourTranType)),
                            StockOperatorDal.P("@FSourInterId" + i, StockOperatorDal.Num(FSourInterId)), StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)),
                            StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)), StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)),
                            StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo), StockOperatorDal.P("@FICMOInterID" + i, StockOperatorDal.Num(FICMOInterID)), StockOperatorDal.P("@FICMOBillNo" + i, FICMOBillNo) });
                        // Entry numbers are 1-based (i + 1), so row 0 becomes entry 1 of the new
                        // bill. FInterID goes in as a literal, and every other slot is a parameter
                        // name registered for this row.
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Insert_ICStockBillEntry_Sql + "\r\n",
                        FInterID, (i + 1), "@FQty" + i, "@FItemID" + i, "@FStock" + i, //原单据数量
                        "@FSourBillNo" + i, "@FSourTranType" + i, "@FSourInterId" + i, "@FSourEntryID" + i,
                        "@FDCSPID" + i, //调入仓位
                        "@FAuxPropID" + i,//辅助属性
                        "@FKFDate" + i, "@FPeriodDate" + i, "@FKFPeriod" + i,
                        "@FUnitID" + i,
                        "@FBatchNo" + i, //批号
                        "@FOrderInterID" + i,
                        "@FOrderEntryID" + i,
                        "@FOrderBillNo" + i,
                        "@FDCStockID" + i, //调入仓库
                        "@FICMOInterID" + i,
                        "@FICMOBillNo" + i,
                        "@FSCSPID" + i, //调出仓位
                        "@FBarcode" + i,
                        FsecQty,//副单位数量
                        "@FNote" + i, "@FAuxPrice" + i, "@FPrice" + i));
                    }
                    else//新增走这里
                    {
                        // Rows without a source fill the same insert template with '' for the
                        // source, order and ICMO bill numbers and 0 for the source type and the
                        // source, order and ICMO IDs. No source parameters are needed for such a
                        // row.
                        decimal FsecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Insert_ICStockBillEntry_Sql + "\r\n",
                        FInterID, (i + 1), "@FQty" + i, "@FItemID" + i, "@FStock" + i, //原单据数量
                        "''", 0, 0, 0,
                        "@FDCSPID" + i, //调入仓位
                        "@FAuxPropID" + i,//辅助属性
                        "@FKFDate" + i, "@FPeriodDate" + i, "@FKFPeriod" + i,
                        "@FUnitID" + i,
                        "@FBatchNo" + i,//批号
                        0, 0, "''", "@FDCStockID" + i, //调入仓库
                        0, "''",
                        "@FSCSPID" + i, //调出仓位
                        "@FBarcode" + i,
                        FsecQty,//副单位数量
                        "@FNote" + i, "@FAuxPrice" + i, "@FPrice" + i));
                    }

                    #endregion

                    #region 把产生的序列号号码处理以下 通过循环的方式生成序列号 包括所有序列号为空的行数

                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length != 0)
                    {
                        // Each serial-bearing row gets its own temp table, #SerialTable{i}, which
                        // is created here and dropped after that row's updates. Rows therefore
                        // never share one within the batch.
                        SqlBuilder.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));

                        string[] ItemSn = con[i].FPDASN.Split('|');

                        for (int j = 0; j < ItemSn.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(ItemSn[j].ToString()))
                            {
                                //共用语句中带引号的文字位置填 ' + @参数 + '，值走参数
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + j, ItemSn[j].ToString()));
                                // For row 0's second serial, the quoted slot becomes ' +
                                // @FSerialNum0_1 + '; the batch number and kf date are spliced in
                                // the same way. Bill type 41, FARSourID converted by
                                // StockOperatorDal.Id, and FInterID go in as literals. FARSourID
                                // holds this row's source ID if it has one, otherwise an earlier
                                // row's.
                                SqlBuilder.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n",
                                41, StockOperatorDal.Id(FARSourID), FInterID, "@FItemID" + i, "@FDCStockID" + i,
                                                "@FDCSPID" + i, "' + @FSerialNum" + i + "_" + j + " + '", (i + 1), "@FAuxPropID" + i, "' + @FBatchNo" + i + " + '", "' + @FKFDate" + i + " + '", "#SerialTable" + i, "@FStock" + i, "@FSCSPID" + i));
                            }
                        }
                        // After all serials of the row are handled, the serial list ID is updated
                        // for the item, this bill, entry i + 1 and type "41".
                        SqlBuilder.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n", "@FItemID" + i, FInterID, (i + 1), "41"));
                        SqlBuilder.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                    }

                    #endregion
                }

                #endregion

                #region 单头右边信息

                // Header fields are read from the first row only, so values sent in later rows
                // have no effect on the header.
                ConditionJSonEntity.Condition condition = con[0];
                string FSaleStyle = condition.FSaleStyle == null ? "0" : condition.FSaleStyle;
                string FMarketingStyle = condition.FMarketingStyle == null ? "0" : condition.FMarketingStyle;
                // Sale style, marketing style, settle date, department and employee all default to
                // "0" when absent.
                string FSettleDate = condition.FSettleDate == null ? "0" : condition.FSettleDate;
                string FDeptID = condition.FDeptID == null ? "0" : condition.FDeptID;

                string FEmpID = condition.FEmpID == null ? "0" : condition.FEmpID;
                string FRefType = string.Empty;
                // FRefType is not defaulted here; a null becomes an empty string when its
                // parameter is built.
                FRefType = condition.FRefType;

                //用于修改下推单据的关联列
                SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_UpdateBillRelateData_Sql + "\r\n", FInterID));

                // Header parameters carry no row suffix, so they cannot collide with the per-row
                // ones. FSelTranType takes FARSourRefType, which is empty when no row had a
                // source, and FBillerID is the first row's user ID converted by Num.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@Fdate", condition.Fdate ?? ""), StockOperatorDal.P("@FDeptID", FDeptID), StockOperatorDal.P("@FSaleStyle", FSaleStyle),
                    StockOperatorDal.P("@FFManagerID", condition.FFManagerID ?? ""), StockOperatorDal.P("@FSManagerID", condition.FSManagerID ?? ""), StockOperatorDal.P("@FBillerID", StockOperatorDal.Num(condition.FUserID)),
                    StockOperatorDal.P("@FMarketingStyle", FMarketingStyle), StockOperatorDal.P("@FSettleDate", FSettleDate), StockOperatorDal.P("@FSelTranType", FARSourRefType),
                    StockOperatorDal.P("@FRefType", FRefType ?? ""), StockOperatorDal.P("@FEmpID", FEmpID), StockOperatorDal.P("@FExplanation", FExplanation) });
                // The header insert is appended after all entry statements and uses FInterID and
                // the new bill number as literals.
                SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_InsertICStockBill_Sql + "\r\n",
                                                FInterID, FBillNo, "@Fdate",
                                                "@FDeptID", "@FSaleStyle", "@FFManagerID", "@FSManagerID",
                                                "@FBillerID", "@FMarketingStyle",
                                                "@FSettleDate", "@FSelTranType", "@FRefType", "@FEmpID", "@FExplanation"));

                //更新结算日期
                SqlBuilder.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", FInterID));
                // Both follow-up header updates are keyed only by FInterID.
                SqlBuilder.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", FInterID));//更新表头的关联UUID

                //更新生产任务单入库数量
                if (FARSourID != string.Empty && !string.IsNullOrEmpty(FARSourRefType))
                {
                    // This runs only when some row had a source bill, and it picks follow-on
                    // updates by the last such row's type: 85, 83, 82, 1 or 1007105. Types 83 and
                    // 82 append the same four statements.
                    if (FARSourRefType == "85")//生产任务单
                    {
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_SCRWInStock_Sql1 + "\r\n", FInterID));
                    }
                    else if (FARSourRefType == "83")//返工通知单
                    {
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql1 + "\r\n", FInterID));//修改单头
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql2 + "\r\n", FInterID));
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql3 + "\r\n", FInterID));
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql4 + "\r\n", FInterID));
                    }
                    else if (FARSourRefType == "82")//退货通知单
                    {
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql1 + "\r\n", FInterID));//修改单头
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql2 + "\r\n", FInterID));
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql3 + "\r\n", FInterID));
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_FHTZInStock_Sql4 + "\r\n", FInterID));
                    }
                    else if (FARSourRefType == "1")//委外入库单
                    {
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_WGInStock_Sql1 + "\r\n", FInterID));
                    }
                    else if (FARSourRefType == "1007105")//委外订单
                    {
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_WWInStock_Sql1 + "\r\n", FInterID));
                        SqlBuilder.Append(string.Format(SqlRemark.DiaoBoDan_Update_WWInStock_Sql2 + "\r\n", FInterID));
                    }
                    else
                    {
                        // Any other type ends the save here with a failure before the batch is
                        // executed, so no entry or header statement reaches the database.
                        errMsg = result.Msg = "暂不支持该源单类型!";
                        result.IsSucess = false;
                        return result;
                    }
                }
                #endregion

                #region 是否允许负库存并组织审核单据

                if (FUpStockWhenSave == "1")
                {
                    // Appended after the header and source updates, and only under the same flag
                    // that enabled the pre-check.
                    SqlBuilder.Append(string.Format(SqlRemark.Sale_UpdateDiaoBoDan_ICInventory_Sql + "\r\n", FInterID));
                }
                #endregion

                #region 执行

                string DiaoBoDan_UpdateIcStockBill_Table = SqlBuilder.ToString();
                // The whole batch is handed to ExecuteInTran as one command, together with every
                // row and header parameter collected so far. A failure there lands in the catch
                // below, which reports the exception message.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(DiaoBoDan_UpdateIcStockBill_Table, ps.ToArray()));
                errMsg = "OK!";

                //写出库操作日志，可以优化写到sql语句中提升性能
                string strFMessage = string.Concat("PDA出库操作：FBillID:", FBillNo, "FInterID:", FInterID);
                // The log uses the first row's user ID. The same message, holding the bill number
                // and FInterID, is also returned in result.Msg.
                LogHelper.WriteLog(App.PDA, (con.Count > 0 ? con[0].FUserID : "-1"), strFMessage, BaseOperatorDal.Con);

                result.IsSucess = true;
                result.BillID = FBillNo;
                result.Msg = strFMessage;
                return result;
                #endregion
            }
            catch (Exception ex)
            {
                //事务回滚
                result.Msg = errMsg = ex.Message;
                // Exceptions from any step inside the try, including the batch execution, come
                // back as a failed NotifyMsg with errMsg set to the exception message.
                result.IsSucess = false;
                return result;
            }
        }

        /// <summary>
        /// Returns false, with a message listing item numbers and names, when this save would leave
        /// stock below zero in a stock whose FUnderStock is 0. Rows are grouped by item, batch, MTO
        /// number, aux property, stock, place, kf period and kf date, and each group's negated sum
        /// is added to the ICInventory quantity (0 when missing). Example: on hand 5 plus two rows
        /// of 3 on one key gives 5 - 6 = -1, so that item is reported.
        /// </summary>
        private static bool CheckedICInventoryAction(List<ConditionJSonEntity.Condition> conditions, out string errMsg)
        {
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            // #TempBill mirrors the inventory key columns plus quantities, with defaults so
            // omitted columns are filled.
            sbSQL.Append(" \r\n" +
                         "CREATE TABLE #TempBill  (FID INT IDENTITY (1,1),FBrNo VARCHAR(10) NOT NULL DEFAULT(''),   FInterID INT NOT NULL DEFAULT(0), FEntryID INT NOT NULL DEFAULT(0),   \r\n" +
                         "FTranType INT NOT NULL DEFAULT(0),   FItemID INT NOT NULL DEFAULT(0),   FBatchNo NVARCHAR(255) NOT NULL DEFAULT(''), FMTONo NVARCHAR(255) NOT NULL DEFAULT(''),   \r\n" +
                         "FAuxPropID INT NOT NULL DEFAULT(0),   FStockID INT NOT NULL DEFAULT(0),   FStockPlaceID INT NOT NULL DEFAULT(0),  FKFPeriod INT NOT NULL DEFAULT(0), \r\n" +
                         "FKFDate VARCHAR(20) NOT NULL DEFAULT(''),   FQty DECIMAL(28,10) NOT NULL DEFAULT(0),   FSecQty DECIMAL(28,10) NOT NULL DEFAULT(0)  )  \r\n");

            // One temp row per condition, with parameters suffixed by i just as in DiaoBoDan, but
            // bound to this separate command.
            for (int i = 0; i < conditions.Count; i++)
            {
                // Place, aux property and kf period default to "0" when the row omits them.
                string FSCSPID = conditions[i].FSCSPID == null ? "0" : conditions[i].FSCSPID;
                string FAuxPropID = conditions[i].FAuxPropID == null ? "0" : conditions[i].FAuxPropID;
                string FKFPeriod = conditions[i].FKFPeriod == null ? "0" : conditions[i].FKFPeriod;

                sbSQL.Append("INSERT INTO #TempBill\r\n");
                sbSQL.Append("(FBrNo,FInterID,FEntryID,FTranType,FItemID\r\n");
                sbSQL.Append(
                    ",FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID\r\n");
                sbSQL.Append(",FKFPeriod,FKFDate,FQty,FSecQty)\r\n");
                sbSQL.Append("VALUES\r\n");
                sbSQL.Append(
                    "(\r\n");
                // Every temp row gets FInterID 1, FTranType 21, empty FBrNo and FMTONo, and
                // FEntryID i + 1. Grouping therefore effectively runs on item, batch, aux
                // property, outgoing stock, place, kf period and kf date.
                sbSQL.Append(
                    "'',"
                    + 1 + ","
                    + (i + 1) + "/*FEntryID*/,21,@FItemID" + i + "/*FItemID*/\r\n");
                sbSQL.Append(
                    ",@FBatchNo" + i + ",'',"
                    + "@FAuxPropID" + i + "/*FAuxPropID*/,@FStock" + i + "/*调出仓库*/,@FSCSPID" + i + "/*ISNULL(u1.FDCSPID,0)调出仓库的仓位*/\r\n");
                // Both FQty and FSecQty store the negated row quantity, so each group's sum is the
                // total about to leave that key.
                sbSQL.Append(
                    ",@FKFPeriod" + i + ",@FKFDate" + i + ","
                    + "-1*@FQty" + i + "/*FQty*/" + ",-1*@FQty" + i + "/*FSecQty*/)\r\n");
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(conditions[i].FItemID)), StockOperatorDal.P("@FBatchNo" + i, conditions[i].FBatchNo ?? ""),
                    StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)), StockOperatorDal.P("@FStock" + i, StockOperatorDal.Num(conditions[i].FStock)), StockOperatorDal.P("@FSCSPID" + i, StockOperatorDal.Num(FSCSPID)),
                    StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)), StockOperatorDal.P("@FKFDate" + i, conditions[i].FKFDate ?? ""), StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(conditions[i].FQty)) });

            }

            // The query sums the temp rows per key, joins item names and current inventory, and
            // keeps keys whose combined quantity is negative in stocks with FUnderStock = 0.
            sbSQL.Append("\r\n" +
                         "SELECT t2.FName,t3.FName as FItemName,t3.FNumber \r\n" +
                         "FROM (SELECT FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate " +
                         ",SUM(FQty) AS FQty,SUM(FSecQty) AS FSecQty   \r\n" +
                         "      FROM #TempBill   GROUP BY FItemID,FBatchNo,FMTONo,FAuxPropID,FStockID,FStockPlaceID,FKFPeriod,FKFDate  ) u1 \r\n" +
                         "INNER JOIN t_ICItem t3 on u1.FItemID =t3.FItemID   \r\n" +
                         "LEFT JOIN ICInventory t1 ON t1.FItemID=u1.FItemID AND t1.FBatchNo=u1.FBatchNo AND t1.FMTONo=u1.FMTONo AND t1.FAuxPropID=u1.FAuxPropID     \r\n" +
                         "                            AND t1.FStockID=u1.FStockID AND t1.FStockPlaceID=u1.FStockPlaceID      AND t1.FKFPeriod=u1.FKFPeriod "
                         + "AND t1.FKFDate=u1.FKFDate   \r\n" +
                         "LEFT JOIN dbo.t_Stock t2 ON u1.FStockID=t2.FItemID \r\n" +
                         "WHERE (ISNULL(t1.FQty,0)+ISNULL(u1.FQty,0))<0  AND t2.FUnderStock=0\r\n" +
                         "\r\n" +
                         "DROP TABLE #TempBill\r\n        \r\n");

            // One command creates, fills, queries and drops #TempBill, so the temp table lives
            // only for this call.
            DataTable DtResult = StockOperatorDal.Query(sbSQL.ToString(), ps.ToArray());
            // Any returned row fails the check, and each offending item adds one line with its
            // number and name to errMsg.
            if (DtResult.Rows.Count > 0)
            {
                errMsg = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！";
                foreach (DataRow dr in DtResult.Rows)
                {
                    errMsg = errMsg + "\r\n" + dr["FNumber"].ToString() + " " + dr["FItemName"].ToString();
                }
                return false;
            }

            // errMsg is emptied on success so the out value is always assigned.
            errMsg = string.Empty;
            return true;

        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal: A'B
        /// becomes A''B. A null input returns null.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
