/*
 * Reads and writes stock-count backup rows through StockOperatorDal and the SqlRemark templates.
 * The two reads run fixed queries, and the second is filtered by process ID and barcode. Both
 * writers build one formatted statement per Condition, with every parameter name suffixed by the
 * row index, and send the whole text as a single command to ExecuteInTran after the loop.
 * Add_ICInvBackup first runs a column script, then checks each row against stock and place data,
 * and any failed row returns before anything is written.
 */
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    public class CheckProcess : BaseOperatorDal
    {
        public static DataTable StockCheckProcess()
        {
            return QueryToDataTable(SqlRemark.Process_ICStockCheckProcess_Sql);
        }

        public static DataTable ICInvBackup_InfoByProcessID(Condition condition)
        {
            // A null process ID or barcode is sent as an empty string, not a null value; a null
            // condition throws before the query runs.
            return StockOperatorDal.Query(SqlRemark.Process_ICInvBackup_Sql, StockOperatorDal.P("@FProcessID", condition.FProcessID ?? ""),
                StockOperatorDal.P("@FBarcode", condition.FBarcode ?? ""));
        }

        public static NotifyMsg Up_ICInvBackup(List<Condition> conditions)
        {
            StringBuilder sb = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            NotifyMsg msg = new NotifyMsg();
            // A null or empty list fails here, before any SQL is built, so the database is never
            // called with an empty batch.
            if (conditions == null || conditions.Count == 0)
            {
                msg.Msg = "没有需要录入的盘点数量！";
                msg.IsSucess = false;
                return msg;
            }

            int i = 0;
            foreach (Condition item in conditions)
            {
                // string.Format inserts the index into the template, so each statement uses its
                // own parameters: two conditions give statements for index 0 and 1, with
                // parameters @FCheckQty0 through @FUnitID1.
                sb.Append(string.Format(SqlRemark.up_ICInvBackup_sql, i) + "\r\n");
                // The double quantities are cast to decimal, which throws OverflowException for
                // NaN, infinity or values beyond decimal range. IDs pass through Num, and other
                // null strings become an empty string. The stock ID here comes from FStock.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FCheckQty" + i, (decimal)item.FCheckQty), StockOperatorDal.P("@FAdjQty" + i, (decimal)item.FAdjQty),
                    StockOperatorDal.P("@FInterID" + i, StockOperatorDal.Num(item.FInterID)), StockOperatorDal.P("@FStockID" + i, StockOperatorDal.Num(item.FStock)),
                    StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(item.FItemID)), StockOperatorDal.P("@FStockPlaceID" + i, item.FDCSPID ?? ""),
                    StockOperatorDal.P("@FKFDate" + i, item.FKFDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, item.FKFPeriod ?? ""),
                    StockOperatorDal.P("@FBatchNo" + i, item.FBatchNo ?? ""), StockOperatorDal.P("@FMTONo" + i, item.FMtoNo ?? ""),
                    StockOperatorDal.P("@FAuxPropID" + i, item.FAuxPropID ?? ""), StockOperatorDal.P("@FUnitID" + i, item.FUnitID ?? "") });
                i++;
            }

            string sqlUpdate = sb.ToString();
            // Nothing in this method catches exceptions, so a failure reaches the caller, and
            // IsSucess is set to true only after the call returns.
            StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sqlUpdate, ps.ToArray()));
            msg.IsSucess = true;
            return msg;
        }


        public static NotifyMsg Add_ICInvBackup(List<Condition> cons)
        {
            string listColumnName = SqlRemark.add_ICInvBackup_Column;
            //自动添加表ICInvBackup缺少的字段
            CheckProcess.ExecuteSQL(listColumnName);
            NotifyMsg msg = new NotifyMsg();
            StringBuilder sb = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            // The variables are declared once at the head of the batch, ahead of every per-row
            // statement, because T-SQL rejects a second DECLARE of the same name in one batch.
            string sqlSp = @" DECLARE @FItemID int    
                                    DECLARE @FAuxPropID INT --辅助属性ID
                                    DECLARE @FUnitID INT  --单位ID
                                    DECLARE @FKFPeriod INT  
                                    DECLARE @FStockID INT --仓库ID
                                    DECLARE @FStockPlaceID INT --仓位ID
                                    DECLARE @FMaxBillInterID INT
                                    DECLARE @FAuxQtyAct DECIMAL  --PDA盘点的数量 仓库实存数量
                                    DECLARE @FCheckQty DECIMAL   --PDA盘点的数量 仓库实存数量（运算后）
                                    DECLARE @FProcessID VARCHAR(50) --盘点方案
                                    DECLARE @FInterID INT
                                    DECLARE @FKFDate VARCHAR(50)
                                    DECLARE @BatchNo VARCHAR(100) --批号
                                    DECLARE @FCoefficient DECIMAL --系数
                                    DECLARE @FStoreCoefficient DECIMAL
                                    DECLARE @FStoreUnitID INT
                                    DECLARE @FStorekQty DECIMAL    --PDA传过来的盘点数量（系数非0判断过，最终的），用这个
                                  ";
            int i = 0;
            try
            {
                // Rows are checked in order, and the method returns on the first failure; since
                // the batch runs only after the loop, one bad row means nothing is written. A null
                // list throws here and comes back as the exception message.
                foreach (Condition con in cons)
                {
                    // The stock table is fetched again for every row and filtered by FItemID equal
                    // to FDCStockID; a null or non-numeric FDCStockID gives an invalid filter, and
                    // the catch below turns its exception into a failure.
                    DataRow[] drsStock = StockOperatorDal.Search_StockInfo().Select(string.Format("FItemID={0}", con.FDCStockID));
                    // A missing auxiliary property defaults to "0" so Num has a value, and a
                    // missing batch number becomes an empty string.
                    string aux = con.FAuxPropID == null ? "0" : con.FAuxPropID;
                    string batchNo = con.FBatchNo == null ? "" : con.FBatchNo;

                    if (drsStock.Count() == 0)
                    {
                        msg.Msg = "该仓库不存在！";
                        msg.IsSucess = false;
                        return msg;
                    }
                    // The column text must parse as true or false; anything else throws and ends
                    // in the catch.
                    if (Boolean.Parse(drsStock.First()["FIsStockMgr"].ToString()) == true)//如果是仓位管理
                    {
                        #region 当PDA没有传递仓位的时候
                        // A place-managed stock needs a place ID, and "0" counts as none.
                        if (con.FDCSPID == null || con.FDCSPID == "0")
                        {
                            msg.Msg = "请选择仓位-pda！";
                            msg.IsSucess = false;
                            return msg;
                        }
                        #endregion
                        //检查仓位
                        else
                        {
                            DataTable tbStockPlace = StockOperatorDal.Query(SqlRemark.StockPlace_SQL, StockOperatorDal.P("@FStockID", StockOperatorDal.Num(con.FDCStockID)));
                            // The place must be among the rows returned for that stock; because
                            // the ID is concatenated into the filter, non-numeric text throws
                            // instead of simply not matching.
                            if (tbStockPlace.Select("FSPID=" + con.FDCSPID).Count() == 0)
                            {
                                msg.Msg = "仓位不合法-pda！";
                                msg.IsSucess = false;
                                return msg;
                            }
                        }
                    }
                    //检查数量
                    string Msg = string.Empty;
                    // This is the final stock and quantity check. Its message is copied even on
                    // success and is replaced by the success text after the batch runs.
                    msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(con,
                        out Msg, true, false);
                    msg.Msg = Msg;
                    if (msg.IsSucess == false)
                    {
                        return msg;
                    }

                    // Only rows that passed every check reach this point; row 2, for example, gets
                    // @FItemID2 and @BatchNo2.
                    string sqlAdd = string.Format(SqlRemark.add_ICInvBackup_sql, i);
                    sb.Append(sqlAdd);
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con.FItemID)),
                        StockOperatorDal.P("@FStockID" + i, StockOperatorDal.Num(con.FDCStockID)), StockOperatorDal.P("@FStockPlaceID" + i, con.FDCSPID ?? ""),
                        StockOperatorDal.P("@FAuxQtyAct" + i, (decimal)con.FCheckQty), StockOperatorDal.P("@FProcessID" + i, con.FProcessID ?? ""),
                        StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(aux)), StockOperatorDal.P("@FKFDate" + i, con.FKFDate ?? ""),
                        StockOperatorDal.P("@BatchNo" + i, batchNo), StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con.FUnitID)) });
                    i++;
                }

                // An empty list skips the loop, runs the declarations alone and still reports
                // success.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sqlSp + sb.ToString(), ps.ToArray()));
                msg.IsSucess = true;
                msg.Msg = "添加成功！";
            }
            catch (Exception ex)
            {
                // Any exception, from filtering, parsing, casting or execution, is returned as its
                // message with IsSucess false.
                msg.Msg = ex.Message;
                msg.IsSucess = false;
                return msg;
            }
            return msg;
        }
    }
}
