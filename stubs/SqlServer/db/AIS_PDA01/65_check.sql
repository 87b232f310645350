-- Stock count, picking check and distribution (issue 15): count process PD2026065 with its frozen inventory of items 1001
-- and 1003; shop order SEORD006501 (logistics number SF6500000001) of two motors with the serial numbers SN-6501 and SN-6502
-- in the store stock 14 and three boxes of screws; shop order SEORD006502 (SF6500000002) of one and of two motors on two lines,
-- serial numbers SN-6511, SN-6512 and SN-65'13; distribution request DB006501 of screws and flour for the store.
INSERT INTO ICStockCheckProcess (FID, FProcessID, FUserID, FDate, FRemark, FClosed) VALUES
 (6501, 'PD2026065', 16395, '2026-02-20', '二月盘点', 0), (6502, 'PD2025065', 16395, '2025-12-20', '年终盘点', 1)
INSERT INTO ICInvBackup (FID, FInterID, FItemID, FStockID, FStockPlaceID, FBatchNo, FMTONo, FAuxPropID, FKFPeriod, FKFDate, FUnitID, FQty, FCheckQty,
 FAuxCheckQty, FAdjQty, FPDACheckQty, FPDAUnitID) VALUES
 (6501, 6501, 1001, 11, 0, '', '', 0, 0, '', 101, 380, 0, 0, 0, 0, 0),
 (6502, 6501, 1003, 12, 22, 'B2026-01', '', 0, 365, '2026-01-05', 301, 250, 0, 0, 0, 0, 0)

INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN-6501', 1, 1, 14, 0, 0, 0, 0, '', '', 0, 0, 0, 0, ''), (1002, 'SN-6502', 1, 1, 14, 0, 0, 0, 0, '', '', 0, 0, 0, 0, ''),
 (1002, 'SN-6511', 1, 1, 14, 0, 0, 0, 0, '', '', 0, 0, 0, 0, ''), (1002, 'SN-6512', 1, 1, 14, 0, 0, 0, 0, '', '', 0, 0, 0, 0, ''),
 (1002, 'SN-65''13', 1, 1, 14, 0, 0, 0, 0, '', '', 0, 0, 0, 0, '')
INSERT INTO SEOrder (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSaleStyle, FExplanation, FCheckerID, FCheckDate, FStatus, FCancellation, FClosed,
 FLogisticsOrder, FSiteOrderID, FOrderStatus, FPickingGoodsStatus, FPickingGoodManID, FReceiverName, FDeliveryAddress, FMobile,
 FDeliveryProvinceName, FDeliveryCityName, FDeliveryDistrictName, FDeliveryTownshipName) VALUES
 (6501, 'SEORD006501', 81, '2026-02-03', 61, 33, 42, 10101, '', 16394, '2026-02-03', 1, 0, 0, 'SF6500000001', 'JD20260065', 0, 0, 42, '周八', '解放路5号', '13800000065', '浙江', '杭州市', '上城区', '湖滨街道'),
 (6502, 'SEORD006502', 81, '2026-02-04', 61, 33, 42, 10101, '', 16394, '2026-02-04', 1, 0, 0, 'SF6500000002', 'JD20260066', 0, 0, 42, '周八', '解放路5号', '13800000065', '浙江', '杭州市', '上城区', '湖滨街道')
INSERT INTO SEOrderEntry (FInterID, FEntryID, FDetailID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice,
 FPrice, FAmount, FBatchNo, FStockID, FSPID, FDate, FNote, FEntryClosed, FPDASn, FRefundStatus, FLockFlag) VALUES
 (6501, 1, 65011, 1002, 201, 0, 2, 2, 0, 0, 800, 880, 800, 1760, '', 14, 0, '2026-02-05', '', 0, '', 0, 0),
 (6501, 2, 65012, 1001, 102, 0, 30, 3, 0, 0, 5, 5.5, 0.5, 16.5, '', 11, 0, '2026-02-05', '', 0, '', 0, 0),
 (6502, 1, 65021, 1002, 201, 0, 1, 1, 0, 0, 800, 880, 800, 880, '', 14, 0, '2026-02-06', '', 0, '', 0, 0),
 (6502, 2, 65022, 1002, 201, 0, 2, 2, 0, 0, 800, 880, 800, 1760, '', 14, 0, '2026-02-06', '', 0, '', 0, 0)

INSERT INTO t_PDADistribution (FID, FBillNo, FClassTypeID, FAuditFlag, FCancellation, FBiller, FBillDate, FChecker, FCheckDate, FModifier, FLastTime,
 FRequestBrID, FAllocateBrID, FAllocateCargoUser, FAllocateCargoType, FAllocateCargoRate, FAllocateCargoDate, FNote, FCheckMan1, FCheckDate1, FCheckIdea1) VALUES
 (6501, 'DB006501', 1007201, 1, 0, 16395, '2026-02-10', 16394, '2026-02-10', 16395, '2026-02-10', 33, 0, 0, '门店补货', 1, NULL, '', '', '2026-02-10', '')
INSERT INTO t_PDADistributionEntry (FEntryID, FID, FIndex, FItemID, FRequestStockID, FRequestPlaceID, FAllocateStockID, FAllocatePlaceID, FBatchNo,
 FAuxPropID, FAllocateUnit, FAllocateQty, FCheckQty, FAllocateAmount, FBaseUnit, FBaseQty, FSecUnitID, FSecCoefficient, FSecQty, FRequestQty,
 FRequestAmount, FMonthSaleQty, FOrderPrice, FPrice, FOutRate, FID_SRC1, FEntryID_SRC1, FClassID_SRC1, FBillNo_SRC1, FSupplierID, FNOTE1, FExplanation,
 FComCategoryID, FWeight, FID_Request, FEntryID_Request) VALUES
 (6501, 6501, 1, 1001, 14, 0, 0, 0, '', 0, 102, 0, 0, 0, 101, 60, 102, 10, 6, 6, 18, 20, 3, 3, 0, 0, 0, 0, '', 51, '', '', 0, 0, 0, 0),
 (6502, 6501, 2, 1003, 14, 0, 0, 0, 'B2026-01', 0, 302, 0, 0, 0, 301, 75, 302, 25, 3, 3, 225, 5, 75, 75, 0, 0, 0, 0, '', 51, '', '', 0, 0, 0, 0)
