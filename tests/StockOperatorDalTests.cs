/*
 * Calls the stock data layer directly against the account database instead of going through the
 * service. The constructor sets the static BaseOperatorDal.Con before each test. The receipt test
 * reads two totals first, saves one purchase receipt, then checks the written bill and that both
 * totals grew by the same base quantity.
 */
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
    /// <summary>003 StockOperatorDal on the database stand-in's seed data.</summary>
    public class StockOperatorDalTests
    {
        public StockOperatorDalTests()
        {
            // xUnit builds a new instance for each test, so the connection is set again before
            // each one.
            BaseOperatorDal.Con = TestEnv.AcctCnnStr;
        }

        [Fact]
        public void PurchaseReceiptWritesTheBillAndUpdatesOrderAndInventory()
        {
            const string orderQty = "SELECT FStockQty FROM POOrderEntry WHERE FInterID = 101 AND FEntryID = 1";
            const string stockQty = "SELECT SUM(FQty) FROM ICInventory WHERE FItemID = 1001 AND FStockID = 11 AND FStockPlaceID = 0";
            // Reading the totals first keeps the checks valid whatever earlier tests left in the
            // shared database.
            decimal stockedBefore = TestEnv.Num(orderQty);
            decimal inventoryBefore = TestEnv.Num(stockQty);

            // 2 boxes of 10 against line 1 of purchase order 101
            NotifyMsg msg = StockOperatorDal.Purchase_Receipt(new List<Condition> { new Condition {
                FUserID = "16394", FSupplyID = "51", FDeptID = "32", FPOStyle = "16201", Fdate = "2026-02-01",
                FItemID = "1001", FQty = "2", FUnitID = "102", FDCStockID = "11", FDCSPID = "0", FAuxQtyMust = "2", FAuxPrice = "3",
                FSourTranTypeID = "71", FSourBillNo = "POORD000001", FInterID = "101", FSourEntryID = "1",
                FOrderInterID = "101", FOrderEntryID = "1", FOrderBillNo = "POORD000001" } });

            // On failure, the layer's message is shown.
            Assert.True(msg.IsSucess, msg.Msg);
            // Assert.Single requires exactly one bill line under the bill number returned in
            // msg.BillID.
            DataRow line = Assert.Single(TestEnv.Query(@"SELECT b.FTranType, b.FSupplyID, e.FQty, e.FSourTranType, e.FSourInterId, e.FSourEntryID
FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = @FBillNo", new SqlParameter("@FBillNo", msg.BillID)).Rows.Cast<DataRow>());
            Assert.Equal(1, Convert.ToInt32(line["FTranType"]));
            Assert.Equal(51, Convert.ToInt32(line["FSupplyID"]));
            // The line is stored in base units: 2 × 10 = 20.
            Assert.Equal(20m, Convert.ToDecimal(line["FQty"]));
            // The line must point back to source type 71, order 101, entry 1.
            Assert.Equal(new[] { 71, 101, 1 }, new[] { line["FSourTranType"], line["FSourInterId"], line["FSourEntryID"] }.Select(Convert.ToInt32));
            Assert.Equal(stockedBefore + 20, TestEnv.Num(orderQty));
            // The inventory key, item 1001 in stock 11 at place 0, matches FItemID, FDCStockID and
            // FDCSPID in the condition.
            Assert.Equal(inventoryBefore + 20, TestEnv.Num(stockQty));
        }
    }
}
