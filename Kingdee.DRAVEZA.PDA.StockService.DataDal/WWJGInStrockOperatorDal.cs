/*
 * Turns a list of handheld-scanner rows into one stock-in bill for outsourced processing, together
 * with its entries, serial numbers and updates to the source orders. The code first gets a new
 * bill number and internal id and checks each row: its user, its stock place, its serial numbers
 * and its source order line. While checking, it builds one SQL batch in a StringBuilder, with
 * parameter names suffixed by the row index. The batch runs in a single transaction only after
 * every row has passed, so a failed check returns before any of the batch runs. The small lookup
 * methods return the source-type lists and the source order rows that the save method filters in
 * memory. NotifyMsg carries the outcome back to the caller, and ItemAux and BatchManage are
 * serializable data carriers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using K3Dictionary = Kingdee.K3.Dictionary;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 委外加工入库
    /// </summary>
    public class WWJGInStrockOperatorDal : BaseOperatorDal
    {
        #region　取源类型
        /// <summary>
        /// Runs a fixed SqlRemark query with no parameters and returns the whole result table.
        /// </summary>
        public static DataTable Search_T_WWType()
        {
            return QueryToDataTable(SqlRemark.Search_WWJGIn_WWType_Sql);
        }
        #endregion

        #region　取源单类型
        /// <summary>
        /// Runs a fixed SqlRemark query with no parameters and returns the whole result table.
        /// </summary>
        public static DataTable Search_WWJGIn_FSourTranType()
        {
            return QueryToDataTable(SqlRemark.Search_WWJGIn_SourceType_Sql);
        }
        #endregion

        #region 取生产任务单
        /// <summary>
        /// WWJGInStock uses this for source type "72". It loads every candidate row and then
        /// filters the table in memory by FSourBillNo, FItemID and FSourEntryID.
        /// </summary>
        public static DataTable Search_WWJGIn_POInstock()
        {
            return QueryToDataTable(SqlRemark.Search_WWJGIn_POInstock_Sql);
        }
        /// <summary>
        /// Same kind of parameterless query, used as the first step when several source bill
        /// numbers are involved.
        /// </summary>
        public static DataTable Search_WWJGIn_POInstock_JustID()
        {
            return QueryToDataTable(SqlRemark.Search_WWJGIn_POInstock_JustID_Sql);
        }
        public static DataTable Search_WWJGIn_POInstock_WithID(Condition conditions)
        {
            return StockOperatorDal.Query(SqlRemark.Search_WWJGIn_POInstock_WithID_Sql, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        #endregion

        #region 取委外订单
        /// <summary>
        /// 只有一个来源单号时搜索
        /// </summary>
        public static DataTable Search_WWJGIn_WWOrder()
        {
            // WWJGInStock uses this for source type "1007105" and filters the full result in
            // memory, the same way as the "72" query.
            return QueryToDataTable(SqlRemark.Search_WWJGIn_WWOrder_Sql);
        }
        /// <summary>
        /// 有多个来源单号时，先找出ID，然后拼接单号，取出信息
        /// </summary>
        public static DataTable Search_WWJGIn_WWDD_JustID()
        {
            // Returns only identifiers. Per the summary above, the caller then combines these bill
            // numbers to fetch details with Search_WWJGIn_WWDD_WithID.
            return QueryToDataTable(SqlRemark.WWJGIn_WWDD_JustID_Sql);
        }
        /// <summary>
        /// Parameterised like Search_WWJGIn_POInstock_WithID, with a null bill number sent as an
        /// empty string.
        /// </summary>
        public static DataTable Search_WWJGIn_WWDD_WithID(Condition conditions)
        {
            return StockOperatorDal.Query(SqlRemark.WWJGIn_WWDD_WithID_Sql, StockOperatorDal.P("@FBillNo", conditions.FSourBillNo ?? ""));
        }
        #endregion

        /// <summary>
        /// Fills the GetSecQty template's placeholders with parameter names rather than values, so
        /// the item, quantity and unit travel as SqlParameters after conversion by
        /// StockOperatorDal.Num.
        /// </summary>
        private static decimal GetSecQty(string itemid, string unitid, string qty)
        {
            decimal SecQty = 0;
            DataTable  dt = StockOperatorDal.Query(string.Format(SqlRemark.GetSecQty, "@FItemID", "@FQty", "@FUnitID"), StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemid)),
                StockOperatorDal.P("@FQty", StockOperatorDal.Num(qty)), StockOperatorDal.P("@FUnitID", StockOperatorDal.Num(unitid)));
            // A null or empty result gives 0. Otherwise the first column of the first row is taken
            // as the secondary quantity.
            if (dt !=null && dt.Rows.Count > 0)
            {
                SecQty = Convert.ToDecimal(dt.Rows[0][0]);
            }
            return SecQty;
        }
        #region 委外加工入库
        /// <summary>
        /// Header fields (department, supplier, dates, managers, user) come only from con[0], so
        /// con must hold at least one row. Each row becomes one entry line, numbered i + 1. The
        /// first failed check returns a NotifyMsg with IsSucess false and a message. On success,
        /// BillID holds the new bill number.
        /// </summary>
        public static NotifyMsg WWJGInStock(List<Condition> con)
        {
            NotifyMsg n = new NotifyMsg();
            #region 获取单号和FBillID的值

            // The dictionary passed to GetNewBillID carries bill type "5" and today's date. The
            // same 5 is later written into each serial-number insert.
            K3Dictionary dict = new K3Dictionary();
            dict.Add("FBillType", "5");
            dict.Add("FDate", DateTime.Now);

            string FBillID = GetNewBillID(dict, true, "");              //FBillID为新单号
            string FInterID = string.Empty;

            string FBillTypeID = con[0].FBillTypeID;                 //单据类型
            string FDeptID = con[0].FDeptID;                       //部门
            string FSupplyID = con[0].FSupplyID;               //供应商
            // When the client sends no supplier, the customer id from the first row is used
            // instead.
            FSupplyID = FSupplyID == null ? con[0].FCustID : FSupplyID;//有FSupplyID用它，没有的话用FCustID；
            string FStockID = con[0].FDCStockID;                        //收料仓库
            string FSettleDate = con[0].FSettleDate;               //付款日期（应付用）
            string FDate = con[0].Fdate;                         //单据日期
            string FSManagerID = con[0].FSManagerID;               //主管
            string FFManagerID = con[0].FFManagerID;               //仓管员
            string FFetcherID = con[0].FUserID;                   //领料人（默认为单据创建人）

            string FBatchNo = con[0].FBatchNo;                        //批号（手工批号）
            string FPurposeID = con[0].FPurposeID;                  //用途
            string FExplanation = con[0].FExplanation == null ? "" : con[0].FExplanation;         //备注
            // A missing header batch number becomes an empty string. Rows still pass their own
            // batch numbers, each defaulting to empty.
            if (string.IsNullOrEmpty(FBatchNo))
            {
                FBatchNo = "";
            }
            string FUserID = con[0].FUserID;


            // Checked before the internal id is requested, so a request without a user does no
            // database work beyond getting the bill number.
            if (string.IsNullOrEmpty(FUserID))
            {
                n.Msg = "用户ID未找到";
                n.IsSucess = false;
                return n;
            }

            // The first cell of FNewInterID becomes FInterID. Every statement in the batch uses
            // this value to tie the header, the entries and the serial numbers together.
            DataTable dt = QueryToDataTable(SqlRemark.FNewInterID);

            FInterID = dt.Rows[0][0].ToString();
            #endregion

            #region 头

            string FInterIDOrder = string.Empty;
            string FTranTypeOrder = string.Empty;
            //新增本次收货总数，和需求百分比
            double FNeedQty_once = 0.00;//需求总数
            double FQty_once = 0.00;//收货总数
            StringBuilder sb = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            string DynamicSql = string.Empty;
            // The batch opens with the serial-number temp statement, so later serial inserts in
            // the same batch can rely on it.
            sb.Append(SqlRemark.Insert_SerialNO_Temp_Sql + "\r\n");

            try
            {
                // Row index i drives the suffix of every parameter name (for example @FQty0,
                // @FQty1), which keeps the rows' values apart within one command.
                for (int i = 0; i < con.Count; i++)
                {
                    // Numeric fields the client omits default to "0" and text fields to "", so
                    // StockOperatorDal.Num and the parameters never see null here.
                    string FDCSPID = con[i].FDCSPID == null ? "0" : con[i].FDCSPID;              //仓位
                    string FKFPeriod = con[i].FKFPeriod == null ? "0" : con[i].FKFPeriod;       //保质期
                    string FAuxPropID = con[i].FAuxPropID == null ? "0" : con[i].FAuxPropID;    //辅助属性
                    string FBarcode = con[i].FBarcode == null ? "" : con[i].FBarcode;           //条码
                    #region 验证单据的对应仓库和仓位是否有效
                    string reMsg = string.Empty;
                    // The stock and place check stops the whole save on the first invalid row.
                    // Since the batch has not run yet, no earlier row is stored either.
                    n.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(con[i], out reMsg, true, false);
                    n.Msg = reMsg;
                    if (!n.IsSucess)
                    {
                        return n;
                    }
                    #endregion
                    string FAuxPrice = con[i].FAuxPrice == null ? "0" : con[i].FAuxPrice;//辅助价格
                    string FAuxTaxPrice = con[i].FAuxTaxPrice == null ? "0" : con[i].FAuxTaxPrice;//辅助含税价格
                    string FTaxRate = "";                                                       //税率
                    string FNote = con[i].FNote == null ? "" : con[i].FNote;                    //行备注
                    string FPrice = con[i].FPrice == null ? "0" : con[i].FPrice;                //对应的订单的价格
                    #region 检查序列号是否已经被使用
                    // FPDASN holds serial numbers separated by '|'. Empty segments are skipped, so
                    // "A||B" checks only A and B. If any one is already in stock for this item,
                    // the save fails with the item number and the serial.
                    if (con[i].FPDASN != null &&
                        string.IsNullOrEmpty(con[i].FPDASN) == false &&
                        con[i].FPDASN.Length > 0)
                    {
                        #region 看本地数据库是否有该序列号（相当于存储过程中的创建临时表）
                        string[] sArray = con[i].FPDASN.Split('|');
                        DataTable dt1 = null;
                        for (int j = 0; j < sArray.Length; j++)
                        {
                            if (string.IsNullOrEmpty(sArray[j].ToString()) == false)
                            {
                                dt1 = StockOperatorDal.Search_ItemSerial(con[i].FItemID, sArray[j].ToString());
                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    n.Msg = string.Format("{0}物料的序列号{1}已经在库。", dt1.Rows[0]["FNumber"].ToString(), dt1.Rows[0]["FSerialNum"].ToString());
                                    n.IsSucess = false;
                                    return n;
                                }
                            }
                        }

                        #endregion

                    }
                    #endregion
                    //本行客户端传来的值作参数，名字带行号
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FQty" + i, StockOperatorDal.Num(con[i].FQty)), StockOperatorDal.P("@FItemID" + i, StockOperatorDal.Num(con[i].FItemID)),
                        StockOperatorDal.P("@FDCStockID" + i, StockOperatorDal.Num(con[i].FDCStockID)), StockOperatorDal.P("@FDCSPID" + i, StockOperatorDal.Num(FDCSPID)),
                        StockOperatorDal.P("@FBatchNo" + i, con[i].FBatchNo ?? ""), StockOperatorDal.P("@FAuxPropID" + i, StockOperatorDal.Num(FAuxPropID)),
                        StockOperatorDal.P("@FKFDate" + i, con[i].FKFDate ?? ""), StockOperatorDal.P("@FPeriodDate" + i, con[i].FPeriodDate ?? ""),
                        StockOperatorDal.P("@FKFPeriod" + i, StockOperatorDal.Num(FKFPeriod)), StockOperatorDal.P("@FUnitID" + i, StockOperatorDal.Num(con[i].FUnitID)),
                        StockOperatorDal.P("@FBarcode" + i, FBarcode), StockOperatorDal.P("@FAuxPrice" + i, StockOperatorDal.Num(FAuxPrice)),
                        StockOperatorDal.P("@FAuxTaxPrice" + i, StockOperatorDal.Num(FAuxTaxPrice)), StockOperatorDal.P("@FNote" + i, FNote), StockOperatorDal.P("@FPrice" + i, StockOperatorDal.Num(FPrice)) });

                    #region 有源单的
                    #region 源单计划数量计算
                    //源单计划数量的计算
                    if (con[i].FSourBillNo != null &&
                        con[i].FSourBillNo != string.Empty &&
                        !string.IsNullOrEmpty(con[i].FSourTranTypeID))
                    {
                        // Only rows with both a source bill number and a source type come here.
                        // Any other row is stored as an entry without a source.
                        string FSourTranTypeID = con[i].FSourTranTypeID;
                        DataTable orderInfo = null;
                        // The source type picks which full order list to load. A type other than
                        // "72" or "1007105" fails the save.
                        if (FSourTranTypeID == "72")
                        {
                            orderInfo = Search_WWJGIn_POInstock();
                        }
                        else if (FSourTranTypeID == "1007105")
                        {
                            orderInfo = Search_WWJGIn_WWOrder();
                        }
                        else
                        {
                            n.Msg = "原单信息有误!";
                            n.IsSucess = false;
                            return n;
                        }
                        // The row must match an order line on bill number, item id and source
                        // entry id at the same time. Otherwise the save fails before anything is
                        // written.
                        if (orderInfo.Rows.Count == 0 ||
                            orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "' And FItemID=" + con[i].FItemID + " And FSourEntryID=" + con[i].FSourEntryID).Count() == 0)
                        {
                            n.Msg = "订单信息未找到!";
                            n.IsSucess = false;
                            return n;
                        }
                        // Adds up FAuxQty over every order row with this row's source bill number.
                        // The Compute result goes through a string into a double, and any
                        // exception during this yields 0.
                        Func<double> sumNeedQty = (delegate()
                        {
                            try
                            {
                                string b = orderInfo.Select("FSourBillNo='" + con[i].FSourBillNo + "'").CopyToDataTable().Compute("sum(FAuxQty)", "").ToString();//强转float会报溢出异常，先依次转换成字符串、double型
                                double f;
                                double.TryParse(b, out f);
                                return f;
                            }
                            catch
                            {
                                return 0;
                            }
                        });
                        // The need total is computed from the first row whose sum is not zero and
                        // is not recalculated after that. For example, if the first row's bill has
                        // lines of 100 and 50, the total stays 150 even when later rows cite other
                        // bills.
                        if (FNeedQty_once == 0)
                        {
                            FNeedQty_once = sumNeedQty();
                        }


                        // The bill type comes from the first row of the whole order list, not the
                        // matched row, and also sets FTranTypeOrder. When several rows have
                        // sources, the last one wins.
                        string FOrderBillType = FTranTypeOrder = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                        // Client fields map crosswise: FInterID gives the order internal id,
                        // FOrderInterID gives the order entry, and FOrderEntryID gives the second
                        // entry id. Each defaults to "0".
                        string FOrderInterID = con[i].FInterID == null ? "0" : con[i].FInterID;   //我司订单内码
                        string FOrderEntryID = con[i].FOrderInterID == null ? "0" : con[i].FOrderInterID; //订单分录
                        string FOrderEntryID2 = con[i].FOrderEntryID == null ? "0" : con[i].FOrderEntryID; //交货计划行号
                        string FOrderBillNo = con[i].FOrderBillNo == null ? "" : con[i].FOrderBillNo;  //我司订单行备注
                        double FQty = 0;//本次收货
                        // A quantity that cannot be parsed counts as 0 in the received total. The
                        // entry itself still gets the raw string through @FQty.
                        double.TryParse(con[i].FQty, out  FQty);
                        FQty_once += FQty;
                        // Any row with a source leaves this non-empty, even as "0", which later
                        // switches on the source order updates.
                        FInterIDOrder = FOrderInterID;
                        double nV;
                        // The required quantity and SecQty are written into the SQL text as
                        // literals, not as parameters. An unparsable FAuxQtyMust becomes 0.
                        double.TryParse(con[i].FAuxQtyMust, out nV);//必须
                        decimal SecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSourBillNo" + i, con[i].FSourBillNo), StockOperatorDal.P("@FOrderInterID" + i, StockOperatorDal.Num(FOrderInterID)),
                            StockOperatorDal.P("@FSourEntryID" + i, StockOperatorDal.Num(con[i].FSourEntryID)), StockOperatorDal.P("@FOrderEntryID" + i, StockOperatorDal.Num(FOrderEntryID)),
                            StockOperatorDal.P("@FOrderEntryID2" + i, StockOperatorDal.Num(FOrderEntryID2)), StockOperatorDal.P("@FOrderBillNo" + i, FOrderBillNo) });
                        // In the entry template, the values that are not parameter names are
                        // formatted straight into the SQL: the internal id, the line number i + 1,
                        // the order bill type, the required quantity, SecQty and the tax rate. The
                        // tax rate is always an empty string here.
                        sb.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n",
                                       FInterID,
                                       "@FQty" + i,
                                       "@FItemID" + i,
                                       i + 1,
                                       "@FDCStockID" + i,
                                       "@FSourBillNo" + i,
                                       FOrderBillType,
                                       "@FOrderInterID" + i,
                                       "@FSourEntryID" + i,
                                       "@FDCSPID" + i,
                                       "@FBatchNo" + i,
                                       "@FAuxPropID" + i,
                                       "@FKFDate" + i,
                                       "@FPeriodDate" + i,
                                       "@FKFPeriod" + i,
                                       "@FUnitID" + i,
                                       "@FOrderEntryID" + i,
                                       "@FOrderEntryID2" + i,
                                       "@FOrderBillNo" + i,
                                       "@FBarcode" + i,
                                       nV,
                                       SecQty,
                                       "@FAuxPrice" + i,
                                       "@FAuxTaxPrice" + i,
                                       FTaxRate,
                                       "@FNote" + i,
                                       "@FPrice" + i));
                    }
                    else
                    {
                        // A row without a source fills the same template with '' and 0 for the
                        // source fields. It uses its own @FQty as the required quantity, and its
                        // quantity does not count toward the received total.
                        decimal SecQty = GetSecQty(con[i].FItemID, con[i].FUnitID, con[i].FQty);
                        sb.Append(string.Format(SqlRemark.Insert_ICStockBillEntry_Sql + "\r\n",
                                               FInterID,
                                               "@FQty" + i,
                                               "@FItemID" + i,
                                               i + 1,
                                               "@FDCStockID" + i,
                                               "''",
                                               0,
                                               0,
                                               0,
                                               "@FDCSPID" + i,
                                               "@FBatchNo" + i,
                                               "@FAuxPropID" + i,
                                               "@FKFDate" + i,
                                               "@FPeriodDate" + i,
                                               "@FKFPeriod" + i,
                                               "@FUnitID" + i,
                                               0,
                                               0,
                                               "''",
                                               "@FBarcode" + i,
                                               "@FQty" + i,
                                               SecQty,
                                               "@FAuxPrice" + i,
                                               "@FAuxTaxPrice" + i,
                                               FTaxRate,
                                               "@FNote" + i,
                                               "@FPrice" + i));
                    }
                    #endregion
                    #endregion

                    //序列号入库
                    #region 序列号处理
                    if (con[i].FPDASN != null &&
                            string.IsNullOrEmpty(con[i].FPDASN) == false &&
                            con[i].FPDASN.Length > 0)
                    {
                        #region 拼接SQL

                        // Each row with serial numbers gets its own temp table, #SerialTable{i}.
                        // It is created, filled, used and dropped inside the batch, so names never
                        // clash between rows.
                        sb.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                        string[] sArray = con[i].FPDASN.Split('|');

                        for (int j = 0; j < sArray.Length; j++)
                        {
                            if (string.IsNullOrEmpty(sArray[j].ToString()) == false)
                            {


                                #region 插入序列号

                                // Serial parameter names carry both indexes. For example, the
                                // third serial of row 2 is @FSerialNum2_2, so each name is unique
                                // within the command.
                                ps.Add(StockOperatorDal.P("@FSerialNum" + i + "_" + j, sArray[j].ToString()));
                                // The serial insert reuses the row's item, stock, place, auxiliary
                                // property, batch and expiry parameters, plus the bill's internal
                                // id and the line number.
                                sb.Append(string.Format(SqlRemark.Insert_SerialNO_Sql + "\r\n",
                                                        "@FItemID" + i,
                                                        "@FDCStockID" + i,
                                                        "@FDCSPID" + i,
                                                        0,
                                                        0,
                                                        "@FAuxPropID" + i,
                                                        "@FBatchNo" + i,
                                                         "@FKFDate" + i,
                                                         "@FKFPeriod" + i,
                                                        FInterID,
                                                        "@FSerialNum" + i + "_" + j,
                                                        i + 1,
                                                        5,
                                                        "#SerialTable" + i));

                                #endregion
                            }
                        }

                        // Runs after all of the row's serials are inserted, linking them to item
                        // @FItemID{i} on entry i + 1 of this bill.
                        sb.Append(string.Format(SqlRemark.Update_InStockSerialNO_SNListID_Sql + "\r\n",
                                               "@FItemID" + i,
                                               FInterID,
                                               i + 1));

                        // The temp table is dropped in the same batch, right after the update that
                        // uses it.
                        sb.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));

                        #endregion


                    }
                    #endregion
                }

                #endregion
                // With no row that has a source, the header gets source type "0".
                if (string.IsNullOrEmpty(FTranTypeOrder))
                {
                    FTranTypeOrder = "0";
                }
                #region 临时表的再一次更新单据表体的相关关联数据

                // Must follow all the entry inserts, because it refreshes relation data across
                // every entry of FInterID at once.
                sb.Append(string.Format(SqlRemark.UpdateBillRelateData_Sql + "\r\n", FInterID));

                #endregion

                #region 单头
                // The header is inserted after its entries. Its placeholders get 0, the internal
                // id, the new bill number and the source type, and the header values travel as
                // parameters without a suffix.
                sb.Append(string.Format(SqlRemark.Insert_WWJGInStock_Sql + "\r\n",
                                          0,
                                          FInterID,
                                          FBillID,
                                          FTranTypeOrder));
                // Header text values default to "", and the fetcher goes through Num. These names
                // have no row suffix, so they cannot clash with the per-row parameters.
                ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FSupplyID", FSupplyID ?? ""), StockOperatorDal.P("@FSettleDate", FSettleDate ?? ""), StockOperatorDal.P("@FDate", FDate ?? ""),
                    StockOperatorDal.P("@FSManagerID", FSManagerID ?? ""), StockOperatorDal.P("@FFManagerID", FFManagerID ?? ""), StockOperatorDal.P("@FFetcherID", StockOperatorDal.Num(FFetcherID)),
                    StockOperatorDal.P("@FDeptID", FDeptID ?? ""), StockOperatorDal.P("@FBillTypeID", FBillTypeID ?? ""), StockOperatorDal.P("@FPurposeID", FPurposeID ?? ""),
                    StockOperatorDal.P("@FExplanation", FExplanation) });
                #endregion
                //保存时更新库存
                string upStock = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
                // The save-time inventory setting is read while the batch is being built. Only the
                // value "1" adds the inventory update for this bill.
                if (upStock == "1")
                {
                    sb.Append(string.Format(SqlRemark.up_ICInventory_sql + "\r\n", FInterID)); //更新库存
                }
                // This part only runs when at least one row had a source bill.
                if (FInterIDOrder != string.Empty && FTranTypeOrder != string.Empty)
                {
                    #region 计划单FInterID不为空时，更新计划当前分录到货量
                    // Type "72" appends four update statements for its source. Type "1007105"
                    // appends four of its own, plus a fifth when inventory is updated on save. Any
                    // other type appends none.
                    if (FTranTypeOrder == "72")
                    {
                        sb.Append(string.Format(SqlRemark.WWJGInStock_SLTZUpdate_Sql1 + "\r\n", FInterID));
                        //加工费累计入库数量修改 等于本次入库数量 可能一个生产任务单对应多个采购申请
                        sb.Append(string.Format(SqlRemark.WWJGInStock_SLTZUpdate_Sql2 + "\r\n", FInterID));
                        //分录状态修改（控制关闭与完工用 fzlStatu 只判断入库数量是否等于申请数量）
                        sb.Append(string.Format(SqlRemark.WWJGInStock_SLTZUpdate_Sql3 + "\r\n", FInterID));
                        //主表累计入库数量修改
                        sb.Append(string.Format(SqlRemark.WWJGInStock_SLTZUpdate_Sql4 + "\r\n", FInterID));
                    }//委外订单
                    else if (FTranTypeOrder == "1007105")
                    {
                        sb.Append(string.Format(SqlRemark.WWJGInStock_WWDDUpdate_Sql1 + "\r\n", FInterID));
                        //加工费累计入库数量修改 等于本次入库数量 可能一个生产任务单对应多个采购申请
                        sb.Append(string.Format(SqlRemark.WWJGInStock_WWDDUpdate_Sql2 + "\r\n", FInterID));
                        //分录状态修改（控制关闭与完工用 fzlStatu 只判断入库数量是否等于申请数量）
                        sb.Append(string.Format(SqlRemark.WWJGInStock_WWDDUpdate_Sql3 + "\r\n", FInterID));
                        //主表累计入库数量修改
                        sb.Append(string.Format(SqlRemark.WWJGInStock_WWDDUpdate_Sql4 + "\r\n", FInterID));
                        if (upStock == "1")
                        {
                            sb.Append(string.Format(SqlRemark.WWJGInStock_WWDDUpdate_Sql5 + "\r\n", FInterID));
                        }
                    }
                    // Percent is the received total over the need total, times 100, as a double
                    // string. For example, 30 of 150 gives "20%", and 100 of 300 gives
                    // "33.3333333333333%".
                    if (FNeedQty_once != 0)
                    {
                        n.Percent = (FQty_once / FNeedQty_once * 100) + "%";
                    }
                    #endregion
                }
                // Entries, serials, header and updates all go out as one command inside a
                // transaction. A SQL error lands in the catch below, and its message is returned.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sb.ToString(), ps.ToArray()));
            }
            catch (Exception ex)
            {
                // The catch also covers exceptions raised while checking or building rows. Those
                // return the exception message as well.
                n.IsSucess = false;
                n.Msg = ex.Message.ToString();
                return n;
            }

            // The success message and the log entry both include the new bill number and the
            // internal id, and the log is written under the requesting user.
            string remark = "PDA其它入库操作：FBillID:" + FBillID + "FInterID:" + FInterID;
            LogHelper.WriteLog(App.PDA, FUserID, remark, Con);
            n.IsSucess = true;
            n.BillID = FBillID;
            n.Msg = remark;
            return n;
        }
        #endregion
    }
    #region NotifyMsg
    /// <summary>
    /// Returned by WWJGInStock. Msg holds either the first failure or the success text, Percent is
    /// set only for receipts that have a source, and BillID is set only on success.
    /// </summary>
    [Serializable]
    [DataContract]
    public class NotifyMsg
    {
        [DataMember]
        public bool IsSucess { set; get; }
        [DataMember]
        public string Msg { set; get; }
        /// <summary>
        /// When set, it is formatted with a trailing "%". Otherwise it stays null.
        /// </summary>
        [DataMember]
        public string Percent { set; get; }
        /// <summary>
        /// Holds the number from GetNewBillID. It is set only after the transaction completes.
        /// </summary>
        [DataMember]
        public string BillID { set; get; }
    }
    #endregion
    #region ItemAux
    /// <summary>
    /// Carries an item's auxiliary property settings. The data contract serializes both DataTable
    /// members.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ItemAux
    {
        [DataMember]
        public bool IsAuxprop { set; get; }
        [DataMember]
        public long ItemClassID { set; get; }
        [DataMember]
        public string ItemClassName { set; get; }
        [DataMember]
        public long AuxpropType { set; get; }
        [DataMember]
        public DataTable AuxpropDesc { set; get; }
        [DataMember]
        public DataTable AuxpropInfo { set; get; }
    }
    #endregion
    #region BatchManage
    /// <summary>
    /// Carries batch-number settings as data-contract members: whether the number is created
    /// automatically or entered by hand, and the number itself.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BatchManage
    {
        [DataMember]
        public bool AutoCreateBatchNo { set; get; }
        [DataMember]
        public bool BatchManual { set; get; }
        [DataMember]
        public string BatchNo { set; get; }
    }
    #endregion
}
