-- Tables only StockOperatorDal reads or writes: order locks on stock (t_LockStock), serial-number rules per serial
-- class (t_PDASNBatchSet) and the serial numbers a PDA generated (t_PDASerialNO); item 1004 shirt with colours (auxiliary properties).
CREATE TABLE t_LockStock (FInterID int, FEntryID int, FTranType int, FItemID int, FStockID int, FStockPlaceID int, FAuxPropID int, FBatchNo varchar(255), FQty decimal(28,10))
INSERT INTO t_LockStock (FInterID, FEntryID, FTranType, FItemID, FStockID, FStockPlaceID, FAuxPropID, FBatchNo, FQty) VALUES
 (5001, 1, 81, 1001, 11, 0, 0, '', 30), (5001, 2, 81, 1001, 11, 0, 0, '', 20), (5002, 1, 81, 1002, 12, 21, 0, '', 1)

CREATE TABLE t_PDASNBatchSet (FSerialClassID int PRIMARY KEY, FHead varchar(80), FTail varchar(80), FLength int, FStart varchar(80), FStep int, FEnd varchar(80), FUserID int, FDate datetime)
INSERT INTO t_PDASNBatchSet (FSerialClassID, FHead, FTail, FLength, FStart, FStep, FEnd, FUserID, FDate) VALUES (1, 'SN', '', 8, '1', 1, '99999999', 16394, '2026-01-01')

CREATE TABLE t_PDASerialNO (FSerialNum varchar(255), FItemID int, FSerialClassID int, FROB int, FUserID int, FDate datetime)

INSERT INTO t_ItemClass (FItemClassID, FNumber, FName, FType) VALUES (3001, '3001', '颜色', 2)
INSERT INTO t_ICItem (FItemID, FNumber, FName, FShortNumber, FFullName, FModel, FUnitGroupID, FUnitID, FSaleUnitID, FStoreUnitID, FSecUnitID, FSecCoefficient,
 FDefaultLoc, FSPID, FBarCode, FPriceDecimal, FQtyDecimal, FBatchManager, FISKFPeriod, FKFPeriod, FIsSnManage, FSerialClassID, FAuxClassID,
 FSalePrice, FOrderPrice, FPlanPrice, FDeleted) VALUES
 (1004, 'C.001', '衬衫', '001', 'C_衬衫', 'XL', 10, 101, 101, 101, 0, 0, 14, 0, '6900000000042', 2, 0, 0, 0, 0, 0, 0, 3001, 99, 60, 60, 0)
INSERT INTO t_ICItemCore (FItemID, FNumber, FName, FModel) VALUES (1004, 'C.001', '衬衫', 'XL')
INSERT INTO t_AuxItem (FItemID, FItemClassID, FNumber, FName, F_101, FDeleted) VALUES (300101, 3001, '01', '白色', 'W', 0), (300102, 3001, '02', '蓝色', 'B', 0)
