-- Other in, other out and transfer (issue 14): source bills of their own for the service tests (tests/OthersServiceTests.cs),
-- the look-ups' bills apart from those the saves move. Item 6401 hand scanner (serial numbers) and flour 1003 in batch B14-01.
INSERT INTO t_ICItem (FItemID, FNumber, FName, FShortNumber, FFullName, FModel, FUnitGroupID, FUnitID, FSaleUnitID, FStoreUnitID, FSecUnitID, FSecCoefficient,
 FDefaultLoc, FSPID, FBarCode, FPriceDecimal, FQtyDecimal, FBatchManager, FISKFPeriod, FKFPeriod, FIsSnManage, FSerialClassID, FAuxClassID,
 FSalePrice, FOrderPrice, FPlanPrice, FDeleted) VALUES
 (6401, 'A.641', '扫码枪', '641', 'A_扫码枪', 'PDA-1', 20, 201, 201, 201, 0, 0, 12, 21, '6900000064010', 2, 0, 0, 0, 0, 1, 1, 0, 1200, 900, 900, 0)
INSERT INTO t_ICItemCore (FItemID, FNumber, FName, FModel) VALUES (6401, 'A.641', '扫码枪', 'PDA-1')

INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock) VALUES
 ('0', 1003, 'B14-01', '', 0, 12, 22, 365, '2026-02-01', 150, 6, 0), ('0', 6401, '', '', 0, 12, 21, 0, '', 2, 0, 0)
-- SN-6401 went out with QOUT140002, SN-6402 and SN-6403 came in with QIN140002
INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (6401, 'SN-6401', 1, 0, 12, 21, 0, 0, 0, '', '', 0, 14102, 2, 29, ''), (6401, 'SN-6402', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 14104, 2, 10, ''),
 (6401, 'SN-6403', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 14104, 2, 10, '')

-- Receipt notice DD140001 (other in from a receipt notice): 3 of 4 bags and 2 scanners still to receive.
INSERT INTO POInstock (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (14201, 'DD140001', 72, '2026-02-03', 51, 32, 41, 16201, '', 16394, 2, 0, 0)
INSERT INTO POInstockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FDCStockID, FDCSPID,
 FBatchNo, FNote, FOrderInterID, FOrderEntryID, FOrderBillNo, FEntryClosed) VALUES
 (14201, 1, 1003, 302, 0, 100, 4, 25, 1, 75, 12, 22, 'B14-01', '', 0, 0, '', 0),
 (14201, 2, 6401, 201, 0, 2, 2, 0, 0, 900, 12, 21, '', '', 0, 0, '', 0)

-- Stock bills: other out QOUT140001 (look-up: 2 bags and 2 of 3 scanners not yet back) and QOUT140002 (other in saves against it);
-- other in QIN140001 (look-up) and QIN140002 (other out saves against it); purchase in WIN140001 (look-up: 4 of 6 bags not transferred).
INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSettleDate, FSupplyID, FDeptID, FEmpID, FSaleStyle, FMarketingStyle, FPOStyle,
 FSManagerID, FFManagerID, FBillerID, FFetcherID, FStockID, FPurposeID, FBillTypeID, FRefType, FUse, FSelTranType, FExplanation, FROB, FStatus,
 FCheckerID, FCheckDate, FCancellation, FClosed, FUpStockWhenSave, FVchInterID, FHookStatus, FUUID) VALUES
 ('0', 14101, 'QOUT140001', 29, '2026-02-05', '2026-02-05', 62, 33, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '展会借出', 1, 1, 16394, '2026-02-05', 0, 0, 1, 0, 0, ''),
 ('0', 14102, 'QOUT140002', 29, '2026-02-06', '2026-02-06', 62, 33, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '', 1, 1, 16394, '2026-02-06', 0, 0, 1, 0, 0, ''),
 ('0', 14103, 'QIN140001', 10, '2026-02-01', '2026-02-01', 0, 32, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 16501, 0, '', 0, '', 1, 1, 16394, '2026-02-01', 0, 0, 1, 0, 0, ''),
 ('0', 14104, 'QIN140002', 10, '2026-02-02', '2026-02-02', 0, 32, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 16501, 0, '', 0, '', 1, 1, 16394, '2026-02-02', 0, 0, 1, 0, 0, ''),
 ('0', 14105, 'WIN140001', 1, '2026-02-04', '2026-02-04', 51, 32, 41, 0, 0, 16201, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '', 1, 1, 16394, '2026-02-04', 0, 0, 1, 0, 0, '')
INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FAuxQtyMust, FQtyMust, FSecQty, FUnitID, FAuxPrice, FAuxTaxPrice,
 FTaxRate, FPrice, FBatchNo, FMTONo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSourTranType, FSourInterId,
 FSourEntryID, FSourBillNo, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo, FBarcode, FNote, FExplanation,
 FEntrySelfD0385, FCostOBJID, FAmount, FPlanAmount, FSNListID, FCommitQty, FAuxCommitQty, FBackQty, FAuxBackQty, FEntryClosed, FDirection, FSerialClassID) VALUES
 ('0', 14101, 1, 1003, 2, 50, 2, 50, 2, 302, 75, 75, 0, 3, 'B14-01', '', 0, '2026-02-01', 365, '2027-02-01', 12, 22, 12, 22, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 150, 150, 0, 0, 0, 0, 0, 0, 2, 0),
 ('0', 14101, 2, 6401, 3, 3, 3, 3, 0, 201, 900, 900, 0, 900, '', '', 0, '', 0, '', 12, 21, 12, 21, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 2700, 2700, 0, 1, 1, 1, 1, 0, 2, 1),
 ('0', 14102, 1, 1003, 2, 50, 2, 50, 2, 302, 75, 75, 0, 3, 'B14-01', '', 0, '2026-02-01', 365, '2027-02-01', 12, 22, 12, 22, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 150, 150, 0, 0, 0, 0, 0, 0, 2, 0),
 ('0', 14102, 2, 6401, 1, 1, 1, 1, 0, 201, 900, 900, 0, 900, '', '', 0, '', 0, '', 12, 21, 12, 21, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 900, 900, 0, 0, 0, 0, 0, 0, 2, 1),
 ('0', 14103, 1, 1003, 4, 100, 4, 100, 4, 302, 75, 75, 0, 3, 'B14-01', '', 0, '2026-02-01', 365, '2027-02-01', 12, 22, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 300, 300, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 14103, 2, 6401, 2, 2, 2, 2, 0, 201, 900, 900, 0, 900, '', '', 0, '', 0, '', 12, 21, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 1800, 1800, 0, 0, 0, 0, 0, 0, 1, 1),
 ('0', 14104, 1, 1003, 4, 100, 4, 100, 4, 302, 75, 75, 0, 3, 'B14-01', '', 0, '2026-02-01', 365, '2027-02-01', 12, 22, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 300, 300, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 14104, 2, 6401, 2, 2, 2, 2, 0, 201, 900, 900, 0, 900, '', '', 0, '', 0, '', 12, 21, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 1800, 1800, 0, 0, 0, 0, 0, 0, 1, 1),
 ('0', 14105, 1, 1003, 6, 150, 6, 150, 6, 302, 75, 80, 0, 3, 'B14-01', '', 0, '2026-02-01', 365, '2027-02-01', 12, 22, 0, 0, 72, 14201, 1, 'DD140001', '', 0, 0, '', 0, '', '', '', '', '', 0, 450, 450, 0, 50, 2, 0, 0, 0, 1, 0),
 ('0', 14105, 2, 6401, 1, 1, 1, 1, 0, 201, 900, 950, 0, 900, '', '', 0, '', 0, '', 12, 21, 0, 0, 72, 14201, 2, 'DD140001', '', 0, 0, '', 0, '', '', '', '', '', 0, 900, 900, 0, 0, 0, 0, 0, 0, 1, 1)

-- Notices: delivery notice SEOUT140001 (look-up: 6 of 10 bags not delivered, 9 not transferred), return notices SEOUT140002 (look-up)
-- and SEOUT140003 (the transfer saves against it).
INSERT INTO SEOutStock (FInterID, FBillNo, FTranType, FDate, FCustID, FDeptID, FEmpID, FSalType, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (14301, 'SEOUT140001', 83, '2026-02-07', 62, 33, 42, 0, '', 16394, 2, 0, 0),
 (14302, 'SEOUT140002', 82, '2026-02-08', 61, 33, 42, 0, '', 16394, 1, 0, 0),
 (14303, 'SEOUT140003', 82, '2026-02-09', 62, 33, 42, 0, '', 16394, 1, 0, 0)
INSERT INTO SEOutStockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FCommitQty, FAuxCommitQty,
 FBackQty, FAuxBackQty, FSecQty, FAuxPrice, FPrice, FAmount, FBatchNo, FSCStockID, FSCSPID, FOrderInterID, FOrderEntryID, FOrderBillNo, FNote, FEntryClosed) VALUES
 (14301, 1, 1003, 302, 0, 250, 10, 100, 4, 25, 1, 0, 0, 10, 100, 4, 1000, 'B14-01', 12, 22, 0, 0, '', '', 0),
 (14301, 2, 6401, 201, 0, 2, 2, 0, 0, 0, 0, 0, 0, 0, 1200, 1200, 2400, '', 12, 21, 0, 0, '', '', 0),
 (14302, 1, 1003, 302, 0, 50, 2, 0, 0, 0, 0, 0, 0, 2, 100, 4, 200, 'B14-01', 12, 22, 0, 0, '', '', 0),
 (14302, 2, 6401, 201, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 1200, 1200, 1200, '', 12, 21, 0, 0, '', '', 0),
 (14303, 1, 1003, 302, 0, 50, 2, 0, 0, 0, 0, 0, 0, 2, 100, 4, 200, 'B14-01', 12, 22, 0, 0, '', '', 0),
 (14303, 2, 6401, 201, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 1200, 1200, 1200, '', 12, 21, 0, 0, '', '', 0)

-- Production task WORK140001 (made and issued; 40 of 50 kg flour and 2 scanners not yet transferred) and
-- outsourcing order WW140001 (received; 3 of 4 bags and 3 scanners not yet sent).
INSERT INTO ICMO (FInterID, FBillNo, FTranType, FDate, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FWorkShop, FCostObjID,
 FBatchNo, FNote, FCheckerID, FStatus, FIssueStatus, FCancellation, FClosed) VALUES
 (14401, 'WORK140001', 85, '2026-02-10', 1002, 201, 0, 2, 2, 2, 2, 31, 0, '', '', 16394, 2, 2, 0, 0)
INSERT INTO PPBOMEntry (FInterID, FEntryID, FICMOInterID, FItemID, FUnitID, FAuxPropID, FQtyMust, FAuxQtyMust, FStockQty, FAuxStockQty, FCommitQty,
 FAuxCommitQty, FStockID, FSPID, FBatchNo, FNote) VALUES
 (14451, 1, 14401, 1003, 301, 0, 50, 50, 50, 50, 10, 10, 12, 22, 'B14-01', ''),
 (14451, 2, 14401, 6401, 201, 0, 2, 2, 2, 2, 0, 0, 12, 21, '', '')
INSERT INTO ICSubContract (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FPurposeID, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (14501, 'WW140001', 1007105, '2026-02-11', 52, 31, 16301, '', 16394, 2, 0, 0)
INSERT INTO ICSubContractEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FCommitQty, FAuxCommitQty, FStockQty, FAuxStockQty,
 FOutQty, FAuxOutQty, FAuxPrice, FPrice, FBatchNo, FNote, FEntryClosed, FOutClosed) VALUES
 (14501, 1, 1003, 302, 0, 100, 4, 100, 4, 100, 4, 25, 1, 20, 0.8, 'B14-01', '', 1, 0),
 (14501, 2, 6401, 201, 0, 3, 3, 3, 3, 3, 3, 0, 0, 50, 50, '', '', 1, 0)
