-- Bill-number rules and counters (Common.GetNewBillID and BaseOperatorDal.GetNewBillID): each stock
-- bill type gets a prefix (FProjectID 1) and a 6-digit sequence (FProjectID 3, next value in
-- FProjectVal); the bill template tables tell a bill type is known. Also t_SystemProfile.
CREATE TABLE t_BillCodeRule (FID int IDENTITY(1,1) PRIMARY KEY, FBillTypeID varchar(20), FBillType varchar(20), FClassIndex int, FProjectID int, FProjectVal varchar(80), FFormatIndex int, FLength int, FAddChar varchar(10), FReChar varchar(10), FIsBy int)
INSERT INTO t_BillCodeRule (FBillTypeID, FBillType, FClassIndex, FProjectID, FProjectVal, FFormatIndex, FLength, FAddChar, FReChar, FIsBy) VALUES
('1', '1', 1, 1, 'WIN', 0, 0, '', '', 0), ('1', '1', 2, 3, '1', 0, 6, '', '', 0),
('2', '2', 1, 1, 'CIN', 0, 0, '', '', 0), ('2', '2', 2, 3, '1', 0, 6, '', '', 0),
('5', '5', 1, 1, 'JIN', 0, 0, '', '', 0), ('5', '5', 2, 3, '1', 0, 6, '', '', 0),
('10', '10', 1, 1, 'QIN', 0, 0, '', '', 0), ('10', '10', 2, 3, '1', 0, 6, '', '', 0),
('21', '21', 1, 1, 'XOUT', 0, 0, '', '', 0), ('21', '21', 2, 3, '1', 0, 6, '', '', 0),
('24', '24', 1, 1, 'SOUT', 0, 0, '', '', 0), ('24', '24', 2, 3, '1', 0, 6, '', '', 0),
('28', '28', 1, 1, 'JOUT', 0, 0, '', '', 0), ('28', '28', 2, 3, '1', 0, 6, '', '', 0),
('29', '29', 1, 1, 'QOUT', 0, 0, '', '', 0), ('29', '29', 2, 3, '1', 0, 6, '', '', 0),
('41', '41', 1, 1, 'CHG', 0, 0, '', '', 0), ('41', '41', 2, 3, '1', 0, 6, '', '', 0),
('1005457', '1005457', 1, 1, 'YHD', 0, 0, '', '', 0), ('1005457', '1005457', 2, 3, '1', 0, 6, '', '', 0)

CREATE TABLE t_Option (FProjectID int, FID int, FFieldName varchar(50))
CREATE TABLE t_CheckProject (FBillTypeID varchar(20), FField varchar(80), FTable varchar(50))
CREATE TABLE t_BillCodeBy (FBillTypeID varchar(20), FFormatChar varchar(255), FProjectVal varchar(80), FNumMax int)

CREATE TABLE ICBillNo (FBillID int PRIMARY KEY, FCurNo int, FDesc nvarchar(255))
INSERT INTO ICBillNo (FBillID, FCurNo) VALUES (1, 0), (2, 0), (5, 0), (10, 0), (21, 0), (24, 0), (28, 0), (29, 0), (41, 0), (1005457, 0)

CREATE TABLE ICTemplate (FID int, FCtlType int, FFieldName varchar(50))
INSERT INTO ICTemplate (FID, FCtlType, FFieldName) VALUES (1, 4, 'FBillNo')
CREATE TABLE ICTransactionType (FID int PRIMARY KEY, FHeadTable varchar(50), FTemplateID int, FName nvarchar(80))
INSERT INTO ICTransactionType (FID, FHeadTable, FTemplateID) VALUES
(1, 'ICStockBill', 1), (2, 'ICStockBill', 1), (5, 'ICStockBill', 1), (10, 'ICStockBill', 1), (21, 'ICStockBill', 1),
(24, 'ICStockBill', 1), (28, 'ICStockBill', 1), (29, 'ICStockBill', 1), (41, 'ICStockBill', 1)
CREATE TABLE ICClassType (FID int PRIMARY KEY, FBillTypeID int, FPrimaryKey varchar(50))
INSERT INTO ICClassType (FID, FBillTypeID) VALUES (1005457, 2)
CREATE TABLE ICClassTableInfo (FClassTypeID int, FFieldName varchar(50), FPage int, FKeyWord varchar(50))

CREATE TABLE t_SystemProfile (FCategory varchar(30), FKey varchar(100), FValue varchar(255), FReadonly bit, FLevel int)
INSERT INTO t_SystemProfile (FCategory, FKey, FValue, FReadonly, FLevel) VALUES ('IC', 'IndustryBillCodeOnlyBySeqNo', '0', 0, 0)
