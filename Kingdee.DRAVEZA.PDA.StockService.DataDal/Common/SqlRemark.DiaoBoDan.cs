/*
 * Builds the transfer-bill SQL by concatenating fragments from other parts of SqlRemark: source
 * pick lists, insert templates with numbered placeholders the caller fills, and write-backs to
 * source documents. DiaoBoDan_UpdateBillRelateData_Sql sets FQty to FAuxQty times the unit
 * coefficient; for example, 5 at coefficient 12 gives 60, and a missing unit counts as 1. The
 * write-backs that sum ICStockBillEntry.FQty must run after it. For delivery and return notices,
 * the per-entry FAuxCommitQty increments must precede the status and entry-closing statements that
 * read them. Entry closing must come before header closing, which tests FEntryClosed.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 调拨单：选单、分录、表头、回写源单的调拨数量
    /// </summary>
    public partial class SqlRemark
    {
        #region 选单
        // 调拨：未调完的投料
        private const string PPBOMMove_From = PPBOM_From + " AND e.FAuxQtyMust > e.FAuxCommitQty";

        /// <summary>
        /// 生产任务单未调拨完的投料
        /// </summary>
        public const string DiaoBoDan_SCRWD_Sql = PPBOM_Select + " e.FAuxQtyMust - e.FAuxCommitQty AS FAuxQty," + Item_Columns + PPBOMMove_From + " ORDER BY m.FBillNo, e.FEntryID";

        /// <summary>
        /// Lists each production task bill number once, using the same filter as the full pick
        /// list. A bill stays listed only while at least one of its entries has FAuxQtyMust above
        /// FAuxCommitQty; once every entry has must 10 and committed 10, it disappears. For this to
        /// parse, PPBOMMove_From has to begin with FROM, since nothing else follows the select
        /// column.
        /// </summary>
        public const string DiaoBoDan_SCRWD_Sql_JustID = @"SELECT DISTINCT m.FBillNo AS FSourBillNo" + PPBOMMove_From + " ORDER BY FSourBillNo";

        public const string DiaoBoDan_SCRWD_Sql_WithID = PPBOM_Select + " e.FAuxQtyMust - e.FAuxCommitQty AS FAuxQty," + Item_Columns + PPBOMMove_From + " AND m.FBillNo = @FBillNo ORDER BY m.FBillNo, e.FEntryID";

        /// <summary>
        /// 未调拨完的发货通知单
        /// </summary>
        public const string DiaoBoDan_FFTZ_Sql = SEOutStock_Select + " e.FAuxQty - e.FAuxCommitQty AS FAuxQty," + Item_Columns + SEOutStock_From + "83 AND e.FAuxQty > e.FAuxCommitQty ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 未调拨完的退货通知单
        /// </summary>
        public const string DiaoBoDan_THTZ_Sql = SEOutStock_Select + " e.FAuxQty - e.FAuxCommitQty AS FAuxQty," + Item_Columns + SEOutStock_From + "82 AND e.FAuxQty > e.FAuxCommitQty ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 未调拨完的外购入库单
        /// </summary>
        public const string DiaoBoDan_WGInStock_Sql = StockBill_Select + Item_Columns + StockBill_From + "1 ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// Appends the same literal 1 to StockBill_From that DiaoBoDan_WGInStock_Sql uses, so the
        /// bill numbers listed here come from the same entries as that pick list. DISTINCT
        /// collapses a bill with several entries into one row, sorted by the FSourBillNo alias.
        /// </summary>
        public const string DiaoBoDan_WGInStock_Sql_JustID = @"SELECT DISTINCT b.FBillNo AS FSourBillNo" + StockBill_From + "1 ORDER BY FSourBillNo";

        public const string DiaoBoDan_WGInStock_Sql_WithID = StockBill_Select + Item_Columns + StockBill_From + "1 AND b.FBillNo = @FBillNo ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// 未发完料的委外订单(调拨到加工单位)
        /// </summary>
        public const string DiaoBoDan_WWDD_Sql = WWOrder_Select + " e.FAuxQty - e.FAuxOutQty AS FAuxQty," + Item_Columns + WWOrderOut_From + " ORDER BY o.FBillNo, e.FEntryID";
        #endregion

        #region 分录、表头
        /// <summary>
        /// 调拨单分录 {0}内码 {1}行号 {2}数量 {3}物料 {4}调出仓库 {5}源单号 {6}源单类型 {7}源单内码 {8}源单分录 {9}调入仓位 {10}辅助属性
        /// {11}生产日期 {12}到期日 {13}保质期 {14}单位 {15}批号 {16}订单内码 {17}订单分录 {18}订单号 {19}调入仓库 {20}生产任务单内码
        /// {21}生产任务单号 {22}调出仓位 {23}条码 {24}第二数量 {25}备注 {26}单价 {27}基本单位单价；客户端的值以参数名填入
        /// </summary>
        public const string DiaoBoDan_Insert_ICStockBillEntry_Sql = Entry_Columns + @"
VALUES ('0', {0}, {1}, {3}, {2}, {2}, 0, 0, {24}, {14},
 {26}, {26}, 0, {27}, {15}, '', {10}, {11}, {13}, {12},
 {19}, {9}, {4}, {22}, {6}, {7}, {8}, {5}, '',
 {16}, {17}, {18}, {20}, {21}, {23}, {25}, '', '', 0" + Entry_Zeros;

        /// <summary>
        /// 调拨单 {0} 分录：按单位换算基本单位数量、基本单位单价、金额
        /// </summary>
        public const string DiaoBoDan_UpdateBillRelateData_Sql = @"UPDATE e SET e.FQty = e.FAuxQty * ISNULL(u.FCoefficient, 1),
 e.FPrice = CASE WHEN e.FPrice = 0 THEN e.FAuxPrice / ISNULL(u.FCoefficient, 1) ELSE e.FPrice END, e.FAmount = e.FAuxQty * e.FAuxPrice,
 e.FPlanAmount = e.FAuxQty * ISNULL(u.FCoefficient, 1) * ISNULL(i.FPlanPrice, 0), e.FSerialClassID = ISNULL(i.FSerialClassID, 0), e.FDirection = 0
FROM ICStockBillEntry e INNER JOIN t_ICItem i ON i.FItemID = e.FItemID LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
WHERE e.FInterID = {0}";

        /// <summary>
        /// 调拨单表头 {0}内码 {1}单号 {2}日期 {3}部门 {4}销售方式 {5}发货 {6}保管 {7}制单 {8}业务类型 {9}日期 {10}源单类型 {11}参照类型 {12}业务员 {13}摘要；{2}..{13}为参数名
        /// </summary>
        public const string DiaoBoDan_InsertICStockBill_Sql = Bill_Columns + @"
VALUES ('0', {0}, '{1}', 41, ISNULL(NULLIF({2}, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF(NULLIF({9}, ''), '0'), 0, ISNULL(NULLIF({3}, ''), 0), ISNULL(NULLIF({12}, ''), 0),
 ISNULL(NULLIF({4}, ''), 0), ISNULL(NULLIF({8}, ''), 0), 0, ISNULL(NULLIF({6}, ''), 0), ISNULL(NULLIF({5}, ''), 0), {7}, 0, 0, 0, 0, ISNULL(NULLIF({11}, ''), 0), '',
 ISNULL(NULLIF({10}, ''), 0), {13},
 1" + Bill_Zeros;
        #endregion

        #region 回写源单
        /// <summary>
        /// 调拨单 {0} 回写投料的调拨数量
        /// </summary>
        public const string DiaoBoDan_Update_SCRWInStock_Sql1 = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty, o.FAuxCommitQty = (o.FCommitQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM PPBOMEntry" + Source_Join + @"85 GROUP BY FSourInterId, FSourEntryID) t
 ON t.FSourInterId = o.FICMOInterID AND t.FSourEntryID = o.FEntryID" + Unit_Join;

        /// <summary>
        /// 发货/退货通知单 {1} 分录 {3} (物料 {2}) 的调拨数量加 {0}
        /// </summary>
        public const string DiaoBoDan_Update_FHTZInStock_Sql5 = @"UPDATE SEOutStockEntry SET FAuxCommitQty = FAuxCommitQty + {0} WHERE FInterID = {1} AND FItemID = {2} AND FEntryID = {3}";

        /// <summary>
        /// 调拨单 {0}：发货/退货通知单表头的状态(2 部分调拨，3 全部调拨)
        /// </summary>
        public const string DiaoBoDan_Update_FHTZInStock_Sql1 = @"UPDATE SEOutStock SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM SEOutStockEntry e WHERE e.FInterID = SEOutStock.FInterID AND e.FAuxCommitQty < e.FAuxQty) THEN 2 ELSE 3 END
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType IN (82, 83))";

        /// <summary>
        /// 调拨单 {0}：发货/退货通知单分录的基本单位调拨数量
        /// </summary>
        public const string DiaoBoDan_Update_FHTZInStock_Sql2 = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty
FROM SEOutStockEntry o INNER JOIN (SELECT FSourInterId, FSourEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType IN (82, 83)" + Source_On;

        /// <summary>
        /// 调拨单 {0}：发货/退货通知单分录调完的关闭
        /// </summary>
        public const string DiaoBoDan_Update_FHTZInStock_Sql3 = @"UPDATE SEOutStockEntry SET FEntryClosed = CASE WHEN FAuxCommitQty >= FAuxQty THEN 1 ELSE 0 END
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType IN (82, 83))";

        /// <summary>
        /// 调拨单 {0}：发货/退货通知单分录全部关闭的关闭表头
        /// </summary>
        public const string DiaoBoDan_Update_FHTZInStock_Sql4 = @"UPDATE SEOutStock SET FClosed = CASE WHEN EXISTS (SELECT 1 FROM SEOutStockEntry e WHERE e.FInterID = SEOutStock.FInterID AND e.FEntryClosed = 0) THEN 0 ELSE 1 END
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType IN (82, 83))";

        /// <summary>
        /// 调拨单 {0} 回写外购入库单分录的调拨数量
        /// </summary>
        public const string DiaoBoDan_Update_WGInStock_Sql1 = StockBill_Commit + "1" + Source_On + Unit_Join;

        /// <summary>
        /// 委外订单 {1} 分录 {3} (物料 {2}) 的发出数量加 {0}
        /// </summary>
        public const string DiaoBoDan_Update_WWInStock_Sql3 = @"UPDATE ICSubContractEntry SET FAuxOutQty = FAuxOutQty + {0} WHERE FInterID = {1} AND FItemID = {2} AND FEntryID = {3}";

        /// <summary>
        /// 调拨单 {0}：委外订单分录的基本单位发出数量
        /// </summary>
        public const string DiaoBoDan_Update_WWInStock_Sql1 = @"UPDATE o SET o.FOutQty = o.FOutQty + t.FQty
FROM ICSubContractEntry" + Source_Join + "1007105" + Source_On;

        /// <summary>
        /// 调拨单 {0}：委外订单分录发完的出库关闭，审核的委外订单改为执行中
        /// </summary>
        public const string DiaoBoDan_Update_WWInStock_Sql2 = WWOutStock_Update_WW_Sql3 + "\n" + WWOutStock_Update_WW_Sql4;
        #endregion
    }
}
