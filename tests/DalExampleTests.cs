/*
 * These tests call the data-access classes directly, without going through the service, after
 * pointing the static BaseOperatorDal.Con at the account database. Each order gets a fresh
 * Guid-based source number, so earlier runs' rows never match the queries. The tests check the
 * returned logs first, then read the resulting bills and the inventory back through TestEnv. They
 * cover sales outbound generation per shop order, refusal of negative stock, concurrent bill
 * numbering, and store requests becoming head office requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.K3;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Xunit;

namespace Tests
{
    /// <summary>The 003 jobs an outside caller runs (examples/DalExample) on shop stock MD17 of the seed (67_dal_example.sql).</summary>
    public class DalExampleTests
    {
        public DalExampleTests()
        {
            // Con is static and shared, so it is set again before each test.
            BaseOperatorDal.Con = TestEnv.AcctCnnStr;
        }

        /// <summary>
        /// Builds one shop order line with a fixed date, FBOR "1", and all values passed as
        /// strings.
        /// </summary>
        private static DradefenSales Line(string order, string stock, string item, string qty, string price)
        {
            return new DradefenSales { FSourceBillNo = order, FDateTime = "2026-03-02", FBOR = "1", FStockNumber = stock, FItemID = item, FQty = qty, FPrice = price };
        }

        [Fact]
        public void ShopOrdersBecomeSalesOutboundBillsAndAFailedOrderIsNotGenerated()
        {
            // The failing order shares the good order's prefix, so one IN query below finds rows
            // of either.
            string good = "T17-" + Guid.NewGuid().ToString("N"), bad = good + "-X";
            const string inventory = "SELECT FQty FROM ICInventory WHERE FItemID = 1004 AND FStockID = 1701";
            // The inventory is read before the call, so the check below depends only on this
            // call's change and not on earlier runs.
            decimal before = TestEnv.Num(inventory);

            string errMsg;
            // The bad order has a line with the unknown stock MD99 followed by an otherwise valid
            // line.
            DataTable log = DradefenSalesOperatorDal.GenerateDradefenSalesDelivery(new List<DradefenSales>
                { Line(good, "MD17", "1004", "2", "99"), Line(bad, "MD99", "1004", "1", "99"), Line(bad, "MD17", "1004", "1", "99") }, out errMsg);

            // The log has one row per line, in the order given. The bad order's valid second line
            // is refused only because its order already has a failed line, so no part of that
            // order is generated.
            Assert.Equal(new[] { good + " Successful ", bad + " Failed 店铺仓库或者物料不存在！", bad + " Failed 此源单已有失败分录！" },
                log.Rows.Cast<DataRow>().Select(r => r["FSourceBillNo"] + " " + r["FStatus"] + " " + r["ErrMsg"]));
            DataTable bills = TestEnv.Query("SELECT b.FBillNo, b.FTranType, e.FQty, e.FAmount, e.FSCStockID, e.FSourceBillNo FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID"
                + " WHERE e.FSourceBillNo IN ('" + good + "', '" + bad + "')");
            // Only the good order produced a bill line.
            Assert.Single(bills.Rows);
            Assert.StartsWith("XOUT", bills.Rows[0]["FBillNo"].ToString());
            // Amount 198 = 2 × 99. Stock 1701 is the ID behind MD17.
            Assert.Equal(new object[] { 21, 2m, 198m, 1701, good }, new object[] { Convert.ToInt32(bills.Rows[0]["FTranType"]), Convert.ToDecimal(bills.Rows[0]["FQty"]),
                Convert.ToDecimal(bills.Rows[0]["FAmount"]), Convert.ToInt32(bills.Rows[0]["FSCStockID"]), bills.Rows[0]["FSourceBillNo"] });
            // The shop stock drops by exactly the 2 shipped.
            Assert.Equal(before - 2, TestEnv.Num(inventory));
        }

        [Fact]
        public void ShopOrdersBeyondTheShopStockAreRefused()
        {
            // MD17 holds 50 shirts 1004 and no flour 1003, which stock 02 holds
            string order = "T17-" + Guid.NewGuid().ToString("N");
            // Asking for 51 against the 50 on hand, or for an item the shop stock has none of,
            // fails the same negative-stock check.
            foreach (string[] item in new[] { new[] { "1004", "51" }, new[] { "1003", "1" } })
            {
                string errMsg;
                DradefenSalesOperatorDal.GenerateDradefenSalesDelivery(new List<DradefenSales> { Line(order, "MD17", item[0], item[1], "1") }, out errMsg);
                Assert.StartsWith("审核失败，以下物料(代码 名称)所属仓库不能为负库存！", errMsg);
            }
            // Neither refused attempt left a bill entry for the order.
            Assert.Empty(TestEnv.Query("SELECT FInterID FROM ICStockBillEntry WHERE FSourceBillNo = '" + order + "'").Rows);
        }

        [Fact]
        public void BillNumbersTakenAtOnceDiffer()
        {
            string[] numbers = new string[8];
            // Eight numbers are requested concurrently for the same bill type and must all differ.
            Parallel.For(0, numbers.Length, i =>
            {
                BaseOperatorDal.Con = TestEnv.AcctCnnStr;   // as each request of the service sets its own
                numbers[i] = BaseOperatorDal.GetNewBillID(new Dictionary { { "FBillType", "1005457" }, { "FDate", DateTime.Now } }, true);
            });
            Assert.Equal(numbers.Length, numbers.Distinct().Count());
        }

        [Fact]
        public void StoreRequestBecomesAYaoHuoDanOnTheHeadOfficeStock()
        {
            string request = "T17-" + Guid.NewGuid().ToString("N"), unknown = request + "-X";
            // The first request names a known stock with one known and one unknown item. The
            // second names an unknown stock with no lines.
            List<YaoHuoDanlog> logs = YaoHuoDanOperatorDal.YaoHuoDan(new List<YaoHuoDan>
            {
                new YaoHuoDan { FStockNumber = "MD17", FStockName = "网店仓", FSourceBillNo = request,
                    body = new[] { new YaoHuoDanEntry { FItemID = "A.001", FDistQty = "200" }, new YaoHuoDanEntry { FItemID = "Z.999", FDistQty = "1" } } },
                new YaoHuoDan { FStockNumber = "MD99", FSourceBillNo = unknown, body = new YaoHuoDanEntry[0] },
            });

            // An unknown item fails only its own line while the request still succeeds. An unknown
            // stock fails the whole request, and its empty line list leaves a trailing space after
            // the message.
            Assert.Equal(new[] { request + " Successful  A.001 Successful ; Z.999 Failed 物料Z.999不存在！", unknown + " Failed 仓库MD99不存在！ " },
                logs.Select(h => h.FSourceBillNo + " " + h.FStatus + " " + h.ErrMsg + " " + string.Join("; ", h.body.Select(e => e.FItemID + " " + e.FStatus + " " + e.ErrMsg))));
            // Joining t_Stock on FHQStockID gives the number of the head office stock the request
            // is drawn on.
            DataTable bill = TestEnv.Query("SELECT h.FBillNo, h.FStockID, s.FNumber, e.FEntryID, e.FItemID, e.FQty FROM t_PDAYaoHuoDan h INNER JOIN t_Stock s ON s.FItemID = h.FHQStockID"
                + " INNER JOIN t_PDAYaoHuoDanEntry e ON e.FInterID = h.FInterID WHERE h.FSourceBillNo IN ('" + request + "', '" + unknown + "')");
            Assert.Single(bill.Rows);
            Assert.StartsWith("YHD", bill.Rows[0]["FBillNo"].ToString());
            // The single entry is A.001 (item 1001) with quantity 200, numbered 1, on store stock
            // 1701 with head office stock number HQ.
            Assert.Equal("1701 HQ 1 1001 200", string.Join(" ", Convert.ToInt32(bill.Rows[0]["FStockID"]), bill.Rows[0]["FNumber"], Convert.ToInt32(bill.Rows[0]["FEntryID"]),
                Convert.ToInt32(bill.Rows[0]["FItemID"]), Convert.ToDecimal(bill.Rows[0]["FQty"]).ToString("0")));
        }
    }
}
