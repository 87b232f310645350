// Example: the 003 jobs that PDAService does not call, run as their outside caller would on the ERP database stand-in:
// shop orders made into sales outbound bills (DradefenSalesOperatorDal) and a store's request for goods (YaoHuoDanOperatorDal).
// Usage: DalExample.exe [server [user password]]   (default 127.0.0.1,14330 sa PdaSa#2026; seed: 67_dal_example.sql)
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.DRAVEZA.MobWeb.Utility;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace DalExample
{
    /// <summary>
    /// Runs two DAL jobs once against the configured database, printing each result and then
    /// reading the affected tables back with plain SELECT statements.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "127.0.0.1,14330";
            // User and password are taken only when both are given: with exactly two arguments,
            // args[1] is ignored and the defaults are used.
            string user = args.Length > 2 ? args[1] : "sa";
            string pwd = args.Length > 2 ? args[2] : "PdaSa#2026";
            // BaseOperatorDal.Con is a static value shared by every DAL call below and by Print,
            // so it must be set before the first call. With Connect Timeout=5, an unreachable
            // server fails within five seconds.
            BaseOperatorDal.Con = "data source=" + server + ";initial catalog=AIS_PDA01;uid=" + user + ";pwd=" + pwd + ";Connect Timeout=5;";
            // The run timestamp, down to the second, goes into every order and request number, so
            // the read-back queries pick out only rows made by this run.
            string day = DateTime.Now.ToString("yyyyMMddHHmmss");
            string order1 = "TB" + day + "-1", order2 = "TB" + day + "-2", order3 = "TB" + day + "-3";

            Console.WriteLine("== DradefenSalesOperatorDal.GenerateDradefenSalesDelivery: shop orders of stock MD17");
            Print("inventory of MD17 before", "SELECT FItemID, FQty FROM ICInventory WHERE FStockID = 1701 ORDER BY FItemID");
            // Order1 has two lines and order2 has one, all on MD17; order3 mixes an MD99 line with
            // an MD17 line.
            var orders = new List<DradefenSales>
            {
                Line(order1, "MD17", "1001", "20", "0.5"), Line(order1, "MD17", "1004", "2", "99"),
                Line(order2, "MD17", "1001", "5", "0.6"),
                // an order from a shop stock that does not exist: its first line fails, its second is not tried
                Line(order3, "MD99", "1001", "1", "0.5"), Line(order3, "MD17", "1004", "1", "99"),
            };
            string errMsg;
            DataTable log = DradefenSalesOperatorDal.GenerateDradefenSalesDelivery(orders, out errMsg);
            Console.WriteLine("errMsg: " + (errMsg == "" ? "(empty)" : errMsg));
            Print("log rows returned", log);
            // This one IN list filters both read-back queries, so only this run's bills and log
            // rows are shown.
            string inOrders = "('" + order1 + "', '" + order2 + "', '" + order3 + "')";
            // Joining entries to their bill header on FInterID gives one row per entry, and
            // ordering by b.FInterID keeps each bill's entries together.
            Print("sales outbound bills read back", "SELECT b.FBillNo, b.FTranType, b.FDate, b.FROB, e.FEntryID, e.FSourceBillNo, e.FItemID, e.FUnitID, e.FQty, e.FAuxPrice, e.FAmount, e.FSCStockID"
                + " FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE e.FSourceBillNo IN " + inOrders + " ORDER BY b.FInterID");
            Print("t_PDASalesLog read back", "SELECT FInterID, FSourceBillNo, FStockNumber, FItemID, FStatus, ErrMsg FROM t_PDASalesLog WHERE FSourceBillNo IN " + inOrders + " ORDER BY FInterID");
            // Printing MD17 inventory before and after lets the run's stock change be compared
            // item by item.
            Print("inventory of MD17 after", "SELECT FItemID, FQty FROM ICInventory WHERE FStockID = 1701 ORDER BY FItemID");

            Console.WriteLine("== YaoHuoDanOperatorDal.YaoHuoDan: store MD17 asks the head-office stock HQ for goods");
            string request1 = "FC" + day + "-1", request2 = "FC" + day + "-2";
            var requests = new List<YaoHuoDan>
            {
                new YaoHuoDan { FStockNumber = "MD17", FStockName = "网店仓", FSourceBillNo = request1, body = new[]
                    { new YaoHuoDanEntry { FItemID = "A.001", FDistQty = "200" }, new YaoHuoDanEntry { FItemID = "1004", FDistQty = "12" }, new YaoHuoDanEntry { FItemID = "Z.999", FDistQty = "1" } } },
                // a store stock that does not exist
                new YaoHuoDan { FStockNumber = "MD99", FStockName = "无此仓", FSourceBillNo = request2, body = new[] { new YaoHuoDanEntry { FItemID = "A.001", FDistQty = "1" } } },
            };
            // YaoHuoDan returns one log per request head, with a per-item log in body; the nested
            // loop prints each head's status and then its items.
            foreach (YaoHuoDanlog head in YaoHuoDanOperatorDal.YaoHuoDan(requests))
            {
                Console.WriteLine("  {0} {1}: {2} {3}", head.FSourceBillNo, head.FStockNumber, head.FStatus, head.ErrMsg);
                foreach (YaoHuoDanEntrylog entry in head.body)
                    Console.WriteLine("    item {0}: {1} {2}", entry.FItemID, entry.FStatus, entry.ErrMsg);
            }
            string inRequests = "('" + request1 + "', '" + request2 + "')";
            // The LEFT JOIN keeps a request row even when its FHQStockID matches no t_Stock row;
            // FHQStock then prints empty.
            Print("request bills read back", "SELECT h.FInterID, h.FBillNo, h.FStockID, h.FStockName, h.FHQStockID, s.FNumber AS FHQStock, h.FSourceBillNo"
                + " FROM t_PDAYaoHuoDan h LEFT JOIN t_Stock s ON s.FItemID = h.FHQStockID WHERE h.FSourceBillNo IN " + inRequests);
            // The INNER JOIN to t_ICItem drops any entry whose FItemID has no item row.
            Print("their entries", "SELECT e.FInterID, e.FEntryID, i.FNumber, i.FName, e.FUnitID, e.FQty FROM t_PDAYaoHuoDanEntry e INNER JOIN t_ICItem i ON i.FItemID = e.FItemID"
                + " WHERE e.FSourceBillNo IN " + inRequests + " ORDER BY e.FInterID, e.FEntryID");
            // Returns 0 whatever the jobs report; a failure shows only in the printed output, or
            // as an unhandled exception that ends the process.
            return 0;
        }

        private static DradefenSales Line(string order, string stock, string item, string qty, string price)
        {
            // Every line gets today's date as yyyy-MM-dd and FBOR "1". Quantity and price stay
            // strings exactly as passed, e.g. "20" and "0.5".
            return new DradefenSales { FSourceBillNo = order, FDateTime = DateTime.Today.ToString("yyyy-MM-dd"), FBOR = "1", FStockNumber = stock, FItemID = item, FQty = qty, FPrice = price };
        }

        private static void Print(string title, string sql)
        {
            // Runs the query through a new SQLDBHelper on the shared connection string, so Con
            // must already be set.
            Print(title, new SQLDBHelper(BaseOperatorDal.Con).QueryToDataTable(sql));
        }

        private static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ":");
            // Each row prints as its column values joined by " | ", in SELECT order, with no
            // header line.
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
        }
    }
}
