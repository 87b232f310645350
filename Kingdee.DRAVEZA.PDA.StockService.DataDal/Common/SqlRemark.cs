/*
 * SQL text templates for saving a PDA stock bill. Each template is filled by string.Format through
 * numbered placeholders, and a few also take @ parameters; callers then join them into one batch.
 * Private fragments are joined into public constants at compile time, so every bill type shares
 * one column order. These fragments are the entry and header column lists, their trailing zeros,
 * the inventory add and subtract statements and the source-bill join pieces. The batch order
 * matters: entries go in first, the relate-data update then derives FQty, FPrice and FAmount, the
 * header insert reads their FSourTranType, and the inventory and closing statements read the
 * updated quantities.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 单据保存共用的SQL：新内码、第二数量、保存即更新库存参数、分录、关联数据、表头、库存、序列号。
    /// 入库单的仓库仓位记在 FDCStockID/FDCSPID，出库单同时记在 FSCStockID/FSCSPID 与 FDCStockID/FDCSPID，
    /// 调拨单调出记在 FSCStockID/FSCSPID、调入记在 FDCStockID/FDCSPID。FAuxQty 是单位 FUnitID 的数量，FQty 是基本单位数量。
    /// </summary>
    public partial class SqlRemark
    {
        /// <summary>
        /// Has no body; every member is a const, so callers read them through the class name and
        /// never need an instance.
        /// </summary>
        public SqlRemark()
        {
        }

        #region 内码、第二数量、参数
        /// <summary>
        /// 单据新内码
        /// </summary>
        public const string FNewInterID = @"DECLARE @FInterID INT
EXEC GetICMaxNum 'ICStockBill', @FInterID OUTPUT
SELECT @FInterID AS FInterID";

        /// <summary>
        /// 第二数量 {0}物料 {1}数量 {2}单位
        /// </summary>
        public const string GetSecQty = @"SELECT CASE WHEN ISNULL(i.FSecCoefficient, 0) = 0 THEN 0 ELSE {1} * ISNULL(u.FCoefficient, 1) / i.FSecCoefficient END AS FSecQty
FROM t_ICItem i LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = {2}
WHERE i.FItemID = {0}";

        /// <summary>
        /// 保存时更新即时库存(1 是)
        /// </summary>
        public const string Search_UPSTOCKWHENSAVE_Sql = @"SELECT ISNULL((SELECT FValue FROM t_SystemProfile WHERE FCategory = 'IC' AND FKey = 'UPSTOCKWHENSAVE'), '0') AS FValue";
        #endregion

        #region 分录
        /// <summary>
        /// Shared 48-column list for every entry insert. Each VALUES template supplies the first 39
        /// values, ending with FCostOBJID, and Entry_Zeros fills the last nine. So FAmount,
        /// FSNListID, the commit and back quantities, FEntryClosed, FDirection and FSerialClassID
        /// all start at 0. The relate-data updates later set FQty, FAmount, FDirection and
        /// FSerialClassID, and the SNList statements set FSNListID. Adding a column here means
        /// adding a value at the same position in every template.
        /// </summary>
        private const string Entry_Columns = @"INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FAuxQtyMust, FQtyMust, FSecQty, FUnitID,
 FAuxPrice, FAuxTaxPrice, FTaxRate, FPrice, FBatchNo, FMTONo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate,
 FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSourTranType, FSourInterId, FSourEntryID, FSourBillNo, FSourceBillNo,
 FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo, FBarcode, FNote, FExplanation, FEntrySelfD0385, FCostOBJID,
 FAmount, FSNListID, FCommitQty, FAuxCommitQty, FBackQty, FAuxBackQty, FEntryClosed, FDirection, FSerialClassID)";

        /// <summary>
        /// Closes each entry VALUES list with nine zeros for FAmount through FSerialClassID; a
        /// template that supplies anything other than 39 values before it gives the INSERT a column
        /// count mismatch.
        /// </summary>
        private const string Entry_Zeros = @", 0, 0, 0, 0, 0, 0, 0, 0, 0)";

        /// <summary>
        /// 入库单分录 {0}内码 {1}数量 {2}物料 {3}行号 {4}仓库 {5}源单号 {6}源单类型 {7}源单内码 {8}源单分录 {9}仓位 {10}批号 {11}辅助属性
        /// {12}生产日期 {13}到期日 {14}保质期 {15}单位 {16}订单内码 {17}订单分录 {18}订单号 {19}条码 {20}应收数量 {21}第二数量
        /// {22}单价 {23}含税单价 {24}税率 {25}备注 {26}基本单位单价；文本{5}{10}{12}{13}{18}{19}{25}填参数名(或 '')
        /// </summary>
        public const string Insert_ICStockBillEntry_Sql = Entry_Columns + @"
VALUES ('0', {0}, {3}, {2}, {1}, {1}, {20}, {20}, {21}, {15},
 {22}, {23}, ISNULL(NULLIF('{24}', ''), 0), {26}, {10}, '', {11}, {12}, {14}, {13},
 {4}, {9}, 0, 0, {6}, {7}, {8}, {5}, '',
 {16}, {17}, {18}, 0, '', {19}, {25}, '', '', 0" + Entry_Zeros;

        /// <summary>
        /// 产品入库单分录 {0}..{18}同入库单分录 {19}生产任务单内码 {20}生产任务单号 {21}条码 {22}应收数量 {23}第二数量
        /// {24}生产日期(行上没有时) {25}备注 {26}基本单位单价 {27}单价；文本{5}{10}{12}{13}{18}{20}{21}{25}填参数名
        /// </summary>
        public const string Insert_ProductICStockBillEntry_Sql = Entry_Columns + @"
VALUES ('0', {0}, {3}, {2}, {1}, {1}, {22}, {22}, {23}, {15},
 {27}, {27}, 0, {26}, {10}, '', {11}, ISNULL(NULLIF({12}, ''), '{24}'), {14}, {13},
 {4}, {9}, 0, 0, {6}, {7}, {8}, {5}, '',
 {16}, {17}, {18}, {19}, {20}, {21}, {25}, '', '', 0" + Entry_Zeros;

        /// <summary>
        /// 出库单分录 {0}内码 {1}行号 {2}数量 {3}物料 {4}仓库 {5}源单号 {6}源单类型 {7}源单内码 {8}源单分录 {9}仓位 {10}辅助属性
        /// {11}生产日期 {12}到期日 {13}保质期 {14}单位 {15}批号 {16}订单内码 {17}订单分录 {18}订单号 {19}条码 {20}应发数量
        /// {21}第二数量 {22}单价 {23}含税单价 {24}备注 {25}摘要 {26}基本单位单价
        /// </summary>
        public const string Sale_Insert_ICStockBillEntry_Sql = Entry_Columns + @"
VALUES ('0', {0}, {1}, {3}, {2}, {2}, {20}, 0, {21}, {14},
 {22}, {23}, 0, {26}, '{15}', '', {10}, '{11}', {13}, '{12}',
 {4}, {9}, {4}, {9}, {6}, {7}, {8}, '{5}', '',
 {16}, {17}, '{18}', 0, '', '{19}', '{24}', '{25}', '', 0" + Entry_Zeros;

        /// <summary>
        /// 生产领料单分录 {0}..{18}同出库单分录 {19}生产任务单内码 {20}生产任务单号 {21}条码 {22}应发数量 {23}第二数量
        /// {24}基本单位应发数量 {25}费用归属 {26}成本对象 {27}备注 {28}单价 {29}基本单位单价；
        /// 文字 {5}{11}{12}{15}{18}{20}{21}{27} 填参数名(或 '')
        /// </summary>
        public const string Sale_SCLLOut_ICStockBillEntry_Sql = Entry_Columns + @"
VALUES ('0', {0}, {1}, {3}, {2}, {2}, {22}, {24}, {23}, {14},
 {28}, {28}, 0, {29}, {15}, '', {10}, {11}, {13}, {12},
 {4}, {9}, {4}, {9}, {6}, {7}, {8}, {5}, '',
 {16}, {17}, {18}, {19}, {20}, {21}, {27}, '', '{25}', {26}" + Entry_Zeros;
        #endregion

        #region 关联数据
        /// <summary>
        /// 入库单 {0} 分录：按单位换算基本单位数量、基本单位单价、金额、计划金额
        /// </summary>
        public const string UpdateBillRelateData_Sql = @"UPDATE e SET e.FQty = e.FAuxQty * ISNULL(u.FCoefficient, 1), e.FQtyMust = e.FAuxQtyMust * ISNULL(u.FCoefficient, 1),
 e.FPrice = CASE WHEN e.FPrice = 0 THEN e.FAuxPrice / ISNULL(u.FCoefficient, 1) ELSE e.FPrice END, e.FAmount = e.FAuxQty * e.FAuxPrice,
 e.FPlanAmount = e.FAuxQty * ISNULL(u.FCoefficient, 1) * ISNULL(i.FPlanPrice, 0), e.FSerialClassID = ISNULL(i.FSerialClassID, 0), e.FDirection = 1
FROM ICStockBillEntry e INNER JOIN t_ICItem i ON i.FItemID = e.FItemID LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
WHERE e.FInterID = {0}";

        /// <summary>
        /// 出库单 {0} 分录：按单位换算基本单位数量、基本单位单价、金额(含税)、计划金额
        /// </summary>
        public const string Sale_UpdateBillRelateData_Sql = @"UPDATE e SET e.FQty = e.FAuxQty * ISNULL(u.FCoefficient, 1), e.FQtyMust = CASE WHEN e.FQtyMust = 0 THEN e.FAuxQtyMust * ISNULL(u.FCoefficient, 1) ELSE e.FQtyMust END,
 e.FPrice = CASE WHEN e.FPrice = 0 THEN e.FAuxPrice / ISNULL(u.FCoefficient, 1) ELSE e.FPrice END,
 e.FAmount = e.FAuxQty * CASE WHEN e.FAuxTaxPrice <> 0 THEN e.FAuxTaxPrice ELSE e.FAuxPrice END,
 e.FPlanAmount = e.FAuxQty * ISNULL(u.FCoefficient, 1) * ISNULL(i.FPlanPrice, 0), e.FSerialClassID = ISNULL(i.FSerialClassID, 0), e.FDirection = 2
FROM ICStockBillEntry e INNER JOIN t_ICItem i ON i.FItemID = e.FItemID LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
WHERE e.FInterID = {0}";
        #endregion

        #region 出库单表头
        /// <summary>
        /// Shared 32-column header list; templates supply 24 values ending with FROB and Bill_Zeros
        /// supplies the remaining eight. So FStatus, FCheckerID, FClosed and FUpStockWhenSave start
        /// at 0, and FUUID at an empty string. Later, Inventory_Mark sets FUpStockWhenSave to 1 and
        /// Sale_Update_ICStockBillFUUID_Sql gives FUUID a NEWID().
        /// Sale_UpdateICStockBill_FSettleDate_Sql replaces the NULL FSettleDate that each template
        /// produces from a blank date through NULLIF.
        /// </summary>
        private const string Bill_Columns = @"INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSettleDate, FSupplyID, FDeptID, FEmpID, FSaleStyle, FMarketingStyle,
 FPOStyle, FSManagerID, FFManagerID, FBillerID, FFetcherID, FStockID, FPurposeID, FBillTypeID, FRefType, FUse, FSelTranType, FExplanation,
 FROB, FStatus, FCheckerID, FCancellation, FClosed, FUpStockWhenSave, FVchInterID, FHookStatus, FUUID)";

        /// <summary>
        /// Eight trailing values for FStatus through FUUID; the final '' also closes the VALUES
        /// list, so templates must end right after their FROB value.
        /// </summary>
        private const string Bill_Zeros = @", 0, 0, 0, 0, 0, 0, 0, '')";

        /// <summary>
        /// 销售出库单表头 {0}内码 {1}单号 {2}日期 {3}客户 {4}销售方式 {5}发货 {6}保管 {7}制单 {8}销售业务类型 {9}收款日期
        /// </summary>
        public const string Sale_InsertICStockBill_Sql = Bill_Columns + @"
VALUES ('0', {0}, '{1}', 21, ISNULL(NULLIF('{2}', ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF('{9}', ''), {3}, 0, 0, {4}, {8},
 0, {6}, {5}, {7}, 0, 0, 0, 0, 0, '', (SELECT ISNULL(MAX(FSourTranType), 0) FROM ICStockBillEntry WHERE FInterID = {0}), '',
 1" + Bill_Zeros;

        /// <summary>
        /// 其他出库单表头 {0}内码 {1}单号 {2}日期 {3}客户 {4}销售方式 {5}发货 {6}保管 {7}制单 {8}业务类型 {9}日期 {10}部门 {11}源单类型 {12}摘要
        /// </summary>
        public const string Sale_InsertOthersStockBill_Sql = Bill_Columns + @"
VALUES ('0', {0}, '{1}', 29, ISNULL(NULLIF('{2}', ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF('{9}', ''), ISNULL(NULLIF('{3}', ''), 0), ISNULL(NULLIF('{10}', ''), 0), 0,
 ISNULL(NULLIF('{4}', ''), 0), ISNULL(NULLIF('{8}', ''), 0), 0, ISNULL(NULLIF('{6}', ''), 0), ISNULL(NULLIF('{5}', ''), 0), ISNULL(NULLIF('{7}', ''), 0), 0, 0, 0, 0, 0, '', {11}, '{12}',
 1" + Bill_Zeros;

        /// <summary>
        /// 委外加工出库单表头 {0}内码 {1}单号 {2}源单类型；@Fdate日期 @FSupplyID加工单位 @FSaleStyle销售方式 @FFManagerID发货 @FSManagerID保管 @FUserID制单
        /// @FMarketingStyle业务类型 @FSettleDate日期 @FDeptID部门 @FPurposeID用途
        /// </summary>
        public const string Sale_InsertWWStockBill_Sql = Bill_Columns + @"
VALUES ('0', {0}, '{1}', 28, ISNULL(NULLIF(@Fdate, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF(@FSettleDate, ''), ISNULL(NULLIF(@FSupplyID, ''), 0), @FDeptID, 0,
 ISNULL(NULLIF(@FSaleStyle, ''), 0), ISNULL(NULLIF(@FMarketingStyle, ''), 0), 0, ISNULL(NULLIF(@FSManagerID, ''), 0), ISNULL(NULLIF(@FFManagerID, ''), 0), ISNULL(NULLIF(@FUserID, ''), 0), 0, 0, @FPurposeID, 0, 0, '', {2}, '',
 1" + Bill_Zeros;

        /// <summary>
        /// 生产领料单表头 {0}内码 {1}单号 {2}源单类型；@Fdate日期 @FSupplyID供应商 @FSaleStyle销售方式 @FFManagerID领料 @FSManagerID保管 @FUserID制单
        /// @FMarketingStyle业务类型 @FSettleDate日期 @FPurposeID用途 @FStock仓库 @FDeptID部门 @FUse用途说明 @FExplanation摘要 @FROB红蓝字
        /// </summary>
        public const string Sale_SCLLOut_Sql = Bill_Columns + @"
VALUES ('0', {0}, '{1}', 24, ISNULL(NULLIF(@Fdate, ''), CONVERT(varchar(10), GETDATE(), 120)), NULLIF(@FSettleDate, ''), ISNULL(NULLIF(@FSupplyID, ''), 0), ISNULL(NULLIF(@FDeptID, ''), 0), 0,
 ISNULL(NULLIF(@FSaleStyle, ''), 0), ISNULL(NULLIF(@FMarketingStyle, ''), 0), 0, ISNULL(NULLIF(@FSManagerID, ''), 0), ISNULL(NULLIF(@FFManagerID, ''), 0), ISNULL(NULLIF(@FUserID, ''), 0), ISNULL(NULLIF(@FFManagerID, ''), 0),
 ISNULL(NULLIF(@FStock, ''), 0), ISNULL(NULLIF(@FPurposeID, ''), 0), 0, 0, @FUse, {2}, @FExplanation,
 @FROB" + Bill_Zeros;

        /// <summary>
        /// 单据 {0} 的收付款日期为空时取单据日期
        /// </summary>
        public const string Sale_UpdateICStockBill_FSettleDate_Sql = @"UPDATE ICStockBill SET FSettleDate = FDate WHERE FInterID = {0} AND FSettleDate IS NULL";

        /// <summary>
        /// 单据 {0} 的关联UUID
        /// </summary>
        public const string Sale_Update_ICStockBillFUUID_Sql = @"UPDATE ICStockBill SET FUUID = NEWID() WHERE FInterID = {0}";

        /// <summary>
        /// 单据 {0} 改为红字
        /// </summary>
        public const string UpdateROB_Sql = @"UPDATE ICStockBill SET FROB = -1 WHERE FInterID = {0}";
        #endregion

        #region 即时库存
        /// <summary>
        /// Adds entry quantities to receiving stock in two steps. The key is item, batch, MTO
        /// number, aux property, FDCStockID, FDCSPID, FKFPeriod and FKFDate. First it inserts a
        /// zero row for each distinct key not yet in ICInventory, so the inner-join UPDATE that
        /// follows always has a row to change. The UPDATE sums FQty and FSecQty per key: two lines
        /// of the same item and place with FQty 4 and 6 raise that row once by 10. It reads FQty,
        /// so it must run after the relate-data update has converted FAuxQty to base units.
        /// </summary>
        private const string Inventory_Add = @"INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock)
SELECT DISTINCT '0', e.FItemID, e.FBatchNo, e.FMTONo, e.FAuxPropID, e.FDCStockID, e.FDCSPID, e.FKFPeriod, e.FKFDate, 0, 0, 0
FROM ICStockBillEntry e
WHERE e.FInterID = {0} AND NOT EXISTS (SELECT 1 FROM ICInventory v WHERE v.FItemID = e.FItemID AND v.FBatchNo = e.FBatchNo AND v.FMTONo = e.FMTONo
 AND v.FAuxPropID = e.FAuxPropID AND v.FStockID = e.FDCStockID AND v.FStockPlaceID = e.FDCSPID AND v.FKFPeriod = e.FKFPeriod AND v.FKFDate = e.FKFDate)
UPDATE v SET v.FQty = v.FQty + t.FQty, v.FSecQty = v.FSecQty + t.FSecQty
FROM ICInventory v INNER JOIN (SELECT FItemID, FBatchNo, FMTONo, FAuxPropID, FDCStockID, FDCSPID, FKFPeriod, FKFDate, SUM(FQty) AS FQty, SUM(FSecQty) AS FSecQty
 FROM ICStockBillEntry WHERE FInterID = {0} GROUP BY FItemID, FBatchNo, FMTONo, FAuxPropID, FDCStockID, FDCSPID, FKFPeriod, FKFDate) t
 ON v.FItemID = t.FItemID AND v.FBatchNo = t.FBatchNo AND v.FMTONo = t.FMTONo AND v.FAuxPropID = t.FAuxPropID AND v.FStockID = t.FDCStockID
 AND v.FStockPlaceID = t.FDCSPID AND v.FKFPeriod = t.FKFPeriod AND v.FKFDate = t.FKFDate
";

        /// <summary>
        /// Mirror of Inventory_Add keyed on the issuing side, FSCStockID and FSCSPID, subtracting
        /// the summed quantities. A key missing from ICInventory is first inserted at 0 and then
        /// reduced, so delivering 5 from an empty place leaves that row at -5 rather than skipping
        /// it. A negative entry quantity adds back.
        /// </summary>
        private const string Inventory_Sub = @"INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock)
SELECT DISTINCT '0', e.FItemID, e.FBatchNo, e.FMTONo, e.FAuxPropID, e.FSCStockID, e.FSCSPID, e.FKFPeriod, e.FKFDate, 0, 0, 0
FROM ICStockBillEntry e
WHERE e.FInterID = {0} AND NOT EXISTS (SELECT 1 FROM ICInventory v WHERE v.FItemID = e.FItemID AND v.FBatchNo = e.FBatchNo AND v.FMTONo = e.FMTONo
 AND v.FAuxPropID = e.FAuxPropID AND v.FStockID = e.FSCStockID AND v.FStockPlaceID = e.FSCSPID AND v.FKFPeriod = e.FKFPeriod AND v.FKFDate = e.FKFDate)
UPDATE v SET v.FQty = v.FQty - t.FQty, v.FSecQty = v.FSecQty - t.FSecQty
FROM ICInventory v INNER JOIN (SELECT FItemID, FBatchNo, FMTONo, FAuxPropID, FSCStockID, FSCSPID, FKFPeriod, FKFDate, SUM(FQty) AS FQty, SUM(FSecQty) AS FSecQty
 FROM ICStockBillEntry WHERE FInterID = {0} GROUP BY FItemID, FBatchNo, FMTONo, FAuxPropID, FSCStockID, FSCSPID, FKFPeriod, FKFDate) t
 ON v.FItemID = t.FItemID AND v.FBatchNo = t.FBatchNo AND v.FMTONo = t.FMTONo AND v.FAuxPropID = t.FAuxPropID AND v.FStockID = t.FSCStockID
 AND v.FStockPlaceID = t.FSCSPID AND v.FKFPeriod = t.FKFPeriod AND v.FKFDate = t.FKFDate
";

        /// <summary>
        /// Flags the header as having moved stock at save. It updates ICStockBill, so in a batch it
        /// must follow the header insert, or it matches no row. Every {0} in the combined constants
        /// stands for the same bill, so one string.Format fills the subtract, add and mark parts
        /// alike.
        /// </summary>
        private const string Inventory_Mark = @"UPDATE ICStockBill SET FUpStockWhenSave = 1 WHERE FInterID = {0}";

        /// <summary>
        /// 单据 {0} 的数量加入收货仓库仓位的即时库存(入库单保存即更新库存；出库单用它还原)
        /// </summary>
        public const string up_ICInventory_sql = Inventory_Add + Inventory_Mark;

        /// <summary>
        /// 出库单 {0} 的数量从发货仓库仓位的即时库存减去(红字单数量为负，即加回)
        /// </summary>
        public const string Sale_Update_ICInventory_Sql = Inventory_Sub + Inventory_Mark;

        /// <summary>
        /// 生产领料单 {0} 的数量从领料仓库仓位的即时库存减去
        /// </summary>
        public const string SCLL_Update_ICInventory_Sql = Inventory_Sub + Inventory_Mark;

        /// <summary>
        /// 调拨单 {0}：调出仓库仓位减，调入仓库仓位加
        /// </summary>
        public const string Sale_UpdateDiaoBoDan_ICInventory_Sql = Inventory_Sub + Inventory_Add + Inventory_Mark;
        #endregion

        #region 序列号
        // #SerialNO：本单经手的序列号(物料、分录、序列号内码)；{n} 临时表：一行分录的序列号。
        private const string SerialNO_Temp = @"IF OBJECT_ID('tempdb..#SerialNO') IS NOT NULL DROP TABLE #SerialNO
CREATE TABLE #SerialNO (FItemID INT, FInterID INT, FEntryID INT, FTranType INT, FSourInterID INT, FSerialID INT, FSerialNum NVARCHAR(255))";

        /// <summary>
        /// 入库单序列号的临时表
        /// </summary>
        public const string Insert_SerialNO_Temp_Sql = SerialNO_Temp;

        /// <summary>
        /// 出库单序列号的临时表
        /// </summary>
        public const string Update_SerialNO_Temp_Sql = SerialNO_Temp;

        /// <summary>
        /// 一行分录的序列号临时表 {0}
        /// </summary>
        public const string Create_SerialTable_Temp_sql = @"IF OBJECT_ID('tempdb..{0}') IS NOT NULL DROP TABLE {0}
CREATE TABLE {0} (FSerialID INT, FSerialNum NVARCHAR(255))";

        /// <summary>
        /// Drops the per-entry table named by {0} without the existence check
        /// Create_SerialTable_Temp_sql uses. It must therefore follow that create, and come after
        /// the serial statements that copy the table's rows into #SerialNO.
        /// </summary>
        public const string Drop_SerialTable_Temp_Sql = @"DROP TABLE {0}";

        /// <summary>
        /// 序列号入库 {0}物料 {1}仓库 {2}仓位 {3}货主 {4}库存状态 {5}辅助属性 {6}批号 {7}生产日期 {8}保质期 {9}单据内码 {10}序列号
        /// {11}分录 {12}单据类型 {13}行临时表；文本{6}{7}{10}填参数名
        /// </summary>
        public const string Insert_SerialNO_Sql = @"IF EXISTS (SELECT 1 FROM ICSerial WHERE FItemID = {0} AND FSerialNum = {10})
 UPDATE ICSerial SET FStatus = 1, FStockID = {1}, FStockPlace = {2}, FOwnerID = {3}, FStockStatus = {4}, FAuxPropID = {5}, FBatchNo = {6}, FKFDate = {7},
  FKFPeriod = {8}, FInterID = {9}, FEntryID = {11}, FTranType = {12} WHERE FItemID = {0} AND FSerialNum = {10}
ELSE
 INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
  FInterID, FEntryID, FTranType, F_S001)
 SELECT FItemID, {10}, FSerialClassID, 1, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {11}, {12}, '' FROM t_ICItem WHERE FItemID = {0}
INSERT INTO {13} (FSerialID, FSerialNum) SELECT FSerialID, FSerialNum FROM ICSerial WHERE FItemID = {0} AND FSerialNum = {10}
INSERT INTO #SerialNO (FItemID, FInterID, FEntryID, FTranType, FSourInterID, FSerialID, FSerialNum) SELECT {0}, {9}, {11}, {12}, 0, FSerialID, FSerialNum FROM {13} WHERE FSerialNum = {10}";

        /// <summary>
        /// 序列号出库或调拨 {0}单据类型 {1}源单内码 {2}单据内码 {3}物料 {4}仓库 {5}仓位 {6}序列号 {7}分录 {8}辅助属性 {9}批号 {10}生产日期
        /// {11}行临时表 {12}{13}调拨时序列号所在(调出)仓库仓位，序列号移到{4}{5}且仍在库；不是调拨时为0，序列号在{4}{5}出库
        /// </summary>
        public const string Update_SerialNO_Sql = @"UPDATE ICSerial SET FStatus = CASE WHEN {12} <> 0 THEN 1 ELSE 0 END, FStockID = {4}, FStockPlace = {5}, FInterID = {2}, FEntryID = {7}, FTranType = {0}
WHERE FItemID = {3} AND FSerialNum = '{6}' AND FStatus = 1 AND FStockID = CASE WHEN {12} <> 0 THEN {12} ELSE {4} END
 AND ISNULL(FStockPlace, 0) = CASE WHEN {12} <> 0 THEN {13} ELSE {5} END AND ISNULL(FAuxPropID, 0) = {8} AND ISNULL(FBatchNo, '') = '{9}' AND ('{10}' = '' OR FKFDate = '{10}')
INSERT INTO {11} (FSerialID, FSerialNum) SELECT FSerialID, FSerialNum FROM ICSerial WHERE FItemID = {3} AND FSerialNum = '{6}' AND FInterID = {2} AND FEntryID = {7}
INSERT INTO #SerialNO (FItemID, FInterID, FEntryID, FTranType, FSourInterID, FSerialID, FSerialNum) SELECT {3}, {2}, {7}, {0}, ISNULL(NULLIF('{1}', ''), 0), FSerialID, FSerialNum FROM {11} WHERE FSerialNum = '{6}'";

        /// <summary>
        /// 入库单 {1} 分录 {2} (物料 {0}) 的序列号清单
        /// </summary>
        public const string Update_InStockSerialNO_SNListID_Sql = @"UPDATE ICStockBillEntry SET FSNListID = (SELECT ISNULL(MAX(FSNListID), 0) + 1 FROM ICSNList) WHERE FInterID = {1} AND FEntryID = {2}
INSERT INTO ICSNList (FSNListID, FSerialID, FItemID, FSerialNum, FSourInterID)
SELECT e.FSNListID, t.FSerialID, t.FItemID, t.FSerialNum, t.FSourInterID FROM #SerialNO t INNER JOIN ICStockBillEntry e ON e.FInterID = t.FInterID AND e.FEntryID = t.FEntryID
WHERE t.FItemID = {0} AND t.FInterID = {1} AND t.FEntryID = {2}";

        /// <summary>
        /// 出库单 {1} 分录 {2} (物料 {0}，单据类型 {3}) 的序列号清单
        /// </summary>
        public const string Update_OutStockSerialNO_SNListID_Sql = Update_InStockSerialNO_SNListID_Sql + " AND t.FTranType = {3}";
        #endregion

        #region 回写源单的共用片段(各片段后接源单类型)
        /// <summary>
        /// 单据 {0} 中该类型源单的内码，后接类型与")"
        /// </summary>
        private const string Source_Where = @"
WHERE FInterID IN (SELECT FSourInterId FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = ";

        /// <summary>
        /// 源单分录 o 连接单据 {0} 按源单分录汇总的基本单位数量 t，后接类型与 Source_On
        /// </summary>
        private const string Source_Join = " o INNER JOIN (SELECT FSourInterId, FSourEntryID, SUM(FQty) AS FQty FROM ICStockBillEntry WHERE FInterID = {0} AND FSourTranType = ";

        /// <summary>
        /// Closes the aggregate opened by Source_Join once the source type is appended, grouping by
        /// source bill and entry and matching each group to source entry o. Only after type,
        /// Source_On and Unit_Join are added does StockBill_Commit become a full UPDATE. There the
        /// base quantity is added to FCommitQty, and FAuxCommitQty is recomputed in the source
        /// entry's unit. With coefficient 12, committed 24 plus 12 gives 36 base and 3 in that
        /// unit; a missing unit counts as coefficient 1.
        /// </summary>
        private const string Source_On = @" GROUP BY FSourInterId, FSourEntryID) t
 ON t.FSourInterId = o.FInterID AND t.FSourEntryID = o.FEntryID";

        /// <summary>
        /// 源单分录 o 的单位 u
        /// </summary>
        private const string Unit_Join = @"
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = o.FUnitID";

        /// <summary>
        /// 源单为库存单据(ICStockBill)时：分录的执行数量、分录关闭、表头关闭
        /// </summary>
        private const string StockBill_Commit = @"UPDATE o SET o.FCommitQty = o.FCommitQty + t.FQty, o.FAuxCommitQty = (o.FCommitQty + t.FQty) / ISNULL(u.FCoefficient, 1)
FROM ICStockBillEntry" + Source_Join;

        /// <summary>
        /// Recomputes FEntryClosed for every entry of each referenced source bill, not only the
        /// entries this bill touched: FAuxQty 10 with FAuxCommitQty 10 closes, 9.5 reopens to 0.
        /// Source_Where ends at 'FSourTranType = ', so the type and a ')' must follow. It must run
        /// after StockBill_Commit so it sees the new committed quantities.
        /// </summary>
        private const string StockBillEntry_Close = "UPDATE ICStockBillEntry SET FEntryClosed = CASE WHEN FAuxCommitQty >= FAuxQty THEN 1 ELSE 0 END" + Source_Where;

        /// <summary>
        /// Sets a source header closed only when none of its entries has FEntryClosed = 0, so it
        /// must follow StockBillEntry_Close; one open entry keeps the bill open or reopens it.
        /// </summary>
        private const string StockBill_Close = "UPDATE ICStockBill SET FClosed = CASE WHEN EXISTS (SELECT 1 FROM ICStockBillEntry e WHERE e.FInterID = ICStockBill.FInterID AND e.FEntryClosed = 0) THEN 0 ELSE 1 END"
            + Source_Where;
        #endregion
    }
}
