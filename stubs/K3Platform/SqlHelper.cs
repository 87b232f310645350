// Stand-in for the ERP platform's data helper (Kingdee.K3.SqlHelper): runs commands through System.Data.SqlClient.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Kingdee.K3
{
    public static class SqlHelper
    {
        public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connection, commandType, commandText, commandParameters, cmd =>
            {
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds);
                }
                return ds;
            });
        }

        public static int ExecuteNonQuery(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connection, commandType, commandText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>Runs the stored procedure spName with the given parameters (output parameters receive their values).</summary>
        public static int ExecuteNonQuery(SqlConnection connection, string spName, params SqlParameter[] parameterValues)
        {
            return ExecuteNonQuery(connection, CommandType.StoredProcedure, spName, parameterValues);
        }

        public static object ExecuteScalar(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connection, commandType, commandText, commandParameters, cmd => cmd.ExecuteScalar());
        }

        /// <summary>A reader over the results; when this call had to open the connection, closing the reader closes it.</summary>
        public static SqlDataReader ExecuteReader(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            bool mustClose;
            SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters, out mustClose);
            try
            {
                SqlDataReader reader = mustClose ? cmd.ExecuteReader(CommandBehavior.CloseConnection) : cmd.ExecuteReader();
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                cmd.Parameters.Clear();
                if (mustClose) connection.Close();
                throw;
            }
        }

        /// <summary>Runs one command; the parameters are released and a connection this call opened is closed again.</summary>
        private static T Execute<T>(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters, Func<SqlCommand, T> run)
        {
            bool mustClose;
            using (SqlCommand cmd = PrepareCommand(connection, commandType, commandText, commandParameters, out mustClose))
            {
                try
                {
                    return run(cmd);
                }
                finally
                {
                    cmd.Parameters.Clear();
                    if (mustClose) connection.Close();
                }
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters, out bool mustClose)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            mustClose = connection.State != ConnectionState.Open;
            if (mustClose) connection.Open();
            SqlCommand cmd = connection.CreateCommand();
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    if (p == null) continue;
                    if ((p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput) && p.Value == null)
                        p.Value = DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }
    }
}
