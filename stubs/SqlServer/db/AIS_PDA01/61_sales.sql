-- Sales delivery through the service (tests/SalesServiceTests.cs): sales orders 6101 (read only: line 1 partly delivered,
-- line 3 fully delivered) and 6102 (delivered from), delivery notices 6103 (read only) and 6104 (delivered from),
-- product in-stock bill 6105 (read only; line 2 made for order 6102) that brought serial numbers SN-6101 and SN-6102 in.

INSERT INTO SEOrder (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSaleStyle, FExplanation, FCheckerID, FCheckDate, FStatus, FCancellation, FClosed,
 FLogisticsOrder, FSiteOrderID, FOrderStatus, FPickingGoodsStatus, FPickingGoodManID, FReceiverName, FDeliveryAddress, FMobile,
 FDeliveryProvinceName, FDeliveryCityName, FDeliveryDistrictName, FDeliveryTownshipName) VALUES
 (6101, 'SEORD006101', 81, '2026-02-01', 62, 33, 42, 10102, '门店补货', 16394, '2026-02-01', 2, 0, 0, 'SF6100000001', 'TM20260061', 1, 0, 41, '周八', '人民路61号', '13800006101', '浙江', '杭州市', '西湖区', '北山街道'),
 (6102, 'SEORD006102', 81, '2026-02-02', 61, 33, 42, 10101, '', 16394, '2026-02-02', 1, 0, 0, 'SF6100000002', 'JD20260062', 0, 0, 41, '吴九', '解放路62号', '13800006102', '江苏', '南京市', '玄武区', '新街口街道')
INSERT INTO SEOrderEntry (FInterID, FEntryID, FDetailID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice,
 FPrice, FAmount, FBatchNo, FStockID, FSPID, FDate, FNote, FEntryClosed, FPDASn, FRefundStatus, FLockFlag) VALUES
 (6101, 1, 61011, 1001, 102, 0, 100, 10, 40, 4, 5, 5.5, 0.5, 55, '', 11, 0, '2026-02-10', '', 0, '', 0, 0),
 (6101, 2, 61012, 1003, 302, 0, 75, 3, 0, 0, 100, 110, 4, 330, 'B2026-01', 12, 22, '2026-02-10', '', 0, '', 0, 0),
 (6101, 3, 61013, 1002, 201, 0, 1, 1, 1, 1, 800, 880, 800, 880, '', 12, 21, '2026-02-10', '', 1, '', 0, 0),
 (6102, 1, 61021, 1001, 101, 0, 50, 50, 0, 0, 0.5, 0.55, 0.5, 27.5, '', 11, 0, '2026-02-12', '', 0, '', 0, 0),
 (6102, 2, 61022, 1002, 201, 0, 2, 2, 0, 0, 800, 880, 800, 1760, '', 12, 21, '2026-02-12', '', 0, '', 0, 0)

INSERT INTO SEOutStock (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSalType, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (6103, 'SEOUT006103', 83, '2026-02-03', 62, 33, 42, 10102, '', 16394, 1, 0, 0),
 (6104, 'SEOUT006104', 83, '2026-02-04', 61, 33, 42, 10101, '', 16394, 1, 0, 0)
INSERT INTO SEOutStockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FCommitQty, FAuxCommitQty,
 FBackQty, FAuxBackQty, FSecQty, FAuxPrice, FPrice, FAmount, FBatchNo, FSCStockID, FSCSPID, FOrderInterID, FOrderEntryID, FOrderBillNo, FNote, FEntryClosed) VALUES
 (6103, 1, 1001, 101, 0, 30, 30, 0, 0, 0, 0, 0, 0, 3, 0.5, 0.5, 15, '', 11, 0, 0, 0, '', '', 0),
 (6103, 2, 1003, 302, 0, 50, 2, 0, 0, 0, 0, 0, 0, 2, 100, 4, 200, 'B2026-01', 12, 22, 0, 0, '', '', 0),
 (6104, 1, 1001, 102, 0, 50, 5, 0, 0, 0, 0, 0, 0, 5, 5, 0.5, 25, '', 11, 0, 0, 0, '', '', 0),
 (6104, 2, 1003, 302, 0, 100, 4, 0, 0, 0, 0, 0, 0, 4, 100, 4, 400, 'B2026-01', 12, 22, 0, 0, '', '', 0)

INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSettleDate, FSupplyID, FDeptID, FEmpID, FSaleStyle, FMarketingStyle, FPOStyle,
 FSManagerID, FFManagerID, FBillerID, FFetcherID, FStockID, FPurposeID, FBillTypeID, FRefType, FUse, FSelTranType, FExplanation, FROB, FStatus,
 FCheckerID, FCheckDate, FCancellation, FClosed, FUpStockWhenSave, FVchInterID, FHookStatus, FUUID) VALUES
 ('0', 6105, 'CIN006105', 2, '2026-02-05', '2026-02-05', 0, 31, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '', 1, 1, 16394, '2026-02-05', 0, 0, 1, 0, 0, '')
INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FAuxQtyMust, FQtyMust, FSecQty, FUnitID, FAuxPrice, FAuxTaxPrice,
 FTaxRate, FPrice, FBatchNo, FMTONo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSourTranType, FSourInterId,
 FSourEntryID, FSourBillNo, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo, FBarcode, FNote, FExplanation,
 FEntrySelfD0385, FCostOBJID, FAmount, FPlanAmount, FSNListID, FCommitQty, FAuxCommitQty, FBackQty, FAuxBackQty, FEntryClosed, FDirection, FSerialClassID) VALUES
 ('0', 6105, 1, 1003, 4, 100, 4, 100, 4, 302, 75, 75, 0, 3, 'B2026-01', '', 0, '2026-01-05', 365, '2027-01-05', 12, 22, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 300, 300, 0, 25, 1, 0, 0, 0, 1, 0),
 ('0', 6105, 2, 1002, 2, 2, 2, 2, 0, 201, 500, 500, 0, 500, '', '', 0, '', 0, '', 12, 21, 0, 0, 0, 0, 0, '', '', 6102, 2, 'SEORD006102', 0, '', '', '', '', '', 0, 1000, 1000, 0, 0, 0, 0, 0, 0, 1, 1)
INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN-6101', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 6105, 2, 2, ''), (1002, 'SN-6102', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 6105, 2, 2, '')
