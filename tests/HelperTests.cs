/*
 * Checks the helper layer directly against a live database: the account list and account
 * connection strings, the SQL instance read from the registry, bill-number generation, system
 * profile lookup, batch scripts split on GO lines, log writing, message sending into an outbox
 * folder and HTTP posting. Tests that call Common set the static Common.Con to TestEnv.AcctCnnStr
 * first, because those calls take no connection string of their own. LogHelper calls receive the
 * connection string on each call instead. The bill-number test deletes and re-inserts the
 * numbering rows for its own bill type first, so the expected numbers do not depend on earlier
 * runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.K3;
using Xunit;

namespace Tests
{
    /// <summary>002 Mobile.Helper on the database stand-in; DBConfig as scripts/test.sh writes it, the registry as scripts/registry.sh.</summary>
    public class HelperTests
    {
        [Fact]
        public void AccountsComeFromTheControlDatabase()
        {
            string errMsg;
            // Failure is reported through errMsg rather than by an exception, so an empty errMsg
            // is the success check. Two accounts are expected, with AIS_PDA01 in the first row.
            DataTable accts = UEHelper.GetAcctsDataTable(out errMsg);
            Assert.Equal("", errMsg);
            Assert.Equal(2, accts.Rows.Count);
            Assert.Equal("AIS_PDA01", accts.Rows[0]["FDBName"]);
        }

        [Fact]
        public void AccountConnectionStringOpensTheAccountDatabase()
        {
            // Opening the connection and reading conn.Database proves that the string built for
            // the account name selects that account's database as its catalog.
            using (var conn = new SqlConnection(UEHelper.GetAcctCnnStr("AIS_PDA01")))
            {
                conn.Open();
                Assert.Equal("AIS_PDA01", conn.Database);
            }
        }

        [Fact]
        public void SqlInstanceAndPortComeFromTheRegistry()
        {
            // The expected port is the part of TestEnv.Server after its comma. For example, a
            // server "host,1433" gives "\KEE,1433".
            Assert.Equal(@"\KEE," + TestEnv.Server.Split(',')[1], SqlInstanceDAL.GetUESQLInstanceAndPort());
            Assert.Equal(@"\KEE", SqlInstanceDAL.GetUESQLInstance());
            // The same call is repeated after GetUESQLInstance, so reading the instance alone must
            // not change what the instance-and-port call returns.
            Assert.Equal(@"\KEE," + TestEnv.Server.Split(',')[1], SqlInstanceDAL.GetUESQLInstanceAndPort());
        }

        [Fact]
        public void NewBillIdPreviewsThenTakesConsecutiveNumbers()
        {
            Common.Con = TestEnv.AcctCnnStr;
            // Passing false previews the next number without using it up, and passing true takes
            // it. So the preview equals the first number taken, and the next one is one higher:
            // CHG000123 previewed, CHG000123 taken, then CHG000124. Substring(3) drops the
            // three-letter prefix before the numbers are compared.
            string preview = Common.GetNewBillID(new Dictionary { { "FBillType", "41" } }, false);
            string first = Common.GetNewBillID(new Dictionary { { "FBillType", "41" } }, true);
            string next = Common.GetNewBillID(new Dictionary { { "FBillType", "41" } }, true);
            Assert.Equal(preview, first);
            Assert.StartsWith("CHG", first);
            Assert.Equal(int.Parse(first.Substring(3)) + 1, int.Parse(next.Substring(3)));
        }

        [Fact]
        public void NewBillIdSkipsEvalRowsPadsItemCodesAndStoresTheCurrentNumber()
        {
            Common.Con = TestEnv.AcctCnnStr;
            // The numbering rule for bill type 9054 is rebuilt on every run. Part 1 pads the
            // department number with '0' to length 5. Part 2 is a project 10 row. Part 3 holds the
            // sequence value 7 in 4 digits. ICBillNo starts at 0, so both stored counters can be
            // checked after numbers are reserved.
            Common.ExecuteSqlWithGoUseTran("DELETE FROM t_BillCodeRule WHERE FBillTypeID = '9054'\r\nDELETE FROM ICBillNo WHERE FBillID = 9054\r\n"
                + "DELETE FROM t_Option WHERE FProjectID = 4\r\nDELETE FROM t_CheckProject WHERE FBillTypeID = '9054'\r\n"
                + "INSERT INTO t_BillCodeRule (FBillTypeID, FBillType, FClassIndex, FProjectID, FProjectVal, FFormatIndex, FLength, FAddChar, FReChar, FIsBy) VALUES "
                + "('9054', '9054', 1, 4, 'FDeptID', 1, 5, '0', '', 0), ('9054', '9054', 2, 10, '', 0, 0, '', '', 0), ('9054', '9054', 3, 3, '7', 0, 4, '', '', 0)\r\n"
                + "INSERT INTO ICBillNo (FBillID, FCurNo) VALUES (9054, 0)\r\nINSERT INTO t_Option (FProjectID, FID, FFieldName) VALUES (4, 1, 'FNumber')\r\n"
                + "INSERT INTO t_CheckProject (FBillTypeID, FField, FTable) VALUES ('9054', 'FDeptID', 't_Item')");
            // department D01 filled with '0' to length 5, the eval row left out, sequence 7 in 4 digits
            Assert.Equal("D01000007", Common.GetNewBillID(new Dictionary { { "FBillType", "9054" }, { "FDeptID", 3 } }, false));
            // 003 reads the same rules the same way
            Assert.Equal("D01000007", Kingdee.DRAVEZA.PDA.StockService.DataDal.BaseOperatorDal.GetNewBillID(new Dictionary { { "FBillType", "9054" }, { "FDeptID", 3 } }, false, TestEnv.AcctCnnStr));
            Assert.Equal("D0100$$$", Common.GetNewBillID(new Dictionary { { "FBillType", "9054" }, { "FDeptID", 3 }, { "MoreBillID", true }, { "BillNumber", 3 }, { "AutoUpdateCurNo", true } }, false));
            // three numbers taken from 7: the next is 10, in the rule and in ICBillNo
            DataRow curNo = Common.QueryToDataTable("SELECT r.FProjectVal, n.FCurNo FROM t_BillCodeRule r, ICBillNo n WHERE r.FBillTypeID = '9054' AND r.FProjectID = 3 AND n.FBillID = 9054").Rows[0];
            // ToString lets one expected text cover both columns, whatever their SQL types are.
            Assert.Equal("10", curNo[0].ToString());
            Assert.Equal("10", curNo[1].ToString());
        }

        [Fact]
        public void SystemProfileReadsAValueAndEmptyForAMissingKey()
        {
            Common.Con = TestEnv.AcctCnnStr;
            // A stored value comes back as text. A key with no row gives an empty string, not null
            // or an exception.
            Assert.Equal("0", Common.SystemProfile("IC", "IndustryBillCodeOnlyBySeqNo"));
            Assert.Equal("", Common.SystemProfile("IC", "NoSuchKey"));
        }

        [Fact]
        public void ScriptPiecesSplitOnGoCommitTogetherOrNotAtAll()
        {
            Common.Con = TestEnv.AcctCnnStr;
            // The script holds three pieces. The second separator is lower-case "go" with spaces
            // around it, so splitting must ignore case and surrounding whitespace. All three
            // pieces run, which leaves the value at 2.
            Common.ExecuteSqlWithGoUseTran("DELETE FROM t_SystemProfile WHERE FCategory = 'PDA' AND FKey = 'GoTest'\r\nGO\r\n"
                + "INSERT INTO t_SystemProfile (FCategory, FKey, FValue) VALUES ('PDA', 'GoTest', '1')\r\n  go  \r\n"
                + "UPDATE t_SystemProfile SET FValue = '2' WHERE FCategory = 'PDA' AND FKey = 'GoTest'");
            Assert.Equal("2", Common.SystemProfile("PDA", "GoTest"));
            Assert.ThrowsAny<Exception>(() => Common.ExecuteSqlWithGoUseTran(
                "UPDATE t_SystemProfile SET FValue = '3' WHERE FCategory = 'PDA' AND FKey = 'GoTest'\r\nGO\r\nSELECT 1 FROM t_NoSuchTable"));
            Assert.Equal("2", Common.SystemProfile("PDA", "GoTest"));
        }

        [Fact]
        public void WriteLogAddsARowWithTheUsersName()
        {
            Common.Con = TestEnv.AcctCnnStr;
            DataRow user = Common.QueryToDataTable("SELECT TOP 1 FUserID, FName FROM t_User").Rows[0];
            string desc = "log " + Guid.NewGuid().ToString("N");
            // The description is made unique with a fresh GUID, so the LIKE query below finds only
            // the rows from this test.
            LogHelper.WriteLog(App.MO100002, user["FUserID"].ToString(), desc, TestEnv.AcctCnnStr);
            // the function is registered now: the second row alone is a success too
            Assert.True(LogHelper.WriteLog(App.MO100002, user["FUserID"].ToString(), desc, TestEnv.AcctCnnStr));
            DataTable rows = Common.QueryToDataTable("SELECT FFunctionID, FDescription FROM t_Log WHERE FDescription LIKE '%" + desc + "'");
            Assert.Equal("MO100002", rows.Rows[0]["FFunctionID"]);
            Assert.Equal(user["FName"] + ":" + desc, rows.Rows[0]["FDescription"]);
        }

        [Fact]
        public void ExecuteNonQueryReturnsTheRowsChanged()
        {
            // This guarantees at least one unsent row. ExecuteNonQuery returns the number of rows
            // changed, so the first update reports one or more, and the identical second update
            // reports 0 because no unsent rows remain.
            LogHelper.WriteLog(App.MO100001, "1", "to send", TestEnv.AcctCnnStr);
            Assert.True(LogHelper.ExecuteNonQuery("UPDATE t_Log SET FIsSend = 1 WHERE FIsSend = 0", TestEnv.AcctCnnStr) >= 1);
            Assert.Equal(0, LogHelper.ExecuteNonQuery("UPDATE t_Log SET FIsSend = 1 WHERE FIsSend = 0", TestEnv.AcctCnnStr));
        }

        [Fact]
        public void SendXTMsgDeliversToTheUsersDefaultOpenIdsAndLogs()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xt" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The test reads sent messages back as files from the folder named by PDA_OUTBOX,
            // which is placed inside a fresh temporary folder.
            Environment.SetEnvironmentVariable("PDA_OUTBOX", Path.Combine(dir, "outbox"));
            // The message must still go to the users of AIS_PDA01, the account passed as the first
            // argument, so SendXTMsg cannot depend on this static value.
            UEHelper.fAcctID = "2"; // left by an earlier request for account AIS_PDA02
            string errMsg;
            // The user list "3,7," ends with a comma and is still accepted. Type 2 and bill 15
            // appear in the message as a query string. Only each user's default open ID ("-a01")
            // is used, never "open-3-old". The last argument is the folder for the daily log file.
            Assert.True(UEHelper.SendXTMsg("AIS_PDA01", "3,7,", "t", "x", "", out errMsg, 2, 15, dir), errMsg);
            string[] sent = Directory.GetFiles(Path.Combine(dir, "outbox"));
            Assert.Single(sent);
            string message = File.ReadAllText(sent[0]);
            Assert.Contains("open-3-a01", message);
            Assert.Contains("open-7-a01", message);
            Assert.DoesNotContain("open-3-old", message);
            Assert.Contains("?typeId=2&billId=15", message);
            // The list "3;x" is refused, and the outbox still holds only the earlier message.
            Assert.False(UEHelper.SendXTMsg("AIS_PDA01", "3;x", "t", "x", "", out errMsg, 2, 15, dir));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "outbox")));
            // The log file name carries today's date as yyyy-MM-dd. It records the first,
            // successful send.
            Assert.Contains("IsSucess:True", File.ReadAllText(Path.Combine(dir, "KDWeiboMsg" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt")));
        }

        [Fact]
        public void PostDataReturnsTheReply()
        {
            string result;
            // PostData reports success as its return value and passes the reply text out. On
            // failure, that text becomes the assertion message.
            Assert.True(UEHelper.PostData(TestEnv.Url + "/ConnectTest", "result=1", Encoding.UTF8, out result), result);
            Assert.Contains(">1<", result);
        }
    }
}
