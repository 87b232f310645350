using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using LitJson;
using PDAWebService;
using Xunit;

namespace Tests
{
    /// <summary>Sales delivery through the started service, on the rows of 61_sales.sql.</summary>
    public class SalesServiceTests
    {
        public SalesServiceTests()
        {
            Assert.Equal("true", TestEnv.Post("Get_AcctCnnStr", "result", "{\"AccountDB\":\"AIS_PDA01\"}"));
        }

        [Fact]
        public void SourceTypesSalesStylesBusinessTypesAndOrganizationsAreListed()
        {
            Assert.Equal(new[] { "2 " + Enc("产品入库"), "81 " + Enc("销售订单"), "83 " + Enc("发货通知单") },
                Rows(Data(TestEnv.Post("Get_Sale_FsourTranType")), "FSourTranTypeID", "FName"));
            Assert.Equal(new[] { "10101 " + Enc("赊销"), "10102 " + Enc("现销") }, Rows(Data(TestEnv.Post("Get_SaleStype")), "FItemID", "FName"));
            Assert.Equal(new[] { "10201 " + Enc("普通销售"), "10202 " + Enc("分期收款") }, Rows(Data(TestEnv.Post("Get_Sale_BussinessStype")), "FItemID", "FName"));
            Assert.Equal(new[] { "10301 " + Enc("电商事业部"), "10302 " + Enc("门店事业部") }, Rows(Data(TestEnv.Post("Get_SaleOrganization")), "FItemID", "FName"));
        }

        [Fact]
        public void SalesOrdersAreListedAndReadWithTheirOpenLines()
        {
            string[] numbers = Rows(Data(TestEnv.Post("Get_Sale_SEOrder_JustID")), "FSourBillNo");
            Assert.Contains("SEORD006101", numbers);
            Assert.DoesNotContain("SEORD000003", numbers);
            JsonData lines = Data(TestEnv.Post("Get_Sale_SEOrder_WithID", "result", ByNumber("SEORD006101")));
            Assert.Equal(new[] { "6101 1 1001 6 " + Enc("盒"), "6101 2 1003 3 " + Enc("袋") }, Rows(lines, "FInterID", "FSourEntryID", "FItemID", "FAuxQty", "FUnitName"));
            Assert.Equal(new[] { Enc("天猫专卖店"), Enc("现销"), Enc("周八"), Enc("SEORD006101") },
                new[] { "FCustID_DSPName", "FSaleTypeName", "FReceiverName", "FSourBillNo" }.Select(k => lines[1][k].ToString()));
            Assert.Equal(Enc("B2026-01"), lines[1]["FBatchNo"].ToString());
        }

        [Fact]
        public void DeliveryNoticesAreListedAndReadWithTheirOpenLines()
        {
            Assert.Contains("SEOUT006103", Rows(Data(TestEnv.Post("Get_Sale_SEOutStock_JustID")), "FSourBillNo"));
            JsonData lines = Data(TestEnv.Post("Get_Sale_SEOutStock_WithID", "result", ByNumber("SEOUT006103")));
            Assert.Equal(new[] { "83 1 1001 30 11 " + Enc("天猫专卖店"), "83 2 1003 2 12 " + Enc("天猫专卖店") },
                Rows(lines, "FSourTranTypeID", "FSourEntryID", "FItemID", "FAuxQty", "FSCStockID", "FCustID_DSPName"));
        }

        [Fact]
        public void ProductInBillsAreListedAndReadWithTheirOpenLines()
        {
            Assert.Contains("CIN006105", Rows(Data(TestEnv.Post("Get_Sale_Product_ICStockBill_JustID")), "FSourBillNo"));
            JsonData lines = Data(TestEnv.Post("Get_Sale_Product_ICStockBill_WithID", "result", ByNumber("CIN006105")));
            Assert.Equal(new[] { "2 6105 1 1003 3 " + Enc("B2026-01") + " " + Enc(""), "2 6105 2 1002 2 " + Enc("") + " " + Enc("SEORD006102") },
                Rows(lines, "FSourTranTypeID", "FInterID", "FSourEntryID", "FItemID", "FAuxQty", "FBatchNo", "FOrderBillNo"));
        }

        [Fact]
        public void DeliveryFromSalesOrderWritesBillSerialNumberOrderAndInventory()
        {
            const string screws = "SELECT FQty FROM ICInventory WHERE FItemID = 1001 AND FStockID = 11 AND FStockPlaceID = 0 AND FBatchNo = ''";
            const string motors = "SELECT FQty FROM ICInventory WHERE FItemID = 1002 AND FStockID = 12 AND FStockPlaceID = 21 AND FBatchNo = ''";
            decimal screwsBefore = Num(screws), motorsBefore = Num(motors);

            JsonData reply = Data(Save(
                Line("81", "SEORD006102", "6102", "1", "1001", "10", "101", "11", "0", "\"FCustID\":\"61\",\"FDeptID\":\"33\",\"FEmpID\":\"42\",\"Fdate\":\"2026-03-02\""),
                Line("81", "SEORD006102", "6102", "2", "1002", "1", "201", "12", "21", "\"FPDASN\":\"SN-6101\"")));

            Assert.True((bool)reply["IsSucess"]);
            string billNo = reply["BillID"].ToString(), interID = Db("SELECT FInterID FROM ICStockBill WHERE FBillNo = '" + billNo + "'").Single();
            Assert.StartsWith("XOUT", billNo);
            Assert.Equal(Enc("PDA出库操作：FBillID:" + billNo + "FInterID:" + interID), reply["Msg"].ToString());
            Assert.Equal("21 61 33 42 81", Db("SELECT FTranType, FSupplyID, FDeptID, FEmpID, FSelTranType FROM ICStockBill WHERE FInterID = " + interID).Single());
            Assert.Equal(new[] { "1 1001 10 11 0 81 6102 1", "2 1002 1 12 21 81 6102 2" },
                Db("SELECT FEntryID, FItemID, FQty, FSCStockID, FSCSPID, FSourTranType, FSourInterId, FSourEntryID FROM ICStockBillEntry WHERE FInterID = " + interID + " ORDER BY FEntryID"));
            Assert.Equal(new[] { "10 0", "1 0" }, Db("SELECT FStockQty, FEntryClosed FROM SEOrderEntry WHERE FInterID = 6102 ORDER BY FEntryID"));
            Assert.Equal("2", Db("SELECT FStatus FROM SEOrder WHERE FInterID = 6102").Single());
            Assert.Equal(new[] { screwsBefore - 10, motorsBefore - 1 }, new[] { Num(screws), Num(motors) });
            Assert.Equal("0 " + interID + " 2 21", Db("SELECT FStatus, FInterID, FEntryID, FTranType FROM ICSerial WHERE FSerialNum = 'SN-6101'").Single());
        }

        [Fact]
        public void DeliveryFromNoticeWritesBillNoticeAndInventory()
        {
            const string screws = "SELECT FQty FROM ICInventory WHERE FItemID = 1001 AND FStockID = 11 AND FStockPlaceID = 0 AND FBatchNo = ''";
            const string flour = "SELECT FQty FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B2026-01'";
            decimal screwsBefore = Num(screws), flourBefore = Num(flour);

            // 2 boxes of 10 screws from line 1, all 4 bags of 25 kg flour from line 2
            JsonData reply = Data(Save(
                Line("83", "SEOUT006104", "6104", "1", "1001", "2", "102", "11", "0", "\"FCustID\":\"61\""),
                Line("83", "SEOUT006104", "6104", "2", "1003", "4", "302", "12", "22", "\"FBatchNo\":\"B2026-01\",\"FKFDate\":\"2026-01-05\",\"FKFPeriod\":\"365\"")));

            Assert.True((bool)reply["IsSucess"]);
            Assert.Equal(new[] { "1 1001 2 20 83 6104", "2 1003 4 100 83 6104" }, Db("SELECT e.FEntryID, e.FItemID, e.FAuxQty, e.FQty, e.FSourTranType, e.FSourInterId"
                + " FROM ICStockBillEntry e INNER JOIN ICStockBill b ON b.FInterID = e.FInterID WHERE b.FBillNo = '" + reply["BillID"] + "' ORDER BY e.FEntryID"));
            Assert.Equal(new[] { "20 2 0", "100 4 1" }, Db("SELECT FStockQty, FAuxStockQty, FEntryClosed FROM SEOutStockEntry WHERE FInterID = 6104 ORDER BY FEntryID"));
            Assert.Equal("2", Db("SELECT FStatus FROM SEOutStock WHERE FInterID = 6104").Single());
            Assert.Equal(new[] { screwsBefore - 20, flourBefore - 100 }, new[] { Num(screws), Num(flour) });
        }

        [Fact]
        public void UnknownSourceBillIsRefusedWithTheCodesMessage()
        {
            string reply = Save(Line("81", "SEORD999999", "6102", "1", "1001", "1", "101", "11", "0", "\"FCustID\":\"61\""));

            Assert.Equal("订单信息未找到!", JsonMapper.ToObject(reply)["ErrMsg"].ToString());
            Assert.False((bool)Data(reply)["IsSucess"]);
            Assert.Equal(Enc("订单信息未找到!"), Data(reply)["Msg"].ToString());
        }

        static string Enc(string value)
        {
            return Common.Encrypt(value, Common.key);
        }

        static string ByNumber(string billNo)
        {
            return "{\"Data\":{\"FSourBillNo\":\"" + billNo + "\"}}";
        }

        static string Line(string type, string billNo, string interID, string entryID, string itemID, string qty, string unitID, string stockID, string placeID, string more)
        {
            return "{\"FSourTranTypeID\":\"" + type + "\",\"FSourBillNo\":\"" + billNo + "\",\"FInterID\":\"" + interID + "\",\"FSourEntryID\":\"" + entryID
                + "\",\"FItemID\":\"" + itemID + "\",\"FQty\":\"" + qty + "\",\"FAuxQtyMust\":\"" + qty + "\",\"FUnitID\":\"" + unitID + "\",\"FStock\":\"" + stockID
                + "\",\"FSCSPID\":\"" + placeID + "\"," + more + "}";
        }

        static string Save(params string[] lines)
        {
            return TestEnv.Post("Sales_Delivery", "result", "{\"UserID\":\"16394\",\"Data\":[" + string.Join(",", lines) + "]}");
        }

        static JsonData Data(string reply)
        {
            return JsonMapper.ToObject(reply)["DataJson"]["Data"];
        }

        static string Text(object value)
        {
            if (value is JsonData && ((JsonData)value).IsDouble)
                value = (double)(JsonData)value;
            return value is IFormattable ? ((IFormattable)value).ToString("0.####", CultureInfo.InvariantCulture) : value.ToString();
        }

        static string[] Rows(JsonData data, params string[] keys)
        {
            return Enumerable.Range(0, data.Count).Select(i => string.Join(" ", keys.Select(k => Text(data[i][k])))).ToArray();
        }

        static string[] Db(string sql)
        {
            var dt = new DataTable();
            using (var cnn = new SqlConnection(TestEnv.AcctCnnStr))
                new SqlDataAdapter(sql, cnn).Fill(dt);
            return dt.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(Text))).ToArray();
        }

        static decimal Num(string sql)
        {
            return decimal.Parse(Db(sql).Single(), CultureInfo.InvariantCulture);
        }
    }
}
