using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Xunit;

namespace Tests
{
    /// <summary>003 SqlRemark: the save path the bills share (entries, related data, inventory, serial numbers, source bill).</summary>
    public class SqlRemarkTests
    {
        public SqlRemarkTests()
        {
            BaseOperatorDal.Con = TestEnv.AcctCnnStr;
        }

        [Fact]
        public void OtherInStockWritesEntriesInventorySerialsAndReceiptNotice()
        {
            const string noticeQty = "SELECT FStockQty, FAuxStockQty FROM POInstockEntry WHERE FInterID = 201 AND FEntryID = 2";
            const string batchQty = "SELECT ISNULL(SUM(FQty), 0) FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B2026-02' AND FKFDate = '2026-02-01'";
            DataRow noticeBefore = TestEnv.Query(noticeQty).Rows[0];
            decimal batchBefore = TestEnv.Num(batchQty);
            string sn = "T" + DateTime.Now.Ticks;

            // 1 bag (25 kg) of flour against line 2 of receipt notice 201, and one motor with a new serial number
            NotifyMsg msg = OthersInStockOperatorDal.OthersInStock(new List<Condition> {
                new Condition { FUserID = "16394", FDeptID = "32", Fdate = "2026-02-01", FItemID = "1003", FQty = "1", FUnitID = "302", FDCStockID = "12", FDCSPID = "22",
                    FBatchNo = "B2026-02", FKFDate = "2026-02-01", FKFPeriod = "365", FAuxQtyMust = "10", FAuxPrice = "75",
                    FSourTranTypeID = "72", FSourBillNo = "DD000001", FInterID = "201", FSourEntryID = "2", FOrderInterID = "101", FOrderEntryID = "2", FOrderBillNo = "POORD000001" },
                new Condition { FUserID = "16394", FItemID = "1002", FQty = "1", FUnitID = "201", FDCStockID = "12", FDCSPID = "21", FBatchNo = "", FKFDate = "", FPDASN = sn } });

            Assert.True(msg.IsSucess, msg.Msg);
            DataRow[] lines = TestEnv.Query(@"SELECT b.FInterID, b.FTranType, e.FAuxQty, e.FQty, e.FSourTranType, e.FSNListID FROM ICStockBill b
INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = @FBillNo ORDER BY e.FEntryID", new SqlParameter("@FBillNo", msg.BillID)).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(2, lines.Length);
            Assert.Equal(10, Convert.ToInt32(lines[0]["FTranType"]));
            Assert.Equal(new[] { 1m, 25m, 72m }, new[] { lines[0]["FAuxQty"], lines[0]["FQty"], lines[0]["FSourTranType"] }.Select(Convert.ToDecimal));
            Assert.Equal(batchBefore + 25, TestEnv.Num(batchQty));
            DataRow noticeAfter = TestEnv.Query(noticeQty).Rows[0];
            Assert.Equal(Convert.ToDecimal(noticeBefore["FStockQty"]) + 25, Convert.ToDecimal(noticeAfter["FStockQty"]));
            Assert.Equal(Convert.ToDecimal(noticeBefore["FAuxStockQty"]) + 1, Convert.ToDecimal(noticeAfter["FAuxStockQty"]));
            DataRow serial = Assert.Single(TestEnv.Query(@"SELECT s.FStatus, s.FStockID, s.FStockPlace, s.FInterID, l.FSNListID FROM ICSerial s
INNER JOIN ICSNList l ON l.FSerialID = s.FSerialID WHERE s.FItemID = 1002 AND s.FSerialNum = @sn", new SqlParameter("@sn", sn)).Rows.Cast<DataRow>());
            Assert.Equal(new[] { 1, 12, 21 }, new[] { serial["FStatus"], serial["FStockID"], serial["FStockPlace"] }.Select(Convert.ToInt32));
            Assert.Equal(lines[1]["FInterID"], serial["FInterID"]);
            Assert.Equal(lines[1]["FSNListID"], serial["FSNListID"]);
        }
    }
}
