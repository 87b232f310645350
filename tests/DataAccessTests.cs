/*
 * Each test logs a user in through BaseAccess.LoginBkg against the control database and opens the
 * returned connection in a CDataSource. It then calls one group of library functions against the
 * seeded account rows. The groups are bill numbering, item names, the command builder, data
 * rights, messages, periods, access checks and system profiles. Sources are disposed by using
 * blocks, and rows with random keys keep repeated runs apart.
 */
using System;
using System.Data;
using Kingdee.K3;
using Kingdee.K3.DataAccess;
using Xunit;

namespace Tests
{
    /// <summary>001 Kingdee.K3.DataAccess, one test a job group, against the ERP database stand-in.</summary>
    public class DataAccessTests
    {
        /// <summary>
        /// The static control connection string must be set before LoginBkg. The login uses account
        /// "01" and the given user name, and the returned source is already open.
        /// </summary>
        private static CDataSource Login(string user)
        {
            Kingdee.K3.KDSvrMgr.Acct.CtlConnectString = TestEnv.CtlCnnStr;
            CDataSource ds = new CDataSource(new BaseAccess().LoginBkg("GL", "", "", "01", user, ""));
            ds.Open();
            return ds;
        }

        [Fact]
        public void LoginBkg_GivesTheUsersConnection_AndRejectsAnUnknownAccount()
        {
            using (CDataSource ds = Login("PDA"))
            {
                // The PDA user logs in as ID 16395. Closing and opening again gives a working
                // connection.
                Assert.Equal(16395, ds.UserID);
                Assert.Equal(ConnectionState.Open, ds.Connection.State);
                ds.Close();
                ds.Open();
                Assert.Equal(ConnectionState.Open, ds.Connection.State);
            }
            // an Open that failed (the only pooled connection busy) connects when tried again
            using (CDataSource ds = new CDataSource("ConnectString={" + TestEnv.AcctCnnStr + "Max Pool Size=1;Connect Timeout=1}"))
            {
                // Using the same connection string puts busy in the same pool, where it takes the
                // only connection.
                using (var busy = new System.Data.SqlClient.SqlConnection(ds.ConStr))
                {
                    busy.Open();
                    Assert.Throws<KDExceptionDatabase>(() => ds.Open());
                }
                // Disposing busy returned its connection to the pool, so the retried Open succeeds
                // on the same CDataSource.
                ds.Open();
                Assert.Equal(ConnectionState.Open, ds.Connection.State);
            }
            // An unknown account is rejected with a validation exception, not a database one.
            Assert.Throws<KDExceptionValidate>(() => new BaseAccess().LoginBkg("GL", "", "", "NO_SUCH_ACCT", "PDA", ""));
        }

        [Fact]
        public void ItemClasses_AreReadFromTheItemDetails()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                // The first two rows hold item classes 1 and 2.
                DataTable classes = BaseAccess.GetRsItemCalss(ds, "1");
                Assert.Equal(new[] { 1, 2 }, new[] { Convert.ToInt32(classes.Rows[0][0]), Convert.ToInt32(classes.Rows[1][0]) });
                // GetMultiItemName returns a query text. The test appends its own WHERE for detail
                // 1 and gets the class entries' numbers and names joined by "/".
                DataTable names = SqlHelper.ExecuteDataset(ds.Connection, CommandType.Text, BaseAccess.GetMultiItemName(ds, "") + " WHERE FDetailID = 1").Tables[0];
                Assert.Equal("[C001]华东客户/[D02]销售部", names.Rows[0]["FName"]);
            }
        }

        [Fact]
        public void GetNewBillID_GrowsByOne()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                // Two calls in a row give PDA followed by consecutive numbers, so the digits after
                // the first three characters grow by 1.
                string first = CodeRule.GetNewBillID(ds);
                string second = CodeRule.GetNewBillID(ds);
                Assert.StartsWith("PDA", first);
                Assert.Equal(int.Parse(first.Substring(3)) + 1, int.Parse(second.Substring(3)));
                // several numbers at once follow one another
                Dictionary numbers = new Dictionary();
                // With MoreBillID and BillNumber 2, the numbers are returned through the ref
                // dictionary under keys 1 and 2, one after the other.
                CodeRule.GetNewBillID(ds, new Dictionary { { "FBillType", 1007101 }, { "FDate", DateTime.Now }, { "MoreBillID", true }, { "BillNumber", 2 } }, false, ref numbers);
                Assert.Equal(int.Parse(((string)numbers[1]).Substring(3)) + 1, int.Parse(((string)numbers[2]).Substring(3)));
                // a number already on a bill is passed over, the rule's other segments kept
                string month = "PK" + DateTime.Now.ToString("yyyyMM");
                // One rule includes a year and month segment, the other a fixed suffix. For each,
                // the number that would come next is written onto a bill first, so the call must
                // skip to the following counter and keep the other segments.
                foreach (var type in new[] { new { ID = 1007102, Taken = month + "0001", Next = month + "0002" }, new { ID = 1007103, Taken = "IN0001-A", Next = "IN0002-A" } })
                {
                    SqlHelper.ExecuteNonQuery(ds.Connection, CommandType.Text, "insert into ICStockBill (FInterID, FBillNo) values (@ID, @No)",
                        new System.Data.SqlClient.SqlParameter("@ID", type.ID), new System.Data.SqlClient.SqlParameter("@No", type.Taken));
                    Assert.Equal(type.Next, CodeRule.GetNewBillID(ds, new Dictionary { { "FBillType", type.ID }, { "FDate", DateTime.Now } }, true));
                }
            }
        }

        [Fact]
        public void CommandBuilder_InsertsTheAddedFields()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                // The random key keeps the new profile row from clashing with rows of earlier
                // runs.
                string key = "Insert" + Guid.NewGuid().ToString("N").Substring(0, 8);
                CommandBuilder builder = new CommandBuilder("t_SystemProfile");
                builder.AddFieldValue("FCategory", "TEST");
                builder.AddFieldValue("FKey", key);
                builder.AddFieldValue("FValue", "v1");
                // Each field added to the builder becomes a column of the insert, and reading the
                // profile back shows the row was written.
                builder.ExecuteInsert(ds);
                Assert.Equal("v1", SystemProfile.GetProfile(ds, "TEST", key));
            }
        }

        [Fact]
        public void AccountRights_ShowAUserOnlyTheAccountsCreatedForThem_AndDoNotLimitAnUncontrolledOne()
        {
            using (CDataSource pda = Login("PDA"))
            using (CDataSource guest = Login("Guest"))
            {
                // After CreateData with account 1122 among its arguments, the PDA user sees
                // exactly that one account.
                DataAccess.CreateData(pda, pda.UserID, 1, 1052, 1122, true, new Dictionary { { "ParentID", 0 } });
                string from = "";
                // The join text comes back through the ref argument and the condition as the
                // result. Both are pasted around a select on t_Account aliased a.
                string where = DataAccess.GetCheckAcctBaseRight(pda, pda.UserID, 1, ref from);
                DataTable seen = SqlHelper.ExecuteDataset(pda.Connection, CommandType.Text, "select a.FNumber from t_Account a " + from + " where " + where).Tables[0];
                Assert.Equal(1, seen.Rows.Count);
                Assert.Equal("1122", seen.Rows[0][0]);
                from = "";
                // For Guest the condition is empty, so no account is held back.
                Assert.Equal("", DataAccess.GetCheckAcctBaseRight(guest, guest.UserID, 1, ref from));
                // Clerk has no access UUID: no account is held back
                Assert.Equal("", DataAccess.GetCheckAcctBaseRight(pda, 16397, 1, ref from));
                // the item access table is joined once
                where = DataAccess.GetBaseTableNewRightCheck(pda, pda.UserID, 1, "t_Item", "FItemID", ref from, 0, "i");
                Assert.DoesNotContain("t_AccessItem2", from + where);
                // a schema on the checked table itself is a condition on its alias
                Vector checks = new Vector();
                // The checked table t_Item is both source and target under alias i. The schema
                // turns into a plain condition on i with a trailing AND, and no join text.
                checks.Add(new Dictionary { { "FBaseClassTypeID", 3000001 }, { "FSrcTableName", "t_Item" }, { "FSrcTableNameAs", "i" }, { "FTableName", "i" }, { "FFieldName", "FItemID" } });
                Assert.Equal("i.FItemClassID=1 AND\r\n", DataRightChecker.GetBaseDataRightSQL(pda, 1, checks, out from));
                Assert.Equal("", from);
                // without any item schema every item is seen
                where = DataRightChecker.GetItemDataRightSQL(guest, 1, new Dictionary { { "FTableName", "i" }, { "FFieldName", "FItemID" } }, out from);
                // The empty join and condition returned for Guest leave all 4 seeded items
                // visible.
                Assert.Equal(4, SqlHelper.ExecuteDataset(guest.Connection, CommandType.Text, "select i.FNumber from t_Item i " + from + " where " + where).Tables[0].Rows.Count);
            }
        }

        [Fact]
        public void SendMessage_ReachesEachUser()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                string topic = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
                // One message sent to two users gives two list rows joined to the message found by
                // its random topic.
                Message.SendMessage(ds, new[] { 16395, 16396 }, topic, new byte[] { 1, 2 }, 0, 0, "");
                object count = SqlHelper.ExecuteScalar(ds.Connection, CommandType.Text,
                    "select count(*) from t_MsgList l inner join t_Message m on m.FID = l.FID where m.FMesName = @T", new System.Data.SqlClient.SqlParameter("@T", topic));
                Assert.Equal(2, Convert.ToInt32(count));
            }
        }

        [Fact]
        public void Periods_ComeFromThePeriodTable()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                int period = 0;
                // The year is returned and the period number comes back through the ref argument.
                Assert.Equal(2026, Period.GetPeriod(ds, new DateTime(2026, 3, 15), ref period));
                Assert.Equal(3, period);
                DateTime start = DateTime.MinValue, end = DateTime.MinValue;
                Period.GetPeriodStartEnd(ds, 2, 2026, ref start, ref end);
                // The end of period 2 is the last day of February.
                Assert.Equal(new DateTime(2026, 2, 28), end);
                // a year past the table takes the nearest stored year's dates moved into it
                Period.GetPeriodStartEnd(ds, 2, 2028, ref start, ref end);
                // Period 2 of a year beyond the table starts on the first of February moved into
                // that year.
                Assert.Equal(new DateTime(2028, 2, 1), start);
                // Period 13 of a year gives the first day of the following year.
                Assert.Equal(new DateTime(2027, 1, 1), Period.GetPeriodDate(ds, 2026, 13));
            }
        }

        [Fact]
        public void AccessCheck_PassesAdministratorAndGrantedUser_FailsUserWithoutRights()
        {
            using (CDataSource admin = Login("Administrator"))
            using (CDataSource pda = Login("PDA"))
            using (CDataSource guest = Login("Guest"))
            {
                // Administrator and the granted PDA user pass object 100 for this right, Guest
                // does not, and PDA lacks the other right on the same object.
                Assert.True(Security.AccessCheck(admin, 100, 0, 0x200000, false, "test"));
                Assert.True(Security.AccessCheck(pda, 100, 0, 0x200000, false, "test"));
                Assert.False(Security.AccessCheck(guest, 100, 0, 0x200000, false, "test"));
                Assert.False(Security.AccessCheck(pda, 100, 0, 0x400000, false, "test"));
                // a deny row outweighs a grant of all standard rights
                Assert.False(Security.AccessCheck(pda, 101, 0, 0x400000, false, "test"));
                Assert.True(Security.AccessCheck(pda, 101, 0, 0x200000, false, "test"));
                // The overload without the bool argument throws a prompt exception instead of
                // returning false. Its message contains the object's name.
                KDExceptionPrompt e = Assert.Throws<KDExceptionPrompt>(() => Security.AccessCheck(guest, 100, 0, 0x200000, "test"));
                Assert.Contains("物料", e.Message);
            }
        }

        [Fact]
        public void Profile_IsWrittenReadAndDeleted_ButNotReadOnlyOnesByAUser()
        {
            using (CDataSource ds = Login("Administrator"))
            {
                // A second set overwrites the first, and both GetProfile and ListProfiles see the
                // new value.
                SystemProfile.SetProfile(ds, "TEST", "Mode", "1");
                SystemProfile.SetProfile(ds, "TEST", "Mode", "2");
                Assert.Equal("2", SystemProfile.GetProfile(ds, "TEST", "Mode"));
                Assert.Equal("2", SystemProfile.ListProfiles(ds, "TEST")["Mode"]);
                SystemProfile.DeleteProfile(ds, "TEST", "Mode");
                // After deletion, GetProfile falls back to the default passed in.
                Assert.Equal("d", SystemProfile.GetProfile(ds, "TEST", "Mode", "d"));
            }
            // Assert.Throws requires exactly Exception, so a subclass thrown for a user writing a
            // read-only setting would fail the test.
            using (CDataSource pda = Login("PDA"))
                Assert.Throws<Exception>(() => SystemProfile.SetProfile(pda, "GL", "LockedSetting", "0"));
        }
    }
}
