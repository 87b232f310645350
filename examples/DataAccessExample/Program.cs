// Example: the jobs of 001 Kingdee.K3.DataAccess, run against the ERP database stand-in.
// Usage: DataAccessExample.exe [server [user password]]   (default 127.0.0.1,14330 sa PdaSa#2026)
using System;
using System.Data;
using Kingdee.K3;
using Kingdee.K3.DataAccess;
using KDSvrMgr = Kingdee.K3.KDSvrMgr;

namespace DataAccessExample
{
    /// <summary>
    /// Runs each job once, top to bottom, against one account; every section uses the three logins
    /// and data sources made at the start, and some steps count rows written by earlier ones.
    /// </summary>
    internal static class Program
    {
        private const string AcctNumber = "01";

        private static void Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "127.0.0.1,14330";
            // User and password are taken only when at least three arguments are given; with
            // exactly two, args[1] is ignored and both keep their defaults, so {srv, bob} still
            // uses uid sa.
            string user = args.Length > 2 ? args[1] : "sa";
            string pwd = args.Length > 2 ? args[2] : "PdaSa#2026";
            // Set on the static KDSvrMgr.Acct before any login below; the catalog is fixed to
            // AcctCtl_KEE and the connect timeout to 5 seconds.
            KDSvrMgr.Acct.CtlConnectString = "data source=" + server + ";initial catalog=AcctCtl_KEE;uid=" + user + ";pwd=" + pwd + ";Connect Timeout=5;";

            Console.WriteLine("== login");
            BaseAccess access = new BaseAccess();
            // The logins differ only in user name, each with an empty password, and each result is
            // wrapped in its own data source below.
            K3ConnectString adminCnn = access.LoginBkg("GL", "", "", AcctNumber, "Administrator", "");
            K3ConnectString pdaCnn = access.LoginBkg("GL", "", "", AcctNumber, "PDA", "");
            K3ConnectString guestCnn = access.LoginBkg("GL", "", "", AcctNumber, "Guest", "");
            Console.WriteLine("  Administrator -> UserID {0}, database {1}", adminCnn.UserID, adminCnn.GetProperty("DBName"));
            Console.WriteLine("  PDA -> UserID {0}; Guest -> UserID {1}", pdaCnn.UserID, guestCnn.UserID);

            // The three sources are disposed in reverse order when the block ends, also when an
            // exception escapes; the Close calls at its end run first.
            using (CDataSource ds = new CDataSource(adminCnn))
            using (CDataSource pda = new CDataSource(pdaCnn))
            using (CDataSource guest = new CDataSource(guestCnn))
            {
                Console.WriteLine("== data source Open/Close");
                ds.Open(); pda.Open(); guest.Open();
                Console.WriteLine("  connection state {0}", ds.Connection.State);
                ds.Close(); ds.Open();
                Console.WriteLine("  closed and opened again: {0}", ds.Connection.State);

                Console.WriteLine("== item classes");
                Console.WriteLine("  classes sharing details with class 1: {0}", Column(BaseAccess.GetRsItemCalss(ds, "1"), 0));
                Console.WriteLine("  classes used by details: {0}", Column(BaseAccess.GetItemClassIDObj(ds), 0));
                // GetMultiItemName gives SQL text, not rows; ORDER BY is appended to it, and the
                // rows must carry FDetailID, FName and FNumber, since the DataRow indexer throws
                // on a missing column.
                string sql = BaseAccess.GetMultiItemName(ds, "");
                DataTable names = SqlHelper.ExecuteDataset(ds.Connection, CommandType.Text, sql + " ORDER BY FDetailID").Tables[0];
                foreach (DataRow row in names.Rows)
                    Console.WriteLine("  detail {0}: {1}  ({2})", row["FDetailID"], row["FName"], row["FNumber"]);

                Console.WriteLine("== bill numbers");
                Console.WriteLine("  new bill number: {0}", CodeRule.GetNewBillID(ds));
                Console.WriteLine("  next bill number: {0}", CodeRule.GetNewBillID(ds));
                Dictionary byMonth = new Dictionary { { "FBillType", 1007102 }, { "FDate", DateTime.Now } };
                // C# evaluates arguments left to right, so {0} shows the first of the two numbers
                // drawn with the same settings.
                Console.WriteLine("  numbered by month: {0}, then {1}", CodeRule.GetNewBillID(ds, byMonth, true), CodeRule.GetNewBillID(ds, byMonth, true));
                Dictionary more = new Dictionary { { "FBillType", 1007101 }, { "FDate", DateTime.Now }, { "MoreBillID", true }, { "BillNumber", 3 }, { "AutoUpdateCurNo", true } };
                Dictionary numbers = new Dictionary();
                // The return value is not used; the numbers are read from the ref dictionary under
                // the int keys 1 to 3, matching BillNumber 3.
                CodeRule.GetNewBillID(ds, more, false, ref numbers);
                Console.WriteLine("  three at once: {0}, {1}, {2}", numbers[1], numbers[2], numbers[3]);
                Console.WriteLine("  after them: {0}", CodeRule.GetNewBillID(ds, new Dictionary { { "FBillType", 1007101 }, { "FDate", DateTime.Now } }, false));
                // UpdateCurNo is given BillTypeID and NewCurNo keys, where GetNewBillID was given
                // FBillType; the next call shows the number given once the current number is set
                // to 100.
                CodeRule.UpdateCurNo(ds, new Dictionary { { "BillTypeID", 1007101 }, { "NewCurNo", 100 } });
                Console.WriteLine("  after UpdateCurNo(100): {0}", CodeRule.GetNewBillID(ds, new Dictionary { { "FBillType", 1007101 }, { "FDate", DateTime.Now } }, false));
                BillCodeRuleList rules = new BillCodeRuleList { new BillCodeRule(1, "PK", "PK"), new BillCodeRule(2, "yyyymm", "202612"), new BillCodeRule(3, "1", "4") };
                Console.WriteLine("  BillCodeRuleList.GetBillNo(FNumMax 7): {0}", rules.GetBillNo(new BillCodeBy { FNumMax = 7, IsExist = true }));
                // The count below takes every t_Log row with FFunctionID PDA001, so rows from
                // earlier runs are included.
                Log.Writelog(ds, "PDA001", "1", "bill numbers issued");
                Console.WriteLine("  log rows: {0}", SqlHelper.ExecuteScalar(ds.Connection, CommandType.Text, "select count(*) from t_Log where FFunctionID='PDA001'"));

                Console.WriteLine("== max id (GetICMaxNum)");
                Console.WriteLine("  next t_Item id: {0}", CodeRule.GetMaxBillID(ds, "t_Item"));

                Console.WriteLine("== inserts");
                // Removes any Inserted row left by an earlier run, so the read-back below shows
                // this insert.
                SystemProfile.DeleteProfile(ds, "PDA", "Inserted");
                CommandBuilder builder = new CommandBuilder("t_SystemProfile");
                builder.AddFieldValue("FCategory", "PDA");
                builder.AddFieldValue("FKey", "Inserted");
                builder.AddFieldValue("FValue", "by CommandBuilder");
                Console.WriteLine("  {0}", builder.BuildInsert());
                builder.ExecuteInsert(ds);
                Console.WriteLine("  read back: {0}", SystemProfile.GetProfile(ds, "PDA", "Inserted"));

                Console.WriteLine("== data rights");
                Console.WriteLine("  IsUsed: {0}; for PDA (type 4): {1}", DataAccess.IsUsed(ds), DataAccess.IsUsed(pda, pda.UserID, 4));
                // Made on PDA's source, but counted below through ds, the administrator's
                // connection.
                DataAccess.CreateData(pda, pda.UserID, 1, 1052, 1122, true, new Dictionary { { "ParentID", 0 } });
                Console.WriteLine("  CreateData: {0} access row(s) for account 1122", SqlHelper.ExecuteScalar(ds.Connection, CommandType.Text, "select count(*) from t_AccessAccount where FItemID=1122"));
                // from is passed by ref and set back to empty before each check, so a clause from
                // one call is never carried into the next.
                string from = "";
                string where = DataAccess.GetCheckAcctBaseRight(pda, pda.UserID, 1, ref from);
                Console.WriteLine("  PDA accounts: FROM t_Account a{0} WHERE {1}", from, where);
                // from follows the alias and where follows WHERE, so where must be a non-empty
                // condition for this query to run; the Guest result is only printed, with an empty
                // one shown as (no restriction).
                Console.WriteLine("  accounts PDA sees: {0}", Column(SqlHelper.ExecuteDataset(ds.Connection, CommandType.Text, "select a.FNumber from t_Account a " + from + " where " + where).Tables[0], 0));
                from = "";
                where = DataAccess.GetCheckAcctBaseRight(guest, guest.UserID, 1, ref from);
                Console.WriteLine("  Guest accounts: FROM t_Account a{0} WHERE {1}", from, where.Length == 0 ? "(no restriction)" : where);
                from = "";
                where = DataAccess.GetBaseTableNewRightCheck(pda, pda.UserID, 1, "t_Item", "FItemID", ref from, 0, "i");
                Console.WriteLine("  PDA items: FROM t_Item i{0} WHERE {1}", from, where);
                Vector tables = new Vector();
                tables.Add("t_Account");
                Dictionary info = DataAccess.GetRowAccessInfo(pda, pda.UserID, tables);
                // The casts expect AccessInfo to hold one Dictionary per table, each with an
                // AccessTable entry; a missing level ends in an exception, not an empty print.
                Console.WriteLine("  row access of PDA: {0} table(s), access table of t_Account {1}", ((Dictionary)info["AccessInfo"]).Count, ((Dictionary)((Dictionary)info["AccessInfo"])["t_Account"])["AccessTable"]);
                string schemaFrom;
                Vector checks = new Vector();
                checks.Add(new Dictionary { { "FBaseClassTypeID", 3000001 }, { "FSrcTableName", "t_Item" }, { "FSrcTableNameAs", "i" }, { "FTableName", "i" }, { "FFieldName", "FItemID" } });
                // right sits directly before 1=1 in the query below, so it must be empty or end
                // with a joining keyword; when empty, every t_Item row passes. Line breaks are
                // replaced only in the printed copy.
                string right = DataRightChecker.GetBaseDataRightSQL(pda, 1, checks, out schemaFrom);
                Console.WriteLine("  base data right of PDA: FROM t_Item i{0} WHERE {1}1=1 -> {2}", schemaFrom, right.Replace("\r\n", " "),
                    Column(SqlHelper.ExecuteDataset(pda.Connection, CommandType.Text, "select i.FNumber from t_Item i " + schemaFrom + " where " + right + " 1=1").Tables[0], 0));
                right = DataRightChecker.GetItemDataRightSQL(pda, 1, new Dictionary { { "FTableName", "i" }, { "FFieldName", "FItemID" } }, out schemaFrom);
                Console.WriteLine("  item data right of PDA: FROM t_Item i{0} WHERE {1}", schemaFrom, right);

                Console.WriteLine("== messages");
                // The body goes in as UTF-8 bytes; PDA and Guest are both recipients.
                Message.SendMessage(ds, new[] { pda.UserID, guest.UserID }, "盘点提醒", System.Text.Encoding.UTF8.GetBytes("请今天完成盘点"), 1, 1, "");
                // Counts all of PDA's unread rows, so unread messages from earlier runs are
                // included.
                Console.WriteLine("  unread for PDA: {0}", SqlHelper.ExecuteScalar(ds.Connection, CommandType.Text,
                    "select count(*) from t_MsgList l inner join t_Message m on m.FID = l.FID where l.FUserID = " + pda.UserID + " and l.FChecked = 0"));

                Console.WriteLine("== periods");
                int year = Period.GLCurrentYear(ds), period = Period.GLCurrentPeriod(ds);
                // Both need values before they can be passed by ref; if GetPeriodStartEnd leaves
                // them, the print shows DateTime.MinValue.
                DateTime start = DateTime.MinValue, end = DateTime.MinValue;
                Period.GetPeriodStartEnd(ds, period, year, ref start, ref end);
                Console.WriteLine("  current period {0}.{1}: {2:yyyy-MM-dd} .. {3:yyyy-MM-dd}, {4} periods in the year", year, period, start, end, Period.GetPeriodCount(ds, year));
                int p = 0;
                int y = Period.GetPeriod(ds, new DateTime(2026, 3, 15), ref p);
                // Arguments are boxed left to right, so y and the first p are copied before the
                // second GetPeriod call writes p again: {1} keeps the first date's period and {3}
                // shows the second.
                Console.WriteLine("  2026-03-15 is in {0}.{1}; 2027-05-15 in {2}.{3}", y, p, Period.GetPeriod(ds, new DateTime(2027, 5, 15), ref p), p);
                Console.WriteLine("  start of period 13 of {0}: {1:yyyy-MM-dd}; end of current: {2:yyyy-MM-dd}", year, Period.GetPeriodDate(ds, year, 13), Period.GetPeriodDate(ds, 0, 0, false));
                int ny = 0, np = 0;
                Period.GetNextPeriod(year, period, ref ny, ref np, 12);
                Console.WriteLine("  next period {0}.{1}", ny, np);

                Console.WriteLine("== access control");
                // The one-argument form checks the user of ds itself; the other checks PDA's user
                // ID through the administrator's source.
                Console.WriteLine("  IsAdministrator: Administrator {0}, PDA {1}", Security.IsAdministrator(ds), Security.IsAdministrator(ds, pda.UserID));
                Console.WriteLine("  access entries of PDA on object 100: {0}", Security.GetAccessControl(ds, 100, 0, pda.UserID).Rows.Count);
                Console.WriteLine("  AccessCheck view items: Administrator {0}, PDA {1}, Guest {2}",
                    Security.AccessCheck(ds, 100, 0, 0x200000, false, "example"),
                    Security.AccessCheck(pda, 100, 0, 0x200000, false, "example"),
                    Security.AccessCheck(guest, 100, 0, 0x200000, false, "example"));
                Console.WriteLine("  CheckAuthRight 4: PDA {0}, Guest {1}", Security.CheckAuthRight(ds, pda.UserID, 4), Security.CheckAuthRight(ds, guest.UserID, 4));
                // This overload, without the bool, is called only inside try, so Guest's line is
                // printed only if it throws.
                try { Security.AccessCheck(guest, 100, 0, 0x200000, "example"); }
                catch (Exception e) { Console.WriteLine("  Guest raises: {0}", e.Message); }

                Console.WriteLine("== system profile");
                // Written twice under the same category and key, so the second read shows whether
                // 2 replaced 1.
                SystemProfile.SetProfile(ds, "PDA", "ScanMode", "1");
                Console.WriteLine("  ScanMode written 1, read {0}", SystemProfile.GetProfile(ds, "PDA", "ScanMode"));
                SystemProfile.SetProfile(ds, "PDA", "ScanMode", "2");
                Console.WriteLine("  ScanMode written 2, read {0}", SystemProfile.GetProfile(ds, "PDA", "ScanMode"));
                // The Inserted row from the inserts section is still in category PDA, so it can be
                // among those counted.
                Dictionary list = SystemProfile.ListProfiles(ds, "PDA");
                Console.WriteLine("  PDA profiles: {0}", list.Count);
                SystemProfile.DeleteProfile(ds, "PDA", "ScanMode");
                Console.WriteLine("  after delete: '{0}', default '{1}'", SystemProfile.GetProfile(ds, "PDA", "ScanMode"), SystemProfile.GetProfile(ds, "PDA", "ScanMode", "0"));
                Console.WriteLine("  server date {0:yyyy-MM-dd}", SystemProfile.GetSystemDate(ds));

                ds.Close(); pda.Close(); guest.Close();
            }
        }

        /// <summary>
        /// Joins one column of every row with ", ": rows A and B give "A, B", an empty table gives
        /// "", and a DBNull cell adds an empty item.
        /// </summary>
        private static string Column(DataTable table, int column)
        {
            string text = "";
            foreach (DataRow row in table.Rows) text += (text.Length > 0 ? ", " : "") + row[column];
            return text;
        }
    }
}
