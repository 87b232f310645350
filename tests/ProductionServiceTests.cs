/*
 * Exercises three kinds of bill through the service via TestEnv: production issue (SCLL_Delivery),
 * outsourced receipt (WWJGInStock) and outsourced send-out (WWJG_Delivery). The look-up tests
 * flatten reply rows with LookUp, and Offers uses it to check three things: that a bill is listed,
 * that its open lines come back exactly, and that an unfiltered list contains them. The save tests
 * build a request with Save and read the written bill back with Bill. They compare task, order,
 * serial and inventory rows against values taken before the call.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>Production issue and outsourced processing in and out through the started service (bills of 63_production.sql).</summary>
    public class ProductionServiceTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so UseAccount runs before each one.
        /// </summary>
        public ProductionServiceTests()
        {
            TestEnv.UseAccount();
        }

        /// <summary>A look-up's rows, each as the values of the given fields joined by |.</summary>
        static string[] LookUp(string method, string billNo, params string[] fields)
        {
            // With a null bill number the method is called with no body at all. Otherwise the
            // number is pasted unescaped into {"Data":{"FSourBillNo":...}}, so a quote in it
            // reaches the service as typed.
            JsonData data = TestEnv.Data(method, billNo == null ? null : "{\"Data\":{\"FSourBillNo\":\"" + billNo + "\"}}");
            // Row order is kept as the service returns it. For example, fields FSourTranTypeID and
            // FInterID on a row holding 85 and 1301 give "85|1301".
            return Enumerable.Range(0, data.Count).Select(i => string.Join("|", fields.Select(f => data[i][f].ToString()))).ToArray();
        }

        /// <summary>METHOD_JustID lists the bill, METHOD_WithID gives its lines (type, bill, line, item, quantity left, extra), so does ALL.</summary>
        static void Offers(string method, string all, string billNo, string extra, params string[] lines)
        {
            // The first five columns are the same for every look-up. Only the sixth, given as
            // extra, changes between callers: FSCSPID, FBatchNo, FUnitName, FSupplyID or
            // FPurposeName.
            string[] fields = { "FSourTranTypeID", "FInterID", "FSourEntryID", "FItemID", "FAuxQty", extra };
            // The list is unfiltered and may hold other open bills, so it only has to contain this
            // one.
            Assert.Contains(billNo, LookUp(method + "_JustID", null, "FSourBillNo"));
            // This is an exact comparison: the service must give these lines, in this order, and
            // no others for the bill.
            Assert.Equal(lines, LookUp(method + "_WithID", billNo, fields));
            // Set comparison ignores order. Every expected line must be among the rows of the
            // unfiltered call, which may hold more.
            if (all != null)
                Assert.Subset(new HashSet<string>(LookUp(all, null, fields)), new HashSet<string>(lines));
        }

        static JsonData Save(string method, params string[] lines)
        {
            // The lines are written with single quotes and every ' becomes " at the end, so no
            // field value can carry a raw apostrophe. For example, lines a and b give
            // {"UserID":"16394","Data":[{a},{b}]}.
            return TestEnv.Reply(method, ("{'UserID':'16394','Data':[{" + string.Join("},{", lines) + "}]}").Replace('\'', '"'));
        }

        /// <summary>A saved bill: type, supplier, department, source type; item, base quantity, stock in, place, stock out, source bill and line.</summary>
        static string[] Bill(string billNo)
        {
            // Gives one row per bill entry in FEntryID order, columns joined by |. The bill number
            // is pasted into the SQL as returned by the service.
            return TestEnv.Rows("SELECT b.FTranType, b.FSupplyID, b.FDeptID, b.FSelTranType, e.FItemID, e.FQty, e.FDCStockID, e.FDCSPID, e.FSCStockID, e.FSourInterId, e.FSourEntryID"
                + " FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + billNo + "' ORDER BY e.FEntryID", "|");
        }

        [Fact]
        public void ProductionIssueOffersTaskMaterialAndInStockBillsStillToIssue()
        {
            // The source types must come back exactly in this order, as ID and name pairs.
            Assert.Equal(new[] { "1|" + TestEnv.Enc("外购入库"), "10|" + TestEnv.Enc("其他入库"), "85|" + TestEnv.Enc("生产任务单") }, LookUp("Get_SCLLOut_FSourTranType", null, "FSourTranTypeID", "FName"));
            // No unfiltered list is checked for production tasks, so only the JustID and WithID
            // calls are compared.
            Offers("Get_SCLLOut_SCRWD", null, "WORK000013", "FSCSPID", "85|1301|1|1001|15|0", "85|1301|2|1003|30|22");
            Offers("Get_SCLL_WGInStock", null, "WIN130001", "FBatchNo", "1|13001|1|1001|60|" + TestEnv.Enc(""), "1|13001|2|1003|4|" + TestEnv.Enc("B2026-01"));
            // Here the unfiltered call is the same method as the bill look-up, just made without a
            // bill number.
            Offers("Get_SCLL_OthersInStock", "Get_SCLL_OthersInStock", "QIN130001", "FUnitName", "10|13002|1|1001|5|" + TestEnv.Enc("盒"), "10|13002|2|1002|2|" + TestEnv.Enc("台"));
        }

        [Fact]
        public void OutsourcedInOffersReceiptNoticesAndOrdersStillToReceive()
        {
            // Only IDs are compared for the outsourced-receipt source types, with no names.
            Assert.Equal(new[] { "72", "1007105" }, LookUp("Get_WWJGIn_FSourTranType", null, "FSourTranTypeID"));
            Offers("Get_WWJGIn_POInstock", "Get_WWJGIn_POInstock", "DD000013", "FSupplyID", "72|1301|1|1001|70|52", "72|1301|2|1003|2|52");
            // The bill list and its lines come from Get_WWJGIn_WWDD, while the unfiltered rows
            // come from Get_WWJGIn_WWOrder.
            Offers("Get_WWJGIn_WWDD", "Get_WWJGIn_WWOrder", "WW000013", "FPurposeName", "1007105|1301|1|1001|40|" + TestEnv.Enc("来料加工"), "1007105|1301|2|1002|3|" + TestEnv.Enc("来料加工"));
        }

        [Fact]
        public void OutsourcedOutOffersOrdersStillToSendOut()
        {
            // Outsourced send-out offers a single source type.
            Assert.Equal(new[] { "1007105|" + TestEnv.Enc("委外订单") }, LookUp("Get_WWJGOut_FSourTranType", null, "FSourTranTypeID", "FName"));
            Offers("Get_WWJGOut_WWDD", "Get_WWJGOut_WWDD", "WW000013", "FSupplyID", "1007105|1301|1|1001|90|" + TestEnv.Enc("52"), "1007105|1301|2|1002|2|" + TestEnv.Enc("52"));
        }

        [Fact]
        public void ProductionIssueWritesTheBillIssuesTheTaskMaterialAndTakesItFromStock()
        {
            // Stock is read before the save, so the final check tests the change rather than
            // absolute levels that earlier tests may have moved.
            decimal screws = TestEnv.Inventory(1001, 11, 0), flour = TestEnv.Inventory(1003, 12, 22);
            // These task header fields are repeated on every line. The trailing comma lets each
            // line's own fields follow.
            const string task = "'FSourTranTypeID':'85','FSourBillNo':'WORK000014','FInterID':'1302','FDeptID':'31',";
            // The reply nests the result under DataJson.Data, which holds IsSucess and BillID.
            JsonData msg = Save("SCLL_Delivery", task + "'FSourEntryID':'1','FItemID':'1001','FQty':'8','FUnitID':'101','FStock':'11','FAuxQtyMust':'20'",
                task + "'FSourEntryID':'2','FItemID':'1003','FQty':'12','FUnitID':'301','FStock':'12','FSCSPID':'22','FBatchNo':'B2026-01','FKFDate':'2026-01-05','FKFPeriod':'365'")["DataJson"]["Data"];

            Assert.True((bool)msg["IsSucess"]);
            Assert.StartsWith("SOUT", msg["BillID"].ToString());
            Assert.Equal(new[] { "24|0|31|85|1001|8|11|0|11|1302|1", "24|0|31|85|1003|12|12|22|12|1302|2" }, Bill(msg["BillID"].ToString()));
            // The task material rows record the issued quantities, 8 and 12, in line order.
            Assert.Equal(new[] { "8", "12" }, TestEnv.Rows("SELECT FAuxStockQty FROM PPBOMEntry WHERE FICMOInterID = 1302 ORDER BY FEntryID", "|"));
            // After the issue the task must read status 2 and issue status 1.
            Assert.Equal(new[] { "2|1" }, TestEnv.Rows("SELECT FStatus, FIssueStatus FROM ICMO WHERE FInterID = 1302", "|"));
            // Each stock falls by exactly the quantity issued: 8 screws and 12 of item 1003.
            Assert.Equal(new[] { screws - 8, flour - 12 }, new[] { TestEnv.Inventory(1001, 11, 0), TestEnv.Inventory(1003, 12, 22) });
        }

        /// <summary>An apostrophe as Save sends it (Save turns ' into ").</summary>
        const string Apos = "\\u0027";

        /// <summary>
        /// Checks an apostrophe in three places: in a look-up value, in bill text, and in a red
        /// bill that returns stock.
        /// </summary>
        [Fact]
        public void ProductionIssueKeepsTextWithApostrophesAndARedBillPutsTheStockBack()
        {
            // A bill number holding a quote must still come back as an empty list.
            Assert.Empty(LookUp("Get_SCLLOut_SCRWD_WithID", "WORK'13", "FItemID"));
            decimal screws = TestEnv.Inventory(1001, 11, 0);
            JsonData msg = Save("SCLL_Delivery", "'FROB':'-1','FExplanation':'Ann" + Apos + "s','FItemID':'1001','FQty':'1000','FUnitID':'101','FStock':'11','FNote':'O" + Apos + "Brien'")["DataJson"]["Data"];

            Assert.True((bool)msg["IsSucess"]);
            // The red bill stores its quantity negated, so 1000 is saved as -1000. Both texts keep
            // their apostrophe.
            Assert.Equal(new[] { "-1|Ann's|-1000|O'Brien" }, TestEnv.Rows("SELECT b.FROB, b.FExplanation, e.FQty, e.FNote FROM ICStockBill b INNER JOIN ICStockBillEntry e"
                + " ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + msg["BillID"] + "'", "|"));
            // A red issue raises stock by the quantity instead of lowering it.
            Assert.Equal(screws + 1000, TestEnv.Inventory(1001, 11, 0));
            // A quantity that is not a number, x1, must be refused. 24 is the bill type the saved
            // issue bills carry.
            TestEnv.SaveRefused("SCLL_Delivery", 24, "{'UserID':'16394','Data':[{'FItemID':'1001','FQty':'x1','FUnitID':'101','FStock':'11'}]}");
        }

        [Fact]
        public void OutsourcedInWritesTheBillReceivesTheOrderAndPutsGoodsAndSerialsInStock()
        {
            decimal screws = TestEnv.Inventory(1001, 11, 0), motors = TestEnv.Inventory(1002, 12, 21);
            const string order = "'FSourTranTypeID':'1007105','FSourBillNo':'WW000014','FInterID':'1302','FSupplyID':'52','FDeptID':'31',";
            JsonData msg = Save("WWJGInStock", order + "'FSourEntryID':'1','FItemID':'1001','FQty':'50','FUnitID':'101','FDCStockID':'11','FAuxPrice':'0.1'",
                order + "'FSourEntryID':'2','FItemID':'1002','FQty':'2','FUnitID':'201','FDCStockID':'12','FDCSPID':'21','FPDASN':'SN-1311|SN-1312'");

            // The full reply is kept here, so the empty ErrMsg on success can be checked alongside
            // the inner result.
            Assert.Equal("", msg["ErrMsg"].ToString());
            Assert.True((bool)msg["DataJson"]["Data"]["IsSucess"]);
            string bill = msg["DataJson"]["Data"]["BillID"].ToString();
            Assert.StartsWith("JIN", bill);
            Assert.Equal(new[] { "5|52|31|1007105|1001|50|11|0|0|1302|1", "5|52|31|1007105|1002|2|12|21|0|1302|2" }, Bill(bill));
            // Both committed and stocked quantities on the order lines rise by the amounts
            // received: 50 and 2.
            Assert.Equal(new[] { "50|50", "2|2" }, TestEnv.Rows("SELECT FAuxCommitQty, FAuxStockQty FROM ICSubContractEntry WHERE FInterID = 1302 ORDER BY FEntryID", "|"));
            Assert.Equal(new[] { "2" }, TestEnv.Rows("SELECT FStatus FROM ICSubContract WHERE FInterID = 1302", "|"));
            // Both serials are joined to the new bill by FInterID. Each must read status 1, stock
            // 12, place 21 and type 5.
            Assert.Equal(new[] { "1|12|21|5|" + bill, "1|12|21|5|" + bill }, TestEnv.Rows("SELECT s.FStatus, s.FStockID, s.FStockPlace, s.FTranType, b.FBillNo FROM ICSerial s"
                + " INNER JOIN ICStockBill b ON b.FInterID = s.FInterID WHERE s.FSerialNum IN ('SN-1311', 'SN-1312')", "|"));
            // Stock rises by the quantities received: 50 screws and 2 motors.
            Assert.Equal(new[] { screws + 50, motors + 2 }, new[] { TestEnv.Inventory(1001, 11, 0), TestEnv.Inventory(1002, 12, 21) });
        }

        [Fact]
        public void OutsourcedInKeepsTextWithApostrophes()
        {
            // An apostrophe in the bill number must give no rows.
            Assert.Empty(LookUp("Get_WWJGIn_WWDD_WithID", "WW'13", "FItemID"));
            JsonData msg = Save("WWJGInStock", "'FSupplyID':'52','FExplanation':'Ann" + Apos + "s','FItemID':'1002','FQty':'1','FUnitID':'201','FDCStockID':'12','FDCSPID':'21','FPDASN':'SN-O" + Apos + "1','FNote':'O" + Apos + "Brien'")["DataJson"]["Data"];

            Assert.True((bool)msg["IsSucess"]);
            Assert.Equal(new[] { "Ann's|O'Brien|SN-O'1" }, TestEnv.Rows("SELECT b.FExplanation, e.FNote, s.FSerialNum FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID"
                + " INNER JOIN ICSerial s ON s.FInterID = b.FInterID WHERE b.FBillNo = '" + msg["BillID"] + "'", "|"));
            // A non-numeric quantity must be refused. 5 is the bill type of outsourced receipts.
            TestEnv.SaveRefused("WWJGInStock", 5, "{'UserID':'16394','Data':[{'FSupplyID':'52','FItemID':'1002','FQty':'x1','FUnitID':'201','FDCStockID':'12','FDCSPID':'21'}]}");
        }

        /// <summary>
        /// Header for order WW000015 (inner ID 1303), shared by the send-out test and the test of a
        /// refused over-large quantity.
        /// </summary>
        const string OutOrder = "'FSourTranTypeID':'1007105','FSourBillNo':'WW000015','FInterID':'1303','FSupplyID':'52','FDeptID':'31',";

        [Fact]
        public void OutsourcedOutWritesTheBillSendsOutTheOrderAndTakesGoodsAndSerialsFromStock()
        {
            decimal screws = TestEnv.Inventory(1001, 11, 0), motors = TestEnv.Inventory(1002, 12, 21);
            JsonData msg = Save("WWJG_Delivery", OutOrder + "'FSourEntryID':'1','FItemID':'1001','FQty':'60','FUnitID':'101','FStock':'11'",
                OutOrder + "'FSourEntryID':'2','FItemID':'1002','FQty':'1','FUnitID':'201','FStock':'12','FSCSPID':'21','FPDASN':'SN-1301'")["DataJson"]["Data"];

            Assert.True((bool)msg["IsSucess"]);
            string bill = msg["BillID"].ToString();
            Assert.StartsWith("JOUT", bill);
            Assert.Equal(new[] { "28|52|31|1007105|1001|60|11|0|11|1303|1", "28|52|31|1007105|1002|1|12|21|12|1303|2" }, Bill(bill));
            // The order lines record the quantities sent out: 60 and 1.
            Assert.Equal(new[] { "60", "1" }, TestEnv.Rows("SELECT FAuxOutQty FROM ICSubContractEntry WHERE FInterID = 1303 ORDER BY FEntryID", "|"));
            Assert.Equal(new[] { "2" }, TestEnv.Rows("SELECT FStatus FROM ICSubContract WHERE FInterID = 1303", "|"));
            // A serial sent out reads status 0, whereas a received serial reads 1.
            Assert.Equal(new[] { "0|28|" + bill }, TestEnv.Rows("SELECT s.FStatus, s.FTranType, b.FBillNo FROM ICSerial s INNER JOIN ICStockBill b ON b.FInterID = s.FInterID WHERE s.FSerialNum = 'SN-1301'", "|"));
            // Stock falls by the quantities sent: 60 screws and 1 motor.
            Assert.Equal(new[] { screws - 60, motors - 1 }, new[] { TestEnv.Inventory(1001, 11, 0), TestEnv.Inventory(1002, 12, 21) });
        }

        [Fact]
        public void OutsourcedOutKeepsTextWithApostrophesAndRefusesALineItCannotWrite()
        {
            Assert.Empty(LookUp("Get_WWJGOut_WWDD_WithID", "WW'13", "FItemID"));
            // This line has no source order, so it stands alone and only its note text is checked.
            JsonData msg = Save("WWJG_Delivery", "'FItemID':'1001','FQty':'1','FUnitID':'101','FStock':'11','FNote':'O" + Apos + "Brien'")["DataJson"]["Data"];
            Assert.True((bool)msg["IsSucess"]);
            Assert.Equal(new[] { "O'Brien" }, TestEnv.Rows("SELECT e.FNote FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + msg["BillID"] + "'", "|"));

            // A line with no FUnitID must be refused.
            TestEnv.SaveRefused("WWJG_Delivery", 28, "{'UserID':'16394','Data':[{'FItemID':'1001','FQty':'1','FStock':'11'}]}");
            // A non-numeric quantity must also be refused under type 28.
            TestEnv.SaveRefused("WWJG_Delivery", 28, "{'UserID':'16394','Data':[{'FItemID':'1001','FQty':'x1','FUnitID':'101','FStock':'11'}]}");
        }

        [Fact]
        public void OutsourcedOutRefusesMoreThanTheStockThatMayNotGoNegativeHolds()
        {
            // The bill count is taken before the call, so it can show afterwards that the refused
            // save wrote no bill.
            string bills = TestEnv.Rows("SELECT COUNT(*) FROM ICStockBill WHERE FTranType = 28", "|")[0];
            // 100000 screws is more than stock 11 holds.
            JsonData msg = Save("WWJG_Delivery", OutOrder + "'FSourEntryID':'1','FItemID':'1001','FQty':'100000','FUnitID':'101','FStock':'11'");

            // The refusal names the item by code and name after a line break.
            const string refused = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！\r\nA.001 螺丝";
            // ErrMsg carries the text as is, while DataJson.Data.Msg carries it through
            // TestEnv.Enc.
            Assert.Equal(refused, msg["ErrMsg"].ToString());
            Assert.False((bool)msg["DataJson"]["Data"]["IsSucess"]);
            Assert.Equal(TestEnv.Enc(refused), msg["DataJson"]["Data"]["Msg"].ToString());
            // The count is unchanged, so no send-out bill is left behind by the refusal.
            Assert.Equal(bills, TestEnv.Rows("SELECT COUNT(*) FROM ICStockBill WHERE FTranType = 28", "|")[0]);
        }
    }
}
