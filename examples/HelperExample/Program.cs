// Runs each job of Kingdee.DRAVEZA.Mobile.Helper on the started stand-ins and prints what it gives.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.DRAVEZA.Mobile.Helper;
using Kingdee.K3;

namespace HelperExample
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when the accounts cannot be read and 0 otherwise, even when later sends or
        /// posts report false; an exception other than the one caught below ends the run.
        /// </summary>
        public static int Main()
        {
            // the run root: the parent of this program's folder, as DBConfig takes it
            string root = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).FullName;

            Console.WriteLine("== SqlInstanceDAL (registry)");
            Console.WriteLine("UE SQL instance and port: " + SqlInstanceDAL.GetUESQLInstanceAndPort());

            Console.WriteLine("== UEHelper.GetAcctsDataTable (DBConfig)");
            string errMsg;
            // On failure GetAcctsDataTable gives null and the reason in errMsg, which is printed
            // before exiting with 1.
            DataTable accts = UEHelper.GetAcctsDataTable(out errMsg);
            if (accts == null)
            {
                Console.WriteLine(errMsg);
                return 1;
            }
            foreach (DataRow row in accts.Rows)
                Console.WriteLine("  {0} {1} {2} {3}", row["FAcctID"], row["FAcctNumber"], row["FDBName"], row["FAcctName"]);

            Console.WriteLine("== UEHelper.GetAcctCnnStr");
            // Everything after this uses the first account's database; an empty table makes
            // Rows[0] throw.
            string dbName = accts.Rows[0]["FDBName"].ToString();
            string cnnStr = UEHelper.GetAcctCnnStr(dbName);
            // Regex.Replace is case-sensitive here, so only a key written pwd= has its value shown
            // as ***; cnnStr itself keeps the password.
            Console.WriteLine(Regex.Replace(cnnStr, "pwd=[^;]*", "pwd=***"));
            using (SqlConnection conn = new SqlConnection(cnnStr))
            {
                // Opened only to show the string connects; disposing the connection closes it.
                conn.Open();
                Console.WriteLine("opened: " + conn.Database);
            }

            Console.WriteLine("== Common.GetNewBillID (purchase receipt, bill type 1)");
            // Common.Con is a static set once here, before every Common call that follows.
            Common.Con = cnnStr;
            // Same bill type three times; the flag is false for the line printed as preview and
            // true for the two taken numbers.
            Console.WriteLine("preview: " + Common.GetNewBillID(new Dictionary { { "FBillType", "1" } }, false));
            Console.WriteLine("taken:   " + Common.GetNewBillID(new Dictionary { { "FBillType", "1" } }, true));
            Console.WriteLine("next:    " + Common.GetNewBillID(new Dictionary { { "FBillType", "1" } }, true));

            Console.WriteLine("== Common.SystemProfile / QueryToDataTable");
            Console.WriteLine("IC IndustryBillCodeOnlyBySeqNo = " + Common.SystemProfile("IC", "IndustryBillCodeOnlyBySeqNo"));
            foreach (DataRow row in Common.QueryToDataTable("SELECT FBillTypeID, FProjectVal FROM t_BillCodeRule WHERE FProjectID = 3 AND FBillTypeID = '1'").Rows)
                Console.WriteLine("next sequence of bill type {0}: {1}", row[0], row[1]);

            Console.WriteLine("== Common.ExecuteSqlWithGoUseTran");
            // Three statements separated by lines holding only GO.
            Common.ExecuteSqlWithGoUseTran("DELETE FROM t_SystemProfile WHERE FCategory = 'PDA' AND FKey = 'HelperExample'\r\nGO\r\n"
                + "INSERT INTO t_SystemProfile (FCategory, FKey, FValue) VALUES ('PDA', 'HelperExample', '1')\r\nGO\r\n"
                + "UPDATE t_SystemProfile SET FValue = '2' WHERE FCategory = 'PDA' AND FKey = 'HelperExample'");
            Console.WriteLine("after three pieces: " + Common.SystemProfile("PDA", "HelperExample"));
            try
            {
                // The second piece names a table absent from the database, so the call throws and
                // its message is printed; the read below shows whether the first piece's value 3
                // stayed.
                Common.ExecuteSqlWithGoUseTran("UPDATE t_SystemProfile SET FValue = '3' WHERE FCategory = 'PDA' AND FKey = 'HelperExample'\r\nGO\r\nSELECT 1 FROM t_NoSuchTable");
            }
            catch (Exception ex)
            {
                Console.WriteLine("failing second piece: " + ex.Message);
            }
            Console.WriteLine("after the rollback: " + Common.SystemProfile("PDA", "HelperExample"));

            Console.WriteLine("== LogHelper.WriteLog / ExecuteNonQuery");
            // No ORDER BY, so the user is whichever row the server returns first; an empty t_User
            // makes Rows[0] throw.
            string userID = Common.QueryToDataTable("SELECT TOP 1 FUserID FROM t_User").Rows[0][0].ToString();
            Console.WriteLine("WriteLog for user " + userID + ": " + LogHelper.WriteLog(App.MO100003, userID, "HelperExample", cnnStr));
            // FirstOrDefault gives null when t_Log is empty, printed as nothing after the label.
            Console.WriteLine("last t_Log row: " + Common.QueryToDataTable("SELECT TOP 1 FFunctionID, FDescription FROM t_Log ORDER BY FDate DESC").Rows
                .Cast<DataRow>().Select(r => r[0] + " " + r[1]).FirstOrDefault());
            // Only MO100003 rows still at FIsSend 0 are changed, so a rerun reports just the rows
            // written since.
            Console.WriteLine("ExecuteNonQuery rows: " + LogHelper.ExecuteNonQuery("UPDATE t_Log SET FIsSend = 1 WHERE FFunctionID = 'MO100003' AND FIsSend = 0", cnnStr));

            Console.WriteLine("== UEHelper.SendXTMsg");
            string logDir = Path.Combine(root, "log");
            Directory.CreateDirectory(logDir);
            // The outbox folder comes from PDA_OUTBOX when set, else the outbox folder under the
            // run root.
            string outbox = Environment.GetEnvironmentVariable("PDA_OUTBOX") ?? Path.Combine(root, "outbox");
            // SendXTMsg's GetAcctCnnStr call sets fAcctID from the account's row
            bool sent = UEHelper.SendXTMsg(dbName, "3,7", "PDA", "Bill WIN000001 awaits approval", "", out errMsg, 1, 1, logDir);
            Console.WriteLine("to 3,7: " + sent + " " + errMsg);
            // Files are ordered by name, not time, and the last one is printed; GetFiles throws if
            // the outbox folder does not exist.
            FileInfo message = new DirectoryInfo(outbox).GetFiles("*.txt").OrderBy(f => f.Name).LastOrDefault();
            if (message != null)
                Console.WriteLine("outbox " + message.FullName + ":\n" + File.ReadAllText(message.FullName));
            sent = UEHelper.SendXTMsg(dbName, "3;x", "PDA", "refused", "", out errMsg, 1, 1, logDir);
            Console.WriteLine("to 3;x: " + sent);
            // The daily log name uses the local date at this moment, in yyyy-MM-dd form.
            string log = Path.Combine(logDir, "KDWeiboMsg" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            Console.WriteLine("daily log " + log + ": " + (File.Exists(log) ? File.ReadAllLines(log).Length + " lines" : "missing"));

            Console.WriteLine("== UEHelper.PostData");
            // PDA_URL, when set, replaces the default service address; /ConnectTest is appended
            // either way.
            string url = (Environment.GetEnvironmentVariable("PDA_URL") ?? "http://127.0.0.1:8088/PDAService.asmx") + "/ConnectTest";
            string result;
            bool posted = UEHelper.PostData(url, "result=1", Encoding.UTF8, out result);
            Console.WriteLine("POST " + url + ": " + posted + " " + result);
            return 0;
        }
    }
}
