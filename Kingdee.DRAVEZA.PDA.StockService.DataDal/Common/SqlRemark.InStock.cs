/*
 * Builds the SQL text for product, outsourced-processing and other inbound stock bills: header
 * inserts, queries that list open source bills to pick from, and updates that write received
 * quantities back to those sources. Queries are joined at compile time from private select and
 * from fragments plus shared fragments of the partial class. Most source types come in three
 * forms: all open lines, distinct bill numbers only (JustID), and one bill through @FBillNo
 * (WithID). {n} placeholders are substituted into the text, while @ names are bound as parameters.
 * Split write-back batches for bill {0} run in order: add quantity, derive per-unit quantity,
 * close entries, then set header status.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 产品入库、委外加工入库、其他入库：选单、表头、回写源单
    /// </summary>
    public partial class SqlRemark
    {
        #region 入库单表头
        /// <summary>
        /// 产品入库单表头 {0}分支机构 {1}供应商 {2}日期 {3}日期 {4}内码 {5}单号 {6}保管 {7}验收 {8}制单 {9}用途 {10}领料 {11}部门 {12}源单类型 {13}摘要；
        /// {1}{2}{3}{6}{7}{8}{11}{13}填参数名
        /// </summary>
        public const string Insert_ProductInstock_Sql = Bill_Columns + @"
VALUES ('{0}', {4}, '{5}', 2, ISNULL(NULLIF({3}, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF({2}, ''), ISNULL(NULLIF({1}, ''), 0), ISNULL(NULLIF({11}, ''), 0), 0,
 0, 0, 0, ISNULL(NULLIF({6}, ''), 0), ISNULL(NULLIF({7}, ''), 0), {8}, ISNULL(NULLIF('{10}', ''), 0), 0, ISNULL(NULLIF('{9}', ''), 0), 0, 0, '', {12}, {13},
 1" + Bill_Zeros;

        /// <summary>
        /// 委外加工入库单表头 {0}分支机构 {1}内码 {2}单号 {3}源单类型；@FSupplyID加工单位 @FSettleDate日期 @FDate日期 @FSManagerID保管 @FFManagerID验收
        /// @FFetcherID制单 @FDeptID部门 @FBillTypeID单据类型 @FPurposeID用途 @FExplanation摘要
        /// </summary>
        public const string Insert_WWJGInStock_Sql = Bill_Columns + @"
VALUES ('{0}', {1}, '{2}', 5, ISNULL(NULLIF(@FDate, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF(@FSettleDate, ''), ISNULL(NULLIF(@FSupplyID, ''), 0), ISNULL(NULLIF(@FDeptID, ''), 0), 0,
 0, 0, 0, ISNULL(NULLIF(@FSManagerID, ''), 0), ISNULL(NULLIF(@FFManagerID, ''), 0), @FFetcherID, @FFetcherID, 0, ISNULL(NULLIF(@FPurposeID, ''), 0), ISNULL(NULLIF(@FBillTypeID, ''), 0), 0, '', {3}, @FExplanation,
 1" + Bill_Zeros;

        /// <summary>
        /// 其他入库单表头 {0}分支机构 {1}供应商 {2}日期 {3}日期 {4}内码 {5}单号 {6}保管 {7}验收 {8}制单 {9}部门 {10}单据类型 {11}用途 {12}源单类型 {13}摘要；
        /// {1}{2}{3}{6}{7}{8}{9}{10}{13}填参数名
        /// </summary>
        public const string Insert_OthersIn_Sql = Bill_Columns + @"
VALUES ('{0}', {4}, '{5}', 10, ISNULL(NULLIF({3}, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF({2}, ''), ISNULL(NULLIF({1}, ''), 0), ISNULL(NULLIF({9}, ''), 0), 0,
 0, 0, 0, ISNULL(NULLIF({6}, ''), 0), ISNULL(NULLIF({7}, ''), 0), {8}, 0, 0, ISNULL(NULLIF('{11}', ''), 0), ISNULL(NULLIF({10}, ''), 0), 0, '', {12}, {13},
 1" + Bill_Zeros;
        #endregion

        #region 产品入库选单：生产任务单(85)、生产任务汇报单(551)
        /// <summary>
        /// Selects one row per open production task rather than per entry, so FSourEntryID is fixed
        /// at 0 and the task points to itself through FICMOInterID and FICMOBillNo. FAuxQty is the
        /// quantity still to stock: FAuxQty 100 with FAuxStockQty 60 gives 40. Price falls back
        /// from the item's plan price to 0, and the batch number is emitted twice, as asFBatchNo
        /// and FBatchNo. The trailing comma means Item_Columns must follow before ICMO_From, and
        /// alias d resolves only through ICMO_From's department join.
        /// </summary>
        private const string ICMO_Select = @"SELECT e.FInterID, 85 AS FSourTranTypeID, 0 AS FSourEntryID, e.FBillNo AS FSourBillNo, e.FBillNo, e.FDate, 0 AS FCustID, '' AS FCustID_DSPName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, ISNULL(i.FPlanPrice, 0) AS Fauxprice, ISNULL(e.FBatchNo, '') AS asFBatchNo, ISNULL(e.FBatchNo, '') AS FBatchNo, ISNULL(e.FNote, '') AS FNote,
 ISNULL(d.FName, '') AS FWorkShopName, ISNULL(d.FNumber, '') AS FWorkShopNumber, e.FInterID AS FICMOInterID, e.FBillNo AS FICMOBillNo,
 '' AS FOrderBillNo, 0 AS FOrderEntryID, 0 AS FOrderInterID,";

        /// <summary>
        /// Starts with a line break so it can follow a column list directly. Keeps tasks that are
        /// checked (FCheckerID &gt; 0), not cancelled, in status 1 or 2, and not yet fully stocked;
        /// a task with FAuxQty 100 and FAuxStockQty 100 drops out. The WHERE clause ends without a
        /// sort, so the public queries can append an extra AND condition or their own ORDER BY.
        /// </summary>
        private const string ICMO_From = @"
FROM ICMO e" + Item_Joins + @"
LEFT JOIN t_Department d ON d.FItemID = e.FWorkShop
WHERE e.FCheckerID > 0 AND e.FCancellation = 0 AND e.FStatus IN (1, 2) AND e.FAuxQty > e.FAuxStockQty";

        /// <summary>
        /// 未入库完的生产任务单
        /// </summary>
        public const string Product_ICMO_Sql = ICMO_Select + Item_Columns + ICMO_From + " ORDER BY e.FBillNo";

        /// <summary>
        /// Returns only the distinct bill numbers of tasks passing the same filter, aliased as
        /// FSourBillNo to match the key the full queries expose; sorting by that alias works under
        /// DISTINCT because it is in the select list. Its select list is complete, so no column
        /// fragment is appended.
        /// </summary>
        public const string Product_ICMO_JustID_Sql = @"SELECT DISTINCT e.FBillNo AS FSourBillNo" + ICMO_From + " ORDER BY FSourBillNo";

        /// <summary>
        /// 生产任务单 @FBillNo
        /// </summary>
        public const string Product_ICMO_WithID_Sql = ICMO_Select + Item_Columns + ICMO_From + " AND e.FBillNo = @FBillNo ORDER BY e.FBillNo";

        /// <summary>
        /// Selects one row per production report entry under source type 551: FSourEntryID carries
        /// the entry number and the header supplies FInterID, FBillNo and FDate. The task link
        /// comes from the entry's FICMOInterID, while FICMOBillNo comes from the left-joined ICMO
        /// row and is '' when that task is absent. Remaining quantity is entry FAuxQty minus
        /// FAuxStockQty, so 30 reported with 10 stocked yields 20. It ends with a comma and needs
        /// Item_Columns next.
        /// </summary>
        private const string ICMORpt_Select = @"SELECT r.FInterID, 551 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, r.FBillNo AS FSourBillNo, r.FBillNo, r.FDate, 0 AS FCustID, '' AS FCustID_DSPName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, ISNULL(i.FPlanPrice, 0) AS Fauxprice, ISNULL(e.FBatchNo, '') AS asFBatchNo, ISNULL(e.FBatchNo, '') AS FBatchNo, ISNULL(e.FNote, '') AS FNote,
 e.FICMOInterID, ISNULL(m.FBillNo, '') AS FICMOBillNo, '' AS FOrderBillNo, 0 AS FOrderEntryID, 0 AS FOrderInterID,";

        /// <summary>
        /// The inner join keeps only reports that have entries. Checked and not-cancelled are
        /// tested on the header, while the open-quantity test is per entry, so a report lists only
        /// its unstocked lines. Unlike ICMO_From there is no status filter, and the ICMO join is
        /// left so an entry whose task row is absent still appears.
        /// </summary>
        private const string ICMORpt_From = @"
FROM ICMORpt r INNER JOIN ICMORptEntry e ON e.FInterID = r.FInterID" + Item_Joins + @"
LEFT JOIN ICMO m ON m.FInterID = e.FICMOInterID
WHERE r.FCheckerID > 0 AND r.FCancellation = 0 AND e.FAuxQty > e.FAuxStockQty";

        /// <summary>
        /// 未入库完的生产任务汇报单分录
        /// </summary>
        public const string Product_ICMORpt_Sql = ICMORpt_Select + Item_Columns + ICMORpt_From + " ORDER BY r.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct report bill numbers with at least one entry still to stock; a report whose
        /// entries are all fully stocked is left out even though its header passes.
        /// </summary>
        public const string Product_ICMORpt_JustID_Sql = @"SELECT DISTINCT r.FBillNo AS FSourBillNo" + ICMORpt_From + " ORDER BY FSourBillNo";

        /// <summary>
        /// 生产任务汇报单 @FBillNo
        /// </summary>
        public const string Product_ICMORpt_WithID_Sql = ICMORpt_Select + Item_Columns + ICMORpt_From + " AND r.FBillNo = @FBillNo ORDER BY r.FBillNo, e.FEntryID";
        #endregion

        #region 产品入库回写
        /// <summary>
        /// 产品入库单 {0} 回写生产任务单的入库数量
        /// </summary>
        public const string Sale_ProductIcmo_ICStockBill_Sql2 = @"UPDATE m SET m.FStockQty = m.FStockQty + t.FQty, m.FAuxStockQty = (m.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICMO m INNER JOIN (SELECT FSourInterId, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 85 GROUP BY FSourInterId) t ON t.FSourInterId = m.FInterID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = m.FUnitID";

        /// <summary>
        /// 产品入库单 {0} 的生产任务单：下达的改为开工
        /// </summary>
        public const string Sale_ProductIcmo_ICStockBill_Sql4 = @"UPDATE ICMO SET FStatus = 2 WHERE FStatus = 1 AND FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 85)";

        /// <summary>
        /// 产品入库单 {0} 的生产任务单：入库完的结案
        /// </summary>
        public const string Sale_ProductIcmo_ICStockBill_Sql5 = @"UPDATE ICMO SET FStatus = 3, FClosed = 1 WHERE FAuxStockQty >= FAuxQty AND FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 85)";

        /// <summary>
        /// 产品入库单 {0} (已更新库存) 回写生产任务汇报单及其生产任务单的入库数量
        /// </summary>
        public const string Sale_ProductIcmo1_ICStockBill_Sql1 = @"UPDATE r SET r.FStockQty = r.FStockQty + t.FQty, r.FAuxStockQty = (r.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICMORptEntry r INNER JOIN (SELECT FSourInterId, FSourEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 551 GROUP BY FSourInterId, FSourEntryID) t
 ON t.FSourInterId = r.FInterID AND t.FSourEntryID = r.FEntryID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = r.FUnitID
UPDATE m SET m.FStockQty = m.FStockQty + t.FQty, m.FAuxStockQty = (m.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICMO m INNER JOIN (SELECT FICMOInterID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 551 GROUP BY FICMOInterID) t ON t.FICMOInterID = m.FInterID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = m.FUnitID";
        #endregion

        #region 收料通知单(72)选单：委外加工入库、其他入库
        /// <summary>
        /// Selects one row per receipt notice entry under source type 72. The supplier is exposed
        /// twice, as FSupplyID and as FCustID, so callers reading the generic customer field get
        /// the supplier; absent supplier or department names become ''. Order link columns default
        /// to '' or 0 and carry the names POOrder_ByNotice groups ICStockBillEntry by. FAuxQty is
        /// already computed here, but the trailing comma still requires Item_Columns.
        /// </summary>
        private const string POInstock_Select = @"SELECT o.FInterID, 72 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo, o.FBillNo, o.FDate,
 o.FSupplyID, o.FSupplyID AS FCustID, ISNULL(s.FName, '') AS FCustID_DSPName, o.FDeptID, ISNULL(d.FName, '') AS FDeptID_DSPName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, e.FAuxPrice AS Fauxprice, ISNULL(e.FBatchNo, '') AS FBatchNo, ISNULL(e.FNote, '') AS FNote, ISNULL(o.FExplanation, '') AS FExplanation,
 ISNULL(e.FOrderBillNo, '') AS FOrderBillNo, ISNULL(e.FOrderEntryID, 0) AS FOrderEntryID, ISNULL(e.FOrderInterID, 0) AS FOrderInterID,";

        /// <summary>
        /// Shared base for both inbound flows: other-in queries use it as is, while
        /// WWPOInstock_From appends the purchase-style filter, which works because this fragment
        /// ends inside the WHERE clause. Notices must be checked, not cancelled and below status 3,
        /// and each entry must have quantity left; WWJGInStock_SLTZUpdate_Sql4 sets 3 once no entry
        /// stays open, so such notices drop out.
        /// </summary>
        private const string POInstock_From = @"
FROM POInstock o INNER JOIN POInstockEntry e ON e.FInterID = o.FInterID" + Item_Joins + @"
LEFT JOIN t_Supplier s ON s.FItemID = o.FSupplyID
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
WHERE o.FCheckerID > 0 AND o.FCancellation = 0 AND o.FStatus < 3 AND e.FAuxQty > e.FAuxStockQty";

        // 委外加工的收料通知单：采购方式 委外采购
        private const string WWPOInstock_From = POInstock_From + " AND o.FPOStyle = 16202";

        /// <summary>
        /// 委外加工入库：未入库完的委外收料通知单
        /// </summary>
        public const string Search_WWJGIn_POInstock_Sql = POInstock_Select + Item_Columns + WWPOInstock_From + " ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct bill numbers of open outsourced receipt notices; the FPOStyle condition comes
        /// from WWPOInstock_From, so ordinary notices never appear here.
        /// </summary>
        public const string Search_WWJGIn_POInstock_JustID_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo" + WWPOInstock_From + " ORDER BY FSourBillNo";

        public const string Search_WWJGIn_POInstock_WithID_Sql = POInstock_Select + Item_Columns + WWPOInstock_From + " AND o.FBillNo = @FBillNo ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 其他入库：未入库完的收料通知单
        /// </summary>
        public const string Search_OthersIn_POInstock_Sql = POInstock_Select + Item_Columns + POInstock_From + " ORDER BY o.FBillNo, e.FEntryID";
        #endregion

        #region 委外订单(1007105)选单
        /// <summary>
        /// Selects one row per outsourcing order entry under source type 1007105, with the
        /// department name under both FDeptName and FDeptID_DSPName and the purpose name looked up
        /// in t_SubMessage. It stops before any quantity column: receiving queries append FAuxQty -
        /// FAuxCommitQty and issuing queries append FAuxQty - FAuxOutQty, each followed by
        /// Item_Columns. Order and task link columns are fixed to '' or 0.
        /// </summary>
        private const string WWOrder_Select = @"SELECT o.FInterID, 1007105 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo, o.FBillNo, o.FDate,
 o.FSupplyID, o.FSupplyID AS FCustID, ISNULL(s.FName, '') AS FCustID_DSPName, o.FDeptID, ISNULL(d.FName, '') AS FDeptName, ISNULL(d.FName, '') AS FDeptID_DSPName,
 e.FAuxPrice AS Fauxprice, ISNULL(e.FBatchNo, '') AS FBatchNo, ISNULL(e.FNote, '') AS FNote, ISNULL(o.FExplanation, '') AS FExplanation,
 '' AS FOrderBillNo, 0 AS FOrderEntryID, 0 AS FOrderInterID, 0 AS FICMOInterID, '' AS FICMOBillNo, o.FPurposeID, ISNULL(pu.FName, '') AS FPurposeName,";

        /// <summary>
        /// Shared base filter for both directions of outsourcing orders: checked, not cancelled and
        /// status below 3. It has no quantity test; WWOrderIn_From adds FAuxQty &gt; FAuxCommitQty
        /// for receiving and WWOrderOut_From adds FAuxQty &gt; FAuxOutQty for issuing, so an entry
        /// fully received but with 5 units still to issue shows only in the issue lists.
        /// </summary>
        private const string WWOrder_From = @"
FROM ICSubContract o INNER JOIN ICSubContractEntry e ON e.FInterID = o.FInterID" + Item_Joins + @"
LEFT JOIN t_Supplier s ON s.FItemID = o.FSupplyID
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
LEFT JOIN t_SubMessage pu ON pu.FInterID = o.FPurposeID
WHERE o.FCheckerID > 0 AND o.FCancellation = 0 AND o.FStatus < 3";

        // 收货：未收完的分录
        private const string WWOrderIn_From = WWOrder_From + " AND e.FAuxQty > e.FAuxCommitQty";

        /// <summary>
        /// 委外加工入库：未收完的委外订单
        /// </summary>
        public const string Search_WWJGIn_WWOrder_Sql = WWOrder_Select + " e.FAuxQty - e.FAuxCommitQty AS FAuxQty," + Item_Columns + WWOrderIn_From + " ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct outsourcing order numbers with at least one entry not fully received; an order
        /// with several open entries appears once.
        /// </summary>
        public const string WWJGIn_WWDD_JustID_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo" + WWOrderIn_From + " ORDER BY FSourBillNo";

        public const string WWJGIn_WWDD_WithID_Sql = WWOrder_Select + " e.FAuxQty - e.FAuxCommitQty AS FAuxQty," + Item_Columns + WWOrderIn_From + " AND o.FBillNo = @FBillNo ORDER BY o.FBillNo, e.FEntryID";
        #endregion

        #region 委外加工入库回写
        /// <summary>
        /// 委外加工入库单 {0} 回写收料通知单分录的入库数量
        /// </summary>
        public const string WWJGInStock_SLTZUpdate_Sql1 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty
FROM POInstockEntry" + Source_Join + "72" + Source_On;

        /// <summary>
        /// 委外加工入库单 {0}：收料通知单分录按单位的累计入库数量，及其采购订单分录的入库数量
        /// </summary>
        public const string WWJGInStock_SLTZUpdate_Sql2 = @"UPDATE o SET o.FAuxStockQty = o.FStockQty / ISNULL(u.FCoefficient, 1)
FROM POInstockEntry o LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID
WHERE EXISTS (SELECT 1 FROM ICStockBillEntry b WHERE b.FInterID = {0} AND b.FSourTranType = 72 AND b.FSourInterId = o.FInterID AND b.FSourEntryID = o.FEntryID)
" + POOrder_ByNotice;

        /// <summary>
        /// 单据 {0} 中收料通知单(72)分录所属采购订单分录的入库数量
        /// </summary>
        private const string POOrder_ByNotice = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM POOrderEntry o INNER JOIN (SELECT FOrderInterID, FOrderEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = 72 GROUP BY FOrderInterID, FOrderEntryID) t
 ON t.FOrderInterID = o.FInterID AND t.FOrderEntryID = o.FEntryID" + Unit_Join;

        /// <summary>
        /// 委外加工入库单 {0}：收料通知单分录入库数量达到申请数量的关闭
        /// </summary>
        public const string WWJGInStock_SLTZUpdate_Sql3 = "UPDATE POInstockEntry SET FEntryClosed = CASE WHEN FAuxStockQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where + "72)";

        /// <summary>
        /// 委外加工入库单 {0}：收料通知单表头状态(2 部分入库，3 全部入库)
        /// </summary>
        public const string WWJGInStock_SLTZUpdate_Sql4 = "UPDATE POInstock SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM POInstockEntry e WHERE e.FInterID = POInstock.FInterID AND e.FEntryClosed = 0) THEN 2 ELSE 3 END"
            + Source_Where + "72)";

        /// <summary>
        /// 委外加工入库单 {0} 回写委外订单分录的收货数量
        /// </summary>
        public const string WWJGInStock_WWDDUpdate_Sql1 = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty
FROM ICSubContractEntry" + Source_Join + "1007105" + Source_On;

        /// <summary>
        /// 委外加工入库单 {0}：委外订单分录按单位的累计收货数量
        /// </summary>
        public const string WWJGInStock_WWDDUpdate_Sql2 = @"UPDATE o SET o.FAuxCommitQty = o.FCommitQty / ISNULL(u.FCoefficient, 1)
FROM ICSubContractEntry o LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID
WHERE EXISTS (SELECT 1 FROM ICStockBillEntry b WHERE b.FInterID = {0} AND b.FSourTranType = 1007105 AND b.FSourInterId = o.FInterID AND b.FSourEntryID = o.FEntryID)";

        /// <summary>
        /// 委外加工入库单 {0}：委外订单分录收货数量达到订货数量的关闭
        /// </summary>
        public const string WWJGInStock_WWDDUpdate_Sql3 = "UPDATE ICSubContractEntry SET FEntryClosed = CASE WHEN FAuxCommitQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where + "1007105)";

        /// <summary>
        /// 委外加工入库单 {0}：委外订单表头状态(2 部分收货，3 全部收货)
        /// </summary>
        public const string WWJGInStock_WWDDUpdate_Sql4 = "UPDATE ICSubContract SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM ICSubContractEntry e WHERE e.FInterID = ICSubContract.FInterID AND e.FEntryClosed = 0) THEN 2 ELSE 3 END"
            + Source_Where + "1007105)";

        /// <summary>
        /// 委外加工入库单 {0} (已更新库存) 回写委外订单分录的入库数量
        /// </summary>
        public const string WWJGInStock_WWDDUpdate_Sql5 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICSubContractEntry" + Source_Join + "1007105" + Source_On + Unit_Join;
        #endregion

        #region 其他入库选单与回写
        /// <summary>
        /// Generic select over stock bills and their entries: FSourTranTypeID is the bill's own
        /// FTranType, so the same text serves each type code StockBill_From is completed with.
        /// Remaining quantity appears in base units (FQty - FCommitQty) and per unit (FAuxQty -
        /// FAuxCommitQty), e.g. 50 with 20 committed gives 30. The counterparty name takes the
        /// supplier name first, then the organization name; the conditional joins in StockBill_From
        /// let at most one match. Status flags come out as 'Y' or ''.
        /// </summary>
        private const string StockBill_Select = @"SELECT b.FInterID, b.FTranType AS FSourTranTypeID, e.FEntryID AS FSourEntryID, b.FBillNo AS FSourBillNo, b.FBillNo, b.FDate, b.FDate AS Fdate1,
 b.FSupplyID, b.FSupplyID AS FCustID, ISNULL(ISNULL(s.FName, c.FName), '') AS FCustID_DSPName, b.FDeptID, ISNULL(d.FName, '') AS FDeptID_DSPName, ISNULL(d.FName, '') AS FDeptName,
 e.FAuxQty - e.FAuxCommitQty AS FAuxQty, e.FAuxPrice AS Fauxprice, e.FAmount AS Famount, e.FQtyMust AS FBaseQtyMust, e.FQty - e.FCommitQty AS FBaseQty, e.FPlanAmount,
 e.FAuxQtyMust AS FCUUnitQtyMust, e.FAuxQty - e.FAuxCommitQty AS FCUUnitQty, e.FSecQty, e.FAuxQtyMust, e.FBatchNo, e.FKFDate, e.FNote, b.FExplanation,
 e.FOrderBillNo, e.FOrderEntryID, e.FOrderInterID, e.FICMOInterID, e.FICMOBillNo, e.FCostOBJID, ISNULL(co.FName, '') AS FCostObjName,
 e.FItemID AS FItemID1, i.FName AS FItemName1, e.FEntryID AS FListEntryID, b.FVchInterID, CASE WHEN b.FCheckerID > 0 THEN 'Y' ELSE '' END AS FCheck,
 CASE WHEN b.FCancellation = 1 THEN 'Y' ELSE '' END AS FCancellation, CASE WHEN b.FHookStatus = 1 THEN 'Y' ELSE '' END AS FHookStatus, b.FStatus,
 CASE WHEN b.FROB = -1 THEN 'Y' ELSE '' END AS FRedFlag, 0 AS FPeerStateCancelVerification, e.FEntryClosed AS FBOSCloseFlag,";

        // 已审核或保存即更新库存、未关闭的出入库单分录中未执行完的
        private const string StockBill_From = @"
FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID" + Item_Joins + @"
LEFT JOIN t_Supplier s ON s.FItemID = b.FSupplyID AND b.FTranType IN (1, 5)
LEFT JOIN t_Organization c ON c.FItemID = b.FSupplyID AND b.FTranType NOT IN (1, 5)
LEFT JOIN t_Department d ON d.FItemID = b.FDeptID
LEFT JOIN cbCostObj co ON co.FItemID = e.FCostOBJID
WHERE (b.FCheckerID > 0 OR b.FUpStockWhenSave = 1) AND b.FCancellation = 0 AND b.FClosed = 0 AND b.FROB = 1 AND e.FAuxQty > e.FAuxCommitQty AND b.FTranType = ";

        /// <summary>
        /// 其他入库：未执行完的其他出库单
        /// </summary>
        public const string Search_OthersIn_OthersOutstock_Sql = StockBill_Select + Item_Columns + StockBill_From + "29 ORDER BY b.FBillNo, e.FEntryID";

        /// <summary>
        /// 其他入库单 {0} 回写收料通知单及其采购订单的入库数量
        /// </summary>
        public const string Sale_Update_POOrder_Sql1 = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM POInstockEntry" + Source_Join + "72" + Source_On + Unit_Join + "\n" + POOrder_ByNotice;

        /// <summary>
        /// 其他入库单 {0} 回写其他出库单分录的执行数量
        /// </summary>
        public const string OthersIn_OthersOut_Sql1 = StockBill_Commit + "29" + Source_On + Unit_Join;

        /// <summary>
        /// 其他入库单 {0} (已更新库存) 回写其他出库单分录的退回入库数量
        /// </summary>
        public const string OthersIn_OthersOut_Sql3 = @"UPDATE o SET o.FBackQty = o.FBackQty + t.FQty, o.FAuxBackQty = (o.FBackQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICStockBillEntry" + Source_Join + "29" + Source_On + Unit_Join;
        #endregion
    }
}
