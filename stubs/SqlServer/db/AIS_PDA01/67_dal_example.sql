-- Jobs of 003 that an outside caller runs (examples/DalExample, tests/DalExampleTests.cs): shop stock MD17, which may not go
-- negative, with screws 1001 and shirts 1004 for sales outbound bills made from shop orders; its requests to the head office.
INSERT INTO t_Stock (FItemID, FNumber, FName, FShortNumber, FLevel, FDetail, FDeleted, FIsStockMgr, FSPGroupID, FUnderStock, FTypeID, FBrID) VALUES
 (1701, 'MD17', '网店仓', 'MD17', 1, 1, 0, 0, 0, 0, 500, 33)
INSERT INTO ICInventory (FBrNo, FItemID, FBatchNo, FMTONo, FAuxPropID, FStockID, FStockPlaceID, FKFPeriod, FKFDate, FQty, FSecQty, FQtyLock) VALUES
 ('0', 1001, '', '', 0, 1701, 0, 0, '', 100, 10, 0), ('0', 1004, '', '', 0, 1701, 0, 0, '', 50, 0, 0)
