-- Sales delivery, product serial numbers and repair (Sales_DeliveryOperator): sales styles (t_SubMessage type 101),
-- sales business types (102) and sales organizations (103); audit dates and sales styles of the orders and notices;
-- order SEORD000003 already shipped with the serial numbers SN-0009 and SN-0010 (logistics number SF1000000003);
-- repairs of sold products (t_PDARepair: FProductStatus 1 in repair, 2 repaired and fetched), SN-0010 in repair.

INSERT INTO t_SubMessage (FInterID, FTypeID, FID, FName, FSpec, FDeleted) VALUES
 (10101, 101, '01', '赊销', '', 0), (10102, 101, '02', '现销', '', 0),
 (10201, 102, '01', '普通销售', '', 0), (10202, 102, '02', '分期收款', '', 0),
 (10301, 103, '01', '电商事业部', '', 0), (10302, 103, '02', '门店事业部', '', 0)

UPDATE SEOrder SET FCheckDate = FDate, FSaleStyle = 10101 WHERE FCheckerID > 0
UPDATE SEOutStock SET FSalType = 10101

INSERT INTO SEOrder (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSaleStyle, FExplanation, FCheckerID, FCheckDate, FStatus, FCancellation, FClosed,
 FLogisticsOrder, FSiteOrderID, FOrderStatus, FPickingGoodsStatus, FPickingGoodManID, FReceiverName, FDeliveryAddress, FMobile,
 FDeliveryProvinceName, FDeliveryCityName, FDeliveryDistrictName, FDeliveryTownshipName) VALUES
 (603, 'SEORD000003', 81, '2026-01-02', 61, 33, 42, 10101, '', 16394, '2026-01-02', 3, 0, 1, 'SF1000000003', 'JD20250099', 2, 1, 41, '孙七', '中山路3号', '13800000003', '广东', '广州市', '越秀区', '北京街道')
INSERT INTO SEOrderEntry (FInterID, FEntryID, FDetailID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice,
 FPrice, FAmount, FBatchNo, FStockID, FSPID, FDate, FNote, FEntryClosed, FPDASn, FRefundStatus, FLockFlag) VALUES
 (603, 1, 6031, 1002, 201, 0, 2, 2, 2, 2, 800, 880, 800, 1760, '', 12, 21, '2026-01-03', '', 1, 'SN-0009,SN-0010', 0, 0)
INSERT INTO t_PDAOrderSerial (FInterID, FDetailID, FIndex, FSerialNum, FBatchNo, FStockID, FStockPlace, FSerialID, FKFDate, FKFPeriod) VALUES
 (603, 6031, 0, 'SN-0009', '', 12, 21, 0, '', 0), (603, 6031, 1, 'SN-0010', '', 12, 21, 0, '', 0)
INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN-0009', 1, 0, 12, 21, 0, 0, 0, '', '', 0, 0, 1, 21, ''), (1002, 'SN-0010', 1, 0, 12, 21, 0, 0, 0, '', '', 0, 0, 1, 21, '')

CREATE TABLE t_PDARepair (FID int IDENTITY(1,1) PRIMARY KEY, FSourceInterId int, FDetailID int, FItemID int, FPDASn nvarchar(255), FProductStatus int,
 FInDate datetime, FFetchDate datetime, FFailureCause nvarchar(255))
INSERT INTO t_PDARepair (FSourceInterId, FDetailID, FItemID, FPDASn, FProductStatus, FInDate, FFetchDate, FFailureCause) VALUES
 (603, 6031, 1002, 'SN-0010', 1, '2026-02-01', NULL, '')
