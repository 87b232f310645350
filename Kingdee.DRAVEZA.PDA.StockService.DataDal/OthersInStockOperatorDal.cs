/*
 * Builds and runs one batched SQL script that saves an inbound stock bill from a list of condition
 * lines. Small query helpers return lookup tables of bill types, source types and candidate source
 * rows. OthersInStock takes the header from the first line and checks every line: stock place,
 * serial numbers not already in stock, and a matching source row. It then appends an entry insert
 * per line and serial-number statements, followed by the header insert, an optional inventory
 * update and a source-bill write-back, and executes everything in one transaction. Parameter names
 * carry the line index so that all lines share a single command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Kingdee.K3;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 其它入库数据
    /// </summary>
    public class OthersInStockOperatorDal : BaseOperatorDal
    {
        #region 取单据类型
        
        /// <summary>
        /// Runs a fixed query with no parameters and returns its rows as a table.
        /// </summary>
        public static DataTable Search_T_InStockType()
        {
            return QueryToDataTable(SqlRemark.Search_InStockType_Sql);
        }

        #endregion

        #region 取单据字段来源单据类型
        public static DataTable Search_OthersIn_FSourTranType()
        {
            return QueryToDataTable(SqlRemark.Search_OthersIn_SourceType_Sql);
        }
        #endregion

        #region 取采购订单列表
        /// <summary>
        /// Supplies the candidate source rows that OthersInStock uses for source type "72". They
        /// are filtered in memory by bill number, item and entry ID, and FSourTranTypeID and
        /// FAuxQty are read from them.
        /// </summary>
        public static DataTable Search_Others_POInstock()
        {
            return QueryToDataTable(SqlRemark.Search_OthersIn_POInstock_Sql);
        }
        #endregion

        #region 获取第二数量
        /// <summary>
        /// 获取第二数量
        /// </summary>
        /// <param name="itemid">物料ID</param>
        /// <param name="unitid">单位</param>
        /// <param name="qty">数量</param>
        /// <returns>第二数量</returns>
        private static decimal GetSecQty(string itemid, string unitid, string qty)
        {
            decimal result = 0;
            // Parameter names are spliced into the query text, while the values travel as
            // SqlParameters converted through Num.
            DataTable data = StockOperatorDal.Query(string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID"),
                StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)), StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)), StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));
            // A null table or no rows yields 0, and that 0 is then written into the entry as the
            // coefficient.
            if (data != null && data.Rows.Count > 0)
            {
                // Only the first column of the first row is used; any further rows are ignored.
                result = Convert.ToDecimal(data.Rows[0][0]);
            }
            return result;
        }
        #endregion

        #region 其它出库单列表
        /// <summary>
        /// Supplies the candidate source rows for source type "29", used the same way as the
        /// purchase-order list.
        /// </summary>
        public static DataTable Search_Others_OthersOut()
        {
            return QueryToDataTable(SqlRemark.Search_OthersIn_OthersOutstock_Sql);
        }
        #endregion

        #region 提交接口

        public static NotifyMsg OthersInStock(List<Condition> con)
        {
            NotifyMsg result = new NotifyMsg();
            Dictionary parameters = new Dictionary();
            parameters.Add("FBillType", "10");
            parameters.Add("FDate", DateTime.Now);
            // The bill number is obtained before any line is checked. Header fields are read from
            // con[0] only, so con must hold at least one element, and later lines' values for
            // these fields are ignored.
            string FBillID = GetNewBillID(parameters, true);
            string FInterID = string.Empty;
            // A null bill type falls back to "10", and a null supplier falls back to the customer
            // ID.
            string FBillType = con[0].FBillTypeID == null ? "10" : con[0].FBillTypeID;
            string FDeptID = con[0].FDeptID;
            string FSupplyID = con[0].FSupplyID == null ? con[0].FCustID : con[0].FSupplyID;
            string Explanation = con[0].FExplanation == null ? "" : con[0].FExplanation;
            string FSettleDate = con[0].FSettleDate;
            string Fdate = con[0].Fdate;
            string FSManagerID = con[0].FSManagerID;
            string FFManagerID = con[0].FFManagerID;
            string UserID = con[0].FUserID;
            // A missing user ID rejects the request before any statement is built.
            if (string.IsNullOrEmpty(UserID))
            {
                result.Msg = "用户ID未找到";
                result.IsSucess = false;
                return result;
            }
            // The new internal ID is the first cell of this query's result and is shared by every
            // entry, serial and header statement below.
            DataTable dtInterID = QueryToDataTable(SqlRemark.FNewInterID);
            FInterID = dtInterID.Rows[0][0].ToString();
            string SourInterID = string.Empty;
            string SourTranType = string.Empty;
            // SumQty is the FAuxQty total of the source bill and SumQty2 accumulates FQty of the
            // sourced lines; together they yield Percent.
            double SumQty = 0.0;
            double SumQty2 = 0.0;

            // All statements collect in sbSQL and all parameters in ps, and none of them run until
            // ExecuteInTran at the end, so any early return executes nothing from this script.
            StringBuilder sbSQL = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            string checkMsg = string.Empty;
            // The temp serial-number script is placed first, ahead of every entry insert.
            sbSQL.Append(SqlRemark.Insert_SerialNO_Temp_Sql + "\r\n");
            try
            {
                for (int i = 0; i < con.Count; i++)
                {
                    // Null IDs and periods default to "0" and null texts to an empty string before
                    // going through Num or into parameters.
                    string FDCSPID = con[i].FDCSPID == null ? "0" : con[i].FDCSPID;
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;
                    string FBarcode = con[i].FBarcode == null ? "" : con[i].FBarcode;
                    // The first line that fails the stock place check aborts the whole bill with
                    // that check's message.
                    if (!StockOperatorDal.CheckStockPlaceIsOK(con[i], out checkMsg,true, false))
                    {
                        result.IsSucess = false;
                        result.Msg = checkMsg;
                        return result;
                    }

                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;
                    string FPrice = con[i].FPrice == null ? "0" : con[i].FPrice;
                    string FAuxTaxPrice = con[i].FAuxTaxPrice == null ? "0" : con[i].FAuxTaxPrice;
                    string FTaxRate = "";
                    string FNote = con[i].FNote == null ? "" : con[i].FNote;
                    // FPDASN holds serial numbers split on '|'. For example, "A1|A2||A3" checks
                    // A1, A2 and A3 and skips the empty piece; any one of them already in stock
                    // for this item rejects the bill.
                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {

                        string[] serialNumbers = con[i].FPDASN.Split(new Char[] { '|' });
                        DataTable queryData = null;
                        for (int j = 0; j < serialNumbers.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(serialNumbers[j].ToString()))
                            {
                                queryData = StockOperatorDal.Search_ItemSerial(con[i].FItemID, serialNumbers[j].ToString());
                                if (queryData != null && queryData.Rows.Count > 0)
                                {
                                    result.Msg = $"{queryData.Rows[0]["FNumber"].ToString()}物料的序列号{queryData.Rows[0]["FSerialNum"].ToString()}已经在库。";
                                    result.IsSucess = false;
                                    return result;
                                }
                            }
                        }
                    }
                    //判断是否存在来源单据，存在则插入来源单据
                    if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !string.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        Func<double> allSumQty = null;
                        string entryType = con[i].FSourTranTypeID;
                        DataTable orderInfo = null;
                        // Only "72" and "29" pick a source list; any other type rejects the bill.
                        if (entryType == "72")
                        {
                            orderInfo = Search_Others_POInstock();
                        }
                        else if (entryType == "29")
                        {
                            orderInfo = Search_Others_OthersOut();
                        }
                        else
                        {
                            result.Msg = "原单信息有误!";
                            result.IsSucess = false;
                            return result;
                        }
                        // The line must match a row by bill number, item ID and source entry ID,
                        // and an empty list also fails. Single quotes in the bill number are
                        // doubled to suit the DataTable filter syntax.
                        if (orderInfo.Rows.Count == 0 || orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo.Replace("'", "''") + "' And FItemID=" + con[i].FItemID + " And FSourEntryID=" + con[i].FSourEntryID).Count() == 0)
                        {
                            result.Msg = "订单信息未找到!";
                            result.IsSucess = false;
                            return result;
                        }
                        // SumQty is filled from the first sourced line and then kept while it is
                        // nonzero, so later lines from another source bill do not change it. A
                        // total of 0 makes the next sourced line compute it again.
                        if (SumQty == 0)
                        {
                            if (allSumQty == null)
                            {
                                allSumQty = delegate
                                {
                                    try
                                    {
                                        // Sums FAuxQty over every row of this source bill.
                                        // CopyToDataTable throws when no rows match, and the catch
                                        // turns that into 0.
                                        string sumqty = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo.Replace("'", "''") + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();
                                        double qty;
                                        double.TryParse(sumqty, out qty);
                                        return qty;
                                    }
                                    catch
                                    {
                                        return 0.0;
                                    }

                                };
                            }
                            // The delegate runs at once, so it reads the current line's bill
                            // number.
                            SumQty = allSumQty();
                        }
                        //获取FSourInterID(原单InterID)
                        string FSourTranType = SourTranType = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                        string FSourBillInterID = con[i].FInterID == null ? "0" : con[i].FInterID;
                        string FOrderInterID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID;
                        string FOrderEntryID = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID;
                        string FOrderBillNo = con[i].FOrderBillNo == null ? "" : con[i].FOrderBillNo;
                        double tmpQty = 0;
                        // An unparsable FQty adds 0 to SumQty2, and an unparsable FAuxQtyMust
                        // writes 0.
                        double.TryParse(con[i].FQty, out tmpQty);
                        SumQty2 += tmpQty;
                        SourInterID = FSourBillInterID;
                        double FAuxQtyMust = 0;
                        double.TryParse(con[i].FAuxQtyMust, out FAuxQtyMust);
                        decimal FSecCoefficient = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        // Placeholders are filled by position, so the argument order must follow
                        // the template. User values enter as indexed parameter names, while
                        // FInterID, the source type, FAuxQtyMust, the coefficient and FTaxRate are
                        // spliced in as text.
                        sbSQL.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n", FInterID, "@FQty" + i, "@FItemID" + i, i + 1, "@FDCStockID" + i, "@FSourBillNo" + i, FSourTranType, "@FSourInterID" + i, "@FSourEntryID" + i, "@FDCSPID" + i, "@FBatchNo" + i, "@FAuxPropID" + i, "@FKFDate" + i, "@FPeriodDate" + i, "@FKFPeriod" + i, "@FUnitID" + i, "@FOrderInterID" + i, "@FOrderEntryID" + i, "@FOrderBillNo" + i, "@FBarcode" + i, FAuxQtyMust, FSecCoefficient, "@FAuxPrice" + i, "@FAuxTaxPrice" + i, FTaxRate, "@FNote" + i, "@FPrice" + i));
                        // Every indexed name used in the formatted insert needs a parameter here;
                        // SQL Server fails the batch on an undeclared name.
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(con[i].FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con[i].FItemID)), StockOperatorDal.P("@FDCStockID" + i, StockOperatorDal.Num(con[i].FDCStockID)),
                            StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo), StockOperatorDal.P("@FSourInterID" + i, StockOperatorDal.Num(FSourBillInterID)), StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)),
                            StockOperatorDal.P("@FDCSPID" + i, StockOperatorDal.Num(FDCSPID)), StockOperatorDal.P("@FBatchNo" + i, con[i].FBatchNo ?? ""), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                            StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""), StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                            StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)), StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)),
                            StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo), StockOperatorDal.P("@FBarcode" + i, FBarcode), StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)),
                            StockOperatorDal.P("@FAuxTaxPrice" + i, StockOperatorDal.Num(FAuxTaxPrice)), StockOperatorDal.P("@FNote" + i, FNote), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });
                    }
                    else
                    {
                        try
                        {
                            decimal FSecCoefficient = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                            // Unsourced lines pass literal blanks and zeros for source and order
                            // fields, and reuse @FQty where a sourced line passes FAuxQtyMust.
                            sbSQL.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n", FInterID, "@FQty" + i, "@FItemID" + i, i + 1, "@FDCStockID" + i, "''", 0, 0, 0, "@FDCSPID" + i, "@FBatchNo" + i, "@FAuxPropID" + i, "@FKFDate" + i, "@FPeriodDate" + i, "@FKFPeriod" + i, "@FUnitID" + i, 0, 0, "''", "@FBarcode" + i, "@FQty" + i, FSecCoefficient, "@FAuxPrice" + i, "@FAuxTaxPrice" + i, FTaxRate, "@FNote" + i, "@FPrice" + i));
                            ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(con[i].FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con[i].FItemID)), StockOperatorDal.P("@FDCStockID" + i, StockOperatorDal.Num(con[i].FDCStockID)),
                                StockOperatorDal.P("@FDCSPID" + i, StockOperatorDal.Num(FDCSPID)), StockOperatorDal.P("@FBatchNo" + i, con[i].FBatchNo ?? ""), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                                StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""), StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                                StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FBarcode" + i, FBarcode), StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)),
                                StockOperatorDal.P("@FAuxTaxPrice" + i, StockOperatorDal.Num(FAuxTaxPrice)), StockOperatorDal.P("@FNote" + i, FNote), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });
                        }
                        catch (Exception ex)
                        {
                            // Any failure while building this line aborts the bill with the
                            // exception text.
                            result.IsSucess = false;
                            result.Msg = ex.Message;
                            return result;
                        }
                    }

                    if (con[i].FPDASN != null && !string.IsNullOrEmpty(con[i].FPDASN) && con[i].FPDASN.Length > 0)
                    {
                        string serialTable = "#SerialTable" + i;
                        sbSQL.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", serialTable));
                        string[] serialNumbers = con[i].FPDASN.Split(new Char[] { '|' });

                        //对获取的序列号进行循环遍历插入
                        for (int j = 0; j < serialNumbers.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(serialNumbers[j].ToString()))
                            {
                                sbSQL.Append(string.Format(SqlRemark.Insert_SerialNO_Sql + "\r\n", "@FItemID" + i, "@FDCStockID" + i, "@FDCSPID" + i, 0, 0, "@FAuxPropID" + i, "@FBatchNo" + i, "@FKFDate" + i, "@FKFPeriod" + i, FInterID, "@FSerialNum" + i + "_" + j, i + 1, 10, serialTable));
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + j, serialNumbers[j]));
                            }
                        }
                        sbSQL.Append(string.Format(SqlRemark.Update_InStockSerialNO_SNListID_Sql + "\r\n", "@FItemID" + i, FInterID, i + 1));
                        sbSQL.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", serialTable));
                    }

                }

                // With no sourced line SourTranType becomes "0" and SourInterID stays empty, so
                // the write-back block below is skipped.
                if (string.IsNullOrEmpty(SourTranType))
                {
                    SourTranType = "0";
                }

                sbSQL.Append(string.Format(SqlRemark.UpdateBillRelateData_Sql + "\r\n", FInterID));
                // The header is inserted after all entries. Its fields that are not parameters are
                // literal zeros, FInterID, FBillID and the source type.
                sbSQL.Append(string.Format(SqlRemark.Insert_OthersIn_Sql + "\r\n", 0, "@FSupplyID", "@FSettleDate", "@Fdate", FInterID, FBillID, "@FSManagerID", "@FFManagerID", "@FBillerID", "@FDeptID", "@FBillType", 0, SourTranType, "@FExplanation"));
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSupplyID", FSupplyID ?? ""), StockOperatorDal.P("@FSettleDate", FSettleDate ?? ""), StockOperatorDal.P("@Fdate", Fdate ?? ""),
                    StockOperatorDal.P("@FSManagerID", FSManagerID ?? ""), StockOperatorDal.P("@FFManagerID", FFManagerID ?? ""), StockOperatorDal.P("@FBillerID", StockOperatorDal.Num(UserID)),
                    StockOperatorDal.P("@FDeptID", FDeptID ?? ""), StockOperatorDal.P("@FBillType", FBillType), StockOperatorDal.P("@FExplanation", Explanation) });

                // A first cell of "1" turns on the inventory statements. A result with no rows
                // throws, and the outer catch reports it.
                string checkUpICinventory = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
                if ("1" == checkUpICinventory)
                {
                    sbSQL.Append(string.Format(SqlRemark.up_ICInventory_sql+"\r\n", FInterID));
                }
                if (SourInterID != string.Empty && !string.IsNullOrEmpty(SourTranType))
                {

                    // The write-back follows the source type kept from the last sourced line. "72"
                    // appends the purchase-order update, and "29" appends the other-outbound
                    // update plus a further statement when inventory updating is on.
                    if (SourTranType == "72")
                    {

                        sbSQL.Append(string.Format(SqlRemark.Sale_Update_POOrder_Sql1 + "\r\n", FInterID));

                    }
                    else if (SourTranType == "29")
                    {

                        sbSQL.Append(string.Format(SqlRemark.OthersIn_OthersOut_Sql1 + "\r\n", FInterID));
                        if ("1" == checkUpICinventory)
                        {
                            sbSQL.Append(string.Format(SqlRemark.OthersIn_OthersOut_Sql3 + "\r\n", FInterID));
                        }
                    }

                    // Percent compares the received quantity with the source bill total. For
                    // example, SumQty2 50 against SumQty 200 gives "25%"; a total of 0 leaves
                    // Percent unset.
                    if (SumQty != 0)
                    {
                        result.Percent = (SumQty2 / SumQty * 100).ToString() + "%";
                    }
                }
                // The whole script runs as one command inside one transaction, and a failure there
                // reaches the catch with the database message.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sbSQL.ToString(), ps.ToArray()));
            }
            catch (Exception e)
            {
                result.IsSucess = false;
                result.Msg = e.Message.ToString();
                return result;
            }
            // The success message names the bill number and internal ID; it is both logged and
            // returned.
            string msg = "PDA其它入库操作：FBillID:" + FBillID + "FInterID:" + FInterID;
            LogHelper.WriteLog(App.PDA, UserID, msg, Con);
            result.IsSucess = true;
            result.BillID = FBillID;
            result.Msg = msg;
            return result;
        }

        #endregion
    }
}
