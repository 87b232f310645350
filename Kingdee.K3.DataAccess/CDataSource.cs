/*
 * Wraps a K3ConnectString with a SqlConnection that Open creates whenever none is open and exposes
 * through Connection for every query in this namespace. Open can switch the session to READ
 * UNCOMMITTED, either from its argument or from the flag set by SetDirtyRead.
 * UnCommitedTransaction lazily begins one READ UNCOMMITTED transaction and keeps returning it until Close.
 * Close and Dispose close an open connection. Failures while opening or closing are rethrown as
 * KDExceptionDatabase with a localized message.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Kingdee.K3.DataAccess
{
    /// <summary>
    /// 连接目标数据库用的数据连接对象。类似于.NET数据访问对象中的SQLConnection
    /// </summary>
    public class CDataSource : K3ConnectString, IDisposable
    {
        private SqlConnection m_Connection = null;
        private SqlTransaction m_SqlTransaction = null;
        /// <summary>
        /// Read only by the parameterless Open, so SetDirtyRead must be called before that Open to
        /// have any effect.
        /// </summary>
        private bool m_bIsDirtyRead;

        /// <summary>
        /// 使用现有传进的K3ConnectString对象创建一个新的CDataSource对象
        /// </summary>
        /// <param name="K3Cnn">要复制的K3ConnectString对象</param>
        public CDataSource(K3ConnectString K3Cnn)
            : base((null == K3Cnn) ? "" : K3Cnn.PropsString)
        {
        }
        /// <summary>
        /// 使用指定的连接属性串PropsString创建一个新的CDataSource对象。用户可以调用Open和Close方法打开和关闭对数据库的连接 
        /// </summary>
        /// <param name="PropsString">数据库连接属性串</param>
        public CDataSource(String PropsString)
            : base(PropsString)
        {
        }
        
        /// <summary>
        /// 打开当前数据源对应的数据库连接。一般情况下，在您做任何与数据库操作之前应该首先调用此函数打开连接。
        /// </summary>
        public void Open(bool bDirtyRead)
        {
            try
            {
                // A connection is built when none is open (first call, after Close or after a
                // failed Open); while one is open, later calls return at once, even when
                // bDirtyRead differs.
                if (null == m_Connection || m_Connection.State == ConnectionState.Closed)
                {
                    m_Connection = new SqlConnection();
                    m_Connection.ConnectionString = ConStr;
                    m_Connection.Open();
                    if (bDirtyRead)   //如果当前为要求脏读取，则设置连接支持脏读取 
                    {
                        SqlCommand cmd = m_Connection.CreateCommand();
                        // Issued as a session statement, so the isolation level holds for every
                        // later command on this connection.
                        cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception is replaced by code 000352, and only its Source is
                // carried over.
                m_Connection.Close(); 
                throw new KDExceptionDatabase(
                    "000352",
                    e.Source,
                     ResManager.LoadKDString("数据库访问异常，请联系管理员，检查是否连接关闭！", "007004015857", Language, SubSystemType.BOS, new object[0]));
            }

        }

        public SqlConnection Connection
        {
            get
            {
                // Null until Open has run.
                return m_Connection;
            }
        }

        
        /// <summary>
        /// 如果需要使用临时事务来进行数据库操作线使用这个
        /// </summary>
        public SqlTransaction UnCommitedTransaction
        {
            get
            {
                if (null == m_SqlTransaction)
                {
                    // Needs an open connection. The first access starts the transaction, and later
                    // accesses return the same object until Close.
                    m_SqlTransaction = Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                }
                return m_SqlTransaction;
            }
        }

        public void SetDirtyRead(bool isDirtyRead)
        {
            this.m_bIsDirtyRead = isDirtyRead;
        }

        #region IDisposable 成员

        public virtual void Dispose()
        {
            // Disposing only closes the connection through Close.
            this.Close();
        }

        #endregion

        /// <summary>
        /// 打开当前数据源对应的数据库连接。一般情况下，在您做任何与数据库操作之前应该首先调用此函数打开连接。
        /// </summary>
        public void Open()
        {
            try
            {
                if (null == m_Connection || m_Connection.State == ConnectionState.Closed)
                {
                    m_Connection = new SqlConnection();
                    m_Connection.ConnectionString = ConStr;
                    m_Connection.Open();
                    // Same steps as Open(bool), with the isolation choice taken from
                    // m_bIsDirtyRead.
                    if (this.m_bIsDirtyRead)   //如果当前为要求脏读取，则设置连接支持脏读取 
                    {
                        SqlCommand cmd = m_Connection.CreateCommand();
                        cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                m_Connection.Close(); 
                throw new KDExceptionDatabase(
                    "000352",
                    e.Source,
                     ResManager.LoadKDString("数据库访问异常，请联系管理员，检查是否连接关闭！", "007004015857", Language, SubSystemType.BOS, new object[0]));
            }
        }

        /// <summary>
        /// 关闭数据库连接（默认）
        /// </summary>
        public void Close()
        {
            try
            {
                // m_Connection stays set; a later Open finds it closed and opens a new one.
                if ((m_Connection != null) && (m_Connection.State == ConnectionState.Open))
                {
                    m_Connection.Close();
                    m_SqlTransaction = null;
                }
            }
            catch (Exception e)
            {
                // Close failures use code 000353, separate from the open-time code 000352.
                throw new KDExceptionDatabase(
                    "000353",
                    e.Source,
                     ResManager.LoadKDString("数据库访问异常，请联系管理员，检查是否连接关闭！", "007004015857", Language, SubSystemType.BOS, new object[0]));
            }
        }
    }
}
