/*
 * Builds the SQL text for outbound bills: queries that list open source lines for production
 * issue, outsourced issue and other outbound, and update batches that write issued quantities back
 * to production tasks, inbound bills, outsourcing orders, sales orders and shipping notices. It
 * reuses StockBill_Select, StockBill_From, WWOrder_Select and WWOrder_From from the inbound part
 * of the same partial class, completing their open WHERE clauses with a type code or quantity
 * test. Most write-backs are keyed on the outbound bill {0} and run as add quantity, derive
 * per-unit quantity, close entries, then set header status or closure.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 生产领料、委外加工出库、其他出库：选单与回写源单；销售出库等回写销售订单、发货通知单、产品入库单
    /// </summary>
    public partial class SqlRemark
    {
        #region 生产任务单(85)的投料选单
        /// <summary>
        /// Selects one row per BOM entry of a production task under source type 85, keeping both
        /// required quantities (FAuxQtyMust, FQtyMust). The department is the task's workshop,
        /// FSCSPID defaults to 0 and the cost object to 0 or ''. It ends without a quantity column;
        /// issue queries append e.FAuxQtyMust - e.FAuxStockQty AS FAuxQty, so 10 required with 4
        /// issued lists 6, then Item_Columns.
        /// </summary>
        private const string PPBOM_Select = @"SELECT m.FInterID, 85 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, m.FBillNo AS FSourBillNo, m.FBillNo, m.FDate, 0 AS FCustID, '' AS FCustID_DSPName,
 e.FAuxQtyMust, e.FQtyMust, ISNULL(e.FSPID, 0) AS FSCSPID, ISNULL(e.FBatchNo, '') AS FBatchNo, m.FWorkShop AS FDeptID, ISNULL(d.FName, '') AS FDeptID_DSPName,
 ISNULL(d.FName, '') AS FWorkShopName, ISNULL(d.FNumber, '') AS FWorkShopNumber, ISNULL(m.FCostObjID, 0) AS FCostOBJID, ISNULL(co.FName, '') AS FCostObjName,
 ISNULL(e.FNote, '') AS FNote, ISNULL(i.FPlanPrice, 0) AS Fauxprice, m.FInterID AS FICMOInterID, m.FBillNo AS FICMOBillNo, '' AS FOrderBillNo, 0 AS FOrderEntryID, 0 AS FOrderInterID,";

        /// <summary>
        /// Joins BOM entries to their task through FICMOInterID and keeps tasks that are checked,
        /// not cancelled and in status 1 or 2. The open-quantity test is left to PPBOMOut_From,
        /// which adds FAuxQtyMust &gt; FAuxStockQty; without it, fully issued entries would be
        /// listed with FAuxQty 0 or below.
        /// </summary>
        private const string PPBOM_From = @"
FROM ICMO m INNER JOIN PPBOMEntry e ON e.FICMOInterID = m.FInterID" + Item_Joins + @"
LEFT JOIN t_Department d ON d.FItemID = m.FWorkShop
LEFT JOIN cbCostObj co ON co.FItemID = m.FCostObjID
WHERE m.FCheckerID > 0 AND m.FCancellation = 0 AND m.FStatus IN (1, 2)";

        // 领料：未领完的投料
        private const string PPBOMOut_From = PPBOM_From + " AND e.FAuxQtyMust > e.FAuxStockQty";

        /// <summary>
        /// 生产领料：生产任务单未领完的投料
        /// </summary>
        public const string SCLL_SCRWD_Sql = PPBOM_Select + " e.FAuxQtyMust - e.FAuxStockQty AS FAuxQty," + Item_Columns + PPBOMOut_From + " ORDER BY m.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct task bill numbers that still have a BOM entry to issue; a task with several
        /// open entries appears once.
        /// </summary>
        public const string SCLL_SCRWD_Sql_JustID = @"SELECT DISTINCT m.FBillNo AS FSourBillNo" + PPBOMOut_From + " ORDER BY FSourBillNo";

        public const string SCLL_SCRWD_Sql_WithID = PPBOM_Select + " e.FAuxQtyMust - e.FAuxStockQty AS FAuxQty," + Item_Columns + PPBOMOut_From + " AND m.FBillNo = @FBillNo ORDER BY m.FBillNo, e.FEntryID";
        #endregion

        #region 外购入库单(1)、其他入库单(10)选单
        /// <summary>
        /// 生产领料：未领完的外购入库单
        /// </summary>
        public const string SCLL_WGInStock_Sql = StockBill_Select + Item_Columns + StockBill_From + "1 ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// Appends 1 to the open 'b.FTranType = ' at the end of StockBill_From, giving '...
        /// b.FTranType = 1 ORDER BY FSourBillNo'; the space before ORDER BY keeps the number and
        /// keyword apart. Only checked or update-on-save, unclosed FROB = 1 bills with uncommitted
        /// quantity are listed.
        /// </summary>
        public const string SCLL_WGInStock_Sql_JustID = @"SELECT DISTINCT b.FBillNo AS FSourBillNo" + StockBill_From + "1 ORDER BY FSourBillNo";

        public const string SCLL_WGInStock_Sql_WithID = StockBill_Select + Item_Columns + StockBill_From + "1 AND b.FBillNo = @FBillNo ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// 生产领料、其他出库：未出完的其他入库单
        /// </summary>
        public const string SCLL_OthersInStock_Sql = StockBill_Select + Item_Columns + StockBill_From + "10 ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// Same distinct-number list with type code 10, completing the clause as '... b.FTranType =
        /// 10 ORDER BY FSourBillNo'.
        /// </summary>
        public const string SCLL_OthersInStock_Sql_JustID = @"SELECT DISTINCT b.FBillNo AS FSourBillNo" + StockBill_From + "10 ORDER BY FSourBillNo";

        public const string SCLL_OthersInStock_Sql_WithID = StockBill_Select + Item_Columns + StockBill_From + "10 AND b.FBillNo = @FBillNo ORDER BY b.FBillNo, e.FEntryID";
        #endregion

        #region 生产领料回写
        /// <summary>
        /// 领料的生产任务单 {0}：下达的改为开工
        /// </summary>
        public const string Sale_SCLLOut_SCRWUpdate_Sql4 = @"UPDATE ICMO SET FStatus = 2 WHERE FInterID = {0} AND FStatus = 1";

        /// <summary>
        /// 生产领料单 {0} 回写投料的已领数量
        /// </summary>
        public const string Sale_SCLLOut_SCRWUpdate_Sql = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM PPBOMEntry" + Source_Join + @"85 GROUP BY FSourInterId, FSourEntryID) t
 ON t.FSourInterId = o.FICMOInterID AND t.FSourEntryID = o.FEntryID" + Unit_Join;

        /// <summary>
        /// 生产领料单 {0}：生产任务单的领料状态(1 部分领料，2 全部领料)
        /// </summary>
        public const string Sale_SCLLOut_SCRWUpdate_Sql1 = "UPDATE ICMO SET FIssueStatus = CASE WHEN EXISTS (SELECT 1 FROM PPBOMEntry e WHERE e.FICMOInterID = ICMO.FInterID AND e.FAuxStockQty < e.FAuxQtyMust) THEN 1 ELSE 2 END"
            + Source_Where + "85)";

        /// <summary>
        /// 生产领料单 {0} 回写外购入库单分录的已领数量
        /// </summary>
        public const string Sale_SCLLOut_WGRKUpdate_Sql1 = StockBill_Commit + "1" + Source_On + Unit_Join;

        /// <summary>
        /// 生产领料单 {0}：外购入库单分录领完的关闭
        /// </summary>
        public const string Sale_SCLLOut_WGRKUpdate_Sql2 = StockBillEntry_Close + "1)";

        /// <summary>
        /// 生产领料单 {0}：外购入库单分录全部关闭的关闭表头
        /// </summary>
        public const string Sale_SCLLOut_WGRKUpdate_Sql3 = StockBill_Close + "1)";

        /// <summary>
        /// 生产领料单 {0} 回写其他入库单分录的已领数量
        /// </summary>
        public const string Sale_SCLLOut_QTRKUpdate_Sql1 = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty
FROM ICStockBillEntry" + Source_Join + "10" + Source_On;

        /// <summary>
        /// 生产领料单 {0}：其他入库单分录按单位的已领数量
        /// </summary>
        public const string Sale_SCLLOut_QTRKUpdate_Sql2 = @"UPDATE o SET o.FAuxCommitQty = o.FCommitQty / ISNULL(u.FCoefficient, 1)
FROM ICStockBillEntry o LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID
WHERE EXISTS (SELECT 1 FROM ICStockBillEntry b WHERE b.FInterID = {0} AND b.FSourTranType = 10 AND b.FSourInterId = o.FInterID AND b.FSourEntryID = o.FEntryID)";

        /// <summary>
        /// 生产领料单 {0}：其他入库单分录领完的关闭
        /// </summary>
        public const string Sale_SCLLOut_QTRKUpdate_Sql3 = StockBillEntry_Close + "10)";

        /// <summary>
        /// 生产领料单 {0}：其他入库单分录全部关闭的关闭表头
        /// </summary>
        public const string Sale_SCLLOut_QTRKUpdate_Sql4 = StockBill_Close + "10)";
        #endregion

        #region 委外订单(1007105)发料选单与回写
        // 发料：未发完的分录
        private const string WWOrderOut_From = WWOrder_From + " AND e.FAuxQty > e.FAuxOutQty";

        /// <summary>
        /// 委外加工出库：未发完的委外订单
        /// </summary>
        public const string WWJGOut_WWDD_Sql = WWOrder_Select + " e.FAuxQty - e.FAuxOutQty AS FAuxQty," + Item_Columns + WWOrderOut_From + " ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct outsourcing order numbers with an entry not fully issued; it tests FAuxOutQty
        /// rather than FAuxCommitQty, so the list does not depend on how much has been received.
        /// </summary>
        public const string WWJGOut_WWDD_JustID_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo" + WWOrderOut_From + " ORDER BY FSourBillNo";

        public const string WWJGOut_WWDD_WithID_Sql = WWOrder_Select + " e.FAuxQty - e.FAuxOutQty AS FAuxQty," + Item_Columns + WWOrderOut_From + " AND o.FBillNo = @FBillNo ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 委外加工出库单 {0} 回写委外订单分录的发出数量
        /// </summary>
        public const string WWOutStock_Update_WW_Sql2 = @"UPDATE o SET o.FOutQty = o.FOutQty + t.FQty, o.FAuxOutQty = (o.FOutQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICSubContractEntry" + Source_Join + "1007105" + Source_On + Unit_Join;

        /// <summary>
        /// 委外加工出库单 {0}：委外订单分录发完的出库关闭
        /// </summary>
        public const string WWOutStock_Update_WW_Sql3 = "UPDATE ICSubContractEntry SET FOutClosed = CASE WHEN FAuxOutQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where + "1007105)";

        /// <summary>
        /// 委外加工出库单 {0}：审核的委外订单改为执行中
        /// </summary>
        public const string WWOutStock_Update_WW_Sql4 = @"UPDATE ICSubContract SET FStatus = 2 WHERE FStatus = 1
 AND FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 1007105)";
        #endregion

        #region 发货通知单(83)、退货通知单(82)选单
        /// <summary>
        /// Selects one row per notice entry, taking FSourTranTypeID from the notice's own
        /// FTranType, so shipping (83) and return (82) notices share this text. The customer name
        /// comes from t_Organization and is '' when absent. Raw quantities, amounts and committed
        /// and returned quantities pass through unchanged; the remaining FAuxQty is left to
        /// callers, and the trailing comma requires Item_Columns after it.
        /// </summary>
        private const string SEOutStock_Select = @"SELECT o.FInterID, o.FTranType AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo, o.FBillNo, o.FDate,
 o.FCustID, ISNULL(c.FName, '') AS FCustID_DSPName, o.FDeptID, ISNULL(d.FName, '') AS FDeptID_DSPName, ISNULL(d.FName, '') AS FDeptName,
 e.FAuxPrice AS Fauxprice, ISNULL(e.FBatchNo, '') AS FBatchNo, ISNULL(e.FNote, '') AS FNote, ISNULL(o.FExplanation, '') AS FExplanation,
 ISNULL(e.FOrderBillNo, '') AS FOrderBillNo, ISNULL(e.FOrderEntryID, 0) AS FOrderEntryID, ISNULL(e.FOrderInterID, 0) AS FOrderInterID, 0 AS FICMOInterID, '' AS FICMOBillNo,
 e.FItemID AS FItemID1, i.FName AS FItemName1, e.FAuxQty AS Fauxqty1, e.FAmount AS Famount, e.FQty AS FBaseQty, e.FAuxQty AS FCUUnitQty, e.FAmount AS FStdAmount,
 e.FSecQty, e.FAuxCommitQty, e.FCommitQty, e.FAuxBackQty, e.FBackQty,";

        /// <summary>
        /// Filters to checked, uncancelled, unclosed notices and ends at 'o.FTranType = ', so
        /// callers append the type code and any quantity test; OthersOut_FFTZ_Sql appends '83 AND
        /// e.FAuxQty &gt; e.FAuxStockQty'. Only the header's FClosed is tested here, not entry
        /// closure.
        /// </summary>
        private const string SEOutStock_From = @"
FROM SEOutStock o INNER JOIN SEOutStockEntry e ON e.FInterID = o.FInterID" + Item_Joins + @"
LEFT JOIN t_Organization c ON c.FItemID = o.FCustID
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
WHERE o.FCheckerID > 0 AND o.FCancellation = 0 AND o.FClosed = 0 AND o.FTranType = ";

        /// <summary>
        /// 其他出库：未出完的发货通知单
        /// </summary>
        public const string OthersOut_FFTZ_Sql = SEOutStock_Select + " e.FAuxQty - e.FAuxStockQty AS FAuxQty," + Item_Columns + SEOutStock_From + "83 AND e.FAuxQty > e.FAuxStockQty ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 其他出库单 {0} 回写其他入库单分录的出库数量
        /// </summary>
        public const string othersOut_OutersIn_Sql1 = StockBill_Commit + "10" + Source_On + Unit_Join;
        #endregion

        #region 回写销售订单(81)
        /// <summary>
        /// 出库单 {0} 回写销售订单分录的出库数量
        /// </summary>
        public const string Sale_Update_SEOrder_Sql1 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM SEOrderEntry" + Source_Join + "81" + Source_On + Unit_Join;

        /// <summary>
        /// 销售订单 {0} 的状态(2 部分出库，3 全部出库)
        /// </summary>
        public const string Sale_Update_SEOrder_Sql2 = @"UPDATE SEOrder SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM SEOrderEntry e WHERE e.FInterID = SEOrder.FInterID AND e.FAuxStockQty < e.FAuxQty) THEN 2 ELSE 3 END
WHERE FInterID = {0}";

        /// <summary>
        /// 出库单 {0}：销售订单分录出完的关闭
        /// </summary>
        public const string Sale_Update_SEOrder_Sql3 = "UPDATE SEOrderEntry SET FEntryClosed = CASE WHEN FAuxStockQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where + "81)";

        /// <summary>
        /// 出库单 {0}：销售订单分录全部关闭的关闭订单
        /// </summary>
        public const string Sale_Update_SEOrder_Sql4 = "UPDATE SEOrder SET FClosed = CASE WHEN EXISTS (SELECT 1 FROM SEOrderEntry e WHERE e.FInterID = SEOrder.FInterID AND e.FEntryClosed = 0) THEN 0 ELSE 1 END"
            + Source_Where + "81)";

        /// <summary>
        /// 销售订单 {0} 的订单状态(1 部分发货，2 已发货)
        /// </summary>
        public const string Sale_Update_SEOrder_Sql6 = @"UPDATE SEOrder SET FOrderStatus = CASE WHEN FClosed = 1 THEN 2 ELSE 1 END WHERE FInterID = {0}";
        #endregion

        #region 回写发货通知单(83)
        /// <summary>
        /// 出库单 {0} 回写发货通知单分录的出库数量
        /// </summary>
        public const string Sale_Update_SEOutStock_Sql1 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM SEOutStockEntry" + Source_Join + "83" + Source_On + Unit_Join;

        /// <summary>
        /// 出库单 {0}：发货通知单分录出完的关闭
        /// </summary>
        public const string Sale_Update_SEOutStock_Sql2 = "UPDATE SEOutStockEntry SET FEntryClosed = CASE WHEN FAuxStockQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where + "83)";

        /// <summary>
        /// 出库单 {0}：发货通知单的状态(2 部分出库，3 全部出库)
        /// </summary>
        public const string Sale_Update_SEOutStock_Sql3 = "UPDATE SEOutStock SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM SEOutStockEntry e WHERE e.FInterID = SEOutStock.FInterID AND e.FEntryClosed = 0) THEN 2 ELSE 3 END"
            + Source_Where + "83)";

        /// <summary>
        /// 出库单 {0}：全部出库的发货通知单关闭
        /// </summary>
        public const string Sale_Update_SEOutStock_Sql4 = @"UPDATE SEOutStock SET FClosed = 1 WHERE FStatus = 3
 AND FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 83)";
        #endregion

        #region 回写产品入库单(2)
        /// <summary>
        /// 出库单 {0} 回写产品入库单分录的出库数量
        /// </summary>
        public const string Sale_Update_Product_ICStockBill_Sql1 = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty
FROM ICStockBillEntry" + Source_Join + "2" + Source_On;

        /// <summary>
        /// 出库单 {0}：产品入库单分录按单位的出库数量
        /// </summary>
        public const string Sale_Update_Product_ICStockBill_Sql2 = @"UPDATE o SET o.FAuxCommitQty = o.FCommitQty / ISNULL(u.FCoefficient, 1)
FROM ICStockBillEntry o LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID
WHERE EXISTS (SELECT 1 FROM ICStockBillEntry b WHERE b.FInterID = {0} AND b.FSourTranType = 2 AND b.FSourInterId = o.FInterID AND b.FSourEntryID = o.FEntryID)";

        /// <summary>
        /// 出库单 {0}：产品入库单分录出完的关闭
        /// </summary>
        public const string Sale_Update_Product_ICStockBill_Sql3 = StockBillEntry_Close + "2)";

        /// <summary>
        /// 出库单 {0}：产品入库单分录全部关闭的关闭表头
        /// </summary>
        public const string Sale_Update_Product_ICStockBill_Sql4 = StockBill_Close + "2)";

        /// <summary>
        /// 出库单 {0}：产品入库单行所属的销售订单分录的出库数量
        /// </summary>
        public const string Sale_Update_Product_ICStockBill_Sql5 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM SEOrderEntry o INNER JOIN (SELECT FOrderInterID, FOrderEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 2 AND FOrderInterID > 0 GROUP BY FOrderInterID, FOrderEntryID) t
 ON t.FOrderInterID = o.FInterID AND t.FOrderEntryID = o.FEntryID" + Unit_Join;
        #endregion
    }
}
