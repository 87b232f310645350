-- Production issue (24) and outsourced processing in (5) and out (28): source bills of their own for the look-ups
-- (WORK000013, WIN130001, QIN130001, DD000013, WW000013) and for the saves (WORK000014, WW000014 in, WW000015 out),
-- and serial numbers in stock (from QIN130001 line 2) that the outsourced-out save sends out.
INSERT INTO ICStockBill (FBrNo, FInterID, FBillNo, FTranType, FDate, FSettleDate, FSupplyID, FDeptID, FEmpID, FSaleStyle, FMarketingStyle, FPOStyle,
 FSManagerID, FFManagerID, FBillerID, FFetcherID, FStockID, FPurposeID, FBillTypeID, FRefType, FUse, FSelTranType, FExplanation, FROB, FStatus,
 FCheckerID, FCheckDate, FCancellation, FClosed, FUpStockWhenSave, FVchInterID, FHookStatus, FUUID) VALUES
 ('0', 13001, 'WIN130001', 1, '2026-02-02', '2026-02-02', 51, 32, 41, 0, 0, 16201, 41, 41, 16394, 0, 0, 0, 0, 0, '', 0, '', 1, 1, 16394, '2026-02-02', 0, 0, 1, 0, 0, ''),
 ('0', 13002, 'QIN130001', 10, '2026-02-03', '2026-02-03', 0, 32, 0, 0, 0, 0, 41, 41, 16394, 0, 0, 0, 16501, 0, '', 0, '', 1, 1, 16394, '2026-02-03', 0, 0, 1, 0, 0, '')
INSERT INTO ICStockBillEntry (FBrNo, FInterID, FEntryID, FItemID, FAuxQty, FQty, FAuxQtyMust, FQtyMust, FSecQty, FUnitID, FAuxPrice, FAuxTaxPrice,
 FTaxRate, FPrice, FBatchNo, FMTONo, FAuxPropID, FKFDate, FKFPeriod, FPeriodDate, FDCStockID, FDCSPID, FSCStockID, FSCSPID, FSourTranType, FSourInterId,
 FSourEntryID, FSourBillNo, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo, FBarcode, FNote, FExplanation,
 FEntrySelfD0385, FCostOBJID, FAmount, FPlanAmount, FSNListID, FCommitQty, FAuxCommitQty, FBackQty, FAuxBackQty, FEntryClosed, FDirection, FSerialClassID) VALUES
 ('0', 13001, 1, 1001, 100, 100, 100, 100, 10, 101, 0.3, 0.3, 0, 0.3, '', '', 0, '', 0, '', 11, 0, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 30, 30, 0, 40, 40, 0, 0, 0, 1, 0),
 ('0', 13001, 2, 1003, 4, 100, 4, 100, 4, 302, 75, 75, 0, 3, 'B2026-01', '', 0, '2026-01-05', 365, '2027-01-05', 12, 22, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 300, 300, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 13002, 1, 1001, 5, 50, 5, 50, 5, 102, 3, 3, 0, 0.3, '', '', 0, '', 0, '', 11, 0, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 15, 15, 0, 0, 0, 0, 0, 0, 1, 0),
 ('0', 13002, 2, 1002, 2, 2, 2, 2, 0, 201, 500, 500, 0, 500, '', '', 0, '', 0, '', 12, 21, 0, 0, 0, 0, 0, '', '', 0, 0, '', 0, '', '', '', '', '', 0, 1000, 1000, 0, 0, 0, 0, 0, 0, 1, 1)

INSERT INTO ICMO (FInterID, FBillNo, FTranType, FDate, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FWorkShop, FCostObjID,
 FBatchNo, FNote, FCheckerID, FStatus, FIssueStatus, FCancellation, FClosed) VALUES
 (1301, 'WORK000013', 85, '2026-02-04', 1002, 201, 0, 5, 5, 0, 0, 31, 71, '', '', 16394, 1, 0, 0, 0),
 (1302, 'WORK000014', 85, '2026-02-05', 1002, 201, 0, 5, 5, 0, 0, 31, 71, '', '', 16394, 1, 0, 0, 0)
INSERT INTO PPBOMEntry (FInterID, FEntryID, FICMOInterID, FItemID, FUnitID, FAuxPropID, FQtyMust, FAuxQtyMust, FStockQty, FAuxStockQty, FCommitQty,
 FAuxCommitQty, FStockID, FSPID, FBatchNo, FNote) VALUES
 (1351, 1, 1301, 1001, 101, 0, 20, 20, 5, 5, 0, 0, 11, 0, '', ''),
 (1351, 2, 1301, 1003, 301, 0, 30, 30, 0, 0, 0, 0, 12, 22, 'B2026-01', ''),
 (1352, 1, 1302, 1001, 101, 0, 20, 20, 0, 0, 0, 0, 11, 0, '', ''),
 (1352, 2, 1302, 1003, 301, 0, 30, 30, 0, 0, 0, 0, 12, 22, 'B2026-01', '')

INSERT INTO POInstock (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (1301, 'DD000013', 72, '2026-02-06', 52, 31, 41, 16202, '', 16394, 1, 0, 0)
INSERT INTO POInstockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FDCStockID, FDCSPID,
 FBatchNo, FNote, FOrderInterID, FOrderEntryID, FOrderBillNo, FEntryClosed) VALUES
 (1301, 1, 1001, 101, 0, 100, 100, 30, 30, 0.1, 11, 0, '', '', 0, 0, '', 0),
 (1301, 2, 1003, 302, 0, 50, 2, 0, 0, 80, 12, 22, 'B2026-13', '', 0, 0, '', 0)

INSERT INTO ICSubContract (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FPurposeID, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (1301, 'WW000013', 1007105, '2026-02-07', 52, 31, 16302, '', 16394, 1, 0, 0),
 (1302, 'WW000014', 1007105, '2026-02-08', 52, 31, 16301, '', 16394, 1, 0, 0),
 (1303, 'WW000015', 1007105, '2026-02-09', 52, 31, 16301, '', 16394, 1, 0, 0)
INSERT INTO ICSubContractEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FCommitQty, FAuxCommitQty, FStockQty, FAuxStockQty,
 FOutQty, FAuxOutQty, FAuxPrice, FPrice, FBatchNo, FNote, FEntryClosed, FOutClosed) VALUES
 (1301, 1, 1001, 101, 0, 100, 100, 60, 60, 60, 60, 10, 10, 0.1, 0.1, '', '', 0, 0),
 (1301, 2, 1002, 201, 0, 3, 3, 0, 0, 0, 0, 1, 1, 50, 50, '', '', 0, 0),
 (1302, 1, 1001, 101, 0, 100, 100, 0, 0, 0, 0, 0, 0, 0.1, 0.1, '', '', 0, 0),
 (1302, 2, 1002, 201, 0, 3, 3, 0, 0, 0, 0, 0, 0, 50, 50, '', '', 0, 0),
 (1303, 1, 1001, 101, 0, 100, 100, 0, 0, 0, 0, 0, 0, 0.1, 0.1, '', '', 0, 0),
 (1303, 2, 1002, 201, 0, 3, 3, 0, 0, 0, 0, 0, 0, 50, 50, '', '', 0, 0)

INSERT INTO ICSerial (FItemID, FSerialNum, FSerialClassID, FStatus, FStockID, FStockPlace, FOwnerID, FStockStatus, FAuxPropID, FBatchNo, FKFDate, FKFPeriod,
 FInterID, FEntryID, FTranType, F_S001) VALUES
 (1002, 'SN-1301', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 13002, 2, 10, ''), (1002, 'SN-1302', 1, 1, 12, 21, 0, 0, 0, '', '', 0, 13002, 2, 10, '')
