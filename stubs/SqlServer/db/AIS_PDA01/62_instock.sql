-- Purchase receipt and product in-stock (issue 12): source bills of their own for the service tests
-- (tests/InStockServiceTests.cs), so that other tests' saves do not move them.

-- Purchase order POORD120001 and its receipt notice DD120001 (flour in bags of 25 kg, batch managed).
INSERT INTO POOrder (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (12101, 'POORD120001', 71, '2026-02-02', 51, 32, 41, 16201, '二月补货', 16394, 1, 0, 0)
INSERT INTO POOrderEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FAuxTaxPrice, FPriceDiscount,
 FAllAmount, FDate, FNote, FEntryClosed) VALUES
 (12101, 1, 1001, 101, 0, 100, 100, 0, 0, 0.3, 0.35, 0, 35, '2026-02-20', '', 0),
 (12101, 2, 1003, 302, 0, 200, 8, 50, 2, 75, 80, 0, 640, '2026-02-20', '', 0)
INSERT INTO POInstock (FInterID, FBillNo, FTranType, FDate, FSupplyID, FDeptID, FEmpID, FPOStyle, FExplanation, FCheckerID, FStatus, FCancellation, FClosed) VALUES
 (12201, 'DD120001', 72, '2026-02-10', 51, 32, 41, 16201, '', 16394, 1, 0, 0)
INSERT INTO POInstockEntry (FInterID, FEntryID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FAuxPrice, FDCStockID, FDCSPID,
 FBatchNo, FNote, FOrderInterID, FOrderEntryID, FOrderBillNo, FEntryClosed) VALUES
 (12201, 1, 1001, 101, 0, 60, 60, 0, 0, 0.3, 11, 0, '', '', 12101, 1, 'POORD120001', 0),
 (12201, 2, 1003, 302, 0, 100, 4, 0, 0, 75, 12, 22, 'B12-01', '', 12101, 2, 'POORD120001', 0)

-- Production tasks WORK120001 (flour, released), WORK120002 (serial-managed motors, started) and WORK120003 (flour, started),
-- and the task report GXHB120001 of the last two.
INSERT INTO ICMO (FInterID, FBillNo, FTranType, FDate, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FWorkShop, FCostObjID,
 FBatchNo, FNote, FCheckerID, FStatus, FIssueStatus, FCancellation, FClosed) VALUES
 (12401, 'WORK120001', 85, '2026-02-03', 1003, 302, 0, 150, 6, 0, 0, 31, 0, 'B12-02', '', 16394, 1, 0, 0, 0),
 (12402, 'WORK120002', 85, '2026-02-04', 1002, 201, 0, 5, 5, 1, 1, 31, 0, '', '', 16394, 2, 0, 0, 0),
 (12403, 'WORK120003', 85, '2026-02-05', 1003, 302, 0, 250, 10, 50, 2, 31, 0, 'B12-03', '', 16394, 2, 0, 0, 0)
INSERT INTO ICMORpt (FInterID, FBillNo, FDate, FCheckerID, FStatus, FCancellation) VALUES (12501, 'GXHB120001', '2026-02-12', 16394, 1, 0)
INSERT INTO ICMORptEntry (FInterID, FEntryID, FICMOInterID, FItemID, FUnitID, FAuxPropID, FQty, FAuxQty, FStockQty, FAuxStockQty, FBatchNo, FNote) VALUES
 (12501, 1, 12402, 1002, 201, 0, 3, 3, 0, 0, '', ''),
 (12501, 2, 12403, 1003, 302, 0, 100, 4, 25, 1, 'B12-03', '')
