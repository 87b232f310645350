-- The log of mobile operations that LogHelper.WriteLog writes (it registers its function first).
CREATE TABLE t_LogFunction (FFunctionID varchar(50), FFunctionName nvarchar(80), FSubSysID varchar(10), FFunctionName_Cht nvarchar(80), FFunctionName_EN varchar(80), FNeedSend bit, FFunctionKey varchar(50))
CREATE TABLE t_Log (FDate datetime, FUserID int, FFunctionID varchar(50), FStatement int, FDescription nvarchar(500), FMachineName varchar(50), FIPAddress varchar(50), FIsSend bit, FAppVisitPos smallint, FSendDate datetime)
