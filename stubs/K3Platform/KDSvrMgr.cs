// Stand-in for the ERP server manager (Kingdee.K3.KDSvrMgr): answers account lists and logons from the account-control database.
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Kingdee.K3.KDSvrMgr
{
    public class Acct
    {
        /// <summary>
        /// Connection string of the account-control database (AcctCtl_KEE) this stand-in reads;
        /// by default the environment variable KDSVRMGR_ACCTCTL.
        /// </summary>
        public static string CtlConnectString = Environment.GetEnvironmentVariable("KDSVRMGR_ACCTCTL");

        /// <summary>The accounts of the control database (FAcctID, FAcctNumber, FAcctName, FDBName).</summary>
        public DataTable GetCompanyAcctList(string CompanyNum, string CompanyPwd)
        {
            DataTable dt = new DataTable();
            using (SqlConnection cnn = new SqlConnection(CtlConnectString))
            using (SqlDataAdapter da = new SqlDataAdapter("SELECT FAcctID, FAcctNumber, FAcctName, FDBName FROM t_ad_kdAccount_gl", cnn))
            {
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Logs a user on to the account whose FAcctID is LogonInfo["DbName"]. Returns { 1, props string }
        /// on success, { 0, message } otherwise. The user must exist in the account's t_User; the
        /// password is not checked, as t_User keeps it only in a form this stand-in cannot compute.
        /// </summary>
        public ArrayList Logon(Dictionary LogonInfo)
        {
            ArrayList result = new ArrayList();
            string dbName = null;
            using (SqlConnection cnn = new SqlConnection(CtlConnectString))
            using (SqlCommand cmd = new SqlCommand("SELECT FDBName FROM t_ad_kdAccount_gl WHERE FAcctID = @FAcctID", cnn))
            {
                cmd.Parameters.AddWithValue("@FAcctID", Convert.ToInt32(LogonInfo["DbName"]));
                cnn.Open();
                object o = cmd.ExecuteScalar();
                if (o != null && o != DBNull.Value) dbName = o.ToString();
            }
            if (dbName == null)
            {
                result.Add(0);
                result.Add("Account not found");
                return result;
            }

            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(CtlConnectString);
            csb.InitialCatalog = dbName;
            object userID;
            string userName = Convert.ToString(LogonInfo["User"]);
            using (SqlConnection cnn = new SqlConnection(csb.ConnectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT FUserID FROM t_User WHERE FName = @FName", cnn))
            {
                cmd.Parameters.AddWithValue("@FName", userName);
                cnn.Open();
                userID = cmd.ExecuteScalar();
            }
            if (userID == null || userID == DBNull.Value)
            {
                result.Add(0);
                result.Add("User not found");
                return result;
            }

            result.Add(1);
            result.Add("ConnectString={" + csb.ConnectionString + "};UserName=" + userName + ";UserID=" + userID +
                ";DBName=" + dbName + ";SubID=" + LogonInfo["SubID"] + ";Language=" + LogonInfo["Language"] +
                ";IP=" + LogonInfo["IP"] + ";MachineName=" + LogonInfo["MachineName"]);
            return result;
        }
    }
}
