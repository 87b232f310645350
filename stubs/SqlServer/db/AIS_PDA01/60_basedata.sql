-- Base-data look-ups (issue 10): a second cost object, a second production workshop, and item 6001 sugar
-- (batches; kg / bag of 25) in stock 11 with two batches in stock and one used up.
INSERT INTO cbCostObj (FItemID, FNumber, FName, FStdProductID, FDeleted) VALUES (6071, 'CB02', '面粉成本', 1003, 0)

INSERT INTO t_Department (FItemID, FNumber, FName, FShortNumber, FLevel, FDetail, FDeleted, FDProperty) VALUES (6031, 'D06', '生产二车间', 'D06', 1, 1, 0, 1)

INSERT INTO t_ICItem (FItemID, FNumber, FName, FShortNumber, FFullName, FModel, FUnitGroupID, FUnitID, FSaleUnitID, FStoreUnitID, FSecUnitID, FSecCoefficient,
 FDefaultLoc, FSPID, FBarCode, FPriceDecimal, FQtyDecimal, FBatchManager, FISKFPeriod, FKFPeriod, FIsSnManage, FSerialClassID, FAuxClassID,
 FSalePrice, FOrderPrice, FPlanPrice, FDeleted) VALUES
 (6001, 'B.601', '白糖', '601', 'B_白糖', '25KG', 30, 301, 302, 301, 302, 25, 11, 0, '6900000060010', 2, 2, 1, 0, 0, 0, 0, 0, 6, 5, 5, 0)
INSERT INTO t_ICItemCore (FItemID, FNumber, FName, FModel) VALUES (6001, 'B.601', '白糖', '25KG')
INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock) VALUES
 ('0', 6001, 'S2026-02', '', 0, 11, 0, 0, '', 50, 2, 0), ('0', 6001, 'S2026-01', '', 0, 11, 0, 0, '', 100, 4, 0), ('0', 6001, 'S2025-12', '', 0, 11, 0, 0, '', 0, 0, 0)
