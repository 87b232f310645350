/*
 * Runs SQL on one connection string: a query into a DataTable, a statement, and a script whose
 * pieces are split on GO lines and run in one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Kingdee.DRAVEZA.MobWeb.Utility
{
    public class SQLDBHelper
    {
        private readonly string connectionString;

        public SQLDBHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataTable QueryToDataTable(string sql)
        {
            DataTable dataTable = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
            {
                adapter.Fill(dataTable);
            }
            return dataTable;
        }

        public void ExecuteSQL(string sql)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand comm = new SqlCommand(sql, conn))
            {
                conn.Open();
                comm.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A line holding only GO ends a piece; all pieces commit together or none does.
        /// </summary>
        public void ExecuteSqlWithGoUseTran(string sql)
        {
            string[] pieces = Regex.Split(sql, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string piece in pieces)
                    {
                        if (piece.Trim().Length == 0)
                            continue;
                        using (SqlCommand comm = new SqlCommand(piece, conn, tran))
                        {
                            comm.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }
        }
    }
}
