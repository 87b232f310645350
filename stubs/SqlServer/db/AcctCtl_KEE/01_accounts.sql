-- Accounts of the account-control database (UEHelper.GetAcctLstForV3 reads them all; GetAcctCnnStr
-- matches FDBName) and the users' message open IDs per account (UEHelper.SendXTMsg).
CREATE TABLE t_ad_kdAccount_gl (FAcctID int PRIMARY KEY, FAcctNumber varchar(30), FAcctName nvarchar(80), FDBName varchar(128), FConnectString varchar(512))
INSERT INTO t_ad_kdAccount_gl (FAcctID, FAcctNumber, FAcctName, FDBName, FConnectString) VALUES
(1, '01', N'PDA演示账套', 'AIS_PDA01', 'Provider=SQLOLEDB.1;Integrated Security=SSPI;Initial Catalog=AIS_PDA01;Data Source=.\KEE'),
(2, '02', N'PDA测试账套', 'AIS_PDA02', 'Provider=SQLOLEDB.1;Integrated Security=SSPI;Initial Catalog=AIS_PDA02;Data Source=.\KEE')

CREATE TABLE t_op_OpenUser (FAcctID int, FUserID int, FOpenID varchar(64), FIsDefault bit)
INSERT INTO t_op_OpenUser (FAcctID, FUserID, FOpenID, FIsDefault) VALUES
(1, 3, 'open-3-a01', 1),
(1, 3, 'open-3-old', 0),
(1, 7, 'open-7-a01', 1),
(2, 3, 'open-3-a02', 1)
