/*
 * Exercises the serial, repair and inventory queries through TestEnv. Query calls send a single
 * {"Data":{...}} object, while delete, repair and save calls send an array of objects. Tests that
 * change shared rows undo their changes where the data allow: serials put on order SF1600000001
 * are deleted again before the test ends. Numbers read from replies go through Num, so they can be
 * compared as decimals.
 */
using System;
using System.Globalization;
using System.Linq;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>Serial numbers, repair and inventory queries through the started service, on the rows of 66_serial.sql.</summary>
    public class SerialServiceTests
    {
        public SerialServiceTests()
        {
            // xUnit creates a new instance per test, so UseAccount runs before each one.
            TestEnv.UseAccount();
        }

        /// <summary>
        /// Parses the value's JSON text in the invariant culture, so the result does not depend on
        /// whether LitJson read 100 as an int or as a double; either way it becomes 100m.
        /// </summary>
        static decimal Num(JsonData value) { return decimal.Parse(value.ToJson(), CultureInfo.InvariantCulture); }

        [Fact]
        public void SerialBySnGivesItsOrderCustomerAndLatestRepair()
        {
            JsonData rows = TestEnv.Data("PDASnInfoBySn", "{\"Data\":{\"FPDASN\":\"SN16-12\"}}");
            // Exactly one row must come back for one serial.
            Assert.Equal(1, rows.Count);
            JsonData r = rows[0];
            // Every field is cast with (string), so even the IDs here must arrive as JSON strings.
            // The cast fails on a number.
            Assert.Equal(new[] { "1002", "166021", TestEnv.Enc("SN16-12"), TestEnv.Enc("电机"), TestEnv.Enc("天猫专卖店"), TestEnv.Enc("SF1600000002"), "16602", "1", TestEnv.Enc("电源不亮") },
                new[] { (string)r["FItemID"], (string)r["FUniqueCode"], (string)r["FPDASn"], (string)r["FItemName"], (string)r["FWanglaiName"],
                    (string)r["FLogisticsOrder"], (string)r["FSourceInterId"], (string)r["FProductStatus"], (string)r["FFailureCause"] });
        }

        [Fact]
        public void SerialsAndItemsByLogisticsOrder()
        {
            JsonData rows = TestEnv.Data("PDASnInfoByOrder", "{\"Data\":{\"FLogisticsOrder\":\"SF1600000002\"}}");
            // The serials of the logistics order come back in serial order.
            Assert.Equal(new[] { TestEnv.Enc("SN16-11"), TestEnv.Enc("SN16-12") }, new[] { (string)rows[0]["FPDASn"], (string)rows[1]["FPDASn"] });
            rows = TestEnv.Data("PDASnInfo", "{\"Data\":{\"FLogisticsOrder\":\"SF1600000002\",\"FItemID\":\"1002\"}}");
            Assert.Equal(new[] { TestEnv.Enc("SN16-11"), TestEnv.Enc("SN16-12") }, new[] { (string)rows[0]["FPDASn"], (string)rows[1]["FPDASn"] });
            rows = TestEnv.Data("PDASnItemInfoByOrder", "{\"Data\":{\"FLogisticsOrder\":\"SF1600000001\"}}");
            // FItemID goes through ToString while FName is cast, so the item ID here may come back
            // as a number.
            Assert.Equal(new[] { "1001", TestEnv.Enc("螺丝"), "1002", TestEnv.Enc("电机") },
                new[] { rows[0]["FItemID"].ToString(), (string)rows[0]["FName"], rows[1]["FItemID"].ToString(), (string)rows[1]["FName"] });
        }

        [Fact]
        public void SerialsFilledInByOrderGoToLinesWithRoomAndAreDeleted()
        {
            // The braces are doubled so that string.Format leaves them as literal JSON braces.
            const string fill = "{{\"Data\":{{\"FLogisticsOrder\":\"SF1600000001\",\"FItemID\":\"1002\",\"FPDASN\":\"{0}\"}}}}";
            Assert.True((bool)TestEnv.Data("PDASnUpdateByOrder", string.Format(fill, "SN16-01")));
            Assert.True((bool)TestEnv.Data("PDASnUpdateByOrder", string.Format(fill, "SN16-02")));
            // Putting SN16-01 on the order a second time is refused, giving false.
            Assert.False((bool)TestEnv.Data("PDASnUpdateByOrder", string.Format(fill, "SN16-01")));
            // SN16-02 goes to order detail 166012.
            Assert.Equal(166012, Convert.ToInt32(TestEnv.Scalar("SELECT FDetailID FROM t_PDAOrderSerial WHERE FInterID = 16601 AND FSerialNum = 'SN16-02'")));
            // Both serials are recorded against order 16601 and match ICSerial on both ID and
            // number.
            Assert.Equal(2, Convert.ToInt32(TestEnv.Scalar("SELECT COUNT(*) FROM t_PDAOrderSerial p INNER JOIN ICSerial s ON s.FSerialID = p.FSerialID AND s.FSerialNum = p.FSerialNum WHERE p.FInterID = 16601")));
            // The serial is also written onto the order line itself.
            Assert.Equal("SN16-02", TestEnv.Scalar("SELECT FPDASn FROM SEOrderEntry WHERE FDetailID = 166012"));

            // Deleting both serials clears the mapping rows and resets the order line's serial to
            // an empty string.
            Assert.True((bool)TestEnv.Data("PDASnDel", "{\"Data\":[{\"FPDASN\":\"SN16-01\"},{\"FPDASN\":\"SN16-02\"}]}"));
            Assert.Equal(0, Convert.ToInt32(TestEnv.Scalar("SELECT COUNT(*) FROM t_PDAOrderSerial WHERE FInterID = 16601")));
            Assert.Equal("", TestEnv.Scalar("SELECT FPDASn FROM SEOrderEntry WHERE FDetailID = 166012"));
        }

        [Fact]
        public void RepairInRecordsTheFailureCauseAndRepairOutTheFetch()
        {
            // The single-object form is for look-ups, and the array form for repair in and out.
            const string sn = "{\"Data\":{\"FPDASN\":\"SN16-11\"}}", list = "{\"Data\":[{\"FPDASN\":\"SN16-11\"}]}";
            // Before repair, the look-up reports the serial's source order 16602.
            Assert.Equal("16602", (string)TestEnv.Data("PDASnInfoBySn_RepairIn", sn)[0]["FSourceInterId"]);
            Assert.True((bool)TestEnv.Data("PDARepair_In", list));
            // MAX(FID) picks the newest repair record that is in status 1.
            string id = TestEnv.Scalar("SELECT MAX(FID) FROM t_PDARepair WHERE FPDASn = 'SN16-11' AND FProductStatus = 1").ToString();

            // The repair record's ID is sent as FInterID.
            Assert.True((bool)TestEnv.Data("Insert_BreakenReason", "{\"Data\":{\"FFailureCause\":\"风扇异响\",\"FSourInterId\":\"16602\",\"FInterID\":\"" + id + "\",\"FItemID\":\"1002\"}}"));
            Assert.Equal("风扇异响", TestEnv.Scalar("SELECT FFailureCause FROM t_PDARepair WHERE FID = " + id));
            // The repair-out look-up returns the same record ID as FInterID.
            Assert.Equal(id, (string)TestEnv.Data("PDASnInfoBySn_RepairOut", sn)[0]["FInterID"]);

            Assert.True((bool)TestEnv.Data("PDARepair_Out", list));
            // Repair out sets status 2 and fills in FFetchDate on that record.
            Assert.Equal(2, Convert.ToInt32(TestEnv.Scalar("SELECT FProductStatus FROM t_PDARepair WHERE FID = " + id + " AND FFetchDate IS NOT NULL")));
        }

        [Fact]
        public void RepairInRefusesASerialAlreadyInRepairOrOfAnUnshippedOrder()
        {
            // Reply keeps the envelope, so both the false result and the error text can be read.
            JsonData reply = TestEnv.Reply("PDARepair_In", "{\"Data\":[{\"FPDASN\":\"SN16-12\"}]}")["DataJson"];
            Assert.False((bool)reply["Data"]);
            Assert.Equal("序列号SN16-12所在的订单未发货或已在返修中！", (string)reply["ErrMsg"]);

            // SN16-01 put on order SF1600000001, of which nothing has shipped
            Assert.True((bool)TestEnv.Data("PDASnUpdateByOrder", "{\"Data\":{\"FLogisticsOrder\":\"SF1600000001\",\"FItemID\":\"1002\",\"FPDASN\":\"SN16-01\"}}"));
            // A serial of an unshipped order is not offered for repair in.
            Assert.Equal(0, TestEnv.Data("PDASnInfoBySn_RepairIn", "{\"Data\":{\"FPDASN\":\"SN16-01\"}}").Count);
            reply = TestEnv.Reply("PDARepair_In", "{\"Data\":[{\"FPDASN\":\"SN16-01\"}]}")["DataJson"];
            Assert.Equal("序列号SN16-01所在的订单未发货或已在返修中！", (string)reply["ErrMsg"]);
            // The refused repair in writes no repair record.
            Assert.Equal(0, Convert.ToInt32(TestEnv.Scalar("SELECT COUNT(*) FROM t_PDARepair WHERE FPDASn = 'SN16-01'")));
            // Removes SN16-01 from the order again, so other tests that fill it start from an
            // empty order.
            Assert.True((bool)TestEnv.Data("PDASnDel", "{\"Data\":[{\"FPDASN\":\"SN16-01\"}]}"));
        }

        [Fact]
        public void SerialRuleIsSavedPerClassAndReadBack()
        {
            // All rule values are sent as strings for serial class 16.
            JsonData msg = TestEnv.Data("Save_SNBatchSet", "{\"UserID\":\"16395\",\"Data\":[{\"FSerialClassID\":\"16\",\"FHead\":\"MT\",\"FTail\":\"X\",\"FLength\":\"6\",\"FStart\":\"100\",\"FStep\":\"2\",\"FEnd\":\"900\"}]}");
            Assert.True((bool)msg["IsSucess"]);
            Assert.Equal(TestEnv.Enc("序列号设置保存成功!"), (string)msg["Msg"]);
            JsonData r = TestEnv.Data("Get_SNBatchSet", "{\"Data\":{\"FSerialClassID\":\"16\"}}")[0];
            // The six rule values come back as strings, in the same order as saved.
            Assert.Equal("MT X 6 100 2 900", string.Join(" ", (string)r["FHead"], (string)r["FTail"], (string)r["FLength"], (string)r["FStart"], (string)r["FStep"], (string)r["FEnd"]));
        }

        [Fact]
        public void PdaSerialNumbersAreSavedAndCountedByDirection()
        {
            // A random ten-character prefix keeps reruns from colliding with serials saved before.
            // FPDASN carries two serials, a and aB, separated by |.
            string a = "P" + Guid.NewGuid().ToString("N").Substring(0, 10), save = "{\"UserID\":\"16395\",\"Data\":[{\"FItemID\":\"1002\",\"FSerialClassID\":\"1\",\"FROB\":\"1\",\"FPDASN\":\"" + a + "|" + a + "B\"}]}";
            Assert.True((bool)TestEnv.Data("Save_SerialNO", save)["IsSucess"]);
            // LIKE with the prefix counts both saved serials, so 2.
            Assert.Equal(2, Convert.ToInt32(TestEnv.Scalar("SELECT COUNT(*) FROM t_PDASerialNO WHERE FSerialNum LIKE '" + a + "%' AND FItemID = 1002")));
            // Only the exact number a is counted in direction 1, giving 1. In direction -1 the
            // count is 0.
            Assert.Equal(1, (int)TestEnv.Data("Search_TempPDASN", "{\"Data\":{\"TempPDASN\":\"" + a + "\",\"FROB\":\"1\"}}")[0]["FCount"]);
            Assert.Equal(0, (int)TestEnv.Data("Search_TempPDASN", "{\"Data\":{\"TempPDASN\":\"" + a + "\",\"FROB\":\"-1\"}}")[0]["FCount"]);
        }

        [Fact]
        public void InStockSerialIsFoundByItemStockPlaceAndItsAuditedBill()
        {
            // The placeholders take the stock place and the serial.
            const string stock = "{{\"Data\":{{\"FItemID\":\"1002\",\"FStock\":\"12\",\"FStockPlace\":\"{0}\",\"FAuxPropID\":\"0\",\"FBatchNo\":\"\",\"FKFDate\":\"\",\"FPDASn\":\"{1}\"}}}}";
            JsonData r = TestEnv.Data("Search_ItemSerial", "{\"Data\":{\"FItemID\":\"1002\",\"FPDASn\":\"SN16-01\"}}")[0];
            Assert.Equal(new[] { "A.002", TestEnv.Enc("电机"), "SN16-01" }, new[] { (string)r["FNumber"], (string)r["FName"], (string)r["FSerialNum"] });
            // SN16-11 is not found for item 1002, while SN16-01 above is.
            Assert.Equal(0, TestEnv.Data("Search_ItemSerial", "{\"Data\":{\"FItemID\":\"1002\",\"FPDASn\":\"SN16-11\"}}").Count);
            Assert.Equal("SN16-02", (string)TestEnv.Data("Search_ItemStockSerial", string.Format(stock, 16601, "SN16-02"))[0]["FSerialNum"]);
            // The same serial asked at place 21 instead of 16601 gives no row.
            Assert.Equal(0, TestEnv.Data("Search_ItemStockSerial", string.Format(stock, 21, "SN16-02")).Count);
            r = TestEnv.Data("Search_ItemStockSnStatus", string.Format(stock, 16601, "SN16-02"))[0];
            // The status look-up returns the serial's status and its bill: checker, bill number
            // and bill name.
            Assert.Equal(new[] { "1", "16394", "CIN916601", TestEnv.Enc("产品入库") }, new[] { r["FStatus"].ToString(), (string)r["FCheckerID"], (string)r["FBillNo"], (string)r["FBillName"] });
        }

        [Fact]
        public void SoldSerialIsTracedThroughEveryBill()
        {
            JsonData rows = TestEnv.Data("GetPDASnFromStockBill", "{\"Data\":{\"FPDASn\":\"SN16-11\"}}");
            // The serial's bills come back in order: product in (type 2), then sales out (type
            // 21).
            Assert.Equal("CIN916601:2 XOUT916602:21", (string)rows[0]["FBillNo"] + ":" + (string)rows[0]["FTranType"] + " " + (string)rows[1]["FBillNo"] + ":" + (string)rows[1]["FTranType"]);
            Assert.Equal(TestEnv.Enc("天猫专卖店"), (string)rows[1]["FWanglaiName"]);
            JsonData r = TestEnv.Data("GetPDASelectSN", "{\"Data\":{\"FPDASn\":\"SN16-11\"}}")[0];
            // All fields but FStockPlaceNumber pass through TestEnv.Enc.
            Assert.Equal(new[] { TestEnv.Enc("XOUT916602"), TestEnv.Enc("-1"), TestEnv.Enc("天猫专卖店"), TestEnv.Enc("成品仓"), "A-16" },
                new[] { (string)r["FBillNo"], (string)r["FOutIn"], (string)r["FWanglaiName"], (string)r["FStockName"], (string)r["FStockPlaceNumber"] });
        }

        [Fact]
        public void InventoryByBarcodeStockPlaceAndUnit()
        {
            // Cast turns the reply into JsonData items, so Assert.Contains can test each row
            // against the predicate.
            Assert.Contains(TestEnv.Data("GetInventoryByBarcode", "{\"Data\":{\"FBarcode\":\"6900000000028\"}}").Cast<JsonData>(), r => (int)r["FStockPlaceID"] == 16601 && Num(r["FBaseUnitQty"]) == 2m);
            // Asking by item number instead of barcode finds the B16 batch row, holding 100.
            Assert.Contains(TestEnv.Data("GetInventoryByBarcode", "{\"Data\":{\"FNumber\":\"B.001\"}}").Cast<JsonData>(),
                r => (int)r["FStockPlaceID"] == 16601 && (string)r["FBatchNo"] == TestEnv.Enc("B16") && Num(r["FBaseUnitQty"]) == 100m);

            JsonData rows = TestEnv.Data("GetInventoryStockAndStockPlace", "{\"Data\":{\"FStock\":\"12\",\"FStockPlace\":\"16601\"}}");
            // Rows at stock 12, place 16601 come back ordered A.002 and then B.001.
            Assert.Equal(new object[] { TestEnv.Enc("A.002"), 2m, TestEnv.Enc("B.001"), 100m }, new object[] { (string)rows[0]["FItemNumber"], Num(rows[0]["FQty"]), (string)rows[1]["FItemNumber"], Num(rows[1]["FQty"]) });
            // Asked in unit 302, item 1003's batch B16 at place 16601 comes back as 4. In the
            // sales notice test, 4 of unit 302 became 100 base units.
            Assert.Equal(4m, Num(TestEnv.Data("GetInventory", "{\"Data\":{\"FItemID\":\"1003\",\"FStock\":\"12\",\"FStockPlace\":\"16601\",\"FPropID\":\"0\",\"FBatchNo\":\"B16\",\"FUnitID\":\"302\"}}")[0]["FQty"]));
        }

        [Fact]
        public void LockedStockByStockAndByPickingLine()
        {
            // The locked quantity for the stock, place and batch is 75.
            Assert.Equal(75m, Num(TestEnv.Data("GetInvLockStock", "{\"Data\":{\"FItemID\":\"1003\",\"FStock\":\"12\",\"FStockPlace\":\"16601\",\"FPropID\":\"0\",\"FBatchNo\":\"B16\"}}")[0]["FQty"]));
            Assert.Equal(50m, Num(TestEnv.Data("GetLockStockQty", "{\"Data\":{\"FInterID\":\"16601\",\"FOrderEntryID\":\"2\"}}")[0]["FQty"]));
        }
    }
}
