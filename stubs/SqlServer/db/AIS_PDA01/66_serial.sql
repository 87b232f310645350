-- Serial numbers, repair and inventory queries (issue 16): stock place A-16 of the finished-goods store with motors (1002)
-- and a flour batch (1003) in stock and locked by picking bill 16601; motors SN16-01/02 stocked by product-in bill CIN916601,
-- SN16-11/12 stocked by it and sold by sales-out bill XOUT916602 (ICSNList keeps each bill line's serial numbers);
-- order SEORD016601 (logistics number SF1600000001) waiting for serial numbers on two motor lines and a screw line;
-- order SEORD016602 (SF1600000002) shipped with SN16-11 and SN16-12, SN16-12 in repair.
INSERT INTO t_StockPlace (FSPID, FSPGroupID, FNumber, FName, FFullName, FDeleted) VALUES (16601, 1, 'A-16', 'A区16', '成品仓A区16', 0)
INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock) VALUES
 ('0', 1002, '', '', 0, 12, 16601, 0, '', 2, 0, 0), ('0', 1003, 'B16', '', 0, 12, 16601, 365, '2026-02-01', 100, 4, 0)
INSERT INTO t_LockStock (FInterID, FEntryID, FTranType, FItemID, FStockID, FStockPlaceID, FAuxPropID, FBatchNo, FQty) VALUES
 (16601, 1, 81, 1003, 12, 16601, 0, 'B16', 25), (16601, 2, 81, 1003, 12, 16601, 0, 'B16', 50), (16601, 3, 81, 1002, 12, 16601, 0, '', 1)

INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FROB, FStatus, FCheckerID, FCheckDate, FCancellation, FUpStockWhenSave) VALUES
 ('0', 16601, 'CIN916601', 2, '2026-02-01', 0, 31, 1, 1, 16394, '2026-02-01', 0, 1),
 ('0', 16602, 'XOUT916602', 21, '2026-02-03', 62, 33, 1, 1, 16394, '2026-02-03', 0, 1)
INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FUnitID, FBatchNo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate,
 FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSNListID, FSerialClassID) VALUES
 ('0', 16601, 1, 1002, 4, 4, 201, '', 0, '', 0, '', 12, 16601, 0, 0, 16601, 1),
 ('0', 16602, 1, 1002, 2, 2, 201, '', 0, '', 0, '', 12, 16601, 12, 16601, 16602, 1)
INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN16-01', 1, 1, 12, 16601, 0, 0, 0, '', '', 0, 16601, 1, 2, ''), (1002, 'SN16-02', 1, 1, 12, 16601, 0, 0, 0, '', '', 0, 16601, 1, 2, ''),
 (1002, 'SN16-11', 1, 0, 12, 16601, 0, 0, 0, '', '', 0, 16602, 1, 21, ''), (1002, 'SN16-12', 1, 0, 12, 16601, 0, 0, 0, '', '', 0, 16602, 1, 21, '')
INSERT INTO ICSNList (FSNListID, FSerialID, FItemID, FSerialNum, FSourInterID)
 SELECT 16601, FSerialID, FItemID, FSerialNum, 0 FROM ICSerial WHERE FSerialNum LIKE 'SN16-%'
INSERT INTO ICSNList (FSNListID, FSerialID, FItemID, FSerialNum, FSourInterID)
 SELECT 16602, FSerialID, FItemID, FSerialNum, 16602 FROM ICSerial WHERE FSerialNum IN ('SN16-11', 'SN16-12')

INSERT INTO SEOrder (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSaleStyle, FExplanation, FCheckerID, FCheckDate, FStatus, FCancellation, FClosed,
 FLogisticsOrder, FSiteOrderID, FOrderStatus, FPickingGoodsStatus, FPickingGoodManID, FReceiverName, FDeliveryAddress, FMobile,
 FDeliveryProvinceName, FDeliveryCityName, FDeliveryDistrictName, FDeliveryTownshipName) VALUES
 (16601, 'SEORD016601', 81, '2026-02-05', 61, 33, 42, 10101, '', 16394, '2026-02-05', 1, 0, 0, 'SF1600000001', 'JD20260016', 1, 0, 41, '周八', '人民路16号', '13800000016', '广东', '深圳市', '福田区', '华富街道'),
 (16602, 'SEORD016602', 81, '2026-02-02', 62, 33, 42, 10101, '', 16394, '2026-02-02', 3, 0, 1, 'SF1600000002', 'TM20260016', 2, 1, 41, '吴九', '解放路16号', '13800000026', '广东', '广州市', '天河区', '石牌街道')
INSERT INTO SEOrderEntry (FInterID, FEntryID, FDetailID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice,
 FPrice, FAmount, FBatchNo, FStockID, FSPID, FDate, FNote, FEntryClosed, FPDASn, FRefundStatus, FLockFlag) VALUES
 (16601, 1, 166011, 1002, 201, 0, 1, 1, 0, 0, 800, 880, 800, 880, '', 12, 16601, '2026-02-06', '', 0, '', 0, 0),
 (16601, 2, 166012, 1002, 201, 0, 1, 1, 0, 0, 800, 880, 800, 880, '', 12, 16601, '2026-02-06', '', 0, '', 0, 0),
 (16601, 3, 166013, 1001, 101, 0, 5, 5, 0, 0, 0.5, 0.55, 0.5, 2.75, '', 11, 0, '2026-02-06', '', 0, '', 0, 0),
 (16602, 1, 166021, 1002, 201, 0, 2, 2, 2, 2, 800, 880, 800, 1760, '', 12, 16601, '2026-02-03', '', 1, 'SN16-11,SN16-12', 0, 0)
INSERT INTO t_PDAOrderSerial (FInterID, FDetailID, FIndex, FSerialNum, FBatchNo, FStockID, FStockPlace, FSerialID, FKFDate, FKFPeriod)
 SELECT 16602, 166021, CASE FSerialNum WHEN 'SN16-11' THEN 0 ELSE 1 END, FSerialNum, '', 12, 16601, FSerialID, '', 0 FROM ICSerial WHERE FSerialNum IN ('SN16-11', 'SN16-12')
INSERT INTO t_PDARepair (FSourceInterId, FDetailID, FItemID, FPDASn, FProductStatus, FInDate, FFetchDate, FFailureCause) VALUES
 (16602, 166021, 1002, 'SN16-12', 1, '2026-02-10', NULL, '电源不亮')
