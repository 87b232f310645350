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
            return QueryToDataTable(SqlRemark.Sale_FSourTranType_Sql);
        }

        /// <summary>
        /// 销售方式
        /// </summary>
        public static DataTable Search_SaleStype()
        {
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, new SqlParameter("@FTypeID", SaleStyleTypeID));
        }

        /// <summary>
        /// 销售业务类型
        /// </summary>
        public static DataTable Search_Sale_BussinessStype()
        {
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, new SqlParameter("@FTypeID", MarketingStyleTypeID));
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public static DataTable Search_Sale_Organization()
        {
            return StockOperatorDal.Query(SqlRemark.Stock_SubMessage_Sql, new SqlParameter("@FTypeID", SaleOrganizationTypeID));
        }
        #endregion

        #region 源单
        /// <summary>
        /// 未出库完的销售订单分录
        /// </summary>
        public static DataTable Search_Sale_SEOrder()
        {
            return StockOperatorDal.Query(SqlRemark.Sale_SEOrder_Sql, new SqlParameter("@FBillNo", ""));
        }

        public static DataTable Search_Sale_SEOrder_JustID()
        {
            return QueryToDataTable(SqlRemark.Sale_SEOrder_JustID_Sql);
        }

        public static DataTable Search_Sale_SEOrder_WithID(Condition conditions)
        {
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
            return StockOperatorDal.Query(SqlRemark.Sale_Product_ICStockBill_Sql, BillNoParam(conditions));
        }

        /// <summary>
        /// 单据编号；没给编号时(NULL)不取任何单据
        /// </summary>
        private static SqlParameter BillNoParam(Condition conditions)
        {
            return new SqlParameter("@FBillNo", string.IsNullOrEmpty(conditions.FSourBillNo) ? (object)DBNull.Value : conditions.FSourBillNo);
        }
        #endregion

        #region 销售出库
        /// <summary>
        /// 销售出库：按源单(销售订单81、发货通知83、产品入库2)或直接生成销售出库单，回写源单、序列号和即时库存
        /// </summary>
        public static NotifyMsg Sales_Delivery(List<Condition> con, ref string errMsg)
        {
            NotifyMsg msg = new NotifyMsg();
            string isUpstockWhenSave = QueryToDataTable(SqlRemark.Search_UPSTOCKWHENSAVE_Sql).Rows[0][0].ToString();
            if (isUpstockWhenSave == "1")
            {
                if (!OthersOutStockOperatorDal.CheckedICInventoryAction(con, out errMsg))
                {
                    msg.IsSucess = false;
                    msg.Msg = errMsg;
                    return msg;
                }
            }

            Dictionary param = new Dictionary();
            param.Add("FBillType", "21");
            param.Add("FDate", DateTime.Now);
            string fBillID = GetNewBillID(param, true, "");
            string fInterID = QueryToDataTable(SqlRemark.FNewInterID).Rows[0][0].ToString();

            string fSourceInterID = string.Empty;
            string fSourceTranTypeID = string.Empty;
            double fSourceBillQty = 0;
            double fBillQty = 0;

            StringBuilder sb = new StringBuilder();
            sb.Append(SqlRemark.Update_SerialNO_Temp_Sql + "\r\n");
            for (int i = 0; i < con.Count; i++)
            {
                Condition c = con[i];
                string fSCSPID = c.FSCSPID == null ? "0" : StockOperatorDal.SqlNumber(c.FSCSPID);
                string fKFPeriod = c.FKFPeriod == null ? "0" : StockOperatorDal.SqlNumber(c.FKFPeriod);
                string fAuxPropID = c.FAuxPropID == null ? "0" : StockOperatorDal.SqlNumber(c.FAuxPropID);
                string fBarCode = c.FBarcode == null ? "" : StockOperatorDal.SqlText(c.FBarcode);
                string fItemID = StockOperatorDal.SqlNumber(c.FItemID);
                string fStock = StockOperatorDal.SqlNumber(c.FStock);
                string fQty = StockOperatorDal.SqlNumber(c.FQty);
                string fUnitID = StockOperatorDal.SqlNumber(c.FUnitID);
                string fBatchNo = StockOperatorDal.SqlText(c.FBatchNo);
                string fKFDate = StockOperatorDal.SqlText(c.FKFDate);
                string fPeriodDate = StockOperatorDal.SqlText(c.FPeriodDate);
                string fAuxPrice = c.FAuxPrice == null ? "0" : StockOperatorDal.SqlNumber(c.FAuxPrice);
                string fPrice = c.FPrice == null ? "0" : StockOperatorDal.SqlNumber(c.FPrice);
                string fTaxPrice = c.FAuxTaxPrice == null ? "0" : StockOperatorDal.SqlNumber(c.FAuxTaxPrice);
                string fNote = c.FNote == null ? "" : StockOperatorDal.SqlText(c.FNote);

                msg.IsSucess = StockOperatorDal.CheckStockPlaceIsOK(c, out errMsg, false, true);
                msg.Msg = errMsg;
                if (!msg.IsSucess)
                {
                    return msg;
                }

                #region 检查序列号状态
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

                if (!string.IsNullOrEmpty(c.FSourBillNo) && !string.IsNullOrEmpty(c.FSourTranTypeID))
                {
                    //源单类型 81 销售订单 83 发货通知单 2 产品入库单(即扫即发)
                    DataTable orderInfo;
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
                    if (orderInfo.Rows.Count == 0 || orderInfo.Select("FItemID=" + fItemID + " And FSourEntryID=" + StockOperatorDal.SqlNumber(c.FSourEntryID)).Length == 0)
                    {
                        msg.Msg = errMsg = "订单信息未找到!";
                        msg.IsSucess = false;
                        return msg;
                    }
                    if (fSourceBillQty == 0)
                    {
                        double.TryParse(orderInfo.Compute("sum(FAuxQty)", "").ToString(), out fSourceBillQty);
                    }

                    fSourceTranTypeID = orderInfo.Rows[0]["FSourTranTypeID"].ToString();
                    fSourceInterID = c.FInterID == null ? "0" : StockOperatorDal.SqlNumber(c.FInterID);
                    string fOrderInterID = c.FOrderInterID == null ? "0" : StockOperatorDal.SqlNumber(c.FOrderInterID);
                    string fOrderEntryID = c.FOrderEntryID == null ? "0" : StockOperatorDal.SqlNumber(c.FOrderEntryID);
                    string fOrderBillNo = c.FOrderBillNo == null ? "" : StockOperatorDal.SqlText(c.FOrderBillNo);

                    double qty = 0;
                    double.TryParse(c.FQty, out qty);
                    fBillQty += qty;
                    double fAuxQtyMust = 0;
                    double.TryParse(c.FAuxQtyMust, out fAuxQtyMust);
                    decimal fSecQty = StockOperatorDal.GetSecQty(c.FItemID, c.FUnitID, c.FQty);

                    sb.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n", fInterID, i + 1, fQty, fItemID, fStock, StockOperatorDal.SqlText(c.FSourBillNo), fSourceTranTypeID,
                        fSourceInterID, StockOperatorDal.SqlNumber(c.FSourEntryID), fSCSPID, fAuxPropID, fKFDate, fPeriodDate, fKFPeriod, fUnitID, fBatchNo, fOrderInterID, fOrderEntryID,
                        fOrderBillNo, fBarCode, fAuxQtyMust, fSecQty, fAuxPrice, fTaxPrice, fNote, "", fPrice));
                }
                else
                {
                    decimal fSecQty = StockOperatorDal.GetSecQty(c.FItemID, c.FUnitID, c.FQty);
                    sb.Append(string.Format(SqlRemark.Sale_Insert_ICStockBillEntry_Sql + "\r\n", fInterID, i + 1, fQty, fItemID, fStock, "", 0, 0, 0, fSCSPID, fAuxPropID,
                        fKFDate, fPeriodDate, fKFPeriod, fUnitID, fBatchNo, 0, 0, "", fBarCode, fQty, fSecQty, fAuxPrice, fTaxPrice, fNote, "", fPrice));
                }

                #region 序列号出库
                if (!string.IsNullOrEmpty(c.FPDASN))
                {
                    sb.Append(string.Format(SqlRemark.Create_SerialTable_Temp_sql + "\r\n", "#SerialTable" + i));
                    foreach (string sn in c.FPDASN.Split('|'))
                    {
                        if (!string.IsNullOrEmpty(sn))
                        {
                            sb.Append(string.Format(SqlRemark.Update_SerialNO_Sql + "\r\n", 21, fSourceInterID, fInterID, fItemID, fStock, fSCSPID, StockOperatorDal.SqlText(sn), i + 1, fAuxPropID, fBatchNo, fKFDate, "#SerialTable" + i, 0, 0));
                        }
                    }
                    sb.Append(string.Format(SqlRemark.Update_OutStockSerialNO_SNListID_Sql + "\r\n", fItemID, fInterID, i + 1, 21));
                    sb.Append(string.Format(SqlRemark.Drop_SerialTable_Temp_Sql + "\r\n", "#SerialTable" + i));
                }
                #endregion
            }

            #region 单据头
            Condition head = con[0];
            string fSupplyID = head.FSupplyID == null ? head.FCustID : head.FSupplyID;
            sb.Append(string.Format(SqlRemark.Sale_UpdateBillRelateData_Sql + "\r\n", fInterID));
            if (string.IsNullOrEmpty(fSourceTranTypeID))
            {
                fSourceTranTypeID = "0";
            }
            sb.Append(string.Format(SqlRemark.Sale_InsertICStockBill_Sql + "\r\n", fInterID, fBillID, StockOperatorDal.SqlText(head.Fdate),
                StockOperatorDal.SqlNumber(fSupplyID ?? "0"), StockOperatorDal.SqlNumber(head.FSaleStyle ?? "0"), StockOperatorDal.SqlNumber(head.FFManagerID ?? "0"),
                StockOperatorDal.SqlNumber(head.FSManagerID ?? "0"), StockOperatorDal.SqlNumber(head.FUserID ?? "0"), StockOperatorDal.SqlNumber(head.FMarketingStyle ?? "0"),
                StockOperatorDal.SqlText(head.FSettleDate)));
            sb.Append(string.Format(SqlRemark.Sale_UpdateICStockBill_FSettleDate_Sql + "\r\n", fInterID));
            sb.Append(string.Format(SqlRemark.Sale_Update_ICStockBillFUUID_Sql + "\r\n", fInterID));
            #endregion

            #region 回写源单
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

            if (isUpstockWhenSave == "1")
            {
                sb.Append(string.Format(SqlRemark.Sale_Update_ICInventory_Sql + "\r\n", fInterID));
            }

            //部门、业务员、摘要与收货信息
            SqlCommand headCmd = new SqlCommand(SqlRemark.Sale_UpdateICStockBillHead_Sql);
            headCmd.Parameters.AddWithValue("@FInterID", Convert.ToInt32(fInterID));
            headCmd.Parameters.AddWithValue("@FDeptID", StockOperatorDal.Id(head.FDeptID));
            headCmd.Parameters.AddWithValue("@FEmpID", StockOperatorDal.Id(head.FEmpID));
            headCmd.Parameters.AddWithValue("@FExplanation", head.FExplanation ?? "");
            headCmd.Parameters.AddWithValue("@FReceiverName", head.FReceiverName ?? "");
            headCmd.Parameters.AddWithValue("@FDeliveryAddress", head.FDeliveryAddress ?? "");
            headCmd.Parameters.AddWithValue("@FMobile", head.FMobile ?? "");
            headCmd.Parameters.AddWithValue("@FDeliveryProvinceName", head.FDeliveryProvinceName ?? "");
            headCmd.Parameters.AddWithValue("@FDeliveryCityName", head.FDeliveryCityName ?? "");
            headCmd.Parameters.AddWithValue("@FDeliveryDistrictName", head.FDeliveryDistrictName ?? "");
            headCmd.Parameters.AddWithValue("@FDeliveryTownshipName", head.FDeliveryTownshipName ?? "");

            try
            {
                StockOperatorDal.ExecuteInTran(new SqlCommand(sb.ToString()), headCmd);
                if (fSourceTranTypeID == "81")
                {
                    ExecuteSQL(string.Format(SqlRemark.Sale_Update_SEOrder_Sql6 + "\r\n", fSourceInterID));
                }
            }
            catch (Exception ex)
            {
                msg.Msg = errMsg = ex.Message;
                msg.IsSucess = false;
                return msg;
            }
            if (fSourceBillQty != 0)
            {
                msg.Percent = ((fBillQty / fSourceBillQty) * 100) + "%";
            }
            errMsg = "OK!";
            string strMsg = "PDA出库操作：FBillID:" + fBillID + "FInterID:" + fInterID;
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
            return StockOperatorDal.Query(SqlRemark.PDASN_InfoBySn_Sql, new SqlParameter("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 按物流单号查询序列号
        /// </summary>
        public static DataTable SearchPDASNInfoByOrder(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDASN_InfoByOrder_Sql, new SqlParameter("@FLogisticsOrder", condition.FLogisticsOrder ?? ""));
        }

        /// <summary>
        /// 按物流单号查询物料
        /// </summary>
        public static DataTable SearchPDASNItemInfoByOrder(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDASN_ItemInfoByOrder_Sql, new SqlParameter("@FLogisticsOrder", condition.FLogisticsOrder ?? ""));
        }

        /// <summary>
        /// 物流单号下某物料的序列号
        /// </summary>
        public static DataTable PDASNInfo(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDASN_Info_Sql, new SqlParameter("@FLogisticsOrder", condition.FLogisticsOrder ?? ""),
                new SqlParameter("@FItemID", StockOperatorDal.Id(condition.FItemID)));
        }

        /// <summary>
        /// 为物流单号下的物料登记序列号
        /// </summary>
        public static bool UpdatePDASNByOrder(Condition condition)
        {
            SqlCommand cmd = new SqlCommand(SqlRemark.PDASN_UpdateByOrder_Sql);
            cmd.Parameters.AddWithValue("@FLogisticsOrder", condition.FLogisticsOrder ?? "");
            cmd.Parameters.AddWithValue("@FItemID", StockOperatorDal.Id(condition.FItemID));
            cmd.Parameters.AddWithValue("@FPDASN", condition.FPDASN ?? "");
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
                foreach (Condition c in conditions)
                {
                    SqlCommand cmd = new SqlCommand(SqlRemark.PDASN_DeleteBySn_Sql);
                    cmd.Parameters.AddWithValue("@FPDASN", c.FPDASN ?? "");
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
            return StockOperatorDal.Query(SqlRemark.PDARepair_InInfo_Sql, new SqlParameter("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 返修出库前：按序列号查询在修的产品
        /// </summary>
        public static DataTable SearchPDASNInfoBySn_RepairOut(Condition condition)
        {
            return StockOperatorDal.Query(SqlRemark.PDARepair_OutInfo_Sql, new SqlParameter("@FPDASN", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 返修入库：为每个序列号登记一条在修记录
        /// </summary>
        public static bool PDARepair_In(List<Condition> conditions, ref string errMsg)
        {
            return Repair(conditions, SqlRemark.PDARepair_InInfo_Sql, SqlRemark.PDARepair_In_Sql, "序列号{0}不在订单上或已在返修中！", ref errMsg);
        }

        /// <summary>
        /// 返修出库：在修记录标记为已出库
        /// </summary>
        public static bool PDARepair_Out(List<Condition> conditions, ref string errMsg)
        {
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
                if (StockOperatorDal.Query(checkSql, new SqlParameter("@FPDASN", c.FPDASN ?? "")).Rows.Count == 0)
                {
                    errMsg = string.Format(refusal, c.FPDASN);
                    return false;
                }
                SqlCommand cmd = new SqlCommand(sql);
                cmd.Parameters.AddWithValue("@FPDASN", c.FPDASN ?? "");
                cmds.Add(cmd);
            }
            try
            {
                StockOperatorDal.ExecuteInTran(cmds.ToArray());
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// 记录返修产品的故障原因
        /// </summary>
        public static bool Insert_BreakenReason(Condition condition)
        {
            SqlCommand cmd = new SqlCommand(SqlRemark.PDARepair_BreakenReason_Sql);
            cmd.Parameters.AddWithValue("@FInterID", StockOperatorDal.Id(condition.FInterID));
            cmd.Parameters.AddWithValue("@FSourceInterId", condition.FSourInterId);
            cmd.Parameters.AddWithValue("@FItemID", StockOperatorDal.Id(condition.FItemID));
            cmd.Parameters.AddWithValue("@FFailureCause", condition.FFailureCause ?? "");
            return StockOperatorDal.ExecuteInTran(cmd) > 0;
        }
        #endregion
    }
}
