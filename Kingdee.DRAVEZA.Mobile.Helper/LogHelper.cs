/*
 * Records mobile operations in an accounting database's t_Log table. WriteLog first maps an App
 * value to a function ID and to names in three languages. It then calls AddField, which adds any
 * missing columns to t_Log. A second batch registers the function in t_LogFunction if it is absent
 * and inserts a log row whose description is prefixed with the user's name. Each batch runs
 * through ExecuteNonQuery on a new connection, with the column check always first.
 */
using Kingdee.DRAVEZA.MobWeb.Utility;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Kingdee.DRAVEZA.Mobile.Helper
{
    /// <summary>
    /// 后台记录日志
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 记录日志 记录表达t_Log 以便管理用
        /// </summary>
        /// <param name="app">日志记录来着于移动哪个轻应用</param>
        /// <param name="fuserid">用户ID</param>
        /// <param name="desc">描述</param>
        /// <param name="con">连接服务器字符串</param>
        /// <returns></returns>
        public static bool WriteLog(App app, string fuserid, string desc, string con)
        {
            //功能ID
            //功能简称
            //功能ID简称
            string fid = string.Empty;
            string fname = string.Empty;
            string fnamecht = string.Empty;
            string fnameen = string.Empty;
            // Only the three defined App values set the ID and names; any other value leaves all
            // four strings empty.
            switch (app)
            {
                case App.MO100001:
                    // The function ID is the enum member name, so App.MO100002 gives "MO100002".
                    fid = app.ToString();
                    fname = "移动轻应用-移动审批";
                    fnamecht = "移動輕應用-移動審批";
                    fnameen = "MobileLigh-MobileApprove";
                    break;
                case App.MO100002:
                    fid = app.ToString();
                    fname = "移动轻应用-移动配货";
                    fnamecht = "移動輕應用-移動配貨";
                    fnameen = "MobileLigh-MobilePick";
                    break;
                case App.MO100003:
                    fid = app.ToString();
                    fname = "移动轻应用-PDA出入库";
                    fnamecht = "移動輕應用-PDA出入庫";
                    fnameen = "MobileLigh-MobileStock";
                    break;
                default:
                    break;
            }

            //添加字段
            AddField(con);

            //没有具体的模块时 需要添加在日志中功能字典中 功能名
            string sql0 = @"IF(NOT EXISTS(SELECT 1 FROM dbo.t_LogFunction WHERE FFunctionID='{0}'))
            BEGIN
            INSERT INTO dbo.t_LogFunction(FFunctionID,FFunctionName,FSubSysID,FFunctionName_Cht,FFunctionName_EN,FNeedSend,FFunctionKey) 
            VALUES ('{0}','{1}','0','{2}','{3}',NULL,NULL)
            END";
            // The ID and names are formatted straight into the SQL text. Only the fixed strings
            // from the switch reach this point.
            sql0 = string.Format(sql0, fid, fname, fnamecht, fnameen);


            // The user's name is looked up in t_User by ID. FStatement is 5, the machine and IP
            // columns hold fixed local-host values, and FIsSend and FAppVisitPos are 0. If the ID
            // has no user row, @FUserName stays NULL, and under default SQL settings the whole
            // description becomes NULL.
            string sql = string.Format(@"
                DECLARE @FUserID INT
                SET @FUserID=@UserID
                DECLARE @FUserName VARCHAR(50)
                SELECT @FUserName=FName FROM DBO.t_User WHERE FUserID=@FUserID
                INSERT INTO [dbo].[t_Log]
               ([FDate]
               ,[FUserID]
               ,[FFunctionID]
               ,[FStatement]
               ,[FDescription]
               ,[FMachineName]
               ,[FIPAddress]
               ,[FIsSend]
               ,[FAppVisitPos]
               ,[FSendDate])
         VALUES
               (GETDATE()
               ,@FUserID
               ,'{0}'
               ,5
               ,@FUserName+':'+@Desc
               ,'Localhost'
               ,'127.0.0.1'
               ,0
               ,0
               ,NULL)", fid);

            StringBuilder sb = new StringBuilder();
            sb.Append(sql0 + "\r\n");
            sb.Append(sql + "\r\n");
            string sqlAll = sb.ToString();

            // The user ID and description are passed as parameters, not formatted into the text.
            // The result is true when ExecuteNonQuery reports at least one affected row: the log row,
            // plus the t_LogFunction row on the function's first call.
            if (ExecuteNonQuery(sqlAll, con, new SqlParameter[]
                {
                    new SqlParameter("@UserID", (object)fuserid ?? DBNull.Value),
                    new SqlParameter("@Desc", desc ?? string.Empty)
                }) > 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        private static bool AddField(string con)
        {
            // Each ALTER runs only when t_Log lacks that column, so repeated calls change nothing.
            // The new columns default to 0, 0 and the current time.
            string sql = string.Format(@" IF  NOT EXISTS (SELECT   O.NAME AS HR_ATS_OriginalityCard,C.NAME AS FHostName
                                FROM SYSOBJECTS O INNER JOIN SYSCOLUMNS C ON O.ID=C.ID 
                                WHERE O.NAME= 't_Log' AND C.NAME   = 'FIsSend') 
                                Alter Table t_Log Add FIsSend bit  default 0
                                
IF  NOT EXISTS (SELECT   O.NAME AS HR_ATS_OriginalityCard,C.NAME AS FHostName
                                FROM SYSOBJECTS O INNER JOIN SYSCOLUMNS C ON O.ID=C.ID 
                                WHERE O.NAME= 't_Log' AND C.NAME   = 'FAppVisitPos') 
                                Alter Table t_Log Add FAppVisitPos smallint  default 0 
                                
IF  NOT EXISTS (SELECT   O.NAME AS HR_ATS_OriginalityCard,C.NAME AS FHostName
                                FROM SYSOBJECTS O INNER JOIN SYSCOLUMNS C ON O.ID=C.ID 
                                WHERE O.NAME= 't_Log' AND C.NAME   = 'FSendDate') 
                                Alter Table t_Log Add FSendDate smalldatetime  default getdate()  ");

            if (ExecuteNonQuery(sql, con) > 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        public static int ExecuteNonQuery(string sql, string con)
        {
            return ExecuteNonQuery(sql, con, new SqlParameter[0]);
        }

        /// <summary>
        /// Uses a new connection per call, and the command may run for up to 120 seconds. A
        /// SqlException is rethrown as a plain Exception carrying only its message, so callers
        /// cannot catch SqlException here.
        /// </summary>
        private static int ExecuteNonQuery(string sql, string con, SqlParameter[] parameters)
        {
            //返回影响的记录集行数
            using (SqlConnection conn = new SqlConnection(con))
            {
                int rowcount = 0;
                try
                {
                    conn.Open();
                    SqlCommand comm = new SqlCommand(sql, conn);
                    comm.CommandTimeout = 120;
                    comm.Parameters.AddRange(parameters);
                    rowcount = comm.ExecuteNonQuery();
                    if (comm != null)
                    {
                        comm.Dispose();
                    }
                    if (conn != null)
                    {
                        if (conn.State == System.Data.ConnectionState.Open || conn.State == System.Data.ConnectionState.Broken)
                        {
                            conn.Close();
                        }
                    }
                }
                catch (SqlException sqlException)
                {
                    throw new Exception(sqlException.Message);
                }
                return rowcount;
            }
        }
    }

    /// <summary>
    /// 指明日志来自用户行为区域
    /// </summary>
    public enum App
    {
        /// <summary>
        /// WriteLog stores this member under the mobile approval names. Each member's name doubles
        /// as its function ID in t_LogFunction and t_Log.
        /// </summary>
        MO100001,
        MO100002,//移动配货
        MO100003,//PDA出入库
        PDA,
        PDAMobile,
        Stock
    }

}
