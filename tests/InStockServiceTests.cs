/*
 * Drives purchase receipt and product in-stock through the running web service, then checks the
 * rows the saves wrote. Read-only tests call lookup methods and use Values to pull one field, as
 * text, from every row of the returned JSON list. Save tests post lines through Save, which wraps
 * them for user 16394 and fails with the service's own message when IsSucess is false. Save tests
 * read quantities with TestEnv.Num before and after the save and compare the differences, so they
 * hold whatever earlier runs left behind.
 */
using System.Linq;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>Purchase receipt and product in-stock through the started service, on the bills of 62_instock.sql.</summary>
    public class InStockServiceTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so TestEnv.UseAccount runs before every test
        /// in this class.
        /// </summary>
        public InStockServiceTests()
        {
            TestEnv.UseAccount();
        }

        static string[] Values(JsonData list, string name)
        {
            // Rows are read in list order, so tests can compare against an ordered array.
            return Enumerable.Range(0, list.Count).Select(i => list[i][name].ToString()).ToArray();
        }

        static string Save(string method, string lines)
        {
            // The returned BillID is the new bill's number, and callers use it in WHERE FBillNo
            // clauses.
            JsonData msg = TestEnv.Data(method, "{\"UserID\":\"16394\",\"Data\":[" + lines + "]}");
            Assert.True((bool)msg["IsSucess"], msg["Msg"].ToString());
            return msg["BillID"].ToString();
        }

        [Fact]
        public void PurchaseSourcesGiveTheOpenOrdersAndNoticesWithTheirLines()
        {
            JsonData types = TestEnv.Data("Get_FsourTranType");
            // Exactly two source types are expected, in this order.
            Assert.Equal(new[] { "71", "72" }, Values(types, "FSourTranTypeID"));
            Assert.Equal(new[] { TestEnv.Enc("采购订单"), TestEnv.Enc("收料通知单") }, Values(types, "FName"));
            Assert.Contains("POORD120001", Values(TestEnv.Data("GetPOOrderInfo"), "FSourBillNo"));
            Assert.Contains("DD120001", Values(TestEnv.Data("Get_POInstock_No"), "FSourBillNo"));

            JsonData order = TestEnv.Data("GetPOOrderInfoByID", "{\"Data\":{\"FBillNo\":\"POORD120001\"}}");
            Assert.Equal(new[] { "1001", "1003" }, Values(order, "FItemID"));
            // FAuxQty arrives as a JSON double, and casting it through double to decimal lets it
            // compare exactly with 100m.
            Assert.Equal(100m, (decimal)(double)order[0]["FAuxQty"]);
            Assert.Equal(new object[] { TestEnv.Enc("POORD120001"), TestEnv.Enc("华东五金"), "12101", "2" },
                new object[] { order[1]["FSourBillNo"].ToString(), order[1]["FCustID_DSPName"].ToString(), order[1]["FInterID"].ToString(), order[1]["FSourEntryID"].ToString() });

            // The notice lines also carry the batch, the target stock, and the ID and number of
            // the order they came from. The receipt test below sends these values back.
            JsonData notice = TestEnv.Data("Get_POInstock", "{\"Data\":{\"FBillNo\":\"DD120001\"}}");
            Assert.Equal(new[] { "1001", "1003" }, Values(notice, "FItemID"));
            Assert.Equal(60m, (decimal)(double)notice[0]["FAuxQty"]);
            Assert.Equal(new object[] { TestEnv.Enc("B12-01"), "12", "12101", TestEnv.Enc("POORD120001") },
                new object[] { notice[1]["FBatchNo"].ToString(), notice[1]["FDCStockID"].ToString(), notice[1]["FOrderInterID"].ToString(), notice[1]["FOrderBillNo"].ToString() });
        }

        [Fact]
        public void PurchaseReceiptFromANoticeWritesTheBillAndMovesNoticeOrderAndInventory()
        {
            const string notice = "SELECT FStockQty FROM POInstockEntry WHERE FInterID = 12201 AND FEntryID = 2";
            const string order = "SELECT FStockQty FROM POOrderEntry WHERE FInterID = 12101 AND FEntryID = 2";
            const string stock = "SELECT ISNULL(SUM(FQty), 0) FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B12-01'";
            // Reading all three figures before the save makes the later checks relative, so they
            // do not depend on seeded totals.
            decimal noticeBefore = TestEnv.Num(notice), orderBefore = TestEnv.Num(order), stockBefore = TestEnv.Num(stock);

            // one bag (25 kg) of flour from line 2 of DD120001, which came from line 2 of POORD120001
            string billNo = Save("Purchase_Receipt", "{\"FSupplyID\":\"51\",\"FDeptID\":\"32\",\"FPOStyle\":\"16201\",\"FItemID\":\"1003\",\"FQty\":\"1\",\"FUnitID\":\"302\","
                + "\"FDCStockID\":\"12\",\"FDCSPID\":\"22\",\"FBatchNo\":\"B12-01\",\"FKFDate\":\"2026-02-10\",\"FKFPeriod\":\"365\",\"FAuxQtyMust\":\"1\",\"FAuxPrice\":\"75\","
                + "\"FSourTranTypeID\":\"72\",\"FSourBillNo\":\"DD120001\",\"FInterID\":\"12201\",\"FSourEntryID\":\"2\",\"FOrderInterID\":\"12101\",\"FOrderEntryID\":\"2\",\"FOrderBillNo\":\"POORD120001\"}");

            // The join fragment selects the saved bill's lines by number and is extended with
            // conditions below.
            string bill = " FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + billNo + "'";
            // Exactly one line must match: FTranType 1, selected source 72 (the notice), both
            // source and order links, and FQty 25. The quantity sent was 1 in unit 302, so the
            // stored base quantity is 1 × 25 = 25.
            Assert.Equal(1, TestEnv.Num("SELECT COUNT(*)" + bill + " AND b.FTranType = 1 AND b.FSupplyID = 51 AND b.FSelTranType = 72"
                + " AND e.FSourInterId = 12201 AND e.FSourEntryID = 2 AND e.FOrderInterID = 12101 AND e.FQty = 25"));
            // The same 25 is added to the notice line, the order line and the inventory row, each
            // counted once.
            Assert.Equal(noticeBefore + 25, TestEnv.Num(notice));
            Assert.Equal(orderBefore + 25, TestEnv.Num(order));
            Assert.Equal(stockBefore + 25, TestEnv.Num(stock));
        }

        [Fact]
        public void ReceiptFromAnUnknownOrderIsRefused()
        {
            // The number POORD129999 does not belong to interior ID 12101. The save is refused
            // with a message compared through TestEnv.Enc.
            JsonData msg = TestEnv.Data("Purchase_Receipt", "{\"UserID\":\"16394\",\"Data\":[{\"FItemID\":\"1001\",\"FQty\":\"1\",\"FUnitID\":\"101\",\"FDCStockID\":\"11\","
                + "\"FDCSPID\":\"0\",\"FSourTranTypeID\":\"71\",\"FSourBillNo\":\"POORD129999\",\"FInterID\":\"12101\",\"FSourEntryID\":\"1\"}]}");
            Assert.False((bool)msg["IsSucess"]);
            Assert.Equal(TestEnv.Enc("订单信息未找到!"), msg["Msg"].ToString());
        }

        [Fact]
        public void ProductSourcesGiveTheOpenTasksAndReportsWithTheirLines()
        {
            // Three product source types are expected, in this order.
            Assert.Equal(new[] { "81", "85", "551" }, Values(TestEnv.Data("Get_ProductIn_FSourTranType"), "FSourTranTypeID"));
            // The JustID lists return plain numbers, while the full lists return them through
            // TestEnv.Enc.
            Assert.Contains("WORK120003", Values(TestEnv.Data("Get_Product_ICMO_JustID"), "FSourBillNo"));
            Assert.Contains(TestEnv.Enc("WORK120003"), Values(TestEnv.Data("Get_Product_ICMO"), "FSourBillNo"));
            Assert.Contains("GXHB120001", Values(TestEnv.Data("Get_Product_ICMORpt_JustID"), "FSourBillNo"));
            Assert.Contains(TestEnv.Enc("GXHB120001"), Values(TestEnv.Data("Get_Product_ICMORpt"), "FSourBillNo"));

            // A lookup by number returns the single task row with its type 85, item, quantity 8,
            // batch and item name.
            JsonData task = TestEnv.Data("Get_Product_ICMO_WithID", "{\"Data\":{\"FSourBillNo\":\"WORK120003\"}}");
            Assert.Equal(1, task.Count);
            Assert.Equal(new object[] { "12403", "85", "1003", 8m, TestEnv.Enc("B12-03"), TestEnv.Enc("面粉") },
                new object[] { task[0]["FInterID"].ToString(), task[0]["FSourTranTypeID"].ToString(), task[0]["FItemID"].ToString(),
                    (decimal)(double)task[0]["FAuxQty"], task[0]["asFBatchNo"].ToString(), task[0]["FItemName"].ToString() });

            JsonData report = TestEnv.Data("Get_Product_ICMORpt_WithID", "{\"Data\":{\"FSourBillNo\":\"GXHB120001\"}}");
            // The report returns one row per entry, and row 2 links back to task 12403
            // (WORK120003) with quantity 3.
            Assert.Equal(new[] { "1", "2" }, Values(report, "FSourEntryID"));
            Assert.Equal(new object[] { "12501", "551", "12403", TestEnv.Enc("WORK120003"), 3m },
                new object[] { report[1]["FInterID"].ToString(), report[1]["FSourTranTypeID"].ToString(), report[1]["FICMOInterID"].ToString(),
                    report[1]["FICMOBillNo"].ToString(), (decimal)(double)report[1]["FAuxQty"] });
            // Bill numbers containing an apostrophe return an empty list rather than an error.
            Assert.Equal(0, TestEnv.Data("Get_Product_ICMO_WithID", "{\"Data\":{\"FSourBillNo\":\"WORK'1\"}}").Count);
            Assert.Equal(0, TestEnv.Data("Get_Product_ICMORpt_WithID", "{\"Data\":{\"FSourBillNo\":\"GXHB'1\"}}").Count);
        }

        [Fact]
        public void ProductInStockFromATaskWritesTheBillAndMovesTaskAndInventory()
        {
            const string task = "SELECT FStockQty FROM ICMO WHERE FInterID = 12401";
            const string stock = "SELECT ISNULL(SUM(FQty), 0) FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B12-02'";
            // The task's FStockQty and the inventory are read first so the checks can be relative.
            decimal taskBefore = TestEnv.Num(task), stockBefore = TestEnv.Num(stock);

            // two bags of flour (50 kg) made for WORK120001, note and explanation with an apostrophe
            string billNo = Save("ProductInStock", "{\"FDeptID\":\"31\",\"FNote\":\"O'Brien\",\"FExplanation\":\"O'Brien\",\"FItemID\":\"1003\",\"FQty\":\"2\",\"FUnitID\":\"302\",\"FDCStockID\":\"12\",\"FDCSPID\":\"22\","
                + "\"FBatchNo\":\"B12-02\",\"FKFDate\":\"2026-02-13\",\"FKFPeriod\":\"365\",\"FAuxQtyMust\":\"2\",\"FSourTranTypeID\":\"85\",\"FSourBillNo\":\"WORK120001\","
                + "\"FInterID\":\"12401\",\"FSourEntryID\":\"0\",\"FICMOInterID\":\"12401\",\"FICMOBillNo\":\"WORK120001\"}");

            // 'O''Brien' is the SQL literal for O'Brien, so the note and explanation are stored
            // exactly as sent. Two bags in unit 302 are stored as FQty 50.
            Assert.Equal(1, TestEnv.Num("SELECT COUNT(*) FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + billNo
                + "' AND b.FTranType = 2 AND b.FDeptID = 31 AND b.FExplanation = 'O''Brien' AND e.FNote = 'O''Brien' AND e.FSourTranType = 85 AND e.FSourInterId = 12401 AND e.FICMOInterID = 12401 AND e.FQty = 50"));
            Assert.Equal(taskBefore + 50, TestEnv.Num(task));
            // After this receipt, the task's FStatus reads 2.
            Assert.Equal(2, TestEnv.Num("SELECT FStatus FROM ICMO WHERE FInterID = 12401"));
            Assert.Equal(stockBefore + 50, TestEnv.Num(stock));

            // The quantity "x2" is not a number. The 2 passed in matches the FTranType of the
            // product in-stock bill checked above.
            TestEnv.SaveRefused("ProductInStock", 2, "{'UserID':'16394','Data':[{'FDeptID':'31','FItemID':'1003','FQty':'x2','FUnitID':'302','FDCStockID':'12','FDCSPID':'22',"
                + "'FSourTranTypeID':'85','FSourBillNo':'WORK120001','FInterID':'12401','FSourEntryID':'0','FICMOInterID':'12401','FICMOBillNo':'WORK120001'}]}");
        }

        [Fact]
        public void ProductInStockFromAReportMovesReportTaskInventoryAndSerialNumbers()
        {
            const string report = "SELECT FStockQty FROM ICMORptEntry WHERE FInterID = 12501 AND FEntryID = 1";
            const string task = "SELECT FStockQty FROM ICMO WHERE FInterID = 12402";
            const string stock = "SELECT ISNULL(SUM(FQty), 0) FROM ICInventory WHERE FItemID = 1002 AND FStockID = 12 AND FStockPlaceID = 21";
            // Item 1002 goes to stock 12, place 21. The report line, its task and the inventory
            // are read first.
            decimal reportBefore = TestEnv.Num(report), taskBefore = TestEnv.Num(task), stockBefore = TestEnv.Num(stock);

            // two serial-managed motors reported on line 1 of GXHB120001 (task WORK120002)
            string billNo = Save("ProductInStock", "{\"FDeptID\":\"31\",\"FItemID\":\"1002\",\"FQty\":\"2\",\"FUnitID\":\"201\",\"FDCStockID\":\"12\",\"FDCSPID\":\"21\","
                + "\"FAuxQtyMust\":\"2\",\"FPDASN\":\"SN-1201|SN-O'1202\",\"FSourTranTypeID\":\"551\",\"FSourBillNo\":\"GXHB120001\",\"FInterID\":\"12501\",\"FSourEntryID\":\"1\","
                + "\"FICMOInterID\":\"12402\",\"FICMOBillNo\":\"WORK120002\"}");

            // This subquery finds the new bill's FInterID, limited to product in-stock (FTranType
            // 2) taken from a report (551).
            string bill = "(SELECT FInterID FROM ICStockBill WHERE FBillNo = '" + billNo + "' AND FTranType = 2 AND FSelTranType = 551)";
            // Two units in unit 201 stay 2, and each of the three counters grows by exactly that
            // amount.
            Assert.Equal(reportBefore + 2, TestEnv.Num(report));
            Assert.Equal(taskBefore + 2, TestEnv.Num(task));
            Assert.Equal(stockBefore + 2, TestEnv.Num(stock));
            // FPDASN separates serial numbers with '|'. Both serials must be registered with
            // status 1 in stock 12 and linked to the bill; the second is written 'SN-O''1202' in
            // SQL.
            Assert.Equal(2, TestEnv.Num("SELECT COUNT(*) FROM ICSerial WHERE FItemID = 1002 AND FSerialNum IN ('SN-1201', 'SN-O''1202') AND FStatus = 1 AND FStockID = 12 AND FInterID = " + bill));
            // Both serial numbers must also be listed against the bill's entries through
            // FSNListID.
            Assert.Equal(2, TestEnv.Num("SELECT COUNT(*) FROM ICSNList l INNER JOIN ICStockBillEntry e ON e.FSNListID = l.FSNListID WHERE e.FInterID = " + bill));
        }
    }
}
