-- Stock bills and their source bills, inventory, serial numbers, picking, distribution requests, stock count,
-- store delivery logs and store requests (YaoHuoDan), as the 003 DAL and its SqlRemark SQL use them.
-- Conventions: FAuxQty is the quantity in the line's unit FUnitID, FQty the base-unit quantity. A source line's
-- executed quantity: orders and notices FStockQty/FAuxStockQty (stocked or delivered), stock bills and production
-- material lines FCommitQty/FAuxCommitQty, outsourcing orders FCommitQty (received) and FOutQty (sent out).
-- Header FStatus: 1 audited, 2 partly executed, 3 fully executed; FClosed/FEntryClosed 1 = closed.

INSERT INTO t_SystemProfile (FCategory, FKey, FValue, FReadonly, FLevel) VALUES ('IC', 'UPSTOCKWHENSAVE', '1', 0, 0)
INSERT INTO IcMaxNum (FTableName, FMaxNum) VALUES ('ICStockBill', 1000), ('t_PDAYaoHuoDan', 0)

UPDATE ICTransactionType SET FName = '外购入库' WHERE FID = 1
UPDATE ICTransactionType SET FName = '产品入库' WHERE FID = 2
UPDATE ICTransactionType SET FName = '委外加工入库' WHERE FID = 5
UPDATE ICTransactionType SET FName = '其他入库' WHERE FID = 10
UPDATE ICTransactionType SET FName = '销售出库' WHERE FID = 21
UPDATE ICTransactionType SET FName = '生产领料' WHERE FID = 24
UPDATE ICTransactionType SET FName = '委外加工出库' WHERE FID = 28
UPDATE ICTransactionType SET FName = '其他出库' WHERE FID = 29
UPDATE ICTransactionType SET FName = '调拨单' WHERE FID = 41
INSERT INTO ICTransactionType (FID, FHeadTable, FTemplateID, FName) VALUES
 (71, 'POOrder', 0, '采购订单'), (72, 'POInstock', 0, '收料通知单'), (81, 'SEOrder', 0, '销售订单'), (82, 'SEOutStock', 0, '退货通知单'),
 (83, 'SEOutStock', 0, '发货通知单'), (85, 'ICMO', 0, '生产任务单'), (551, 'ICMORpt', 0, '生产任务汇报单'), (1007105, 'ICSubContract', 0, '委外订单')

-- Stock bills (FTranType 1 purchase in, 2 product in, 5 outsourced in, 10 other in, 21 sales out, 24 production issue,
-- 28 outsourced out, 29 other out, 41 transfer). In-bills keep their stock in FDCStockID/FDCSPID, out-bills in both
-- FSCStockID/FSCSPID and FDCStockID/FDCSPID, transfers move from FSCStockID/FSCSPID to FDCStockID/FDCSPID.
CREATE TABLE ICStockBill (FBrNo varchar(10), FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FSettleDate datetime,
 FSupplyID int, FDeptID int, FEmpID int, FSaleStyle int, FMarketingStyle int, FPOStyle int, FSManagerID int, FFManagerID int, FBillerID int, FFetcherID int,
 FStockID int, FPurposeID int, FBillTypeID int, FRefType int, FUse nvarchar(255), FSelTranType int, FExplanation nvarchar(255), FROB int, FStatus int,
 FCheckerID int, FCheckDate datetime, FCancellation int, FClosed int, FUpStockWhenSave int, FVchInterID int, FHookStatus int, FUUID varchar(50))
INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSettleDate, FSupplyID, FDeptID, FEmpID, FSaleStyle, FMarketingStyle, FPOStyle,
 FSManagerID, FFManagerID, FBillerID, FFetcherID, FStockID, FPurposeID, FBillTypeID, FRefType, FUse, FSelTranType, FExplanation, FROB, FStatus,
 FCheckerID, FCheckDate, FCancellation, FClosed, FUpStockWhenSave, FVchInterID, FHookStatus, FUUID) VALUES
 ('0', 1, 'WIN900001', 1, '2026-01-05', '2026-01-05', 51, 32, 41, 0, 0, 16201, 41, 41, 16394, 0, 0, 0, 0, 0, '', 71, '', 1, 1, 16394, '2026-01-05', 0, 0, 1, 0, 0, ''),
 ('0', 2, 'CIN900001', 2, '2026-01-06', '2026-01-06', 0, 31, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 0, 0, '', 85, '', 1, 1, 16394, '2026-01-06', 0, 0, 1, 0, 0, ''),
 ('0', 3, 'QIN900001', 10, '2026-01-07', '2026-01-07', 0, 32, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 16501, 0, '', 0, '', 1, 1, 16394, '2026-01-07', 0, 0, 1, 0, 0, ''),
 ('0', 4, 'QOUT900001', 29, '2026-01-08', '2026-01-08', 61, 33, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '', 1, 1, 16394, '2026-01-08', 0, 0, 1, 0, 0, '')

CREATE TABLE ICStockBillEntry (FBrNo varchar(10), FInterID int, FEntryID int, FItemID int, FAuxQty decimal(28,10), FQty decimal(28,10),
 FAuxQtyMust decimal(28,10), FQtyMust decimal(28,10), FSecQty decimal(28,10), FUnitID int, FAuxPrice decimal(28,10), FAuxTaxPrice decimal(28,10),
 FTaxRate decimal(28,10), FPrice decimal(28,10), FBatchNo nvarchar(255), FMTONo nvarchar(255), FAuxPropID int, FKFDate varchar(20), FKFPeriod int,
 FPeriodDate varchar(20), FDCStockID int, FDCSPID int, FSCStockID int, FSCSPID int, FSourTranType int, FSourInterId int, FSourEntryID int,
 FSourBillNo nvarchar(255), FSourceBillNo nvarchar(255), FOrderInterID int, FOrderEntryID int, FOrderBillNo nvarchar(255), FICMOInterID int,
 FICMOBillNo nvarchar(255), FBarcode nvarchar(255), FNote nvarchar(255), FExplanation nvarchar(255), FEntrySelfD0385 nvarchar(255), FCostOBJID int,
 FAmount decimal(28,10), FPlanAmount decimal(28,10), FSNListID int, FCommitQty decimal(28,10), FAuxCommitQty decimal(28,10), FBackQty decimal(28,10),
 FAuxBackQty decimal(28,10), FEntryClosed int, FDirection int, FSerialClassID int)
INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FAuxQtyMust, FQtyMust, FSecQty, FUnitID, FAuxPrice, FAuxTaxPrice,
 FTaxRate, FPrice, FBatchNo, FMTONo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSourTranType, FSourInterId,
 FSourEntryID, FSourBillNo, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo, FBarcode, FNote, FExplanation,
 FEntrySelfD0385, FCostOBJID, FAmount, FPlanAmount, FSNListID, FCommitQty, FAuxCommitQty, FBackQty, FAuxBackQty, FEntryClosed, FDirection, FSerialClassID) VALUES
 ('0', 1, 1, 1001, 300, 300, 300, 300, 30, 101, 0.3, 0.35, 0, 0.3, '', '', 0, '', 0, '', 11, 0, 0, 0, 71, 101, 1, 'POORD000001', '', 101, 1, 'POORD000001', 0, '', '', '', '', '', 0, 90, 90, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 1, 2, 1003, 10, 250, 10, 250, 10, 302, 75, 80, 0, 3, 'B2026-01', '', 0, '2026-01-05', 365, '2027-01-05', 12, 22, 0, 0, 71, 101, 2, 'POORD000001', '', 101, 2, 'POORD000001', 0, '', '', '', '', '', 0, 750, 750, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 2, 1, 1002, 4, 4, 4, 4, 0, 201, 500, 500, 0, 500, '', '', 0, '', 0, '', 12, 21, 0, 0, 85, 401, 0, 'WORK000001', '', 601, 2, 'SEORD000001', 401, 'WORK000001', '', '', '', '', 71, 2000, 2000, 1, 0, 0, 0, 0, 0, 1, 1),
 ('0', 3, 1, 1001, 10, 100, 10, 100, 10, 102, 3, 3, 0, 0.3, '', '', 0, '', 0, '', 11, 0, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 30, 30, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 4, 1, 1001, 20, 20, 20, 20, 2, 101, 0.3, 0.3, 0, 0.3, '', '', 0, '', 0, '', 11, 0, 11, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 6, 6, 0, 0, 0, 0, 0, 0, 2, 0)

-- Inventory in base units, one row per item, batch, MTO number, auxiliary property, stock, place and shelf-life dates.
CREATE TABLE ICInventory (FBrNo varchar(10), FItemID int, FBatchNo nvarchar(255), FMTONo nvarchar(255), FAuxPropID int, FStockID int, FStockPlaceID int,
 FKFPeriod int, FKFDate varchar(20), FQty decimal(28,10), FSecQty decimal(28,10), FQtyLock decimal(28,10))
INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock) VALUES
 ('0', 1001, '', '', 0, 11, 0, 0, '', 380, 38, 0),
 ('0', 1002, '', '', 0, 12, 21, 0, '', 4, 0, 0),
 ('0', 1003, 'B2026-01', '', 0, 12, 22, 365, '2026-01-05', 250, 10, 0)

-- Serial numbers: FStatus 1 in stock, 0 out; FInterID/FEntryID/FTranType the last bill that moved it.
-- ICSNList: the serial numbers of a bill line (ICStockBillEntry.FSNListID).
CREATE TABLE ICSerial (FSerialID int IDENTITY(1,1) PRIMARY KEY, FItemID int, FSerialNum nvarchar(255), FSerialClassID int, FStatus int, FStockID int,
 FStockPlace int, FOwnerID int, FStockStatus int, FAuxPropID int, FBatchNo nvarchar(255), FKFDate varchar(20), FKFPeriod int, FInterID int, FEntryID int,
 FTranType int, F_S001 nvarchar(255))
INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN-0001', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 2, 1, 2, ''), (1002, 'SN-0002', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 2, 1, 2, ''),
 (1002, 'SN-0003', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 2, 1, 2, ''), (1002, 'SN-0004', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 2, 1, 2, '')
CREATE TABLE ICSNList (FSNListID int, FSerialID int, FItemID int, FSerialNum nvarchar(255), FSourInterID int)
INSERT INTO ICSNList (FSNListID, FSerialID, FItemID, FSerialNum, FSourInterID) VALUES
 (1, 1, 1002, 'SN-0001', 401), (1, 2, 1002, 'SN-0002', 401), (1, 3, 1002, 'SN-0003', 401), (1, 4, 1002, 'SN-0004', 401)

-- Purchase orders (71) and receipt notices (72; FPOStyle 16202 = outsourcing).
CREATE TABLE POOrder (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FSupplyID int, FDeptID int, FEmpID int, FPOStyle int,
 FExplanation nvarchar(255), FCheckerID int, FStatus int, FCancellation int, FClosed int)
INSERT INTO POOrder (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (101, 'POORD000001', 71, '2026-01-02', 51, 32, 41, 16201, '一月补货', 16394, 2, 0, 0)
CREATE TABLE POOrderEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10), FAuxQty decimal(28,10),
 FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FAuxPrice decimal(28,10), FAuxTaxPrice decimal(28,10), FPriceDiscount decimal(28,10),
 FAllAmount decimal(28,10), FDate datetime, FNote nvarchar(255), FEntryClosed int)
INSERT INTO POOrderEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice, FPriceDiscount,
 FAllAmount, FDate, FNote, FEntryClosed) VALUES
 (101, 1, 1001, 101, 0, 1000, 1000, 300, 300, 0.3, 0.35, 0.35, 350, '2026-01-20', '', 0),
 (101, 2, 1003, 302, 0, 500, 20, 250, 10, 75, 80, 80, 1600, '2026-01-20', '', 0)

CREATE TABLE POInstock (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FSupplyID int, FDeptID int, FEmpID int, FPOStyle int,
 FExplanation nvarchar(255), FCheckerID int, FStatus int, FCancellation int, FClosed int)
INSERT INTO POInstock (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (201, 'DD000001', 72, '2026-01-10', 51, 32, 41, 16201, '', 16394, 1, 0, 0),
 (202, 'DD000002', 72, '2026-01-11', 52, 31, 41, 16202, '委外收货', 16394, 1, 0, 0)
CREATE TABLE POInstockEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10), FAuxQty decimal(28,10),
 FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FAuxPrice decimal(28,10), FDCStockID int, FDCSPID int, FBatchNo nvarchar(255), FNote nvarchar(255),
 FOrderInterID int, FOrderEntryID int, FOrderBillNo varchar(255), FEntryClosed int)
INSERT INTO POInstockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FDCStockID, FDCSPID,
 FBatchNo, FNote, FOrderInterID, FOrderEntryID, FOrderBillNo, FEntryClosed) VALUES
 (201, 1, 1001, 101, 0, 500, 500, 0, 0, 0.3, 11, 0, '', '', 101, 1, 'POORD000001', 0),
 (201, 2, 1003, 302, 0, 250, 10, 0, 0, 75, 12, 22, 'B2026-02', '', 101, 2, 'POORD000001', 0),
 (202, 1, 1001, 101, 0, 200, 200, 0, 0, 0.1, 11, 0, '', '镀锌', 0, 0, '', 0)

-- Outsourcing orders (1007105); FPurposeID is an outsourcing type (t_SubMessage 163).
CREATE TABLE ICSubContract (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FSupplyID int, FDeptID int, FPurposeID int,
 FExplanation nvarchar(255), FCheckerID int, FStatus int, FCancellation int, FClosed int)
INSERT INTO ICSubContract (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FPurposeID, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (301, 'WW000001', 1007105, '2026-01-09', 52, 31, 16301, '', 16394, 1, 0, 0)
CREATE TABLE ICSubContractEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10), FAuxQty decimal(28,10),
 FCommitQty decimal(28,10), FAuxCommitQty decimal(28,10), FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FOutQty decimal(28,10),
 FAuxOutQty decimal(28,10), FAuxPrice decimal(28,10), FPrice decimal(28,10), FBatchNo nvarchar(255), FNote nvarchar(255), FEntryClosed int, FOutClosed int)
INSERT INTO ICSubContractEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FCommitQty, FAuxCommitQty, FStockQty, FAuxStockQty,
 FOutQty, FAuxOutQty, FAuxPrice, FPrice, FBatchNo, FNote, FEntryClosed, FOutClosed) VALUES
 (301, 1, 1001, 101, 0, 300, 300, 0, 0, 0, 0, 0, 0, 0.1, 0.1, '', '', 0, 0),
 (301, 2, 1002, 201, 0, 5, 5, 0, 0, 0, 0, 0, 0, 50, 50, '', '', 0, 0)

-- Production tasks (85, FStatus 1 released, 2 started, 3 closed; FIssueStatus 1 partly, 2 fully issued), their material
-- lines (PPBOMEntry: FStockQty issued, FCommitQty transferred) and task reports (551).
CREATE TABLE ICMO (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FItemID int, FUnitID int, FAuxPropID int,
 FQty decimal(28,10), FAuxQty decimal(28,10), FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FWorkShop int, FCostObjID int,
 FBatchNo nvarchar(255), FNote nvarchar(255), FCheckerID int, FStatus int, FIssueStatus int, FCancellation int, FClosed int)
INSERT INTO ICMO (FInterID, FBillNo, FTranType, FDate, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FWorkShop, FCostObjID,
 FBatchNo, FNote, FCheckerID, FStatus, FIssueStatus, FCancellation, FClosed) VALUES
 (401, 'WORK000001', 85, '2026-01-03', 1002, 201, 0, 10, 10, 4, 4, 31, 71, '', '', 16394, 2, 0, 0, 0),
 (402, 'WORK000002', 85, '2026-01-04', 1003, 302, 0, 1000, 40, 0, 0, 31, 0, 'B2026-03', '', 16394, 1, 0, 0, 0)
CREATE TABLE PPBOMEntry (FInterID int, FEntryID int, FICMOInterID int, FItemID int, FUnitID int, FAuxPropID int, FQtyMust decimal(28,10),
 FAuxQtyMust decimal(28,10), FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FCommitQty decimal(28,10), FAuxCommitQty decimal(28,10),
 FStockID int, FSPID int, FBatchNo nvarchar(255), FNote nvarchar(255))
INSERT INTO PPBOMEntry (FInterID, FEntryID, FICMOInterID, FItemID, FUnitID, FAuxPropID, FQtyMust, FAuxQtyMust, FStockQty, FAuxStockQty, FCommitQty,
 FAuxCommitQty, FStockID, FSPID, FBatchNo, FNote) VALUES
 (451, 1, 401, 1001, 101, 0, 40, 40, 0, 0, 0, 0, 11, 0, '', ''),
 (451, 2, 401, 1003, 301, 0, 50, 50, 0, 0, 0, 0, 12, 22, 'B2026-01', '')
CREATE TABLE ICMORpt (FInterID int PRIMARY KEY, FBillNo varchar(255), FDate datetime, FCheckerID int, FStatus int, FCancellation int)
INSERT INTO ICMORpt (FInterID, FBillNo, FDate, FCheckerID, FStatus, FCancellation) VALUES (501, 'GXHB000001', '2026-01-12', 16394, 1, 0)
CREATE TABLE ICMORptEntry (FInterID int, FEntryID int, FICMOInterID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10),
 FAuxQty decimal(28,10), FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FBatchNo nvarchar(255), FNote nvarchar(255))
INSERT INTO ICMORptEntry (FInterID, FEntryID, FICMOInterID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FBatchNo, FNote) VALUES
 (501, 1, 401, 1002, 201, 0, 6, 6, 0, 0, '', '')

-- Sales orders (81) of the web shops: logistics number, picking status (FPickingGoodsStatus), order status (FOrderStatus 0 open,
-- 1 partly shipped, 2 shipped); lines with a unique FDetailID, the picked serial numbers (FPDASn) and refunds (FRefundStatus).
CREATE TABLE SEOrder (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FCustID int, FDeptID int, FEmpID int, FSaleStyle int,
 FExplanation nvarchar(255), FCheckerID int, FCheckDate datetime, FStatus int, FCancellation int, FClosed int, FLogisticsOrder varchar(80), FSiteOrderID varchar(80),
 FOrderStatus int, FPickingGoodsStatus bit, FPickingGoodManID int, FReceiverName nvarchar(80), FDeliveryAddress nvarchar(255),
 FMobile varchar(40), FDeliveryProvinceName nvarchar(80), FDeliveryCityName nvarchar(80), FDeliveryDistrictName nvarchar(80), FDeliveryTownshipName nvarchar(80))
INSERT INTO SEOrder (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSaleStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed,
 FLogisticsOrder, FSiteOrderID, FOrderStatus, FPickingGoodsStatus, FPickingGoodManID, FReceiverName, FDeliveryAddress, FMobile,
 FDeliveryProvinceName, FDeliveryCityName, FDeliveryDistrictName, FDeliveryTownshipName) VALUES
 (601, 'SEORD000001', 81, '2026-01-12', 61, 33, 42, 0, '', 16394, 1, 0, 0, 'SF1000000001', 'JD20260001', 0, 0, 41, '王五', '建国路1号', '13800000001', '北京', '北京市', '朝阳区', '建外街道'),
 (602, 'SEORD000002', 81, '2026-01-13', 62, 33, 42, 0, '', 16394, 1, 0, 0, 'SF1000000002', 'TM20260001', 0, 0, 41, '赵六', '南京路2号', '13800000002', '上海', '上海市', '黄浦区', '南京东路街道')
CREATE TABLE SEOrderEntry (FInterID int, FEntryID int, FDetailID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10), FAuxQty decimal(28,10),
 FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FAuxPrice decimal(28,10), FAuxTaxPrice decimal(28,10), FPrice decimal(28,10), FAmount decimal(28,10),
 FBatchNo nvarchar(255), FStockID int, FSPID int, FDate datetime, FNote nvarchar(255), FEntryClosed int, FPDASn nvarchar(2000), FRefundStatus int, FLockFlag int)
INSERT INTO SEOrderEntry (FInterID, FEntryID, FDetailID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice,
 FPrice, FAmount, FBatchNo, FStockID, FSPID, FDate, FNote, FEntryClosed, FPDASn, FRefundStatus, FLockFlag) VALUES
 (601, 1, 6011, 1001, 101, 0, 100, 100, 0, 0, 0.5, 0.55, 0.5, 55, '', 11, 0, '2026-01-15', '', 0, '', 0, 0),
 (601, 2, 6012, 1002, 201, 0, 2, 2, 0, 0, 800, 880, 800, 1760, '', 12, 21, '2026-01-15', '', 0, '', 0, 0),
 (602, 1, 6021, 1003, 302, 0, 100, 4, 0, 0, 100, 110, 4, 440, 'B2026-01', 12, 22, '2026-01-16', '', 0, '', 0, 0),
 (602, 2, 6022, 1001, 102, 0, 20, 2, 0, 0, 5, 5.5, 0.5, 11, '', 11, 0, '2026-01-16', '', 0, '', 1, 0)
CREATE TABLE t_PDAOrderSerial (FInterID int, FDetailID int, FIndex int, FSerialNum nvarchar(255), FBatchNo nvarchar(255), FStockID int, FStockPlace int,
 FSerialID int, FKFDate varchar(20), FKFPeriod int)

-- Delivery notices (83) and return notices (82): FStockQty delivered, FCommitQty transferred, FBackQty returned.
CREATE TABLE SEOutStock (FInterID int PRIMARY KEY, FBillNo varchar(255), FTranType int, FDate datetime, FCustID int, FDeptID int, FEmpID int, FSalType int,
 FExplanation nvarchar(255), FCheckerID int, FStatus int, FCancellation int, FClosed int)
INSERT INTO SEOutStock (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSalType, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (701, 'SEOUT000001', 83, '2026-01-14', 61, 33, 42, 0, '', 16394, 1, 0, 0),
 (702, 'SEOUT000002', 82, '2026-01-14', 62, 33, 42, 0, '质量退货', 16394, 1, 0, 0)
CREATE TABLE SEOutStockEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FAuxPropID int, FQty decimal(28,10), FAuxQty decimal(28,10),
 FStockQty decimal(28,10), FAuxStockQty decimal(28,10), FCommitQty decimal(28,10), FAuxCommitQty decimal(28,10), FBackQty decimal(28,10),
 FAuxBackQty decimal(28,10), FSecQty decimal(28,10), FAuxPrice decimal(28,10), FPrice decimal(28,10), FAmount decimal(28,10), FBatchNo nvarchar(255),
 FSCStockID int, FSCSPID int, FOrderInterID int, FOrderEntryID int, FOrderBillNo varchar(255), FNote nvarchar(255), FEntryClosed int)
INSERT INTO SEOutStockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FCommitQty, FAuxCommitQty,
 FBackQty, FAuxBackQty, FSecQty, FAuxPrice, FPrice, FAmount, FBatchNo, FSCStockID, FSCSPID, FOrderInterID, FOrderEntryID, FOrderBillNo, FNote, FEntryClosed) VALUES
 (701, 1, 1001, 101, 0, 50, 50, 0, 0, 0, 0, 0, 0, 5, 0.5, 0.5, 25, '', 11, 0, 601, 1, 'SEORD000001', '', 0),
 (701, 2, 1003, 302, 0, 50, 2, 0, 0, 0, 0, 0, 0, 2, 100, 4, 200, 'B2026-01', 12, 22, 0, 0, '', '', 0),
 (702, 1, 1002, 201, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 800, 800, 800, '', 12, 21, 0, 0, '', '', 0)

-- Distribution (allocation) requests: a department (FRequestBrID) asks for goods that another (FAllocateBrID) sends.
CREATE TABLE t_PDADistribution (FID int PRIMARY KEY, FBillNo varchar(255), FClassTypeID int, FAuditFlag int, FCancellation int, FBiller int, FBillDate datetime,
 FChecker int, FCheckDate datetime, FModifier int, FLastTime datetime, FRequestBrID int, FAllocateBrID int, FAllocateCargoUser int,
 FAllocateCargoType nvarchar(80), FAllocateCargoRate decimal(28,10), FAllocateCargoDate datetime, FNote nvarchar(255), FCheckMan1 nvarchar(80),
 FCheckDate1 datetime, FCheckIdea1 nvarchar(255))
INSERT INTO t_PDADistribution (FID, FBillNo, FClassTypeID, FAuditFlag, FCancellation, FBiller, FBillDate, FChecker, FCheckDate, FModifier, FLastTime,
 FRequestBrID, FAllocateBrID, FAllocateCargoUser, FAllocateCargoType, FAllocateCargoRate, FAllocateCargoDate, FNote, FCheckMan1, FCheckDate1, FCheckIdea1) VALUES
 (1, 'DB000001', 1007201, 1, 0, 16394, '2026-01-15', 16394, '2026-01-15', 16394, '2026-01-15', 33, 32, 41, '门店补货', 1, NULL, '', '', '2026-01-15', '')
CREATE TABLE t_PDADistributionEntry (FEntryID int PRIMARY KEY, FID int, FIndex int, FItemID int, FRequestStockID int, FRequestPlaceID int,
 FAllocateStockID int, FAllocatePlaceID int, FBatchNo nvarchar(255), FAuxPropID int, FAllocateUnit int, FAllocateQty decimal(28,10),
 FCheckQty decimal(28,10), FAllocateAmount decimal(28,10), FBaseUnit int, FBaseQty decimal(28,10), FSecUnitID int, FSecCoefficient decimal(28,10),
 FSecQty decimal(28,10), FRequestQty decimal(28,10), FRequestAmount decimal(28,10), FMonthSaleQty decimal(28,10), FOrderPrice decimal(28,10),
 FPrice decimal(28,10), FOutRate decimal(28,10), FID_SRC1 int, FEntryID_SRC1 int, FClassID_SRC1 int, FBillNo_SRC1 varchar(255), FSupplierID int,
 FNOTE1 nvarchar(255), FExplanation nvarchar(255), FComCategoryID int, FWeight decimal(28,10), FID_Request int, FEntryID_Request int)
INSERT INTO t_PDADistributionEntry (FEntryID, FID, FIndex, FItemID, FRequestStockID, FRequestPlaceID, FAllocateStockID, FAllocatePlaceID, FBatchNo,
 FAuxPropID, FAllocateUnit, FAllocateQty, FCheckQty, FAllocateAmount, FBaseUnit, FBaseQty, FSecUnitID, FSecCoefficient, FSecQty, FRequestQty,
 FRequestAmount, FMonthSaleQty, FOrderPrice, FPrice, FOutRate, FID_SRC1, FEntryID_SRC1, FClassID_SRC1, FBillNo_SRC1, FSupplierID, FNOTE1, FExplanation,
 FComCategoryID, FWeight, FID_Request, FEntryID_Request) VALUES
 (1, 1, 1, 1001, 14, 0, 11, 0, '', 0, 101, 0, 0, 0, 101, 50, 102, 10, 5, 50, 15, 120, 0.3, 0.3, 0, 0, 0, 0, '', 51, '', '', 0, 0, 0, 0),
 (2, 1, 2, 1003, 14, 0, 12, 22, 'B2026-01', 0, 302, 0, 0, 0, 301, 50, 302, 25, 2, 2, 150, 8, 75, 75, 0, 0, 0, 0, '', 51, '', '', 0, 0, 0, 0)

-- Stock count: count processes and the inventory frozen for each (ICInvBackup.FInterID = process FID; FQty book, FCheckQty counted).
CREATE TABLE ICStockCheckProcess (FID int PRIMARY KEY, FProcessID varchar(50), FUserID int, FDate datetime, FRemark nvarchar(255), FClosed int)
INSERT INTO ICStockCheckProcess (FID, FProcessID, FUserID, FDate, FRemark, FClosed) VALUES (1, 'PD2026001', 16394, '2026-01-20', '一月盘点', 0)
CREATE TABLE ICInvBackup (FID int, FInterID int, FItemID int, FStockID int, FStockPlaceID int, FBatchNo nvarchar(255), FMTONo nvarchar(255), FAuxPropID int,
 FKFPeriod int, FKFDate varchar(20), FUnitID int, FQty decimal(28,10), FCheckQty decimal(28,10), FAuxCheckQty decimal(28,10), FAdjQty decimal(28,10),
 FPDACheckQty decimal(28,10), FPDAUnitID int)
INSERT INTO ICInvBackup (FID, FInterID, FItemID, FStockID, FStockPlaceID, FBatchNo, FMTONo, FAuxPropID, FKFPeriod, FKFDate, FUnitID, FQty, FCheckQty,
 FAuxCheckQty, FAdjQty, FPDACheckQty, FPDAUnitID) VALUES
 (1, 1, 1001, 11, 0, '', '', 0, 0, '', 101, 380, 0, 0, 0, 0, 0),
 (2, 1, 1002, 12, 21, '', '', 0, 0, '', 201, 4, 0, 0, 0, 0, 0),
 (3, 1, 1003, 12, 22, 'B2026-01', '', 0, 365, '2026-01-05', 301, 250, 0, 0, 0, 0, 0)

-- Sales outbound bills generated from shop orders: one log row per order line (FPag 1).
CREATE TABLE t_PDASalesLog (FInterID int, FSourceBillNo nvarchar(255), FStockNumber nvarchar(80), FItemID varchar(50), FStatus varchar(20), ErrMsg nvarchar(500), FPag int, FDate datetime)

-- Store requests for goods from the head-office stock HQ (bill type 1005457), their log (FPag 1 header, 2 line), and the
-- user that marks the head-office set-up done.
CREATE TABLE t_PDAYaoHuoDan (FInterID int PRIMARY KEY, FBillNo varchar(255), FStockID int, FStockName nvarchar(255), FHQStockID int, FSourceBillNo nvarchar(255), FDate datetime, FStatus int)
CREATE TABLE t_PDAYaoHuoDanEntry (FInterID int, FEntryID int, FItemID int, FUnitID int, FQty decimal(28,10), FSourceBillNo nvarchar(255))
CREATE TABLE t_PDAYaoHuoDanLog (FInterID int, FSourceBillNo nvarchar(255), FStockNumber nvarchar(80), FItemID varchar(50), FStatus varchar(20), ErrMsg nvarchar(500), FPag int, FDate datetime)
CREATE TABLE HR_TS_User (ID varchar(50), EM_ID varchar(50), Name nvarchar(80))
