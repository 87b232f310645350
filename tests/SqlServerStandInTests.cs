using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Tests
{
    /// <summary>The ERP database stand-in, reached through System.Data.SqlClient as the service reaches it.</summary>
    public class SqlServerStandInTests
    {
        [Fact]
        public void LoginTakesTheRightPasswordOnly()
        {
            using (var cnn = new SqlConnection(TestEnv.AcctCnnStr))
            {
                cnn.Open();
                Assert.Equal("AIS_PDA01", cnn.Database);
            }
            var wrong = new SqlConnection(TestEnv.CtlCnnStr.Replace(TestEnv.Password, "wrong"));
            Assert.Equal(18456, Assert.Throws<SqlException>(() => wrong.Open()).Number);
        }

        [Fact]
        public void BatchWithVariablesTempTableAndChainedUpdateReturnsItsRows()
        {
            const string sql = @"DECLARE @v int
IF OBJECT_ID('tempdb..#t') IS NOT NULL DROP TABLE #t
CREATE TABLE #t (FID int IDENTITY(1,1), FName nvarchar(20), FNum int)
INSERT INTO #t (FName, FNum) VALUES ('a', 10)
INSERT INTO #t (FName, FNum) VALUES ('b', 20)
UPDATE #t SET @v = FNum = FNum + 1 WHERE FName = 'b'
IF @v > 20
    SELECT FID, FName, FNum, @v AS FLast FROM #t ORDER BY FID
ELSE
    SELECT 0 AS FID";
            DataTable table = TestEnv.Query(sql);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { 1, "a", 10, 21 }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { 2, "b", 21, 21 }, table.Rows[1].ItemArray);
        }

        [Fact]
        public void InsertInRolledBackTransactionIsGoneAfter()
        {
            const string count = "SELECT COUNT(*) FROM t_ad_kdAccount_gl WHERE FAcctNumber = @num";
            using (var cnn = new SqlConnection(TestEnv.CtlCnnStr))
            {
                cnn.Open();
                using (SqlTransaction tran = cnn.BeginTransaction())
                {
                    var insert = new SqlCommand("INSERT INTO t_ad_kdAccount_gl (FAcctID, FAcctNumber, FAcctName) VALUES (@id, @num, @name)", cnn, tran);
                    insert.Parameters.AddWithValue("@id", 990);
                    insert.Parameters.AddWithValue("@num", "T990");
                    insert.Parameters.AddWithValue("@name", "回滚");
                    Assert.Equal(1, insert.ExecuteNonQuery());
                    var inside = new SqlCommand(count, cnn, tran);
                    inside.Parameters.AddWithValue("@num", "T990");
                    Assert.Equal(1, inside.ExecuteScalar());
                    tran.Rollback();
                }
                var after = new SqlCommand(count, cnn);
                after.Parameters.AddWithValue("@num", "T990");
                Assert.Equal(0, after.ExecuteScalar());
            }
        }
    }
}
