// Stand-in for the ERP platform's log service (Kingdee.K3.FIG.Fileservice.BaseLog): writes one row to the account database's t_Log.
using System;
using System.Data.SqlClient;

namespace Kingdee.K3.FIG.Fileservice
{
    public class BaseLog
    {
        public void Writelog(K3ConnectString connectString, string FFunctionID, string FStatement, string Description, string sMachineName, string sIPAddress)
        {
            using (SqlConnection cnn = new SqlConnection(connectString.ConStr))
            using (SqlCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO t_Log (FDate, FUserID, FFunctionID, FStatement, FDescription, FMachineName, FIPAddress) " +
                    "VALUES (GETDATE(), @FUserID, @FFunctionID, @FStatement, @FDescription, @FMachineName, @FIPAddress)";
                cmd.Parameters.AddWithValue("@FUserID", connectString.UserID);
                cmd.Parameters.AddWithValue("@FFunctionID", FFunctionID ?? "");
                cmd.Parameters.AddWithValue("@FStatement", FStatement ?? "");
                cmd.Parameters.AddWithValue("@FDescription", Description ?? "");
                cmd.Parameters.AddWithValue("@FMachineName", string.IsNullOrEmpty(sMachineName) ? Environment.MachineName : sMachineName);
                cmd.Parameters.AddWithValue("@FIPAddress", sIPAddress ?? "");
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
