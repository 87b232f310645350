/*
 * Exercises the sales look-ups and Sales_Delivery through TestEnv. ByNumber, Line and Save build
 * the JSON requests. Rows and Text turn reply rows into space-joined strings, so whole rows can be
 * compared at once. The save tests read quantities before and after, then check the written bill,
 * its lines, the source order or notice, the stock and serial rows.
 */
using System.Globalization;
using System.Linq;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>Sales delivery through the started service, on the rows of 61_sales.sql.</summary>
    public class SalesServiceTests
    {
        public SalesServiceTests()
        {
            // xUnit builds a new instance per test, so UseAccount runs before each one.
            TestEnv.UseAccount();
        }

        [Fact]
        public void SourceTypesSalesStylesBusinessTypesAndOrganizationsAreListed()
        {
            // Each list must come back exactly in this order, with the ID and the TestEnv.Enc form
            // of the name joined by a space.
            Assert.Equal(new[] { "2 " + TestEnv.Enc("产品入库"), "81 " + TestEnv.Enc("销售订单"), "83 " + TestEnv.Enc("发货通知单") },
                Rows(TestEnv.Data("Get_Sale_FsourTranType"), "FSourTranTypeID", "FName"));
            Assert.Equal(new[] { "10101 " + TestEnv.Enc("赊销"), "10102 " + TestEnv.Enc("现销") }, Rows(TestEnv.Data("Get_SaleStype"), "FItemID", "FName"));
            Assert.Equal(new[] { "10201 " + TestEnv.Enc("普通销售"), "10202 " + TestEnv.Enc("分期收款") }, Rows(TestEnv.Data("Get_Sale_BussinessStype"), "FItemID", "FName"));
            Assert.Equal(new[] { "10301 " + TestEnv.Enc("电商事业部"), "10302 " + TestEnv.Enc("门店事业部") }, Rows(TestEnv.Data("Get_SaleOrganization"), "FItemID", "FName"));
        }

        [Fact]
        public void SalesOrdersAreListedAndReadWithTheirOpenLines()
        {
            // The unfiltered list must include order SEORD006101 and must not include SEORD000003.
            string[] numbers = Rows(TestEnv.Data("Get_Sale_SEOrder_JustID"), "FSourBillNo");
            Assert.Contains("SEORD006101", numbers);
            Assert.DoesNotContain("SEORD000003", numbers);
            JsonData lines = TestEnv.Data("Get_Sale_SEOrder_WithID", ByNumber("SEORD006101"));
            // Each open line is flattened as inner ID, line, item, quantity and unit name.
            // Quantities pass through Text, so 6.0 compares as 6.
            Assert.Equal(new[] { "6101 1 1001 6 " + TestEnv.Enc("盒"), "6101 2 1003 3 " + TestEnv.Enc("袋") }, Rows(lines, "FInterID", "FSourEntryID", "FItemID", "FAuxQty", "FUnitName"));
            Assert.Equal(new[] { TestEnv.Enc("天猫专卖店"), TestEnv.Enc("现销"), TestEnv.Enc("周八"), TestEnv.Enc("SEORD006101") },
                new[] { "FCustID_DSPName", "FSaleTypeName", "FReceiverName", "FSourBillNo" }.Select(k => lines[1][k].ToString()));
            Assert.Equal(TestEnv.Enc("B2026-01"), lines[1]["FBatchNo"].ToString());
            // An empty bill number must give zero rows rather than every order.
            Assert.Equal(0, TestEnv.Data("Get_Sale_SEOrder_WithID", ByNumber("")).Count);
        }

        [Fact]
        public void DeliveryNoticesAreListedAndReadWithTheirOpenLines()
        {
            Assert.Contains("SEOUT006103", Rows(TestEnv.Data("Get_Sale_SEOutStock_JustID"), "FSourBillNo"));
            JsonData lines = TestEnv.Data("Get_Sale_SEOutStock_WithID", ByNumber("SEOUT006103"));
            // Notice lines carry source type 83, the stock to ship from and the customer name.
            Assert.Equal(new[] { "83 1 1001 30 11 " + TestEnv.Enc("天猫专卖店"), "83 2 1003 2 12 " + TestEnv.Enc("天猫专卖店") },
                Rows(lines, "FSourTranTypeID", "FSourEntryID", "FItemID", "FAuxQty", "FSCStockID", "FCustID_DSPName"));
        }

        [Fact]
        public void ProductInBillsAreListedAndReadWithTheirOpenLines()
        {
            Assert.Contains("CIN006105", Rows(TestEnv.Data("Get_Sale_Product_ICStockBill_JustID"), "FSourBillNo"));
            JsonData lines = TestEnv.Data("Get_Sale_Product_ICStockBill_WithID", ByNumber("CIN006105"));
            Assert.Equal(new[] { "2 6105 1 1003 3 " + TestEnv.Enc("B2026-01") + " " + TestEnv.Enc(""), "2 6105 2 1002 2 " + TestEnv.Enc("") + " " + TestEnv.Enc("SEORD006102") },
                Rows(lines, "FSourTranTypeID", "FInterID", "FSourEntryID", "FItemID", "FAuxQty", "FBatchNo", "FOrderBillNo"));
        }

        [Fact]
        public void DeliveryFromSalesOrderWritesBillSerialNumberOrderAndInventory()
        {
            // The query pins FBatchNo to empty, so only the no-batch row of this item, stock and
            // place is read.
            const string screws = "SELECT FQty FROM ICInventory WHERE FItemID = 1001 AND FStockID = 11 AND FStockPlaceID = 0 AND FBatchNo = ''";
            const string motors = "SELECT FQty FROM ICInventory WHERE FItemID = 1002 AND FStockID = 12 AND FStockPlaceID = 21 AND FBatchNo = ''";
            decimal screwsBefore = TestEnv.Num(screws), motorsBefore = TestEnv.Num(motors);

            // Line arguments in order: source type, bill, inner ID, line, item, quantity, unit,
            // stock, place and extra fields. Header fields such as customer and date ride on the
            // first line only.
            JsonData reply = Save(
                Line("81", "SEORD006102", "6102", "1", "1001", "10", "101", "11", "0", "\"FCustID\":\"61\",\"FDeptID\":\"33\",\"FEmpID\":\"42\",\"Fdate\":\"2026-03-02\""),
                Line("81", "SEORD006102", "6102", "2", "1002", "1", "201", "12", "21", "\"FPDASN\":\"SN-6101\""))["DataJson"]["Data"];

            Assert.True((bool)reply["IsSucess"]);
            // Single fails unless exactly one bill carries the returned number.
            string billNo = reply["BillID"].ToString(), interID = TestEnv.Rows("SELECT FInterID FROM ICStockBill WHERE FBillNo = '" + billNo + "'", " ").Single();
            Assert.StartsWith("XOUT", billNo);
            // The reply message embeds both the bill number and its inner ID.
            Assert.Equal(TestEnv.Enc("PDA出库操作：FBillID:" + billNo + "FInterID:" + interID), reply["Msg"].ToString());
            // The customer 61 is stored in FSupplyID, and the source type 81 in FSelTranType.
            Assert.Equal("21 61 33 42 81", TestEnv.Rows("SELECT FTranType, FSupplyID, FDeptID, FEmpID, FSelTranType FROM ICStockBill WHERE FInterID = " + interID, " ").Single());
            Assert.Equal(new[] { "1 1001 10 11 0 81 6102 1", "2 1002 1 12 21 81 6102 2" },
                TestEnv.Rows("SELECT FEntryID, FItemID, FQty, FSCStockID, FSCSPID, FSourTranType, FSourInterId, FSourEntryID FROM ICStockBillEntry WHERE FInterID = " + interID + " ORDER BY FEntryID", " "));
            // Both order lines record the quantity delivered (10 and 1) and stay open with
            // FEntryClosed 0.
            Assert.Equal(new[] { "10 0", "1 0" }, TestEnv.Rows("SELECT FStockQty, FEntryClosed FROM SEOrderEntry WHERE FInterID = 6102 ORDER BY FEntryID", " "));
            Assert.Equal("2", TestEnv.Rows("SELECT FStatus FROM SEOrder WHERE FInterID = 6102", " ").Single());
            Assert.Equal(new[] { screwsBefore - 10, motorsBefore - 1 }, new[] { TestEnv.Num(screws), TestEnv.Num(motors) });
            // The serial reads status 0 after delivery and points at the new bill, its entry 2 and
            // type 21.
            Assert.Equal("0 " + interID + " 2 21", TestEnv.Rows("SELECT FStatus, FInterID, FEntryID, FTranType FROM ICSerial WHERE FSerialNum = 'SN-6101'", " ").Single());
        }

        [Fact]
        public void DeliveryFromNoticeWritesBillNoticeAndInventory()
        {
            const string screws = "SELECT FQty FROM ICInventory WHERE FItemID = 1001 AND FStockID = 11 AND FStockPlaceID = 0 AND FBatchNo = ''";
            const string flour = "SELECT FQty FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B2026-01'";
            decimal screwsBefore = TestEnv.Num(screws), flourBefore = TestEnv.Num(flour);

            // 2 boxes of 10 screws from line 1, all 4 bags of 25 kg flour from line 2
            JsonData reply = Save(
                Line("83", "SEOUT006104", "6104", "1", "1001", "2", "102", "11", "0", "\"FCustID\":\"61\""),
                Line("83", "SEOUT006104", "6104", "2", "1003", "4", "302", "12", "22", "\"FBatchNo\":\"B2026-01\",\"FKFDate\":\"2026-01-05\",\"FKFPeriod\":\"365\""))["DataJson"]["Data"];

            Assert.True((bool)reply["IsSucess"]);
            // FAuxQty keeps the units sent, and FQty holds base units: 2 boxes become 20, and 4
            // bags become 100.
            Assert.Equal(new[] { "1 1001 2 20 83 6104", "2 1003 4 100 83 6104" }, TestEnv.Rows("SELECT e.FEntryID, e.FItemID, e.FAuxQty, e.FQty, e.FSourTranType, e.FSourInterId"
                + " FROM ICStockBillEntry e INNER JOIN ICStockBill b ON b.FInterID = e.FInterID WHERE b.FBillNo = '" + reply["BillID"] + "' ORDER BY e.FEntryID", " "));
            Assert.Equal(new[] { "20 2 0", "100 4 1" }, TestEnv.Rows("SELECT FStockQty, FAuxStockQty, FEntryClosed FROM SEOutStockEntry WHERE FInterID = 6104 ORDER BY FEntryID", " "));
            Assert.Equal("2", TestEnv.Rows("SELECT FStatus FROM SEOutStock WHERE FInterID = 6104", " ").Single());
            // Stock falls in base units: 20 screws and 100 of the flour batch.
            Assert.Equal(new[] { screwsBefore - 20, flourBefore - 100 }, new[] { TestEnv.Num(screws), TestEnv.Num(flour) });
        }

        [Fact]
        public void UnknownSourceBillIsRefusedWithTheCodesMessage()
        {
            // The inner ID 6102 exists, but bill number SEORD999999 does not, and the service
            // refuses on the number.
            JsonData reply = Save(Line("81", "SEORD999999", "6102", "1", "1001", "1", "101", "11", "0", "\"FCustID\":\"61\""));

            // ErrMsg holds the text as is, while DataJson.Data.Msg holds it through TestEnv.Enc.
            Assert.Equal("订单信息未找到!", reply["ErrMsg"].ToString());
            Assert.False((bool)reply["DataJson"]["Data"]["IsSucess"]);
            Assert.Equal(TestEnv.Enc("订单信息未找到!"), reply["DataJson"]["Data"]["Msg"].ToString());
        }

        static string ByNumber(string billNo)
        {
            // The bill number is pasted in without escaping.
            return "{\"Data\":{\"FSourBillNo\":\"" + billNo + "\"}}";
        }

        static string Line(string type, string billNo, string interID, string entryID, string itemID, string qty, string unitID, string stockID, string placeID, string more)
        {
            // FAuxQtyMust is set to the same value as FQty. The text in more follows a comma, so
            // it must hold at least one field.
            return "{\"FSourTranTypeID\":\"" + type + "\",\"FSourBillNo\":\"" + billNo + "\",\"FInterID\":\"" + interID + "\",\"FSourEntryID\":\"" + entryID
                + "\",\"FItemID\":\"" + itemID + "\",\"FQty\":\"" + qty + "\",\"FAuxQtyMust\":\"" + qty + "\",\"FUnitID\":\"" + unitID + "\",\"FStock\":\"" + stockID
                + "\",\"FSCSPID\":\"" + placeID + "\"," + more + "}";
        }

        static JsonData Save(params string[] lines)
        {
            // Every sales save is sent as user 16394.
            return TestEnv.Reply("Sales_Delivery", "{\"UserID\":\"16394\",\"Data\":[" + string.Join(",", lines) + "]}");
        }

        static string Text(JsonData value)
        {
            // Doubles are formatted with at most four decimals in the invariant culture, so 6.0
            // becomes "6" and 2.5 becomes "2.5" on any machine.
            return value.IsDouble ? ((double)value).ToString("0.####", CultureInfo.InvariantCulture) : value.ToString();
        }

        static string[] Rows(JsonData data, params string[] keys)
        {
            // For example, keys FItemID and FName on a row holding 10101 and a name give "10101"
            // plus a space and that name.
            return Enumerable.Range(0, data.Count).Select(i => string.Join(" ", keys.Select(k => Text(data[i][k])))).ToArray();
        }
    }
}
