/*
 * Handles serial-number settings and lookups for the PDA. The generation-rule save and the
 * PDA-serial save each turn their input into one SqlCommand per row or per serial. They pass the
 * list to Save, which runs it in a single ExecuteInTran call and reports the outcome through
 * NotifyMsg. The lookup methods bind Condition fields or plain strings to fixed SqlRemark queries.
 * The Condition overloads only pick the fields and delegate, and the two stock-serial lookups
 * share one parameter builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 序列号
    /// </summary>
    public partial class StockOperatorDal
    {
        #region 序列号生成规则
        /// <summary>
        /// 序列号类别的生成规则
        /// </summary>
        public static DataTable Search_SNBatchSet(Condition condition)
        {
            return Query(SqlRemark.Stock_SNBatchSet_Sql, P("@FSerialClassID", Id(condition.FSerialClassID)));
        }

        /// <summary>
        /// 保存序列号类别的生成规则(每个类别一条)
        /// </summary>
        public static NotifyMsg Save_SNBatchSet(List<Condition> con)
        {
            List<SqlCommand> steps = new List<SqlCommand>();
            foreach (Condition c in con)
            {
                // One save command is built per submitted Condition, with null text fields bound
                // as empty strings.
                steps.Add(Command(SqlRemark.Stock_Save_SNBatchSet_Sql,
                    P("@FSerialClassID", Id(c.FSerialClassID)), P("@FHead", c.FHead ?? ""), P("@FTail", c.FTail ?? ""), P("@FLength", Id(c.FLength)),
                    P("@FStart", c.FStart ?? ""), P("@FStep", Id(c.FStep)), P("@FEnd", c.FEnd ?? ""), P("@FUserID", Id(c.FUserID))));
            }
            // An empty list reaches Save with no steps and is reported as a failure without
            // touching the database.
            return Save(steps, "序列号设置保存成功!");
        }
        #endregion

        #region PDA生成的序列号
        /// <summary>
        /// 保存PDA生成的序列号(FPDASN 以|分隔)
        /// </summary>
        public static NotifyMsg Save_SerialNO(List<Condition> con)
        {
            List<SqlCommand> steps = new List<SqlCommand>();
            foreach (Condition c in con)
            {
                // A null FPDASN counts as empty. "S1|S2" on one Condition produces two insert
                // commands with the same item, class, direction and user.
                foreach (string sn in (c.FPDASN ?? "").Split('|').Where(s => s.Length > 0))
                {
                    // FROB becomes -1 only for the exact text "-1"; any other value, null
                    // included, is stored as 1.
                    steps.Add(Command(SqlRemark.Stock_Insert_PDASerialNO_Sql,
                        P("@FSerialNum", sn), P("@FItemID", Id(c.FItemID)), P("@FSerialClassID", Id(c.FSerialClassID)),
                        P("@FROB", c.FROB == "-1" ? -1 : 1), P("@FUserID", Id(c.FUserID))));
                }
            }
            return Save(steps, "序列号保存成功!");
        }

        /// <summary>
        /// PDA生成的序列号(TempPDASN)在红蓝字方向(FROB)下已保存的数量
        /// </summary>
        public static DataTable Search_TempPDASN(Condition condition)
        {
            // Uses the same FROB mapping as Save_SerialNO, so a search matches what that method
            // stored.
            return Query(SqlRemark.Stock_TempPDASN_Sql, P("@FSerialNum", condition.TempPDASN ?? ""), P("@FROB", condition.FROB == "-1" ? -1 : 1));
        }
        #endregion

        #region 在库序列号
        /// <summary>
        /// 物料的序列号是否在库(有行即在库)
        /// </summary>
        public static DataTable Search_ItemSerial(string itemID, string serialNum)
        {
            // Purchase_Receipt calls this once per split serial and treats any returned row as
            // already in stock.
            return Query(SqlRemark.Stock_ItemSerial_Sql, P("@FItemID", Id(itemID)), P("@FSerialNum", serialNum ?? ""));
        }

        public static DataTable Search_ItemSerial(Condition condition)
        {
            // Passes the whole FPDASN as a single serial number; it is not split on '|' here.
            return Search_ItemSerial(condition.FItemID, condition.FPDASN);
        }

        /// <summary>
        /// 序列号是否在所给仓库、仓位、辅助属性、批次(、生产日期)下在库(有行即在库)
        /// </summary>
        public static DataTable Search_ItemStockSerial(string itemID, string stockID, string stockPlaceID, string serialNum, string auxPropID, string batchNo, string kfDate)
        {
            return Query(SqlRemark.Stock_ItemStockSerial_Sql, StockSerialParams(itemID, stockID, stockPlaceID, serialNum, auxPropID, batchNo, kfDate));
        }

        public static DataTable Search_ItemStockSerial(Condition c)
        {
            // Stock and place come from FStock and FStockPlace, and the auxiliary property from
            // FAuxPropID.
            return Search_ItemStockSerial(c.FItemID, c.FStock, c.FStockPlace, c.FPDASN, c.FAuxPropID, c.FBatchNo, c.FKFDate);
        }

        /// <summary>
        /// 在库序列号最近一张入库单的审核状态：入库单已审核或保存时已更新库存才有行
        /// </summary>
        public static DataTable Search_ItemStockSnStatus(string itemID, string stockID, string stockPlaceID, string serialNum, string auxPropID, string batchNo, string kfDate)
        {
            return Query(SqlRemark.Stock_ItemStockSnStatus_Sql, StockSerialParams(itemID, stockID, stockPlaceID, serialNum, auxPropID, batchNo, kfDate));
        }

        public static DataTable Search_ItemStockSnStatus(Condition c)
        {
            return Search_ItemStockSnStatus(c.FItemID, c.FStock, c.FStockPlace, c.FPDASN, c.FAuxPropID, c.FBatchNo, c.FKFDate);
        }

        private static SqlParameter[] StockSerialParams(string itemID, string stockID, string stockPlaceID, string serialNum, string auxPropID, string batchNo, string kfDate)
        {
            // Both stock-serial lookups use this builder, so they bind identical parameter names;
            // null text becomes an empty string.
            return new SqlParameter[] { P("@FItemID", Id(itemID)), P("@FStockID", Id(stockID)), P("@FStockPlaceID", Id(stockPlaceID)), P("@FSerialNum", serialNum ?? ""),
                P("@FAuxPropID", Id(auxPropID)), P("@FBatchNo", batchNo ?? ""), P("@FKFDate", kfDate ?? "") };
        }
        #endregion

        #region 序列号跟踪
        /// <summary>
        /// 序列号经过的出入库单
        /// </summary>
        public static DataTable GetPDASnFromStockBill(Condition condition)
        {
            return Query(SqlRemark.Stock_PDASnFromStockBill_Sql, P("@FSerialNum", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 序列号的物料、仓库仓位、批次及最近单据
        /// </summary>
        public static DataTable GetSelectPDASN(Condition condition)
        {
            return Query(SqlRemark.Stock_SelectPDASN_Sql, P("@FSerialNum", condition.FPDASN ?? ""));
        }

        /// <summary>
        /// 拣货时按序列号取其物料、仓库仓位(出库的仓库仓位)及最近单据
        /// </summary>
        public static DataTable SN_PickGoodsItemSerial(Condition condition)
        {
            return Query(SqlRemark.Stock_PickGoodsItemSerial_Sql, P("@FSerialNum", condition.FPDASN ?? ""));
        }
        #endregion

        private static NotifyMsg Save(List<SqlCommand> steps, string okMsg)
        {
            NotifyMsg msg = new NotifyMsg();
            // With no commands there is nothing to save, so the call fails before ExecuteInTran is
            // reached.
            if (steps.Count == 0)
            {
                msg.IsSucess = false;
                msg.Msg = "没有需要保存的数据!";
                return msg;
            }
            try
            {
                // Any exception is caught and its message returned with IsSucess false; okMsg is
                // reported only when execution completes.
                ExecuteInTran(steps.ToArray());
            }
            catch (Exception ex)
            {
                msg.IsSucess = false;
                msg.Msg = ex.Message;
                return msg;
            }
            msg.IsSucess = true;
            msg.Msg = okMsg;
            return msg;
        }
    }
}
