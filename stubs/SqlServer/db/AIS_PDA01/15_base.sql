-- Base data of the account: items and their units, stocks and stock places, departments, employees, suppliers,
-- customers, auxiliary data (t_SubMessage by FTypeID), auxiliary properties, cost objects and price policies.
-- Items: 1001 screw (pcs / box of 10), 1002 motor (serial numbers), 1003 flour (batches, shelf life; kg / bag of 25).
-- Stocks: 11 raw materials (no places, no negative stock), 12 finished goods (places 21, 22; negative allowed), 14 store;
-- a stock belongs to a department (FBrID: 32 warehouse, 33 sales). Department FDProperty 1 = production workshop.

CREATE TABLE t_ICItem (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FShortNumber varchar(80), FFullName nvarchar(255),
 FModel nvarchar(255), FUnitGroupID int, FUnitID int, FSaleUnitID int, FStoreUnitID int, FSecUnitID int, FSecCoefficient decimal(28,10),
 FDefaultLoc int, FSPID int, FBarCode varchar(80), FPriceDecimal int, FQtyDecimal int, FBatchManager bit, FISKFPeriod bit, FKFPeriod int,
 FIsSnManage bit, FSerialClassID int, FAuxClassID int, FSalePrice decimal(28,10), FOrderPrice decimal(28,10), FPlanPrice decimal(28,10), FDeleted int)
INSERT INTO t_ICItem (FItemID, FNumber, FName, FShortNumber, FFullName, FModel, FUnitGroupID, FUnitID, FSaleUnitID, FStoreUnitID, FSecUnitID, FSecCoefficient,
 FDefaultLoc, FSPID, FBarCode, FPriceDecimal, FQtyDecimal, FBatchManager, FISKFPeriod, FKFPeriod, FIsSnManage, FSerialClassID, FAuxClassID,
 FSalePrice, FOrderPrice, FPlanPrice, FDeleted) VALUES
 (1001, 'A.001', '螺丝', '001', 'A_螺丝', 'M6*20', 10, 101, 101, 101, 102, 10, 11, 0, '6900000000011', 2, 0, 0, 0, 0, 0, 0, 0, 0.5, 0.3, 0.3, 0),
 (1002, 'A.002', '电机', '002', 'A_电机', 'Y-100', 20, 201, 201, 201, 0, 0, 12, 21, '6900000000028', 2, 0, 0, 0, 0, 1, 1, 0, 800, 500, 500, 0),
 (1003, 'B.001', '面粉', '001', 'B_面粉', '25KG', 30, 301, 302, 301, 302, 25, 12, 22, '6900000000035', 2, 2, 1, 1, 365, 0, 0, 0, 4, 3, 3, 0)

CREATE TABLE t_ICItemCore (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FModel nvarchar(255))
INSERT INTO t_ICItemCore (FItemID, FNumber, FName, FModel) VALUES (1001, 'A.001', '螺丝', 'M6*20'), (1002, 'A.002', '电机', 'Y-100'), (1003, 'B.001', '面粉', '25KG')

CREATE TABLE t_MeasureUnit (FMeasureUnitID int PRIMARY KEY, FItemID int, FUnitGroupID int, FNumber varchar(80), FName nvarchar(80), FCoefficient decimal(28,10), FStandard bit, FDeleted int)
INSERT INTO t_MeasureUnit (FMeasureUnitID, FItemID, FUnitGroupID, FNumber, FName, FCoefficient, FStandard, FDeleted) VALUES
 (101, 101, 10, 'PCS', '个', 1, 1, 0), (102, 102, 10, 'BOX', '盒', 10, 0, 0),
 (201, 201, 20, 'SET', '台', 1, 1, 0),
 (301, 301, 30, 'KG', '千克', 1, 1, 0), (302, 302, 30, 'BAG', '袋', 25, 0, 0)

CREATE TABLE t_Stock (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FShortNumber varchar(80), FLevel int, FDetail bit, FDeleted int,
 FIsStockMgr bit, FSPGroupID int, FUnderStock bit, FTypeID int, FBrID int)
INSERT INTO t_Stock (FItemID, FNumber, FName, FShortNumber, FLevel, FDetail, FDeleted, FIsStockMgr, FSPGroupID, FUnderStock, FTypeID, FBrID) VALUES
 (11, '01', '原料仓', '01', 1, 1, 0, 0, 0, 0, 500, 32),
 (12, '02', '成品仓', '02', 1, 1, 0, 1, 1, 1, 500, 32),
 (14, 'MD01', '门店仓', 'MD01', 1, 1, 0, 0, 0, 1, 500, 33)

CREATE TABLE t_StockPlace (FSPID int PRIMARY KEY, FSPGroupID int, FNumber varchar(80), FName nvarchar(255), FFullName nvarchar(255), FDeleted int)
INSERT INTO t_StockPlace (FSPID, FSPGroupID, FNumber, FName, FFullName, FDeleted) VALUES
 (21, 1, 'A-01', 'A区01', '成品仓A区01', 0), (22, 1, 'A-02', 'A区02', '成品仓A区02', 0)

CREATE TABLE t_Department (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FShortNumber varchar(80), FLevel int, FDetail bit, FDeleted int, FDProperty int)
INSERT INTO t_Department (FItemID, FNumber, FName, FShortNumber, FLevel, FDetail, FDeleted, FDProperty) VALUES
 (31, 'D01', '生产一车间', 'D01', 1, 1, 0, 1), (32, 'D02', '仓储部', 'D02', 1, 1, 0, 0), (33, 'D03', '销售部', 'D03', 1, 1, 0, 0)

CREATE TABLE t_Emp (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FDepartmentID int, FDetail bit, FDeleted int)
INSERT INTO t_Emp (FItemID, FNumber, FName, FDepartmentID, FDetail, FDeleted) VALUES (41, 'E01', '张三', 32, 1, 0), (42, 'E02', '李四', 33, 1, 0)

CREATE TABLE t_Supplier (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FShortNumber varchar(80), FDetail bit, FDeleted int)
INSERT INTO t_Supplier (FItemID, FNumber, FName, FShortNumber, FDetail, FDeleted) VALUES (51, 'S01', '华东五金', 'S01', 1, 0), (52, 'S02', '精工加工厂', 'S02', 1, 0)

CREATE TABLE t_Organization (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FShortNumber varchar(80), FDetail bit, FDeleted int)
INSERT INTO t_Organization (FItemID, FNumber, FName, FShortNumber, FDetail, FDeleted) VALUES (61, 'C01', '京东旗舰店', 'C01', 1, 0), (62, 'C02', '天猫专卖店', 'C02', 1, 0)

-- Auxiliary data by type: 162 purchase styles, 163 outsourcing types, 164 issue (picking) types, 165 other in-stock types, 166 transfer reference types.
CREATE TABLE t_SubMessage (FInterID int PRIMARY KEY, FTypeID int, FID varchar(80), FName nvarchar(255), FSpec nvarchar(255), FDeleted int)
INSERT INTO t_SubMessage (FInterID, FTypeID, FID, FName, FSpec, FDeleted) VALUES
 (16201, 162, '01', '普通采购', '', 0), (16202, 162, '02', '委外采购', '', 0),
 (16301, 163, '01', '委外加工', '', 0), (16302, 163, '02', '来料加工', '', 0),
 (16401, 164, '01', '生产领料', '', 0), (16402, 164, '02', '维修领料', '', 0),
 (16501, 165, '01', '盘盈入库', '', 0), (16502, 165, '02', '赠品入库', '', 0),
 (16601, 166, '01', '普通调拨', '', 0), (16602, 166, '02', '门店调拨', '', 0)

CREATE TABLE t_AuxItem (FItemID int PRIMARY KEY, FItemClassID int, FNumber varchar(80), FName nvarchar(255), F_101 nvarchar(255), FDeleted int)

CREATE TABLE cbCostObj (FItemID int PRIMARY KEY, FNumber varchar(80), FName nvarchar(255), FStdProductID int, FDeleted int)
INSERT INTO cbCostObj (FItemID, FNumber, FName, FStdProductID, FDeleted) VALUES (71, 'CB01', '电机成本', 1002, 0)

CREATE TABLE ICPrcPlyEntry (FItemID int, FRelatedID int, FAuxPropID int, FUnitID int, FBegQty decimal(28,10), FEndQty decimal(28,10), FPrice decimal(28,10))
INSERT INTO ICPrcPlyEntry (FItemID, FRelatedID, FAuxPropID, FUnitID, FBegQty, FEndQty, FPrice) VALUES (1002, 61, 0, 201, 0, 0, 780), (1001, 61, 0, 101, 0, 0, 0.45)
