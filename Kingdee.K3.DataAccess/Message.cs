/*
 * Stores a message once in t_Message under a new GUID and links it to each recipient with a
 * t_msgList row carrying that same GUID. The sender is DataSource.UserID and the timestamp is the
 * local clock. The received, checked and state flags all start at 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime;

namespace Kingdee.K3.DataAccess
{
    /// <summary>
    /// 服务端消息类。向指定的用户发送消息。
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="DataSource">数据源</param>
        /// <param name="Users">用户数组</param>
        /// <param name="Topic">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="Important">重要性	0：普通；1：一般；2：重要</param>
        /// <param name="MesType">消息类型 	0：通知消息；1：提醒消息；2：预警消息</param>
        public static void SendMessage(CDataSource DataSource,int[] Users,string Topic,byte[] Content,int Important,int MesType,string WorkFlowInfo)
        {
            //first record for insert message
            string strSQL = "INSERT INTO t_Message(FID,FMesName,FMesContent,FUserFromID,FDate,FImport,FMesType,FWorkFlow,FRecieve)";
            strSQL += "VALUES(@FID,@FMesName,@FMesContent,@FUserFromID,@FDate,@FImport,@FMesType,@FWorkFlow,@FRecieve)";

            // Generated once so that the message row and every recipient row share the same FID.
            Guid gdagID = System.Guid.NewGuid();
            SqlParameter[] sqlParam = new SqlParameter[]{
                                    new SqlParameter("@FID", gdagID),
                                    new SqlParameter("@FMesName", Topic),
                                    new SqlParameter("@FMesContent",Content),
                                    new SqlParameter("@FUserFromID", DataSource.UserID),
                                    new SqlParameter("@FDate", System.DateTime.Now ),
                                    new SqlParameter("@FImport", Important),
                                    new SqlParameter("@FMesType", MesType),
                                    new SqlParameter("@FWorkFlow", WorkFlowInfo),
                                    new SqlParameter("@FRecieve", Convert.ToInt32("0")) };


            SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, strSQL, sqlParam);


            //insert to t_msgList
            strSQL = "INSERT INTO t_msgList(FID,FUserID,FChecked,FMesState)\r\n";
            strSQL += "VALUES(@FID,@FUserID,@FChecked,@FMesState)";

            // Each recipient is a separate insert issued after the message row. An empty array
            // leaves a message with no recipients, and a repeated user ID gets one row per
            // occurrence.
            foreach (int UserID in Users)
            {
                SqlParameter[] sqlPa = new SqlParameter[]{
                                    new SqlParameter("@FID", gdagID),
                                    new SqlParameter("@FUserID", UserID),
                                    new SqlParameter("@FChecked",Convert.ToInt32("0")),
                                    new SqlParameter("@FMesState", Convert.ToInt32("0"))};

                SqlHelper.ExecuteNonQuery(DataSource.Connection, CommandType.Text, strSQL, sqlPa);
            }
        }
    }
}
