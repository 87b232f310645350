/*
 * Static data-access methods for goods picking and transfer bills. Each method binds fields of
 * Condition objects as SQL parameters and runs statements from SqlRemark through StockOperatorDal,
 * returning a DataTable, a bool with an out message, or a NotifyMsg. The batch writers
 * (GetDistributionSubmit, SaveSerialNumber, SubmitCheckGoods) format a SQL template once per input
 * with an index, so each input's parameters get unique names such as @FBillNo0 and @FBillNo1, and
 * then send the joined text as one command. SubmitCheckGoods is the main path: it checks each
 * serial number against ICSerial and the order entries, then updates the pick status and writes
 * the serials onto each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using System.Security;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{   
    /// <summary>
    /// 拣货的数据访问类
    /// </summary>
    public class CheckGoods : BaseOperatorDal
    {
        /// <summary>
        /// 获取1、单据体条码 2、商品信息 3、仓位
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>获取商品信息</returns>
        public static DataTable GetGoodsInfo(Condition condition)
        {
            // A null FLogisticsOrder is bound as an empty string, so the parameter always has a
            // value.
            DataTable dtInfo = StockOperatorDal.Query(SqlRemark.GetCheckGoodsInfo_Sql,
                StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? ""));


            //重新赋值FItemName  ---  变参
            //只有商品名称中存在 '[', ']' 才执行replace
            string itemName = string.Empty;
            // Rows are changed only in the returned table and nothing is written back. Example:
            // "Cable [2m]" becomes "Cable 【2m】". A DBNull name turns into "" through ToString, so
            // it never matches and is left alone.
            for (int i = 0; i < dtInfo.Rows.Count; i++)
            {
                if (dtInfo.Rows[i]["FItemName"].ToString().Contains('[') || dtInfo.Rows[i]["FItemName"].ToString().Contains(']'))
                {
                    itemName = dtInfo.Rows[i]["FItemName"].ToString().Replace('[', '【');
                    itemName = itemName.Replace(']', '】');
                    dtInfo.Rows[i]["FItemName"] = itemName;
                }
            }
            return dtInfo;
        }

        /// <summary>
        /// 调拨列表
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDistributionList()
        {
            // Uses the inherited QueryToDataTable with no parameters, unlike the
            // StockOperatorDal.Query calls elsewhere; the two methods below follow the same
            // pattern.
            DataTable dtInfo = QueryToDataTable(SqlRemark.GetDistributionList_Sql);
            return dtInfo;
        }

        /// <summary>
        /// 获取调拨单号
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDistributionBillNumber()
        {
            DataTable dtInfo = QueryToDataTable(SqlRemark.GetDistributionBill_Number_Sql);
            return dtInfo;
        }

        /// <summary>
        /// 获取调拨申请部门
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDistributionMechanism()
        {
            DataTable dtInfo = QueryToDataTable(SqlRemark.GetDistributionBill_Mechanism_Sql);
            return dtInfo;
        }

        /// <summary>
        /// 获取仓库和仓位
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DataTable GetDistributionStockList(Condition con)
        {
            // The branch ID goes through StockOperatorDal.Num instead of being bound as a raw
            // string.
            return StockOperatorDal.Query(SqlRemark.GetDistributionBill_Stock_Sql, StockOperatorDal.P("@FBrID", StockOperatorDal.Num(con.FAllocateBrID)));
        }

        /// <summary>
        /// 调拨单提交
        /// </summary>
        /// <param name="cons"></param>
        /// <returns></returns>
        public static NotifyMsg GetDistributionSubmit(List<Condition> cons)
        {
            NotifyMsg notifyMsg = new NotifyMsg();
            StringBuilder str = new StringBuilder();
            List<SqlParameter> ps = new List<SqlParameter>();
            int i = 0;
            try
            {
                foreach (Condition con in cons)
                {
                    // The template's {0} placeholders receive the row index, so they must match
                    // the parameter suffixes added just below. Example: two conditions produce two
                    // statements, one using @FBillNo0 and the other @FBillNo1.
                    string strSql = string.Format(SqlRemark.GetDistributionBill_Submit_Sql, i);
                    ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FBillNo" + i, con.FBillNo ?? ""), StockOperatorDal.P("@FItemName" + i, con.FItemName ?? ""),
                        StockOperatorDal.P("@FRequestBrID" + i, con.FRequestBrID ?? ""), StockOperatorDal.P("@FRequestStockID" + i, con.FRequestStockID ?? ""),
                        StockOperatorDal.P("@FRequestPlaceID" + i, con.FRequestPlaceID ?? ""), StockOperatorDal.P("@FBarcode" + i, con.FBarcode ?? ""),
                        StockOperatorDal.P("@FAllocateQty" + i, StockOperatorDal.Num(con.FAllocateQty == null ? "0" : con.FAllocateQty)),
                        StockOperatorDal.P("@FAllocateBrID" + i, con.FAllocateBrID ?? ""), StockOperatorDal.P("@FAllocateStockID" + i, con.FAllocateStockID ?? ""),
                        StockOperatorDal.P("@FAllocatePlaceID" + i, con.FAllocatePlaceID ?? ""), StockOperatorDal.P("@FAuxPropID" + i, con.FAuxPropID ?? ""),
                        StockOperatorDal.P("@FBatchNo" + i, con.FBatchNo ?? ""), StockOperatorDal.P("@FExplanation" + i, con.FExplanation ?? ""),
                        StockOperatorDal.P("@FNOTE1" + i, con.FNOTE1 ?? ""), StockOperatorDal.P("@FAllocateCargoUser" + i, con.FAllocateCargoUser ?? "") });
                    str.Append(strSql);
                    i++;
                }
                // All statements and all parameters go out in a single ExecuteInTran call, not one
                // call per row.
                StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(str.ToString(), ps.ToArray()));
                notifyMsg.IsSucess = true;
                notifyMsg.Msg = "添加成功！";
            }
            catch (Exception e)
            {
                // Any failure is returned as a NotifyMsg with IsSucess false and the exception
                // message, so callers never see the exception itself.
                notifyMsg.Msg = e.Message;
                notifyMsg.IsSucess = false;
                return notifyMsg;
            }
            return notifyMsg;
        }
        /// <summary>
        /// 检查序列号是否重复
        /// </summary>
        /// <param name="conditions">序列号数组</param>
        /// <returns>没有使用的序列号集合</returns>

        public static DataTable Search_CheckOrderSNUsed(List<Condition> conditions)
        {

           // Only the first condition's FPDASN is checked. An empty list makes conditions[0] throw
           // ArgumentOutOfRangeException.
           return StockOperatorDal.Query(SqlRemark.CheckOrderSNUsed_Sql, StockOperatorDal.P("@FSerialNum", conditions[0].FPDASN ?? ""));
        }

        /// <summary>
        /// 入库11单据没有拣货之前，将单据体序列号数量大于0，存储时候执行sql时候会报错
        /// 所以先讲数据清零
        /// </summary>
        /// <param name="condition"></param>
        public static bool ClearPickGoodsStatus(Condition condition)
        {
            // The result is true whenever the call returns; a failure surfaces as an exception,
            // not as false.
            StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(SqlRemark.ClearPickGoodsStatus_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? "")));
            return true;
        }        

        /// <summary>
        /// 加了发货仓库，执行发货复核时要判断仓库是否启用序列号,fdirection(1.接收，2,发出)、FStockID
        /// fserialclassid 序列号类别。1：出入库序列号 2：保修序列号
        /// </summary>
        private static void ExcuteToICStockBillEntry_Sql()
        {
            // If the first statement throws, the second is not run. Either exception is discarded
            // without any trace.
            try
            {
                ExecuteSQL(SqlRemark.Alter_Tb_ICStockBillEntry_Sql);
                ExecuteSQL(SqlRemark.Alter_Tb_ICStockBillEntry_Sql1);
            }
            catch 
            { 
            
            }
        }

        /// <summary>
        /// 验证订单是否已经拣货
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DataTable IsOrderPicked(Condition con)
        {
            return StockOperatorDal.Query(SqlRemark.IsOrderPicked_Sql, StockOperatorDal.P("@FLogisticsOrder", con.FLogisticsOrder ?? ""));
        }
        /// <summary>
        /// 加载序列化表
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DataTable GetSerialNum(Condition con)
        {
            //获取序列号数据
            StringBuilder str = new StringBuilder();
            // The WHERE and ORDER BY clauses are appended to the base query, so that query must
            // end where a WHERE clause can follow.
            str.Append(SqlRemark.GetSerialNumByItem_Sql);
            if (!string.IsNullOrEmpty(con.FNumber))
            {
                str.Append(" Where ts.FSerialClassID=1 and t.FNumber=@FNumber Order By t.FNumber,ts.FSerialNum");
            }
            else
            {
                str.Append(" Where ts.FSerialClassID=1 Order By t.FNumber,ts.FSerialNum");
            }
            // @FNumber is bound in both branches, but only the filtered branch uses it.
            return StockOperatorDal.Query(str.ToString(), StockOperatorDal.P("@FNumber", con.FNumber));
        }
        /// <summary>
        /// 保存序列号
        /// </summary>
        /// <param name="cons"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        public static bool SaveSerialNumber(List<Condition> cons, out string errMessage)
        {
            errMessage = "";
            bool isSuccess = true;
            // An empty list returns true without running anything.
            if (cons.Count > 0)
            {
                StringBuilder str = new StringBuilder();
                List<SqlParameter> ps = new List<SqlParameter>();
                try
                {
                    //先清除分录上所有唯一码记录
                    int i = 0;
                    foreach (Condition cond in cons)
                    {
                        str.AppendFormat(SqlRemark.ClearEntrySerial_Sql, "@FDetailID" + i);
                        str.AppendFormat(SqlRemark.InsertEntrySerial_Sql, i);
                        ps.AddRange(new SqlParameter[] { StockOperatorDal.P("@FDetailID" + i, StockOperatorDal.Num(cond.FOrderEntryID)),
                            StockOperatorDal.P("@FSerialNum" + i, cond.FSerialNum ?? ""), StockOperatorDal.P("@FBatchNo" + i, cond.FBatchNo ?? ""),
                            StockOperatorDal.P("@FStockID" + i, cond.FStock ?? ""), StockOperatorDal.P("@FStockPlace" + i, cond.FStockPlace ?? ""),
                            StockOperatorDal.P("@FSerialID" + i, cond.FSerialID ?? ""), StockOperatorDal.P("@FKFDate" + i, cond.FKFDate ?? ""),
                            StockOperatorDal.P("@FKFPeriod" + i, cond.FKFPeriod ?? "") });
                        i++;
                    }
                    // Each condition's clear and insert pair runs in one combined command. Any
                    // exception becomes false plus the message.
                    StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(str.ToString(), ps.ToArray()));
                }
                catch (Exception er)
                {
                    errMessage = er.Message;
                    isSuccess = false;
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// 清除物流单号对应的唯一码
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static bool ClearPDASN(Condition condition)
        {
            // Same pattern as ClearPickGoodsStatus: true on return, failures thrown.
            StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(SqlRemark.ClearPDASN_Sql, StockOperatorDal.P("@FLogisticsOrder", condition.FLogisticsOrder ?? "")));
            return true;
        }
        /// <summary>
        /// 提交拣货之前检查针对序列号管理的商品数量是否一致，分属于哪个仓库
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static bool CheckBeforeSubmit(Condition con, out string errMsg)
        {
            bool flag = false;
            errMsg = string.Empty;          
            return flag;
        }

        /// <summary>
        /// 更新序列号到拣货单据单据体的SN字段里。SN字段有长度限制
        /// </summary>
        /// <param name="cons"></param>
        public static bool SubmitCheckGoods(List<Condition> cons, out string errMsg)
        {
            // Every failure inside the try, including an empty cons list hitting cons[0], ends in
            // the catch at the bottom with errMsg holding e.ToString().
            try
            {
                //如果规则类型为补发的发货单（分销），那么物流单号可能是不存在的，但是明细不用录入唯一码,直接将已有唯一码的数据写入分录上的唯一码。
                if(cons[0].IsSupplement==14)
                {
                    // The first condition's order number is used for every row.
                    string ordernum = cons[0].FLogisticsOrder;
                    errMsg = string.Empty;
                    for (int i = 0; i < cons.Count; i++)
                    {
                        // Each row is a separate ExecuteInTran call, not one combined command.
                        // This branch skips all serial validation below.
                        StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(SqlRemark.UpdatePDASn_Sql, StockOperatorDal.P("@FPDASn", cons[i].FPDASN ?? ""),
                            StockOperatorDal.P("@FLogisticsOrder", ordernum ?? ""), StockOperatorDal.P("@FItemID", StockOperatorDal.Num(cons[i].FItemID))));
                    }
                    return true;

                }
                else
                {

                    // Everything that follows requires the order to exist; if it does not, the
                    // method returns early before any write.
                    string ordernum = cons[0].FLogisticsOrder == null ? "" : cons[0].FLogisticsOrder;
                    errMsg = string.Empty;
                    DataTable dtOrder = StockOperatorDal.Query(SqlRemark.IsExistsOrder_Sql, StockOperatorDal.P("@FLogisticsOrder", ordernum));
                    if (dtOrder.Rows.Count <= 0)
                    {
                        errMsg = "不存在此物流单号或者唯一码！";
                        return false;
                    }
                    //针对序列号的处理。因为序列管理的商品需要保存序列号。
                    for (int i = 0; i < cons.Count; i++)
                    {
                        // Conditions without a SerialNumlist skip validation here. They are also
                        // skipped in the write phase.
                        bool IsExistsSerialNumList = cons[i].SerialNumlist == null ? false : true;
                        if (IsExistsSerialNumList)
                        {
                            string strItemID = cons[i].FItemID == null ? "" : cons[i].FItemID;
                            // Serials come as a '|'-joined list: "A|B" gives ["A","B"], and an
                            // empty string gives one empty element.
                            string[] vSerialNumlist = cons[i].SerialNumlist.Split('|');

                            string resBaseBatchNo = string.Empty;
                            string resBaseStockId = string.Empty;
                            string resBaseStockPlace = string.Empty;
                            string resFromBatchNo = string.Empty;
                            string resFromStockId = string.Empty;
                            string resFromStockPlace = string.Empty;
                            bool isbatchmanager = false;
                            string strRealName = string.Empty;
                            // Working copy of the order entries for this item. Matched serials
                            // decrease FQuantity in this table only, so later serials of the same
                            // item see what is left.
                            DataTable dt = StockOperatorDal.Query(SqlRemark.GetOrderEntry_Sql, StockOperatorDal.P("@FLogisticsOrder", ordernum),
                                StockOperatorDal.P("@FItemID", StockOperatorDal.Num(strItemID)));

                            // Match code: 3 means a match, 2 a stock mismatch, 1 a place mismatch
                            // and 0 a batch mismatch. A lower value means an entry got further
                            // through the checks.
                            int res = 3;
                            for (int j = 0; j < vSerialNumlist.Count(); j++)
                            {
                                // The serial's own values are reset for each serial, so one
                                // serial's values never carry over to the next.
                                strRealName = string.Empty;
                                resBaseBatchNo = string.Empty;
                                resBaseStockId = string.Empty;
                                resBaseStockPlace = string.Empty;
                                //序列号必须在ICSerail有记录。item+SN
                                DataTable dt1 = StockOperatorDal.Query(@"
select t1.FBatchNO,t1.FStockID,t1.FStockPlace,t1.FStatus,t2.FName 
from ICSerial t1 with(nolock) 
inner join t_ICItemCore t2 with(nolock) on t1.FItemID = t2.FItemID
where t1.FItemID = @FItemID and t1.FSerialNum = @FSerialNum", StockOperatorDal.P("@FItemID", StockOperatorDal.Num(strItemID)),
                                    StockOperatorDal.P("@FSerialNum", vSerialNumlist[j]));
                                // If the serial has no ICSerial record, its stock stays empty, and
                                // any remaining entry then reports a stock mismatch.
                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    if (dt1.Rows[0]["FName"] != null)
                                    {
                                        strRealName = dt1.Rows[0]["FName"].ToString();
                                    }

                                    // A status of "0" is rejected at once with the
                                    // already-shipped-out message.
                                    if (dt1.Rows[0]["FStatus"] != null && dt1.Rows[0]["FStatus"].ToString() == "0")
                                    {
                                        errMsg = string.Format("商品{0}，序列号{1}的商品已经出库！", strRealName, vSerialNumlist[j]);
                                        return false;
                                    }

                                    //序列表中对应的批次，仓库，仓位
                                    if (dt1.Rows[0]["FBatchNo"] != null && !dt1.Rows[0]["FBatchNo"].Equals(""))
                                    {
                                        resBaseBatchNo = dt1.Rows[0]["FBatchNo"].ToString();
                                    }
                                    if (dt1.Rows[0]["FStockID"] != null && !dt1.Rows[0]["FStockID"].Equals(""))
                                    {
                                        resBaseStockId = dt1.Rows[0]["FStockID"].ToString();
                                    }
                                    if (dt1.Rows[0]["FStockPlace"] != null && !dt1.Rows[0]["FStockPlace"].Equals(""))
                                    {
                                        resBaseStockPlace = dt1.Rows[0]["FStockPlace"].ToString();
                                    }
                                }
                                //////////////////////////////////////////////////////////////////////////订单分录上相同商品的批次，仓库，仓位，数量
                                res = 3;
                                isbatchmanager = false;
                                foreach (DataRow row in dt.Rows)
                                {
                                    if (row["FBatchNo"] != null && !row["FBatchNo"].Equals(""))
                                    {
                                        resFromBatchNo = row["FBatchNo"].ToString();
                                    }
                                    if (row["FStockID"] != null && !row["FStockID"].Equals(""))
                                    {
                                        resFromStockId = row["FStockID"].ToString();
                                    }
                                    if (row["FStockPlace"] != null && !row["FStockPlace"].Equals(""))
                                    {
                                        resFromStockPlace = row["FStockPlace"].ToString();
                                    }
                                    // Convert.ToBoolean on the text accepts only True or False.
                                    // Any other value, such as an empty string from DBNull, throws
                                    // and ends in the outer catch.
                                    if (Convert.ToBoolean(row["fbatchmanager"].ToString()) == true)
                                    {
                                        isbatchmanager = true;
                                    }

                                    // Stock is compared first. Example: entry A has another stock
                                    // (code 2) and entry B has the same stock but another place
                                    // (code 1), so the error reports the place.
                                    if (string.IsNullOrEmpty(resBaseStockId) || resBaseStockId != resFromStockId)
                                    {
                                        if (res > 2)
                                        {
                                            res = 2;
                                        }
                                        continue;
                                    }
                                    if (string.IsNullOrEmpty(resBaseStockPlace) || resBaseStockPlace != resFromStockPlace)
                                    {
                                        if (res > 1)
                                        {
                                            res = 1;
                                        }
                                        continue;
                                    }
                                    // Batch is compared only when an entry is batch-managed;
                                    // otherwise stock and place decide the match.
                                    if (isbatchmanager == true && (string.IsNullOrEmpty(resBaseBatchNo) || resBaseBatchNo != resFromBatchNo))
                                    {
                                        if (res > 0)
                                        {
                                            res = 0;
                                        }
                                        continue;
                                    }
                                    // A full match restores 3 and stops the scan, so the first
                                    // matching entry wins.
                                    res = 3;
                                    break;
                                }
                                // Validation stops at the first failing serial; nothing has been
                                // written at this point.
                                if (res != 3)
                                {
                                    if (res == 0)
                                    {
                                        errMsg = string.Format("商品{0}，序列号{1}的批次与订单分录上的不一致！", strRealName, vSerialNumlist[j]);
                                    }
                                    else if (res == 1)
                                    {
                                        errMsg = string.Format("商品{0}，序列号{1}的仓位与订单分录上的不一致！", strRealName, vSerialNumlist[j]);
                                    }
                                    else if (res == 2)
                                    {
                                        errMsg = string.Format("商品{0}，序列号{1}的仓库与订单分录上的不一致！", strRealName, vSerialNumlist[j]);
                                    }
                                    return false;
                                }

                                //修改数量
                                for (int k = 0; k < dt.Rows.Count; k++)
                                {
                                    if (dt.Rows[k]["FBatchNo"].ToString() == resBaseBatchNo
                                        && dt.Rows[k]["FStockID"].ToString() == resBaseStockId
                                        && dt.Rows[k]["FStockPlace"].ToString() == resBaseStockPlace)
                                    {
                                        int quantity = Convert.ToInt32(dt.Rows[k]["FQuantity"]);
                                        quantity = quantity - 1;
                                        if (quantity <= 0)
                                        {
                                            dt.Rows.RemoveAt(k);
                                            break;
                                        }
                                        else
                                        {
                                            dt.Rows[k]["FQuantity"] = quantity;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Runs only after every serial has passed. It is a separate call from the
                    // serial writes below, so it is already done if they later fail.
                    StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(SqlRemark.UpdatePickGoodsStatus_Sql, StockOperatorDal.P("@FLogisticsOrder", ordernum)));

                    //保存序列号
                    //先清除分录上的唯一码
                    string sqlExe;
                    foreach (Condition con in cons)
                    {
                        int currentQuantity = 0;
                        string logisticsOrder = con.FLogisticsOrder == null ? "" : con.FLogisticsOrder;
                        string itemID = con.FItemID == null ? "" : con.FItemID;
                        string fPDASn = con.FPDASN == null ? "" : con.FPDASN;
                        bool isExistsSerialNumlist = con.SerialNumlist == null ? false : true;
                        int id = 0;
                        //和物流对应的数据有数据时才执行sql
                        if (logisticsOrder != "" || itemID != "")
                        {
                            if (isExistsSerialNumlist)
                            {
                                sqlExe = string.Empty;
                                string[] vSerialNumlist = con.SerialNumlist.Split('|');
                                string strSerialNum;
                                List<SqlParameter> ps = new List<SqlParameter>();
                                // Split always returns at least one element, so this test always
                                // passes.
                                if (vSerialNumlist.Length > 0)
                                {
                                    string[] serialNumList = con.SerialNumlist.Split('|');
                                    // The entries are read again because the table used in
                                    // validation was changed in memory.
                                    DataTable dt = StockOperatorDal.Query(SqlRemark.GetOrderEntry_Sql, StockOperatorDal.P("@FLogisticsOrder", logisticsOrder),
                                        StockOperatorDal.P("@FItemID", StockOperatorDal.Num(itemID)));
                                    foreach (DataRow row in dt.Rows)
                                    {
                                        // Each entry's serials are cleared first; the entry ID is
                                        // put into the SQL text directly.
                                        sqlExe += string.Format(SqlRemark.ClearEntrySerial_Sql, row["FEntryID"]);
                                        //一个明细不止一个数量，本分录的序列号从第 id 个起
                                        id = currentQuantity;
                                        strSerialNum = "";
                                        for (int i = currentQuantity; i < currentQuantity + Convert.ToInt32(row["FQuantity"]); i++)
                                        {
                                            if (vSerialNumlist.Length > i)
                                            {
                                                if (strSerialNum != "")
                                                {
                                                    strSerialNum = strSerialNum + "|" + vSerialNumlist[i];
                                                }
                                                else
                                                {
                                                    strSerialNum = strSerialNum + vSerialNumlist[i];
                                                }
                                            }
                                        }
                                        if (strSerialNum != "")
                                        {
                                            // The entry's serials are stored comma-separated, for
                                            // example "A,B".
                                            strSerialNum = strSerialNum.Replace("|", ",");
                                            // The offset id doubles as the suffix of @FPDASn. It
                                            // keeps the suffixes unique because the offset only
                                            // grows when serials are assigned.
                                            sqlExe += string.Format(SqlRemark.UpdatePDASN_Sql, id, row["FID"], row["FEntryID"]);
                                            ps.Add(StockOperatorDal.P("@FPDASn" + id, strSerialNum));
                                            // The offset advances by the entry's full quantity,
                                            // even if fewer serials were left for it.
                                            currentQuantity = currentQuantity + Convert.ToInt32(row["FQuantity"]);
                                        }

                                        //物流单号与明细不匹配时跳出
                                        if (currentQuantity > vSerialNumlist.Length)
                                        {
                                            break;
                                        }
                                        //写入明细
                                        for (int i = id; i < id + Convert.ToInt32(row["FQuantity"]) && i < serialNumList.Length; i++)
                                        {
                                            sqlExe += string.Format(SqlRemark.InsertSerialSql, i, i - id, row["FID"], row["FEntryID"]);
                                            ps.Add(StockOperatorDal.P("@FSerialNum" + i, serialNumList[i]));
                                        }
                                    }
                                    // All statements for this condition run in one call; a
                                    // condition whose entries produced no SQL runs nothing.
                                    if (sqlExe != "")
                                    {
                                        StockOperatorDal.ExecuteInTran(StockOperatorDal.Command(sqlExe, ps.ToArray()));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Unlike the other methods here, which return only e.Message, this returns the
                // full exception text including the stack trace.
                errMsg = e.ToString();
                return false;
            }
            // Reached only when the normal branch completes; the supplement branch returns
            // earlier.
            errMsg = "";
            return true;
        }
    }
}
