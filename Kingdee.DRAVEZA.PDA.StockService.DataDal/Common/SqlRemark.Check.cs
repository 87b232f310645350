namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 拣货复核(销售订单按物流单号)、配货调拨申请、盘点
    /// </summary>
    public partial class SqlRemark
    {
        #region 拣货复核
        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单商品
        /// </summary>
        public const string GetCheckGoodsInfo_Sql = @"SELECT e.FItemID, ISNULL(i.FBarCode, '') AS FBarCode, i.FNumber, i.FName AS FItemName, ISNULL(i.FModel, '') AS FModel,
 i.FIsSnManage, i.FIsSnManage AS FIsPDASnManage, o.FOrderStatus, e.FAuxQty AS FQuantity, o.FLogisticsOrder, ISNULL(e.FBatchNo, '') AS FBatchNo,
 ISNULL(e.FPDASn, '') AS FPDASn, ISNULL(o.FSiteOrderID, '') AS FSiteOrderID, ISNULL(st.FName, '') AS FSTockName, ISNULL(sp.FName, '') AS FStockPlaceName,
 ISNULL(ax.FName, '') AS FAuxName, ISNULL(em.FName, '') AS FPickingGoodManName, e.FStockID AS FSTockID, e.FSPID AS FStockPlaceID, e.FAuxPropID
FROM SEOrder o INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_Stock st ON st.FItemID = e.FStockID
LEFT JOIN t_StockPlace sp ON sp.FSPID = e.FSPID
LEFT JOIN t_AuxItem ax ON ax.FItemID = e.FAuxPropID
LEFT JOIN t_Emp em ON em.FItemID = o.FPickingGoodManID
WHERE o.FLogisticsOrder = @FLogisticsOrder AND o.FCancellation = 0
ORDER BY e.FEntryID";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单是否已拣货、有无退款商品、订单状态
        /// </summary>
        public const string IsOrderPicked_Sql = @"SELECT o.FPickingGoodsStatus AS FPIckingGoodsStatus,
 (SELECT COUNT(*) FROM SEOrderEntry e WHERE e.FInterID = o.FInterID AND e.FRefundStatus <> 0) AS hasRefundItem, o.FOrderStatus
FROM SEOrder o WHERE o.FLogisticsOrder = @FLogisticsOrder AND o.FCancellation = 0";

        /// <summary>
        /// 物流单号 @FLogisticsOrder：取消拣货，清除分录上的序列号
        /// </summary>
        public const string ClearPickGoodsStatus_Sql = @"UPDATE SEOrder SET FPickingGoodsStatus = 0 WHERE FLogisticsOrder = @FLogisticsOrder
UPDATE SEOrderEntry SET FPDASn = '' WHERE FInterID IN (SELECT FInterID FROM SEOrder WHERE FLogisticsOrder = @FLogisticsOrder)
DELETE FROM t_PDAOrderSerial WHERE FInterID IN (SELECT FInterID FROM SEOrder WHERE FLogisticsOrder = @FLogisticsOrder)";

        /// <summary>
        /// 物流单号 @FLogisticsOrder：已拣货
        /// </summary>
        public const string UpdatePickGoodsStatus_Sql = @"UPDATE SEOrder SET FPickingGoodsStatus = 1 WHERE FLogisticsOrder = @FLogisticsOrder";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单
        /// </summary>
        public const string IsExistsOrder_Sql = @"SELECT FInterID, FBillNo FROM SEOrder WHERE FLogisticsOrder = @FLogisticsOrder AND FCancellation = 0";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单中物料 @FItemID 的分录(FID 订单内码，FEntryID 分录唯一号)
        /// </summary>
        public const string GetOrderEntry_Sql = @"SELECT e.FInterID AS FID, e.FDetailID AS FEntryID, ISNULL(e.FBatchNo, '') AS FBatchNo, e.FStockID, e.FSPID AS FStockPlace,
 i.FBatchManager AS fbatchmanager, e.FAuxQty AS FQuantity
FROM SEOrder o INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
WHERE o.FLogisticsOrder = @FLogisticsOrder AND e.FItemID = @FItemID
ORDER BY e.FEntryID";

        /// <summary>
        /// 订单分录 {0}(分录号或参数名) 的序列号清空
        /// </summary>
        public const string ClearEntrySerial_Sql = @"DELETE FROM t_PDAOrderSerial WHERE FDetailID = {0}
";

        /// <summary>
        /// 订单分录 @FDetailID 加序列号 @FSerialNum：@FBatchNo批号 @FStockID仓库 @FStockPlace仓位 @FSerialID序列号内码 @FKFDate生产日期 @FKFPeriod保质期
        /// (参数名后接行号 {0})
        /// </summary>
        public const string InsertEntrySerial_Sql = @"INSERT INTO t_PDAOrderSerial (FInterID, FDetailID, FIndex, FSerialNum, FBatchNo, FStockID, FStockPlace, FSerialID, FKFDate, FKFPeriod)
SELECT FInterID, FDetailID, (SELECT COUNT(*) FROM t_PDAOrderSerial WHERE FDetailID = @FDetailID{0}), @FSerialNum{0}, @FBatchNo{0}, ISNULL(NULLIF(@FStockID{0}, ''), 0), ISNULL(NULLIF(@FStockPlace{0}, ''), 0),
 ISNULL(NULLIF(@FSerialID{0}, ''), 0), @FKFDate{0}, ISNULL(NULLIF(@FKFPeriod{0}, ''), 0)
FROM SEOrderEntry WHERE FDetailID = @FDetailID{0}
";

        /// <summary>
        /// 订单 {1} 分录 {2} 的序列号串 @FPDASn{0}
        /// </summary>
        public const string UpdatePDASN_Sql = @"UPDATE SEOrderEntry SET FPDASn = @FPDASn{0} WHERE FInterID = {1} AND FDetailID = {2}
";

        /// <summary>
        /// 订单 {2} 分录 {3} 的第 {1} 个序列号 @FSerialNum{0}，批号仓库仓位取序列号的
        /// </summary>
        public const string InsertSerialSql = @"INSERT INTO t_PDAOrderSerial (FInterID, FDetailID, FIndex, FSerialNum, FBatchNo, FStockID, FStockPlace, FSerialID, FKFDate, FKFPeriod)
SELECT {2}, {3}, {1}, @FSerialNum{0}, ISNULL(s.FBatchNo, ''), ISNULL(s.FStockID, 0), ISNULL(s.FStockPlace, 0), ISNULL(s.FSerialID, 0), ISNULL(s.FKFDate, ''), ISNULL(s.FKFPeriod, 0)
FROM SEOrderEntry e LEFT JOIN ICSerial s ON s.FItemID = e.FItemID AND s.FSerialNum = @FSerialNum{0}
WHERE e.FInterID = {2} AND e.FDetailID = {3}
";

        /// <summary>
        /// 补发：物流单号 @FLogisticsOrder 的订单中物料 @FItemID 的分录序列号串 @FPDASn
        /// </summary>
        public const string UpdatePDASn_Sql = @"UPDATE e SET e.FPDASn = @FPDASn FROM SEOrderEntry e INNER JOIN SEOrder o ON o.FInterID = e.FInterID
WHERE o.FLogisticsOrder = @FLogisticsOrder AND e.FItemID = @FItemID";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单分录序列号串清空
        /// </summary>
        public const string ClearPDASN_Sql = @"UPDATE SEOrderEntry SET FPDASn = '' WHERE FInterID IN (SELECT FInterID FROM SEOrder WHERE FLogisticsOrder = @FLogisticsOrder)";

        /// <summary>
        /// 序列号 @FSerialNum 已用在哪些订单
        /// </summary>
        public const string CheckOrderSNUsed_Sql = @"SELECT s.FSerialNum, o.FBillNo, o.FLogisticsOrder FROM t_PDAOrderSerial s INNER JOIN SEOrder o ON o.FInterID = s.FInterID
WHERE s.FSerialNum = @FSerialNum";

        /// <summary>
        /// 序列号及其物料，条件和排序由调用方接上
        /// </summary>
        public const string GetSerialNumByItem_Sql = @"SELECT t.FNumber, t.FName, ts.FSerialNum, ts.FStatus, ts.FStockID, ts.FStockPlace, ts.FBatchNo
FROM ICSerial ts INNER JOIN t_ICItem t ON t.FItemID = ts.FItemID";

        /// <summary>
        /// 出入库单分录的收发方向(1 接收，2 发出)，没有时加上
        /// </summary>
        public const string Alter_Tb_ICStockBillEntry_Sql = @"IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('ICStockBillEntry') AND name = 'FDirection')
 ALTER TABLE ICStockBillEntry ADD FDirection INT NULL";

        /// <summary>
        /// 出入库单分录的序列号类别(1 出入库序列号，2 保修序列号)，没有时加上
        /// </summary>
        public const string Alter_Tb_ICStockBillEntry_Sql1 = @"IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('ICStockBillEntry') AND name = 'FSerialClassID')
 ALTER TABLE ICStockBillEntry ADD FSerialClassID INT NULL";
        #endregion

        #region 配货调拨申请
        /// <summary>
        /// 已审核未作废的调拨申请分录
        /// </summary>
        public const string GetDistributionList_Sql = @"SELECT h.FAuditFlag, h.FBillNo, h.FID, h.FClassTypeID, CASE WHEN h.FCancellation = 1 THEN 'Y' ELSE '' END AS FCancellation,
 ISNULL(h.FAllocateCargoUser, 0) AS FAllocateCargoUser, ISNULL(ce.FNumber, '') AS FAllocateCargoUser_FNDName, ISNULL(ce.FName, '') AS FAllocateCargoUser_DSPName,
 ISNULL(h.FAllocateCargoType, '') AS FAllocateCargoType, h.FAllocateCargoRate, h.FAllocateCargoDate,
 ISNULL(h.FModifier, 0) AS FModifier, ISNULL(mu.FName, '') AS FModifier_FNDName, ISNULL(mu.FName, '') AS FModifier_DSPName,
 ISNULL(h.FChecker, 0) AS FChecker, ISNULL(cu.FName, '') AS FChecker_FNDName, ISNULL(cu.FName, '') AS FChecker_DSPName,
 ISNULL(h.FBiller, 0) AS FBiller, ISNULL(bu.FName, '') AS FBiller_FNDName, ISNULL(bu.FName, '') AS FBiller_DSPName, h.FBillDate,
 ISNULL(h.FCheckDate, h.FBillDate) AS FCheckDate, ISNULL(h.FLastTime, h.FBillDate) AS FLastTime, ISNULL(h.FNote, '') AS FNote,
 ISNULL(h.FCheckMan1, '') AS FCheckMan1, ISNULL(h.FCheckDate1, h.FBillDate) AS FCheckDate1, ISNULL(h.FCheckIdea1, '') AS FCheckIdea1,
 h.FRequestBrID, ISNULL(rb.FNumber, '') AS FRequestBrID_FNDName, ISNULL(rb.FName, '') AS FRequestBrID_DSPName,
 h.FAllocateBrID, ISNULL(ab.FNumber, '') AS FAllocateBrID_FNDName, ISNULL(ab.FName, '') AS FAllocateBrID_DSPName,
 e.FAllocateStockID, ISNULL(ast.FNumber, '') AS FAllocateStockID_FNDName, ISNULL(ast.FName, '') AS FAllocateStockID_DSPName, ISNULL(ast.FIsStockMgr, 0) AS FIsPositionsManage,
 e.FAllocatePlaceID, ISNULL(asp.FNumber, '') AS FAllocatePlaceID_FNDName, ISNULL(asp.FName, '') AS FAllocatePlaceID_DSPName,
 e.FRequestStockID, ISNULL(rst.FNumber, '') AS FRequestStockID_FNDName, ISNULL(rst.FName, '') AS FRequestStockID_DSPName, ISNULL(rst.FIsStockMgr, 0) AS FIsPositionsManage1,
 e.FRequestPlaceID, ISNULL(rsp.FNumber, '') AS FRequestPlaceID_FNDName, ISNULL(rsp.FName, '') AS FRequestPlaceID_DSPName,
 ISNULL(e.FBatchNo, '') AS FBatchNo, e.FAuxPropID, ISNULL(ax.FName, '') AS FAuxPropID_DSPName,
 e.FAllocateUnit, ISNULL(au.FNumber, '') AS FAllocateUnit_FNDName, ISNULL(au.FName, '') AS FAllocateUnit_DSPName, e.FAllocateQty, e.FCheckQty, e.FAllocateAmount,
 e.FBaseUnit, ISNULL(bun.FNumber, '') AS FBaseUnit_FNDName, ISNULL(bun.FName, '') AS FBaseUnit_DSPName, e.FBaseQty,
 e.FSecUnitID, ISNULL(su.FName, '') AS FSecUnitID_DSPName, e.FSecCoefficient, e.FSecQty, e.FRequestQty, e.FRequestAmount, e.FMonthSaleQty, e.FOrderPrice, e.FPrice, e.FOutRate,
 e.FID_SRC1, e.FEntryID_SRC1, e.FClassID_SRC1, ISNULL(CONVERT(varchar(20), tt.FID), '') AS FClassID_SRC1_FNDName, ISNULL(tt.FName, '') AS FClassID_SRC1_DSPName, ISNULL(e.FBillNo_SRC1, '') AS FBillNo_SRC1,
 ISNULL(e.FSupplierID, 0) AS FSupplierID, ISNULL(sup.FNumber, '') AS FSupplierID_FNDName, ISNULL(sup.FName, '') AS FSupplierID_DSPName, ISNULL(e.FNOTE1, '') AS FNOTE1,
 e.FEntryID_Request, e.FID_Request, e.FItemID, i.FNumber AS FItemID_FNDName, '' AS FItemID_Track, i.FBatchManager AS FItemID_BatchNoManage,
 i.FQtyDecimal AS FItemID_FQtyDecimal, i.FPriceDecimal AS FItemID_FPriceDecimal, i.FUnitGroupID AS FItemID_UnitGroupID, i.FISKFPeriod AS FItemID_FISKFPeriod,
 i.FName AS FItemID_DSPName, i.FName AS FItemName, i.FName AS FItemName_DSPName, ISNULL(i.FModel, '') AS FModel, ISNULL(i.FModel, '') AS FModel_DSPName,
 ISNULL(i.FBarCode, '') AS FBarcode, '' AS FAuxBarCode, ISNULL(e.FComCategoryID, 0) AS FComCategoryID, ISNULL(cc.FName, '') AS FComCategoryID_DSPName,
 e.FEntryID AS FEntryID2, e.FID AS FID2, e.FIndex AS FIndex2, e.FWeight
FROM t_PDADistribution h INNER JOIN t_PDADistributionEntry e ON e.FID = h.FID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_Emp ce ON ce.FItemID = h.FAllocateCargoUser
LEFT JOIN t_User mu ON mu.FUserID = h.FModifier
LEFT JOIN t_User cu ON cu.FUserID = h.FChecker
LEFT JOIN t_User bu ON bu.FUserID = h.FBiller
LEFT JOIN t_Department rb ON rb.FItemID = h.FRequestBrID
LEFT JOIN t_Department ab ON ab.FItemID = h.FAllocateBrID
LEFT JOIN t_Stock ast ON ast.FItemID = e.FAllocateStockID
LEFT JOIN t_StockPlace asp ON asp.FSPID = e.FAllocatePlaceID
LEFT JOIN t_Stock rst ON rst.FItemID = e.FRequestStockID
LEFT JOIN t_StockPlace rsp ON rsp.FSPID = e.FRequestPlaceID
LEFT JOIN t_AuxItem ax ON ax.FItemID = e.FAuxPropID
LEFT JOIN t_MeasureUnit au ON au.FMeasureUnitID = e.FAllocateUnit
LEFT JOIN t_MeasureUnit bun ON bun.FMeasureUnitID = e.FBaseUnit
LEFT JOIN t_MeasureUnit su ON su.FMeasureUnitID = e.FSecUnitID
LEFT JOIN ICTransactionType tt ON tt.FID = e.FClassID_SRC1
LEFT JOIN t_Supplier sup ON sup.FItemID = e.FSupplierID
LEFT JOIN t_SubMessage cc ON cc.FInterID = e.FComCategoryID
WHERE h.FAuditFlag = 1 AND h.FCancellation = 0
ORDER BY h.FBillNo, e.FIndex";

        /// <summary>
        /// 已审核未作废的调拨申请单号
        /// </summary>
        public const string GetDistributionBill_Number_Sql = @"SELECT DISTINCT FBillNo AS FSourBillNo FROM t_PDADistribution WHERE FAuditFlag = 1 AND FCancellation = 0 ORDER BY FSourBillNo";

        /// <summary>
        /// 调拨申请的机构(部门)
        /// </summary>
        public const string GetDistributionBill_Mechanism_Sql = @"SELECT FItemID, FLevel, FNumber, FName FROM t_Department WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// 机构 @FBrID 的仓库
        /// </summary>
        public const string GetDistributionBill_Stock_Sql = @"SELECT FItemID, FNumber, FLevel, FName, FDeleted, FShortNumber, FDetail, FIsStockMgr AS FIsPositionsManage1
FROM t_Stock WHERE FBrID = @FBrID AND FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// 调拨申请 @FBillNo 中物料(@FBarcode条码或代码，@FItemName名称)、申请机构 @FRequestBrID 仓库 @FRequestStockID 仓位 @FRequestPlaceID、
        /// 辅助属性 @FAuxPropID、批号 @FBatchNo 的分录：调出数量 @FAllocateQty、调出机构 @FAllocateBrID 仓库 @FAllocateStockID 仓位 @FAllocatePlaceID、
        /// 摘要 @FExplanation、备注 @FNOTE1、配货人 @FAllocateCargoUser (参数名后接行号 {0})
        /// </summary>
        public const string GetDistributionBill_Submit_Sql = @"UPDATE e SET e.FAllocateQty = @FAllocateQty{0}, e.FCheckQty = @FAllocateQty{0}, e.FAllocateAmount = @FAllocateQty{0} * e.FPrice,
 e.FAllocateStockID = ISNULL(NULLIF(@FAllocateStockID{0}, ''), 0), e.FAllocatePlaceID = ISNULL(NULLIF(@FAllocatePlaceID{0}, ''), 0), e.FExplanation = @FExplanation{0}, e.FNOTE1 = @FNOTE1{0}
FROM t_PDADistributionEntry e INNER JOIN t_PDADistribution h ON h.FID = e.FID INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
WHERE h.FBillNo = @FBillNo{0} AND (i.FBarCode = @FBarcode{0} OR i.FNumber = @FBarcode{0} OR i.FName = @FItemName{0}) AND h.FRequestBrID = ISNULL(NULLIF(@FRequestBrID{0}, ''), 0)
 AND e.FRequestStockID = ISNULL(NULLIF(@FRequestStockID{0}, ''), 0) AND e.FRequestPlaceID = ISNULL(NULLIF(@FRequestPlaceID{0}, ''), 0)
 AND e.FAuxPropID = ISNULL(NULLIF(@FAuxPropID{0}, ''), 0) AND ISNULL(e.FBatchNo, '') = @FBatchNo{0}
UPDATE t_PDADistribution SET FAllocateBrID = ISNULL(NULLIF(@FAllocateBrID{0}, ''), 0), FAllocateCargoUser = ISNULL(NULLIF(@FAllocateCargoUser{0}, ''), 0), FAllocateCargoDate = GETDATE(), FLastTime = GETDATE()
WHERE FBillNo = @FBillNo{0}
";
        #endregion

        #region 盘点
        /// <summary>
        /// 未结束的盘点方案
        /// </summary>
        public const string Process_ICStockCheckProcess_Sql = @"SELECT p.FID, ISNULL(u.FName, '') AS username, p.FProcessID, p.FDate, ISNULL(p.FRemark, '') AS FRemark
FROM ICStockCheckProcess p LEFT JOIN t_User u ON u.FUserID = p.FUserID
WHERE p.FClosed = 0 ORDER BY p.FDate DESC";

        /// <summary>
        /// 盘点方案 @FProcessID 中条码或代码为 @FBarcode 的物料的备份库存
        /// </summary>
        public const string Process_ICInvBackup_Sql = @"SELECT b.FID, b.FInterID, b.FItemID, i.FNumber, i.FName, b.FStockID, ISNULL(st.FName, '') AS FStockName, b.FStockPlaceID,
 b.FBatchNo, b.FMTONo, b.FAuxPropID, b.FKFPeriod, b.FKFDate, b.FUnitID, b.FQty, b.FCheckQty, b.FAdjQty
FROM ICInvBackup b INNER JOIN ICStockCheckProcess p ON p.FID = b.FInterID INNER JOIN t_ICItem i ON i.FItemID = b.FItemID
LEFT JOIN t_Stock st ON st.FItemID = b.FStockID
WHERE p.FProcessID = @FProcessID AND (i.FBarCode = @FBarcode OR i.FNumber = @FBarcode)";

        /// <summary>
        /// 盘点数 @FCheckQty、调整数 @FAdjQty：方案 @FInterID 仓库 @FStockID 物料 @FItemID 仓位 @FStockPlaceID 生产日期 @FKFDate 保质期 @FKFPeriod
        /// 批号 @FBatchNo 计划跟踪号 @FMTONo 辅助属性 @FAuxPropID；@FUnitID单位 (参数名后接行号 {0})
        /// </summary>
        public const string up_ICInvBackup_sql = @"UPDATE ICInvBackup SET FCheckQty = @FCheckQty{0}, FAdjQty = @FAdjQty{0}, FUnitID = ISNULL(NULLIF(@FUnitID{0}, ''), FUnitID)
WHERE FInterID = @FInterID{0} AND FStockID = @FStockID{0} AND FItemID = @FItemID{0} AND FStockPlaceID = ISNULL(NULLIF(@FStockPlaceID{0}, ''), 0) AND FKFDate = @FKFDate{0}
 AND FKFPeriod = ISNULL(NULLIF(@FKFPeriod{0}, ''), 0) AND FBatchNo = @FBatchNo{0} AND FMTONo = @FMTONo{0} AND FAuxPropID = ISNULL(NULLIF(@FAuxPropID{0}, ''), 0)";

        /// <summary>
        /// 盘点备份表没有PDA盘点数量、单位时加上
        /// </summary>
        public const string add_ICInvBackup_Column = @"IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('ICInvBackup') AND name = 'FPDACheckQty')
 ALTER TABLE ICInvBackup ADD FPDACheckQty DECIMAL(28, 10) NULL
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('ICInvBackup') AND name = 'FPDAUnitID')
 ALTER TABLE ICInvBackup ADD FPDAUnitID INT NULL";

        /// <summary>
        /// 盘点：物料 @FItemID 仓库 @FStockID 仓位 @FStockPlaceID 的实存数量 @FAuxQtyAct (单位 @FUnitID)，方案 @FProcessID，辅助属性 @FAuxPropID，
        /// 生产日期 @FKFDate，批号 @BatchNo (各参数名后接行号 {0})；
        /// 换算成基本单位记为盘点数量，没有备份行的加一行(账存为0)。变量由调用方声明。
        /// </summary>
        public const string add_ICInvBackup_sql = @"
SET @FItemID = @FItemID{0}
SET @FStockID = @FStockID{0}
SET @FStockPlaceID = ISNULL(NULLIF(@FStockPlaceID{0}, ''), 0)
SET @FAuxQtyAct = @FAuxQtyAct{0}
SET @FProcessID = @FProcessID{0}
SET @FAuxPropID = @FAuxPropID{0}
SET @FKFDate = @FKFDate{0}
SET @BatchNo = @BatchNo{0}
SET @FUnitID = @FUnitID{0}
SET @FInterID = (SELECT FID FROM ICStockCheckProcess WHERE FProcessID = @FProcessID)
SET @FKFPeriod = (SELECT ISNULL(FKFPeriod, 0) FROM t_ICItem WHERE FItemID = @FItemID)
SET @FStoreUnitID = (SELECT ISNULL(FStoreUnitID, FUnitID) FROM t_ICItem WHERE FItemID = @FItemID)
SET @FCoefficient = ISNULL((SELECT FCoefficient FROM t_MeasureUnit WHERE FMeasureUnitID = @FUnitID), 1)
SET @FStoreCoefficient = ISNULL((SELECT FCoefficient FROM t_MeasureUnit WHERE FMeasureUnitID = @FStoreUnitID), 1)
SET @FCheckQty = @FAuxQtyAct * @FCoefficient
SET @FStorekQty = CASE WHEN @FStoreCoefficient <> 0 THEN @FCheckQty / @FStoreCoefficient ELSE @FCheckQty END
IF EXISTS (SELECT 1 FROM ICInvBackup WHERE FInterID = @FInterID AND FItemID = @FItemID AND FStockID = @FStockID AND FStockPlaceID = @FStockPlaceID
 AND FAuxPropID = @FAuxPropID AND FBatchNo = @BatchNo AND FKFDate = @FKFDate)
 UPDATE ICInvBackup SET FCheckQty = @FCheckQty, FAuxCheckQty = @FStorekQty, FAdjQty = @FCheckQty - FQty, FPDACheckQty = @FAuxQtyAct, FPDAUnitID = @FUnitID
 WHERE FInterID = @FInterID AND FItemID = @FItemID AND FStockID = @FStockID AND FStockPlaceID = @FStockPlaceID
  AND FAuxPropID = @FAuxPropID AND FBatchNo = @BatchNo AND FKFDate = @FKFDate
ELSE
BEGIN
 SET @FMaxBillInterID = (SELECT ISNULL(MAX(FID), 0) + 1 FROM ICInvBackup)
 INSERT INTO ICInvBackup (FID, FInterID, FItemID, FStockID, FStockPlaceID, FBatchNo, FMTONo, FAuxPropID, FKFPeriod, FKFDate, FUnitID,
  FQty, FCheckQty, FAuxCheckQty, FAdjQty, FPDACheckQty, FPDAUnitID)
 VALUES (@FMaxBillInterID, @FInterID, @FItemID, @FStockID, @FStockPlaceID, @BatchNo, '', @FAuxPropID, @FKFPeriod, @FKFDate, @FStoreUnitID,
  0, @FCheckQty, @FStorekQty, @FCheckQty, @FAuxQtyAct, @FUnitID)
END
";
        #endregion
    }
}
