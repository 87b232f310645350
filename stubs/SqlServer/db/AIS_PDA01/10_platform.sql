-- Account database: users, system profile, item classes, bill numbering, periods, messages, access control
-- and data rights, as 001 Kingdee.K3.DataAccess reads and writes them.

CREATE TABLE t_User (FUserID int PRIMARY KEY, FName nvarchar(80), FSID nvarchar(255), FAuthRight int, FAccessUUID int, FDataVokeType int, FForbidden bit)
INSERT INTO t_User (FUserID, FName, FSID, FAuthRight, FAccessUUID, FDataVokeType) VALUES
 (1, 'Administrators', NULL, 0, 0, 0),
 (16394, 'Administrator', NULL, 7, 0, 0),
 (16395, 'PDA', NULL, 6, 1, 128),
 (16396, 'Guest', NULL, 3, 2, 128)
-- Clerk: a disabled user that has no access UUID yet but a data-type right on accounts
INSERT INTO t_User (FUserID, FName, FSID, FAuthRight, FAccessUUID, FDataVokeType, FForbidden) VALUES (16397, 'Clerk', NULL, 6, 0, 128, 1)

CREATE TABLE t_Group (FUserID int, FGroupID int)
INSERT INTO t_Group (FUserID, FGroupID) VALUES (16394, 1)

INSERT INTO t_SystemProfile (FCategory, FKey, FValue, FReadonly, FLevel) VALUES
 ('GL', 'CurrentYear', '2026', 0, 2),
 ('GL', 'CurrentPeriod', '12', 0, 2),
 ('GL', 'PeriodCount', '12', 0, 2),
 ('GL', 'LdgViewItemNumber', '1', 0, 2),
 ('GL', 'LockedSetting', '1', 1, 1),
 ('GR', 'DataType', '0', 0, 2),
 ('BOS', 'AccessDataUsed', '1', 0, 2),
 ('BOS', 'AccessDataNumber', '10', 0, 2),
 ('BOS', 'MaxAccessUUID', '2', 0, 2)

CREATE TABLE t_ItemClass (FItemClassID int, FNumber varchar(80), FName nvarchar(80), FType int)
INSERT INTO t_ItemClass (FItemClassID, FNumber, FName, FType) VALUES (1, '001', '客户', 1), (2, '002', '部门', 1)

CREATE TABLE t_Item (FItemID int PRIMARY KEY, FItemClassID int, FNumber varchar(80), FName nvarchar(255), FParentID int, FDetail bit)
INSERT INTO t_Item (FItemID, FItemClassID, FNumber, FName, FParentID, FDetail) VALUES
 (1, 1, 'C001', '华东客户', 0, 1),
 (2, 1, 'C002', '华南客户', 0, 1),
 (3, 2, 'D01', '仓储部', 0, 1),
 (4, 2, 'D02', '销售部', 0, 1)

CREATE TABLE t_ItemDetail (FDetailID int PRIMARY KEY, F1 int, F2 int)
INSERT INTO t_ItemDetail (FDetailID, F1, F2) VALUES (1, 1, 4), (2, 2, 4), (3, 0, 3)

CREATE TABLE t_ItemDetailV (FDetailID int, FItemClassID int, FItemID int)
INSERT INTO t_ItemDetailV (FDetailID, FItemClassID, FItemID) VALUES (1, 1, 1), (1, 2, 4), (2, 1, 2), (2, 2, 4), (3, 2, 3)

CREATE TABLE t_Account (FAccountID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FDetailID int, FDelete bit)
INSERT INTO t_Account (FAccountID, FNumber, FName, FDetailID, FDelete) VALUES
 (1001, '1001', '库存现金', 0, 0),
 (1122, '1122', '应收账款', 1, 0),
 (6601, '6601', '销售费用', 3, 0)

CREATE TABLE t_Identity (FName varchar(80), FNext int, FStep int)
INSERT INTO t_Identity (FName, FNext, FStep) VALUES ('t_Item', 5, 1)

CREATE TABLE IcMaxNum (FTableName varchar(80), FMaxNum int)
INSERT INTO IcMaxNum (FTableName, FMaxNum) VALUES ('t_Item', 4)

-- Bill numbers of 001's CodeRule: type 1007101 (prefix and sequence), 1007102 (prefix, month, and a
-- sequence counted per month in t_BillCodeBy) and 1007103 (prefix, sequence, suffix); all checked
-- against ICStockBill.FBillNo.
INSERT INTO t_BillCodeRule (FBillTypeID, FBillType, FProjectID, FProjectVal, FFormatIndex, FClassIndex, FLength, FAddChar, FReChar, FIsBy) VALUES
 ('1007101', '1007101', 1, 'PDA', 0, 1, 3, '', '', 0),
 ('1007101', '1007101', 3, '1', 0, 2, 6, '', '', 0),
 ('1007102', '1007102', 1, 'PK', 0, 1, 2, '', '', 0),
 ('1007102', '1007102', 2, 'yyyymm', 0, 2, 6, '', '', 1),
 ('1007102', '1007102', 3, '1', 0, 3, 4, '', '', 0),
 ('1007103', '1007103', 1, 'IN', 0, 1, 2, '', '', 0),
 ('1007103', '1007103', 3, '1', 0, 2, 4, '', '', 0),
 ('1007103', '1007103', 1, '-A', 0, 3, 2, '', '', 0)
INSERT INTO ICBillNo (FBillID, FCurNo, FDesc) VALUES (1007101, 1, 'PDA+000001'), (1007102, 1, 'PK+Date+0001'), (1007103, 1, 'IN+0001+-A')
INSERT INTO ICTransactionType (FID, FHeadTable, FTemplateID) VALUES (1007101, 'ICStockBill', 1), (1007102, 'ICStockBill', 1), (1007103, 'ICStockBill', 1)
INSERT INTO ICClassType (FID, FBillTypeID, FPrimaryKey) VALUES (3000001, 0, 'FItemID')

CREATE TABLE T_PeriodDate (FYear int, FPeriod int, FStartDate datetime, FEndDate datetime)
INSERT INTO T_PeriodDate (FYear, FPeriod, FStartDate, FEndDate) VALUES
 (2025, 1, '2025-01-01', '2025-01-31'), (2025, 2, '2025-02-01', '2025-02-28'), (2025, 3, '2025-03-01', '2025-03-31'),
 (2025, 4, '2025-04-01', '2025-04-30'), (2025, 5, '2025-05-01', '2025-05-31'), (2025, 6, '2025-06-01', '2025-06-30'),
 (2025, 7, '2025-07-01', '2025-07-31'), (2025, 8, '2025-08-01', '2025-08-31'), (2025, 9, '2025-09-01', '2025-09-30'),
 (2025, 10, '2025-10-01', '2025-10-31'), (2025, 11, '2025-11-01', '2025-11-30'), (2025, 12, '2025-12-01', '2025-12-31'),
 (2026, 1, '2026-01-01', '2026-01-31'), (2026, 2, '2026-02-01', '2026-02-28'), (2026, 3, '2026-03-01', '2026-03-31'),
 (2026, 4, '2026-04-01', '2026-04-30'), (2026, 5, '2026-05-01', '2026-05-31'), (2026, 6, '2026-06-01', '2026-06-30'),
 (2026, 7, '2026-07-01', '2026-07-31'), (2026, 8, '2026-08-01', '2026-08-31'), (2026, 9, '2026-09-01', '2026-09-30'),
 (2026, 10, '2026-10-01', '2026-10-31'), (2026, 11, '2026-11-01', '2026-11-30'), (2026, 12, '2026-12-01', '2026-12-31')

CREATE TABLE t_GlAdjustPeriod (FNumber int)

CREATE TABLE t_Message (FID uniqueidentifier, FMesName nvarchar(255), FMesContent image, FUserFromID int, FDate datetime, FImport int, FMesType int, FWorkFlow nvarchar(255), FRecieve int)

CREATE TABLE t_MsgList (FID uniqueidentifier, FUserID int, FChecked int, FMesState int)

CREATE TABLE t_AccessControl (FUserID int, FObjectType int, FObjectID int, FAccessType int, FAccessMask int)
INSERT INTO t_AccessControl (FUserID, FObjectType, FObjectID, FAccessType, FAccessMask) VALUES (16395, 100, 0, 1, 2097152)
-- object type 101: PDA is denied write data but granted all standard rights
INSERT INTO t_AccessControl (FUserID, FObjectType, FObjectID, FAccessType, FAccessMask) VALUES (16395, 101, 0, 0, 4194304), (16395, 101, 0, 1, 8323072)

CREATE TABLE t_ObjectType (FObjectType int, FObjectID int, FName nvarchar(80), FName_cht nvarchar(80), FName_en nvarchar(80))
INSERT INTO t_ObjectType (FObjectType, FObjectID, FName, FName_cht, FName_en) VALUES (100, 0, '物料', '物料', 'Item')

CREATE TABLE t_ObjectAccessType (FObjectType int, FObjectID int, FName nvarchar(80), FName_cht nvarchar(80), FName_en nvarchar(80), FAccessMask int)
INSERT INTO t_ObjectAccessType (FObjectType, FObjectID, FName, FName_cht, FName_en, FAccessMask) VALUES (100, 0, '查看', '查看', 'View', 2097152)

CREATE TABLE t_AccessRowData (FUsed int, FType int, FClassID int, FFromTable varchar(80), FAccessTable varchar(80), FAccessType varchar(20), FAccessColName varchar(80))
INSERT INTO t_AccessRowData (FUsed, FType, FClassID, FFromTable, FAccessTable, FAccessType, FAccessColName) VALUES
 (1, 1, 1052, 't_Account', 't_AccessAccount', '1', 'FDataAccessView'),
 (1, 1, 1052, 't_Account', 't_AccessAccount', '65536', 'FDataAccessEdit'),
 (1, 1, 1052, 't_Account', 't_AccessAccount', '4194304', 'FDataAccessDelete'),
 (1, 1, 0, 't_Item', 't_AccessItem', '1', 'FDataAccessView'),
 (1, 1, 0, 't_Item', 't_AccessItem', '65536', 'FDataAccessEdit'),
 (1, 1, 0, 't_Item', 't_AccessItem', '4194304', 'FDataAccessDelete')

CREATE TABLE t_DataTypeRight (FUserID int, FType int, FClassID int, FAccess int)
INSERT INTO t_DataTypeRight (FUserID, FType, FClassID, FAccess) VALUES (-1, 1, 1052, 0), (16395, 1, 1052, 0), (16396, 1, 1052, 16), (16397, 1, 1052, 0)

CREATE TABLE t_AccessAccount (FItemID int, FParentIDX int, FDataAccessView varbinary(7200), FDataAccessEdit varbinary(7200), FDataAccessDelete varbinary(7200))

CREATE TABLE t_DataRightSchema (FSchemaID int, FClassTypeID int, FFrom varchar(255), FWhere varchar(255), FUseKey int, FOperation int, FFirstTableName varchar(80))
INSERT INTO t_DataRightSchema (FSchemaID, FClassTypeID, FFrom, FWhere, FUseKey, FOperation, FFirstTableName) VALUES
 (1, 3000001, 't_Item', 't_Item.FItemClassID=1', 0, 1, 't_Item')

CREATE TABLE t_DataRightSchemaUser (FSchemaID int, FUserID int)
INSERT INTO t_DataRightSchemaUser (FSchemaID, FUserID) VALUES (1, 16395)
