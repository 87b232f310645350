/*
 * Reads production stock-in lookup and source-bill data through SQL text held in SqlRemark, and
 * saves a production stock-in bill built from a list of PDA rows. ProductInStock takes the header
 * values from the first row and gets a new bill number and internal ID. For each row it checks the
 * stock place, rejects serial numbers that already have a stock record, and validates the row
 * against its source bill when one is given. It appends an entry insert and any serial-number
 * statements to one SQL batch, using parameter names suffixed with the row index. After the loop
 * it appends the header, relation, optional inventory and source write-back statements, runs the
 * batch in one ExecuteInTran call, and reports through NotifyMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.K3;
using Kingdee.DRAVEZA.Mobile.Helper;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// Holds only static methods with no shared state; the unqualified QueryToDataTable calls go to
    /// the static helper on BaseOperatorDal.
    /// </summary>
    public class ProductInStockOperatorDal : BaseOperatorDal
    {
        /// <summary>
        /// 取生产部门 DataTable
        /// </summary>
        /// <returns>数据库数据</returns>
        public static DataTable Search_T_DeptInfo()
        {
            // Like the other parameterless searches here, this runs the fixed SqlRemark text as it
            // stands, so the columns returned depend only on that text.
            return QueryToDataTable(SqlRemark.Search_DeptID_Sql);
        }
        /// <summary>
        /// 取 源单类型 DataTable(生产入库 PRD_INSTOCK  )
        /// </summary>
        /// <returns>数据库数据</returns>
        public static DataTable Search_ProductIn_FSourTranType()
        {
            return QueryToDataTable(SqlRemark.FSourTranType_ProductInstock_Sql);
        }
        /// <summary>
        /// 取车间 DataTable
        /// </summary>
        /// <returns>数据库数据</returns>
        public static DataTable Search_T_ProductionWorkshop()
        {
            return QueryToDataTable(SqlRemark.Search_ProductionWorkshop_Sql);
        }
        /// <summary>
        /// 通过单据编号 搜索生产入库源单数据
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_Product_ICMORpt_JustID()
        {
            return QueryToDataTable(SqlRemark.Product_ICMORpt_JustID_Sql);
        }
        /// <summary>
        /// 通过单据编号 搜索生产入库源单数据
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public static DataTable Search_Product_ICMORpt_WithID(Condition conditions)
        {
            // A null source bill number is bound as an empty string, so the parameter is never
            // null, and the number is bound as a value rather than spliced into the SQL text; a
            // null conditions object throws.
            return StockOperatorDal.Query(SqlRemark.Product_ICMORpt_WithID_Sql, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        /// <summary>
        /// 搜索生产入库源单数据
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_Product_ICMORpt()
        {
            return QueryToDataTable(SqlRemark.Product_ICMORpt_Sql);
        }

        /// <summary>
        /// 搜索生产入库源单数据
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_Product_ICMO()
        {
            return QueryToDataTable(SqlRemark.Product_ICMO_Sql);
        }

        /// <summary>
        /// 通过单据编号 搜索生产入库源单数据
        /// </summary>
        /// <returns></returns>
        public static DataTable Search_Product_ICMO_JustID()
        {
            return QueryToDataTable(SqlRemark.Product_ICMO_JustID_Sql);
        }
        /// <summary>
        /// 通过单据编号 搜索生产入库源单数据
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public static DataTable Search_Product_ICMO_WithID(Condition conditions)
        {
            // Same pattern as Search_Product_ICMORpt_WithID, but against the Product_ICMO_WithID
            // text.
            return StockOperatorDal.Query(SqlRemark.Product_ICMO_WithID_Sql, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        /// <summary>
        /// 获取辅助数量
        /// </summary>
        /// <param name="itemid"></param>
        /// <param name="unitid"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        private static decimal GetSecQty(string itemid
            , string unitid
            , string qty)
        {
            // Stays 0 when the query returns no table or no rows.
            decimal SecQty = 0;
            // The format slots receive parameter names, not values, so the SqlRemark text ends up
            // containing @FItemID, @FQty and @FUnitID; the values are bound by name after Num
            // conversion, so their order here does not matter.
            DataTable tmpData = StockOperatorDal.Query(string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID"),
                StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)), StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)), StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));

            if ((tmpData != null) && (tmpData.Rows.Count > 0))
            {
                // Only the first cell of the first row is used; a database NULL there makes
                // Convert.ToDecimal throw, which ProductInStock's try block turns into a failure
                // message.
                SecQty = Convert.ToDecimal(tmpData.Rows[0][0]);
            }
            return SecQty;
        }

        /// <summary> 生产入库
        /// 
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static NotifyMsg ProductInStock(List<Condition> con)
        {
            // Carries the result back to the caller; every early return sets IsSucess to false and
            // Msg to the reason.
            NotifyMsg msg = new NotifyMsg();
            Kingdee.K3.Dictionary Dic = new Kingdee.K3.Dictionary();
            Dic.Add("FBillType", "2");
            Dic.Add("FDate", DateTime.Now);

            // Takes a new bill number from the bill type 2 and current-time values in Dic; FBillID
            // goes into the header insert and is returned as msg.BillID.
            string FBillID = BaseOperatorDal.GetNewBillID(Dic, true); //FBillNo
            string FInterID = string.Empty;      //FInterID
           
            // Header values come only from con[0]; an empty list throws here, outside the try
            // block, so the exception reaches the caller instead of becoming a NotifyMsg.
            string FSupplyID = con[0].FSupplyID == null ? "0" : con[0].FSupplyID;
            string FDeptID = con[0].FDeptID == null ? "0" : con[0].FDeptID;
            string Fnote = con[0].FExplanation == null ? "" : con[0].FExplanation;
            
            // These header values may stay null; they are turned into empty strings when bound
            // after the loop.
            string FSettleDate = con[0].FSettleDate;
            string FDate = con[0].Fdate;
            string FSManagerID = con[0].FSManagerID;
            string FFManagerID = con[0].FFManagerID;
            string FUserID = con[0].FUserID;
            string FBatchNo = con[0].FBatchNo;
            if (string.IsNullOrEmpty(FBatchNo))
            {
                FBatchNo = "";
            }
            // A missing user ID stops the save before any SQL is built; the same ID later becomes
            // @FBillerID and is written to the log.
            if (string.IsNullOrEmpty(FUserID))
            {
                msg.Msg = "用户ID未找到";
                msg.IsSucess = false;
                return msg;
            }

            //生产入库与其他操作略有不同 在保存时就需要完成更新库存、序列号等操作，所以保存需要用事务，防止在批量保存时数据异常

            DataTable dtInterID = QueryToDataTable(SqlRemark.FNewInterID);
            // One internal ID shared by every entry insert, serial insert, header insert and
            // follow-up statement in the batch, so they are all tied to the same bill; this read
            // happens outside the try block.
            FInterID= dtInterID.Rows[0][0].ToString();

            // Each row with a source overwrites these two, so after the loop they hold the values
            // of the last row that had a source bill.
            string FSourTranTypeID = string.Empty;  //源单类型
            string FSourInterID = string.Empty;     //源单ID
            // DocsQty is the total quantity of the first source bill found; DocsEntryQty sums the
            // quantities of all rows that have a source, and the two give msg.Percent.
            double DocsQty = 0;
            double DocsEntryQty = 0;

            // Every statement is appended here and every value goes into ps, so nothing reaches
            // the database until the single execute after the loop.
            StringBuilder UnionSql = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            string checkMsg=string.Empty;
            //存放序列号 初始化存序列号和条码对照表的临时表
            UnionSql.Append(SqlRemark.Insert_SerialNO_Temp_Sql + "\r\n");
            // Any exception from validation, SQL building or execution is caught below and
            // returned as a failed NotifyMsg with the exception text.
            try
            {
                // Row i becomes entry number i + 1, and its parameters are named with i as a
                // suffix (row 0 uses @FQty0, row 1 uses @FQty1), which keeps names unique within
                // the one batch.
                for (int i = 0; i < con.Count; i++)
                {
                    #region 变量
                    //货主
                    string FDCSPID = con[i].FDCSPID == null ? "0" : con[i].FDCSPID;
                    //KFPeriod
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;
                    //辅助属性类别
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;
                    //商品条码 
                    string FCBarCode = con[i].FBarcode == null ? "" : con[i].FBarcode;
                    //保质期
                    string FKFDate = "";
                    //备注
                    string Fmemo = con[i].FNote == null ? "" : con[i].FNote;
                    // Price values default to "0" when absent; they are converted through Num when
                    // bound.
                    string Fprice = con[i].FPrice == null ? "0" : con[i].FPrice;
                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;
                    #endregion
                    //检查仓位 
                    msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(con[i], out checkMsg, true, false);
                    // The check message is copied even on success; later steps overwrite it.
                    msg.Msg = checkMsg;
                    if (!msg.IsSucess)
                    {
                        // Returning here writes nothing, because the batch has not been executed
                        // yet.
                        return msg;
                    }

                    //检查序列号是否有重复 
                    #region 检查序列号是否有重复
                    if ((con[i].FPDASN != null) && (!string.IsNullOrEmpty(con[i].FPDASN)) && (con[i].FPDASN.Length > 0))
                    {
                        // Serials are separated by '|'; empty pieces are skipped, so "SN1|SN2|"
                        // yields three pieces, of which only SN1 and SN2 are checked.
                        string[] Fsn = con[i].FPDASN.Split('|');
                        DataTable tmpDt = null;
                        for (int j = 0; j < Fsn.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(Fsn[j].ToString()))
                            {
                                //通过物料ID和序列号 去查询T_STK_INVENTORY 
                                tmpDt = StockOperatorDal.Search_ItemSerial(con[i].FItemID, Fsn[j].ToString());
                                // Any row found for the item and serial fails the whole save, and
                                // the message uses FNumber and FSerialNum from the first returned
                                // row.
                                if ((tmpDt != null) && (tmpDt.Rows.Count > 0))
                                {
                                    msg.Msg = string.Format("{0}物料的序列号{1}已经在库。", tmpDt.Rows[0]["FNumber"].ToString(), tmpDt.Rows[0]["FSerialNum"].ToString());
                                    msg.IsSucess = false;
                                    return msg;
                                }
                            }
                        }
                    }
                    #endregion

                    // The source path needs both a non-empty source bill number and a source type;
                    // a row with only one of them is saved as an entry with no source.
                    if (con[i].FSourBillNo != null && con[i].FSourBillNo != string.Empty && !string.IsNullOrEmpty(con[i].FSourTranTypeID))   //如果有源单 则需要查询源单 然后进行数量与订单的检查
                    {
                        Func<double> _getdoccount = null;   //lamada 有结果返回

                        //原单明细
                        DataTable orderInfo = null;
                        #region 变量定义
                        FSourTranTypeID = con[i].FSourTranTypeID;
                        // Only types 81, 85 and 551 are accepted; each sourced row reloads the
                        // whole source list and filters it in memory.
                        switch (FSourTranTypeID)
                        {
                            case "81": //销售订单
                                {
                                    orderInfo = Sales_DeliveryOperator.Search_Sale_SEOrder();
                                } break;
                            case "85":  //生产订单
                                {
                                    orderInfo = Search_Product_ICMO();
                                } break;
                            case "551": //生产任务单
                                {
                                    orderInfo = Search_Product_ICMORpt();
                                } break;
                            default:
                                {
                                    msg.Msg = "原单信息有误!";
                                    msg.IsSucess = false;
                                    return msg;
                                }
                        }

                        #region 对原单操作的检查 检查订单明细是否存在
                        // The DataTable.Select filter doubles single quotes in the bill number so
                        // the expression stays valid; FItemID and FSourEntryID are inserted
                        // unquoted, so they must be numeric text, and a null value throws, which
                        // the catch reports.
                        if ((orderInfo.Rows.Count == 0)
                          || (
                             orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo.Replace("'", "''") + "' And FItemID=" + con[i].FItemID.ToString() + " And FSourEntryID=" + con[i].FSourEntryID.ToString()).Count() == 0
                             )
                          )
                        {
                            msg.Msg = "订单信息未找到!";
                            msg.IsSucess = false;
                            return msg;
                        }
                        #endregion

                        //获取订单总数
                        if (DocsQty == 0)
                        {
                            // Runs only while DocsQty is still 0, which in practice means the
                            // first sourced row, or again if the earlier sum came out as 0.
                            _getdoccount = () =>//订单已经入库数量计算
                                {
                                    try
                                    {
                                        // Sums FAuxQty over every line of this source bill; for
                                        // example, lines of 100 and 50 give "150". Any exception
                                        // inside the lambda yields 0.
                                        string getDocQty = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo.Replace("'", "''") + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();
                                        double _ReturnDouble;

                                        // If parsing fails, _ReturnDouble stays 0.
                                        double.TryParse(getDocQty, out _ReturnDouble);
                                        return _ReturnDouble;
                                    }
                                    catch
                                    {
                                        return 0;
                                    }
                                };
                            DocsQty = _getdoccount();     //获取订单数量
                        }

                   
                        // The source type used from here on comes from the first row of the whole
                        // orderInfo table, not from the matched line.
                        FSourTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                        // The row's FInterID is the source bill's internal ID and defaults to "0";
                        // it is bound as @FSourInterID{i} and also becomes FSourInterID.
                        string FSourBillInterID = con[i].FInterID == null ? "0" : con[i].FInterID;
                        string FOrderInterID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID;
                        string FOrderEntryID = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID;
                        string FOrderBillNo = con[i].FOrderBillNo == null ? "" : con[i].FOrderBillNo;
                        string FICMOInterID = con[i].FICMOInterID == null ? "0" : con[i].FICMOInterID;
                        string FICMOBillNo = con[i].FICMOBillNo == null ? "" : con[i].FICMOBillNo;

                        double doubleQty = 0;
                        // An unparsable quantity adds 0 to DocsEntryQty but is still bound as
                        // @FQty{i} later.
                        double.TryParse(con[i].FQty, out doubleQty);
                        //累加每次入库数量
                        DocsEntryQty += doubleQty;//订单入库数量计算
                        FSourInterID = FSourBillInterID;
                        #endregion

                        #region 该物料辅单具体数量至少为多少  计算2 辅助数量至少为多少
                        //当前行物料，辅单具体数量至少为多少  计算2
                        double doubleAuxQtyMust = 0;
                        // The minimum auxiliary quantity is written into the entry SQL as a
                        // literal number, not as a parameter.
                        double.TryParse(con[i].FAuxQtyMust, out doubleAuxQtyMust);
                        //辅助数量
                        decimal fSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        #endregion

                        #region 标准执行下推操作出入库单据明细
                        // The format arguments map in order to SqlRemark placeholders {0} onward:
                        // FInterID, the source type, i + 1, the minimum quantity, the auxiliary
                        // quantity and FKFDate (always empty here) go in as literal text, and the
                        // rest as row-suffixed parameter names.
                        UnionSql.Append(string.Format(SqlRemark.Insert_ProductICStockBillEntry_Sql + "\r\n", FInterID, "@FQty" + i
                            , "@FItemID" + i
                            , i + 1
                            , "@FDCStockID" + i
                            , "@FSourBillNo" + i
                            , FSourTranTypeID
                            , "@FSourInterID" + i
                            , "@FSourEntryID" + i
                            , "@FDCSPID" + i
                            , "@FBatchNo" + i
                            , "@FAuxPropID" + i
                            , "@FKFDate" + i
                            , "@FPeriodDate" + i
                            , "@FKFPeriod" + i
                            , "@FUnitID" + i
                            , "@FOrderInterID" + i
                            , "@FOrderEntryID" + i
                            , "@FOrderBillNo" + i
                            , "@FICMOInterID" + i
                            , "@FICMOBillNo" + i
                            , "@FBarcode" + i
                            , doubleAuxQtyMust
                            , fSecQty
                            , FKFDate
                            , "@FNote" + i
                            , "@FPrice" + i
                            , "@FAuxPrice" + i));
                        // Only sourced rows bind the source and order parameters; the values
                        // shared with the other branch are bound after the if/else.
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo),
                            StockOperatorDal.P("@FSourInterID" + i, StockOperatorDal.Num(FSourBillInterID)), StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)),
                            StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)),
                            StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)), StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo),
                            StockOperatorDal.P("@FICMOInterID" + i, StockOperatorDal.Num(FICMOInterID)), StockOperatorDal.P("@FICMOBillNo" + i, FICMOBillNo) });
                        #endregion
                    }
                    else //没有源单 表示没有执行计划和执行订单 FSL是直接剩余
                    {
                        #region 辅助数量
                        // Without a source, the source and order slots get the literals 0 or '',
                        // and the slot that receives the minimum auxiliary quantity in the sourced
                        // branch gets @FQty{i}, the row quantity.
                        decimal fSecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        UnionSql.Append(string.Format(SqlRemark.Insert_ProductICStockBillEntry_Sql + "\r\n", FInterID, "@FQty" + i
                            , "@FItemID" + i
                            , i + 1
                            , "@FDCStockID" + i
                            , "''"
                            , 0
                            , 0
                            , 0
                            , "@FDCSPID" + i
                            , "@FBatchNo" + i
                            , "@FAuxPropID" + i
                            , "@FKFDate" + i
                            , "@FPeriodDate" + i
                            , "@FKFPeriod" + i
                            , "@FUnitID" + i
                            , 0
                            , 0
                            , "''"
                            , 0
                            , "''"
                            , "@FBarcode" + i
                            , "@FQty" + i
                            , fSecQty
                            , FKFDate
                            , "@FNote" + i
                            , "@FPrice" + i
                            , "@FAuxPrice" + i));
                        #endregion
                    }
                    //两种分录共用的本行值作参数，名字带行号
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(con[i].FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con[i].FItemID)),
                        StockOperatorDal.P("@FDCStockID" + i, StockOperatorDal.Num(con[i].FDCStockID)), StockOperatorDal.P("@FDCSPID" + i, StockOperatorDal.Num(FDCSPID)),
                        StockOperatorDal.P("@FBatchNo" + i, con[i].FBatchNo ?? ""), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                        StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""), StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""), StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)),
                        StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)), StockOperatorDal.P("@FBarcode" + i, FCBarCode),
                        StockOperatorDal.P("@FNote" + i, Fmemo), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(Fprice)), StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)) });

                    //序列号管理
                    #region 序列号管理 最好能够与标准保持一致 
                    if ((con[i].FPDASN != null) && (!string.IsNullOrEmpty(con[i].FPDASN)) && (con[i].FPDASN.Length > 0)) //检查序列号并根据物料状态设置
                    {

                        //临时表名称
                        UnionSql.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));

                        //拆分出序列号在临时表中保存
                        string[] Fsn = con[i].FPDASN.Split('|');
                        // Each non-empty serial j becomes parameter @FSerialNum{i}_{j} (for
                        // example @FSerialNum1_1 for row 1's second serial) and is inserted
                        // through the row's own #SerialTable{i}, with entry number i + 1 linking
                        // it to the entry.
                        for (int j = 0; j < Fsn.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(Fsn[j].ToString()))
                            {
                                UnionSql.Append(string.Format(SqlRemark.Insert_SerialNO_Sql + "\r\n"
                                 , "@FItemID" + i
                                 , "@FDCStockID" + i
                                 , "@FDCSPID" + i//货主
                                 , 0
                                 , 0//库存状态
                                 , "@FAuxPropID" + i //辅助属性类别
                                 , "@FBatchNo" + i
                                 , "@FKFDate" + i//保质期
                                 , "@FKFPeriod" + i
                                 , FInterID
                                 , "@FSerialNum" + i + "_" + j
                                 , i + 1
                                 , 2
                                 , "#SerialTable" + i));
                                // The serial is bound as a parameter, so its text never goes into
                                // the SQL string.
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + j, Fsn[j]));
                            }
                        }

                        // Placed after all serial inserts for this row and before its temporary
                        // table is dropped, so the update can see every serial of entry i + 1.
                        UnionSql.Append(string.Format(SqlRemark.Update_InStockSerialNO_SNListID_Sql + "\r\n", "@FItemID" + i, FInterID, i + 1));
                        //清除临时表
                        UnionSql.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                    }
                    #endregion

                }//End Foeach

                // When no row had a source, the header gets source type "0", and the source
                // write-backs below are skipped.
                if (string.IsNullOrEmpty(FSourTranTypeID))
                {
                    FSourTranTypeID = "0";
                }

                // Appended after all entries, so it runs once the whole bill's entries are in the
                // batch.
                UnionSql.Append(string.Format(SqlRemark.UpdateBillRelateData_Sql + "\r\n", FInterID));

                 //添加生产入库信息表
                UnionSql.Append(string.Format(SqlRemark.Insert_ProductInstock_Sql + "\r\n", 0
                            , "@FSupplyID"
                            , "@FSettleDate"
                            , "@FDate"
                            , FInterID
                            , FBillID
                            , "@FSManagerID"
                            , "@FFManagerID"
                            , "@FBillerID"
                            , 0
                            , 0//FFetch
                            , "@FDeptID"
                            , FSourTranTypeID
                            , "@FExplanation"));
                // Header parameters carry no suffix and are bound once; null dates and manager IDs
                // become empty strings, while supplier and department are bound as strings rather
                // than through Num.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSupplyID", FSupplyID), StockOperatorDal.P("@FSettleDate", FSettleDate ?? ""), StockOperatorDal.P("@FDate", FDate ?? ""),
                    StockOperatorDal.P("@FSManagerID", FSManagerID ?? ""), StockOperatorDal.P("@FFManagerID", FFManagerID ?? ""), StockOperatorDal.P("@FBillerID", StockOperatorDal.Num(FUserID)),
                    StockOperatorDal.P("@FDeptID", FDeptID), StockOperatorDal.P("@FExplanation", Fnote) });

                 #region 直接处理库存数量
                 //更新现存量表
                 string isUpdateInventory= BaseOperatorDal.QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();   //是否保存时直接操作更新现存量
                 // The setting is read while the batch is being built; "1" adds the inventory
                 // update and also enables the task-order write-back below.
                 if (isUpdateInventory == "1")
                 {
                     UnionSql.Append(string.Format(SqlRemark.up_ICInventory_sql + "\r\n", FInterID));
                 }

                //是否物流工作流打开状态  执行订单与物流的工作流关联 执行订单或执行计划
                 if ((FSourInterID != string.Empty)        //如果源单ID不为空 则说明当前为下推操作
                     && (!string.IsNullOrEmpty(FSourTranTypeID)))
                 {
                     // The branch follows the last sourced row's type and internal ID, so a save
                     // that mixes source bills is written back only for that last one.
                     if (FSourTranTypeID == "81")   //源单是销售执行订单
                     {
                    
                         UnionSql.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql1 + "\r\n", FInterID));
                         UnionSql.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql2 + "\r\n", "@FSourInterID"));
                         // This unsuffixed @FSourInterID is separate from the per-row
                         // @FSourInterID{i} names, so it does not clash within the batch.
                         ps.Add(StockOperatorDal.P("@FSourInterID", StockOperatorDal.Num(FSourInterID)));
                         UnionSql.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql3 + "\r\n", FInterID));
                         UnionSql.Append(string.Format(SqlRemark.Sale_Update_SEOrder_Sql4 + "\r\n", FInterID));
                     }
                     else if (FSourTranTypeID == "85")  //源单是生产订单
                     {
                         UnionSql.Append(string.Format(SqlRemark.Sale_ProductIcmo_ICStockBill_Sql2 + "\r\n", FInterID));
                         UnionSql.Append(string.Format(SqlRemark.Sale_ProductIcmo_ICStockBill_Sql4 + "\r\n", FInterID));
                         UnionSql.Append(string.Format(SqlRemark.Sale_ProductIcmo_ICStockBill_Sql5 + "\r\n", FInterID));
                     }
                     else if (FSourTranTypeID == "551" && isUpdateInventory == "1")//源单是生产任务单
                     {
                         UnionSql.Append(string.Format(SqlRemark.Sale_ProductIcmo1_ICStockBill_Sql1 + "\r\n", FInterID));
                     }

                     if (DocsQty != 0)
                     {
                         // For example, 30 entered against a source total of 150 gives "20%"; the
                         // double is formatted with its default ToString, so uneven ratios show
                         // many decimals.
                         msg.Percent = ((DocsEntryQty / DocsQty) * 100) + "%";
                     }
                 }
                 #endregion

                // All statements and parameters go to ExecuteInTran as one command.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(UnionSql.ToString(), ps.ToArray()));
                if (FSourTranTypeID == "81")//源单是销售执行订单 回写订单
                {
                  
                    // The last sales-order write-back runs as a separate ExecuteInTran call after
                    // the main batch, with its own @FSourInterID parameter.
                    StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(string.Format(SqlRemark.Sale_Update_SEOrder_Sql6 + "\r\n", "@FSourInterID"), StockOperatorDal.P("@FSourInterID", StockOperatorDal.Num(FSourInterID))));
                }

            }
            catch (Exception ex)
            {
                //如果出现异常 则保存失败 返回失败
                msg.IsSucess = false;
                // Only the exception message goes back; an exception from the second call is
                // reported the same way.
                msg.Msg =ex.Message.ToString();
                return msg;
            }
            //成功
            string Desc = "PDA入库操作：FBillID:" + FBillID + "FInterID:" + FInterID;
            // The log entry is written only after the batch has run without exceptions, using the
            // same user ID and the connection from BaseOperatorDal.
            LogHelper.WriteLog(App.PDA, FUserID, Desc, BaseOperatorDal.Con);
            msg.IsSucess = true;
            // BillID returns the bill number from GetNewBillID, not the internal ID.
            msg.BillID = FBillID;
            msg.Msg = Desc;
            return msg;
        }
    }//End Class
}
