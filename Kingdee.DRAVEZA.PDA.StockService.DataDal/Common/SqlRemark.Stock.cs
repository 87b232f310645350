/*
 * Holds parameterized SQL for stock work: master data lookups, on-hand and locked quantities,
 * serial batch settings, purchase inbound sources, the purchase inbound head with its order
 * write-back, and serial tracking through ICSerial. Fragments such as Stock_StockSerial_Where and
 * Stock_SerialBill_From are appended to more than one query, so those queries filter and join
 * alike. Some empty string parameters have a set meaning: @FBillNo '' loads every open bill,
 * @FKFDate '' skips the date test, and @FUnitName '' picks the base unit. Stock_Update_POOrder_Sql
 * runs in order: it adds the bill's quantities to order entries, sets FEntryClosed on those
 * orders' entries by FAuxStockQty >= FAuxQty, then sets each touched order's FStatus to 2 while an
 * entry is open, else 3.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// StockOperatorDal 的SQL(参数化)
    /// </summary>
    public partial class SqlRemark
    {
        #region 基础资料
        /// <summary>
        /// Cost objects not marked deleted, ordered by number.
        /// </summary>
        public const string Stock_CostObj_Sql = @"SELECT FItemID, FNumber, FName, FStdProductID FROM cbCostObj WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// Stocks not marked deleted, by number; FDeleted is selected though the filter keeps it at
        /// 0.
        /// </summary>
        public const string Stock_StockInfo_Sql = @"SELECT FItemID, FDeleted, FNumber, FShortNumber, FDetail, FIsStockMgr, FName FROM t_Stock WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// Places of one stock, found through the place group both tables share (FSPGroupID). Only
        /// places with FSPID above 0 are listed, and a stock whose group has no places returns no
        /// rows.
        /// </summary>
        public const string Stock_StockPlace_Sql = @"SELECT p.FSPID, p.FNumber, p.FName, ISNULL(p.FFullName, '') AS FDescription
FROM t_StockPlace p INNER JOIN t_Stock s ON s.FSPGroupID = p.FSPGroupID
WHERE s.FItemID = @FStockID AND p.FSPID > 0 ORDER BY p.FNumber";

        public const string Stock_CheckStock_Sql = @"SELECT FName, FIsStockMgr FROM t_Stock WHERE FItemID = @FStockID AND FDeleted = 0";

        public const string Stock_CheckStockPlace_Sql = @"SELECT p.FSPID FROM t_StockPlace p INNER JOIN t_Stock s ON s.FSPGroupID = p.FSPGroupID
WHERE s.FItemID = @FStockID AND p.FSPID = @FSPID";

        /// <summary>
        /// 物料：条码或代码匹配，单位取所给名称的单位，没给时取基本单位
        /// </summary>
        public const string Stock_ItemInfo_Sql = @"SELECT i.FItemID, ISNULL(i.FSPID, 0) AS FSPID, i.FNumber, ISNULL(i.FShortNumber, '') AS FShortNumber, ISNULL(i.FFullName, '') AS FFullName,
 i.FName, u.FName AS FName1, i.FPriceDecimal, i.FQtyDecimal, ISNULL(i.FBarCode, '') AS FBarcode, '' AS FSerialNums,
 (SELECT SUM(v.FQty) FROM ICInventory v WHERE v.FItemID = i.FItemID) AS FQty,
 i.FDefaultLoc, ISNULL(s.FName, '') AS FSTockName, ISNULL(i.FModel, '') AS FModel, ISNULL(p.FName, '') AS FStockPlaceName,
 i.FSerialClassID, i.FISKFPeriod, i.FKFPeriod, i.FBatchManager, i.FAuxClassID, i.FIsSnManage, i.FIsSnManage AS FIsSnManage1, 0 AS FAuxPropID,
 u.FMeasureUnitID AS FUnitID, i.FIsSnManage AS FIsPDASnManage, i.FSalePrice, i.FOrderPrice, u.FCoefficient
FROM t_ICItem i
INNER JOIN t_MeasureUnit u ON u.FUnitGroupID = i.FUnitGroupID AND ((@FUnitName = '' AND u.FMeasureUnitID = i.FUnitID) OR u.FName = @FUnitName)
LEFT JOIN t_Stock s ON s.FItemID = i.FDefaultLoc
LEFT JOIN t_StockPlace p ON p.FSPID = i.FSPID
WHERE (i.FNumber = @FBarcode OR i.FBarCode = @FBarcode) AND i.FDeleted = 0";

        /// <summary>
        /// Employees not marked deleted, by number.
        /// </summary>
        public const string Stock_Emp_Sql = @"SELECT FItemID, FNumber, FName, FDeleted, FDetail FROM t_Emp WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// Suppliers not marked deleted, by number.
        /// </summary>
        public const string Stock_Supplier_Sql = @"SELECT FItemID, FNumber, FName, FShortNumber, FDeleted, FDetail FROM t_Supplier WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// 辅助资料(类别 @FTypeID)
        /// </summary>
        public const string Stock_SubMessage_Sql = SubMessage_Select + "@FTypeID ORDER BY FID";

        /// <summary>
        /// Aux class of one item through its FAuxClassID; an item whose FAuxClassID matches no
        /// t_ItemClass row returns no row.
        /// </summary>
        public const string Stock_AuxClass_Sql = @"SELECT c.FItemClassID, c.FNumber, c.FName, c.FType
FROM t_ICItem i INNER JOIN t_ItemClass c ON c.FItemClassID = i.FAuxClassID WHERE i.FItemID = @FItemID";

        /// <summary>
        /// Non-deleted aux property values of the item's aux class, by number, with a NULL F_101
        /// returned as ''.
        /// </summary>
        public const string Stock_AuxProp_Sql = @"SELECT a.FItemID, a.FNumber, a.FName AS FPropName, ISNULL(a.F_101, '') AS F_101
FROM t_ICItem i INNER JOIN t_AuxItem a ON a.FItemClassID = i.FAuxClassID
WHERE i.FItemID = @FItemID AND a.FDeleted = 0 ORDER BY a.FNumber";

        /// <summary>
        /// Batches of the item that hold positive stock in some row, blank batches left out.
        /// DISTINCT folds a batch kept in two stocks into one row.
        /// </summary>
        public const string Stock_BatchNo_Sql = @"SELECT DISTINCT FBatchNo FROM ICInventory WHERE FItemID = @FItemID AND FBatchNo <> '' AND FQty > 0 ORDER BY FBatchNo";

        public const string Stock_UnitGroup_Sql = @"SELECT u.FMeasureUnitID AS FItemID, u.FName
FROM t_ICItem i INNER JOIN t_MeasureUnit u ON u.FUnitGroupID = i.FUnitGroupID WHERE i.FItemID = @FItemID ORDER BY u.FCoefficient";

        /// <summary>
        /// 价格政策：@FUnitID 为空时取基本单位的价格，乘以 @FCoefficient
        /// </summary>
        public const string Stock_PrcPly_Sql = @"SELECT i.FItemID, i.FNumber, i.FName, e.FPrice * @FCoefficient AS FPrice
FROM ICPrcPlyEntry e INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
WHERE e.FItemID = @FItemID AND e.FRelatedID = @FRelatedID AND e.FAuxPropID = @FAuxPropID AND e.FUnitID = ISNULL(@FUnitID, i.FUnitID)
 AND e.FBegQty <= @FQty AND (e.FEndQty = 0 OR e.FEndQty >= @FQty)";
        #endregion

        #region 即时库存
        /// <summary>
        /// On-hand rows of the item found by number or barcode across all stocks, in base units,
        /// ordered by stock number then batch. FQty &lt;&gt; 0 keeps negative balances, and a row
        /// whose stock is missing from t_Stock drops out of the INNER JOIN.
        /// </summary>
        public const string Stock_InventoryByBarcode_Sql = @"SELECT v.FStockID, s.FNumber AS FStockNumber, s.FName AS FStockName, v.FStockPlaceID,
 ISNULL(p.FNumber, '') AS FStockPlaceNumber, i.FName AS FItemName, ISNULL(p.FName, '') AS FStockPlaceName, ISNULL(i.FBarCode, '') AS FBarcode,
 i.FNumber AS FItemNumber, i.FModel, i.FUnitID AS FBaseUnitID, u.FNumber AS FBaseUnitNumber, u.FName AS FBaseUnitName,
 v.FQty AS FBaseUnitQty, v.FBatchNo, v.FKFPeriod, v.FKFDate
FROM ICInventory v
INNER JOIN t_ICItem i ON i.FItemID = v.FItemID
INNER JOIN t_Stock s ON s.FItemID = v.FStockID
LEFT JOIN t_StockPlace p ON p.FSPID = v.FStockPlaceID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = i.FUnitID
WHERE (i.FNumber = @FBarcode OR i.FBarCode = @FBarcode) AND v.FQty <> 0
ORDER BY s.FNumber, v.FBatchNo";

        /// <summary>
        /// Contents of one exact stock and place, nonzero rows only, with quantities in the item's
        /// base unit named by FUnitName.
        /// </summary>
        public const string Stock_InventoryByStock_Sql = @"SELECT v.FQty, i.FModel, u.FName AS FUnitName, i.FName AS FItemName, ISNULL(i.FBarCode, '') AS FBarcode,
 i.FNumber AS FItemNumber, v.FBatchNo, v.FKFPeriod, v.FKFDate
FROM ICInventory v
INNER JOIN t_ICItem i ON i.FItemID = v.FItemID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = i.FUnitID
WHERE v.FStockID = @FStockID AND v.FStockPlaceID = @FStockPlaceID AND v.FQty <> 0
ORDER BY i.FNumber, v.FBatchNo";

        /// <summary>
        /// Locked quantity for one exact item, stock, place, aux property and batch; ISNULL turns
        /// an empty sum into 0, so one row always comes back. Keys must match as stored, so a NULL
        /// batch never matches.
        /// </summary>
        public const string Stock_InvLockStock_Sql = @"SELECT ISNULL(SUM(FQty), 0) AS FQty FROM t_LockStock
WHERE FItemID = @FItemID AND FStockID = @FStockID AND FStockPlaceID = @FStockPlaceID AND FAuxPropID = @FAuxPropID AND FBatchNo = @FBatchNo";

        public const string Stock_LockStockQty_Sql = @"SELECT ISNULL(SUM(FQty), 0) AS FQty FROM t_LockStock WHERE FInterID = @FInterID AND FEntryID = @FEntryID";

        /// <summary>
        /// 库存(基本单位)除以 @FUnitID 的换算系数
        /// </summary>
        public const string Stock_Inventory_Sql = @"SELECT ISNULL(SUM(v.FQty), 0) / ISNULL((SELECT u.FCoefficient FROM t_MeasureUnit u WHERE u.FMeasureUnitID = @FUnitID), 1) AS FQty
FROM ICInventory v
WHERE v.FItemID = @FItemID AND v.FStockID = @FStockID AND v.FStockPlaceID = @FStockPlaceID AND v.FAuxPropID = @FAuxPropID AND v.FBatchNo = @FBatchNo";
        #endregion

        #region 序列号
        /// <summary>
        /// Numbering rule of one serial class: head, tail, length, and the start, step and end of
        /// the running number.
        /// </summary>
        public const string Stock_SNBatchSet_Sql = @"SELECT FHead, FTail, FLength, FStart, FStep, FEnd FROM t_PDASNBatchSet WHERE FSerialClassID = @FSerialClassID";

        public const string Stock_Save_SNBatchSet_Sql = @"DELETE FROM t_PDASNBatchSet WHERE FSerialClassID = @FSerialClassID
INSERT INTO t_PDASNBatchSet (FSerialClassID, FHead, FTail, FLength, FStart, FStep, FEnd, FUserID, FDate)
VALUES (@FSerialClassID, @FHead, @FTail, @FLength, @FStart, @FStep, @FEnd, @FUserID, GETDATE())";

        /// <summary>
        /// Records one issued serial with its item, class, FROB value and user, stamped with server
        /// time; Stock_TempPDASN_Sql counts these rows.
        /// </summary>
        public const string Stock_Insert_PDASerialNO_Sql = @"INSERT INTO t_PDASerialNO (FSerialNum, FItemID, FSerialClassID, FROB, FUserID, FDate)
VALUES (@FSerialNum, @FItemID, @FSerialClassID, @FROB, @FUserID, GETDATE())";

        public const string Stock_TempPDASN_Sql = @"SELECT COUNT(*) AS FCount FROM t_PDASerialNO WHERE FSerialNum = @FSerialNum AND FROB = @FROB";
        #endregion

        #region 采购入库
        /// <summary>
        /// Purchase source types; 71 and 72 are the FSourTranTypeID values Stock_POOrder_Sql and
        /// Stock_POInstock_Sql stamp on their rows, and Stock_Update_POOrder_Sql writes back only
        /// source type 71.
        /// </summary>
        public const string Stock_PurchaseSourTranType_Sql = TranType_Select + "(71, 72) ORDER BY FID";

        /// <summary>
        /// Distinct numbers of purchase orders still to receive, under the same checked, FStatus
        /// below 3, not-cancelled and FAuxQty &gt; FAuxStockQty conditions Stock_POOrder_Sql uses.
        /// That query returns the remainder as FAuxQty (100 ordered, 40 received gives 60), names
        /// the supplier under FCustID, and its FInventory sums the item's stock across all stocks,
        /// NULL when there is none.
        /// </summary>
        public const string Stock_POOrderNo_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo FROM POOrder o INNER JOIN POOrderEntry e ON e.FInterID = o.FInterID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty ORDER BY o.FBillNo";

        /// <summary>
        /// 采购订单未入库的分录(@FBillNo 为空时取全部)
        /// </summary>
        public const string Stock_POOrder_Sql = @"SELECT ISNULL(o.FPOStyle, 0) AS FPOStyle, ISNULL(o.FDeptID, 0) AS FDeptID, o.FDate, ISNULL(d.FName, '') AS FDeptName, ISNULL(ps.FName, '') AS FPOStyleName,
 ISNULL(o.FSupplyID, 0) AS FCustID, ISNULL(sp.FName, '') AS FCustID_DSPName, o.FBillNo, ISNULL(o.FEmpID, 0) AS FEmpID, ISNULL(em.FName, '') AS FEmpID_DSPName,
 e.FItemID, ISNULL(i.FModel, '') AS FModel, i.FName AS FItemName_DSPName, i.FAuxClassID, ISNULL(u.FName, '') AS FBaseUnit_DSPName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, e.FPriceDiscount, e.FAllAmount, e.FDate AS DeliveryDate, i.FPriceDecimal, i.FQtyDecimal,
 ISNULL(i.FBarCode, '') AS FBarcode, '' AS FAuxBarCode, ISNULL(o.FExplanation, '') AS FExplanation, ISNULL(e.FNote, '') AS FNote,
 i.FDefaultLoc, st.FName AS FSTockName, i.FSPID, ISNULL(pl.FName, '') AS FStockPlaceName, e.FAuxPropID, ISNULL(ax.FName, '') AS FAuxName,
 i.FISKFPeriod, i.FKFPeriod, e.FUnitID, e.FAuxPrice, e.FAuxTaxPrice, i.FNumber, ISNULL(i.FShortNumber, '') AS FShortNumber,
 o.FInterID, 71 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo, o.FBillNo AS FOrderBillNo, e.FEntryID AS FOrderEntryID, o.FInterID AS FOrderInterID,
 i.FIsSnManage, i.FSerialClassID, (SELECT SUM(v.FQty) FROM ICInventory v WHERE v.FItemID = e.FItemID) AS FInventory, i.FBatchManager
FROM POOrder o
INNER JOIN POOrderEntry e ON e.FInterID = o.FInterID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
LEFT JOIN t_SubMessage ps ON ps.FInterID = o.FPOStyle
LEFT JOIN t_Supplier sp ON sp.FItemID = o.FSupplyID
LEFT JOIN t_Emp em ON em.FItemID = o.FEmpID
LEFT JOIN t_Stock st ON st.FItemID = i.FDefaultLoc
LEFT JOIN t_StockPlace pl ON pl.FSPID = i.FSPID
LEFT JOIN t_AuxItem ax ON ax.FItemID = e.FAuxPropID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty AND (@FBillNo = '' OR o.FBillNo = @FBillNo)
ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// Distinct numbers of receipt notices still to stock, by the same rules.
        /// Stock_POInstock_Sql also returns each entry's target stock and place (FDCStockID,
        /// FDCSPID, 0 when NULL) with names, its batch, and the purchase order it came from.
        /// </summary>
        public const string Stock_POInstockNo_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo FROM POInstock o INNER JOIN POInstockEntry e ON e.FInterID = o.FInterID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty ORDER BY o.FBillNo";

        /// <summary>
        /// 收料通知单未入库的分录(@FBillNo 为空时取全部)
        /// </summary>
        public const string Stock_POInstock_Sql = @"SELECT ISNULL(o.FPOStyle, 0) AS FPOStyle, ISNULL(o.FDeptID, 0) AS FDeptID, o.FDate, ISNULL(d.FName, '') AS FDeptName, ISNULL(ps.FName, '') AS FPOStyleName,
 ISNULL(o.FSupplyID, 0) AS FCustID, ISNULL(sp.FName, '') AS FCustID_DSPName, o.FBillNo, ISNULL(o.FEmpID, 0) AS FEmpID, ISNULL(em.FName, '') AS FEmpID_DSPName,
 e.FItemID, ISNULL(e.FDCStockID, 0) AS FDCStockID, ISNULL(ds.FName, '') AS FDCStockName, i.FAuxClassID, ISNULL(e.FDCSPID, 0) AS FDCSPID,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, ISNULL(dp.FName, '') AS FDCSPIDName, i.FBatchManager, ISNULL(e.FBatchNo, '') AS FBatchNo,
 ISNULL(i.FBarCode, '') AS FBarCode, '' AS FAuxBarCode, ISNULL(o.FExplanation, '') AS FExplanation, ISNULL(e.FNote, '') AS FNote,
 i.FName, ISNULL(u.FName, '') AS FUnitName, ISNULL(i.FModel, '') AS FModel, i.FDefaultLoc, ISNULL(st.FName, '') AS FSTockName, i.FSPID,
 ISNULL(pl.FName, '') AS FStockPlaceName, e.FAuxPropID, ISNULL(ax.FName, '') AS FAuxName, i.FISKFPeriod, i.FKFPeriod, e.FUnitID, e.FAuxPrice,
 i.FNumber, ISNULL(i.FShortNumber, '') AS FShortNumber, o.FInterID, 72 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo,
 ISNULL(e.FOrderBillNo, '') AS FOrderBillNo, ISNULL(e.FOrderEntryID, 0) AS FOrderEntryID, ISNULL(e.FOrderInterID, 0) AS FOrderInterID,
 i.FIsSnManage, i.FSerialClassID
FROM POInstock o
INNER JOIN POInstockEntry e ON e.FInterID = o.FInterID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
LEFT JOIN t_SubMessage ps ON ps.FInterID = o.FPOStyle
LEFT JOIN t_Supplier sp ON sp.FItemID = o.FSupplyID
LEFT JOIN t_Emp em ON em.FItemID = o.FEmpID
LEFT JOIN t_Stock ds ON ds.FItemID = e.FDCStockID
LEFT JOIN t_StockPlace dp ON dp.FSPID = e.FDCSPID
LEFT JOIN t_Stock st ON st.FItemID = i.FDefaultLoc
LEFT JOIN t_StockPlace pl ON pl.FSPID = i.FSPID
LEFT JOIN t_AuxItem ax ON ax.FItemID = e.FAuxPropID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty AND (@FBillNo = '' OR o.FBillNo = @FBillNo)
ORDER BY o.FBillNo, e.FEntryID";

        /// <summary>
        /// 外购入库单表头
        /// </summary>
        public const string Stock_Insert_PurchaseInStock_Sql = Bill_Columns + @"
VALUES ('0', @FInterID, @FBillNo, 1, @FDate, @FSettleDate, @FSupplyID, @FDeptID, 0, 0, 0,
 @FPOStyle, @FSManagerID, @FFManagerID, @FBillerID, 0, 0, 0, 0, 0, '', @FSelTranType, @FExplanation,
 1" + Bill_Zeros;

        /// <summary>
        /// 外购入库单 @FInterID 回写采购订单分录的入库数量、关闭入库完的分录、表头状态(2 部分入库，3 全部入库)
        /// </summary>
        public const string Stock_Update_POOrder_Sql = @"UPDATE o SET o.FStockQty = o.FStockQty + t.FQty, o.FAuxStockQty = (o.FStockQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM POOrderEntry o INNER JOIN (SELECT FSourInterId, FSourEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = @FInterID AND FSourTranType = 71 GROUP BY FSourInterId, FSourEntryID) t
 ON t.FSourInterId = o.FInterID AND t.FSourEntryID = o.FEntryID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID
UPDATE POOrderEntry SET FEntryClosed = CASE WHEN FAuxStockQty >= FAuxQty THEN 1 ELSE 0 END
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = @FInterID AND FSourTranType = 71)
UPDATE POOrder SET FStatus = CASE WHEN EXISTS (SELECT 1 FROM POOrderEntry e WHERE e.FInterID = POOrder.FInterID AND e.FEntryClosed = 0) THEN 2 ELSE 3 END
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = @FInterID AND FSourTranType = 71)";
        #endregion

        #region 序列号在库与跟踪(ICSerial 的 FInterID/FEntryID/FTranType 是序列号最近经过的单据)
        /// <summary>
        /// Returns the item and serial only while the ICSerial row has FStatus 1, the status
        /// Stock_SelectPDASN_Sql reports as FOutIn 1.
        /// </summary>
        public const string Stock_ItemSerial_Sql = @"SELECT i.FNumber, i.FName, s.FSerialNum FROM ICSerial s INNER JOIN t_ICItem i ON i.FItemID = s.FItemID
WHERE s.FItemID = @FItemID AND s.FSerialNum = @FSerialNum AND s.FStatus = 1";

        private const string Stock_StockSerial_Where = @" WHERE s.FItemID = @FItemID AND s.FSerialNum = @FSerialNum AND s.FStatus = 1 AND s.FStockID = @FStockID
 AND ISNULL(s.FStockPlace, 0) = @FStockPlaceID AND ISNULL(s.FAuxPropID, 0) = @FAuxPropID AND ISNULL(s.FBatchNo, '') = @FBatchNo AND (@FKFDate = '' OR s.FKFDate = @FKFDate)";

        /// <summary>
        /// Item and serial when the serial sits in stock at exactly the given location; no row
        /// otherwise.
        /// </summary>
        public const string Stock_ItemStockSerial_Sql = @"SELECT i.FNumber, i.FName, s.FSerialNum FROM ICSerial s INNER JOIN t_ICItem i ON i.FItemID = s.FItemID" + Stock_StockSerial_Where;

        /// <summary>
        /// The INNER JOIN drops serials whose FInterID matches no ICStockBill, and the last
        /// condition keeps only bills that are checked or have FUpStockWhenSave = 1.
        /// </summary>
        public const string Stock_ItemStockSnStatus_Sql = @"SELECT s.FStatus, ISNULL(b.FCheckerID, 0) AS FCheckerID, b.FBillNo, ISNULL(t.FName, '') AS FBillName
FROM ICSerial s INNER JOIN ICStockBill b ON b.FInterID = s.FInterID LEFT JOIN ICTransactionType t ON t.FID = b.FTranType" + Stock_StockSerial_Where + @"
 AND (ISNULL(b.FCheckerID, 0) > 0 OR b.FUpStockWhenSave = 1)";

        /// <summary>
        /// FROM and WHERE shared by Stock_SelectPDASN_Sql and Stock_PickGoodsItemSerial_Sql; it
        /// ends with the serial filter, so it must close those queries. LEFT JOINs keep a serial
        /// with no bill, stock or place. The partner joins t_Supplier only for bill types 1 and 5
        /// and t_Organization only for 21, and ISNULL(sp.FName, cu.FName) takes whichever matched.
        /// Stock_PDASnFromStockBill_Sql uses that rule over ICSNList, listing every bill by date
        /// then FInterID.
        /// </summary>
        private const string Stock_SerialBill_From = @"
FROM ICSerial s
INNER JOIN t_ICItem i ON i.FItemID = s.FItemID
LEFT JOIN ICStockBill b ON b.FInterID = s.FInterID
LEFT JOIN ICStockBillEntry be ON be.FInterID = s.FInterID AND be.FEntryID = s.FEntryID
LEFT JOIN ICTransactionType t ON t.FID = s.FTranType
LEFT JOIN t_Supplier sp ON sp.FItemID = b.FSupplyID AND b.FTranType IN (1, 5)
LEFT JOIN t_Organization cu ON cu.FItemID = b.FSupplyID AND b.FTranType = 21
LEFT JOIN t_Stock st ON st.FItemID = s.FStockID
LEFT JOIN t_StockPlace pl ON pl.FSPID = s.FStockPlace
LEFT JOIN t_AuxItem ax ON ax.FItemID = s.FAuxPropID
WHERE s.FSerialNum = @FSerialNum";

        /// <summary>
        /// 序列号经过的每张出入库单(单据分录的序列号清单 ICSNList)
        /// </summary>
        public const string Stock_PDASnFromStockBill_Sql = @"SELECT b.FCheckDate, l.FSerialNum AS FPDASn, ISNULL(sp.FName, cu.FName) AS FWanglaiName, i.FName AS FItemName, i.FModel,
 b.FBillNo, b.FTranType
FROM ICSNList l
INNER JOIN ICStockBillEntry be ON be.FSNListID = l.FSNListID AND be.FItemID = l.FItemID
INNER JOIN ICStockBill b ON b.FInterID = be.FInterID
INNER JOIN t_ICItem i ON i.FItemID = l.FItemID
LEFT JOIN t_Supplier sp ON sp.FItemID = b.FSupplyID AND b.FTranType IN (1, 5)
LEFT JOIN t_Organization cu ON cu.FItemID = b.FSupplyID AND b.FTranType = 21
WHERE l.FSerialNum = @FSerialNum
ORDER BY b.FDate, b.FInterID";

        /// <summary>
        /// FOutIn is 1 when FStatus is 1 and -1 otherwise; FCheck is 1 when the last bill is
        /// checked. One row comes per ICSerial row with the number, so the same number under two
        /// items gives two rows. Stock_PickGoodsItemSerial_Sql fills its FOutStock columns only
        /// when FStatus is 0.
        /// </summary>
        public const string Stock_SelectPDASN_Sql = @"SELECT s.FSerialNum, s.FSerialClassID, s.FSerialID, i.FNumber AS FItemNumber, i.FName AS FItemName, i.FModel, ax.FName AS FAuxPropName,
 s.FTranType, s.FBatchNo, s.FKFPeriod, '' AS FSumSort, s.FKFDate, be.FPeriodDate AS FLimitDate, ISNULL(t.FName, '') AS FBillType,
 CASE WHEN s.FStatus = 1 THEN 1 ELSE -1 END AS FOutIn, CASE WHEN ISNULL(b.FCheckerID, 0) > 0 THEN 1 ELSE 0 END AS FCheck,
 ISNULL(sp.FName, cu.FName) AS FWanglaiName, ISNULL(b.FBillNo, '') AS FBillNo, b.FDate, ISNULL(be.FSNListID, 0) AS FSNListID, s.FInterID,
 ISNULL(st.FNumber, '') AS FStockNumber, ISNULL(st.FName, '') AS FStockName, ISNULL(pl.FNumber, '') AS FStockPlaceNumber, ISNULL(pl.FName, '') AS FStockPlaceName"
 + Stock_SerialBill_From;

        /// <summary>
        /// 已出库的序列号：出库仓库仓位为其最后所在的仓库仓位
        /// </summary>
        public const string Stock_PickGoodsItemSerial_Sql = @"SELECT s.FSerialNum, s.FBatchNo, ISNULL(st.FName, '') AS FStockName, ISNULL(pl.FName, '') AS FStockPlaceName,
 i.FNumber AS FItemNumber, i.FName AS FItemName, ax.FName AS FAuxPropName, i.FModel, s.FKFPeriod, s.FKFDate, be.FPeriodDate AS FLimitDate,
 s.FSerialClassID, s.FSerialID, ISNULL(s.F_S001, '') AS F_S001, s.FStatus, ISNULL(st.FNumber, '') AS FStockNumber, ISNULL(pl.FNumber, '') AS FStockPlaceNumber,
 CASE WHEN s.FStatus = 0 THEN ISNULL(st.FNumber, '') ELSE '' END AS FOutStockNumber, CASE WHEN s.FStatus = 0 THEN ISNULL(st.FName, '') ELSE '' END AS FOutStockName,
 CASE WHEN s.FStatus = 0 THEN ISNULL(pl.FNumber, '') ELSE '' END AS FOutStockPlaceNumber, CASE WHEN s.FStatus = 0 THEN ISNULL(pl.FName, '') ELSE '' END AS FOutStockPlaceName,
 ISNULL(s.FTranType, 0) AS FLasttranType, ISNULL(sp.FName, cu.FName) AS FWanglaiName, s.FInterID, ISNULL(be.FSNListID, 0) AS FSNListID, '' AS FSumSort,
 ISNULL(be.FOrderBillNo, '') AS FOrder" + Stock_SerialBill_From;
        #endregion
    }
}
