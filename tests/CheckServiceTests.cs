/*
 * Each test posts a method name and an optional JSON body to the started service through
 * TestEnv.Post. It checks the reply text for expected fragments with TestEnv.Has, then reads the
 * database back with TestEnv.Rows, which joins each row's columns with "|". Every test runs on the
 * account chosen in the constructor. The tests cover the stock count backup of an open process,
 * the picking check of logistics orders with their serial numbers, and distribution requests and
 * their submission.
 */
using Xunit;

namespace Tests
{
    /// <summary>Stock count, picking check and distribution through the started service, on the rows of 65_check.sql.</summary>
    public class CheckServiceTests
    {
        public CheckServiceTests()
        {
            // xUnit builds a new instance for each test, so the account is chosen again before
            // every test.
            TestEnv.UseAccount();
        }

        /// <summary>
        /// Without a body only the method name is posted. With a body, the JSON is handed to Post
        /// together with the key "result".
        /// </summary>
        static string Call(string method, string json = null)
        {
            return json == null ? TestEnv.Post(method) : TestEnv.Post(method, "result", json);
        }

        [Fact]
        public void CountedQuantitiesGoToTheInventoryBackupOfTheOpenProcess()
        {
            // The process list must show the open process PD2026065 with its user and remark, and
            // must not show the process PD2025065.
            string processes = Call("Get_StockCheckProcess");
            TestEnv.Has(processes, "\"FID\":6501", "\"FProcessID\":" + TestEnv.EncJson("PD2026065"), "\"Username\":" + TestEnv.EncJson("PDA"), "\"FRemark\":" + TestEnv.EncJson("二月盘点"), "\"FID\":1,");
            Assert.DoesNotContain(TestEnv.EncJson("PD2025065"), processes);

            // 36 boxes of screws (book 380 pcs) and 2 motors in the store stock, which has no backup row yet
            TestEnv.Has(Call("Add_ICInvBackup", "{\"UserID\":\"16395\",\"Data\":["
                + "{\"FItemID\":\"1001\",\"FDCStockID\":\"11\",\"FDCSPID\":\"0\",\"FCheckQty\":36.0,\"FProcessID\":\"PD2026065\",\"FUnitID\":\"102\"},"
                + "{\"FItemID\":\"1002\",\"FDCStockID\":\"14\",\"FCheckQty\":2.0,\"FProcessID\":\"PD2026065\",\"FUnitID\":\"201\"}]}"),
                "\"IsSucess\":true", "\"Msg\":" + TestEnv.EncJson("添加成功！"));
            // This query text is shared by the row checks below. Each check appends an item and a
            // stock and takes the first row.
            const string backup = "SELECT FQty, FCheckQty, FAuxCheckQty, FAdjQty, FPDACheckQty, FPDAUnitID FROM ICInvBackup WHERE FInterID = 6501 AND FItemID = ";
            // The counted quantity is converted from the PDA unit into the book unit: 36 boxes
            // become 360, so one box of unit 102 holds 10. FAdjQty is 360 − 380 = −20.
            // FPDACheckQty and FPDAUnitID keep the 36 and the unit as sent.
            Assert.Equal("380|360|360|-20|36|102", TestEnv.Rows(backup + "1001 AND FStockID = 11", "|")[0]);
            // A backup row is created where none existed, with a book quantity of 0, so the
            // adjustment equals the counted 2.
            Assert.Equal("0|2|2|2|2|201", TestEnv.Rows(backup + "1002 AND FStockID = 14", "|")[0]);
            // Row 6502 of the same process was not counted in this call and keeps a checked
            // quantity of 0.
            Assert.Equal("250|0", TestEnv.Rows("SELECT FQty, FCheckQty FROM ICInvBackup WHERE FID = 6502", "|")[0]);

            // a batch number with an apostrophe
            TestEnv.Has(Call("Add_ICInvBackup", "{\"UserID\":\"16395\",\"Data\":[{\"FItemID\":\"1002\",\"FDCStockID\":\"14\",\"FCheckQty\":1.0,\"FProcessID\":\"PD2026065\",\"FUnitID\":\"201\",\"FBatchNo\":\"O'B-01\"}]}"),
                "\"IsSucess\":true");
            // The doubled apostrophe is the SQL literal for O'B-01. The batch gets its own row,
            // separate from the motor row without a batch.
            Assert.Equal("0|1|1", TestEnv.Rows("SELECT FQty, FCheckQty, FPDACheckQty FROM ICInvBackup WHERE FInterID = 6501 AND FBatchNo = 'O''B-01'", "|")[0]);

            // a stock that does not exist
            TestEnv.Has(Call("Add_ICInvBackup", "{\"UserID\":\"16395\",\"Data\":[{\"FItemID\":\"1001\",\"FDCStockID\":\"99\",\"FCheckQty\":1.0,\"FProcessID\":\"PD2026065\",\"FUnitID\":\"101\"}]}"),
                "\"IsSucess\":false", "\"Msg\":" + TestEnv.EncJson("该仓库不存在！"));

            // a unit that is no number: the failure reply, nothing written
            TestEnv.Has(Call("Add_ICInvBackup", "{\"UserID\":\"16395\",\"Data\":[{\"FItemID\":\"1002\",\"FDCStockID\":\"14\",\"FCheckQty\":7.0,\"FProcessID\":\"PD2026065\",\"FUnitID\":\"u201\"}]}"),
                "\"IsSucess\":false");
            // The FBatchNo = '' filter keeps the O'B-01 row out. The values are the same as after
            // the first call, so the 7.0 of the failed call was not stored.
            Assert.Equal("0|2|2|2|2|201", TestEnv.Rows(backup + "1002 AND FStockID = 14 AND FBatchNo = ''", "|")[0]);
        }

        [Fact]
        public void LogisticsOrderIsReadCheckedItemByItemMarkedPickedAndCleared()
        {
            // This body is reused for every order-level call in this test.
            const string order = "{\"Data\":{\"FLogisticsOrder\":\"SF6500000001\"}}";
            TestEnv.Has(Call("IsOrderPicked", order), "\"FPIckingGoodsStatus\":false", "\"hasRefundItem\":0");
            // An unknown order number containing an apostrophe gives an empty Data list, not an
            // error, in both lookups.
            TestEnv.Has(Call("IsOrderPicked", "{\"Data\":{\"FLogisticsOrder\":\"SF65'01\"}}"), "\"Data\":[]");
            TestEnv.Has(Call("GetGoodsInfo", "{\"Data\":{\"FLogisticsOrder\":\"SF65'01\"}}"), "\"Data\":[]");
            // Both order lines are listed with their item, stock and quantity. Quantities are
            // matched only up to the decimal point, so any number of decimals written after it
            // passes.
            TestEnv.Has(Call("GetGoodsInfo", order), "\"FItemID\":1002", "\"FItemName\":" + TestEnv.EncJson("电机"), "\"FIsSnManage\":true", "\"FQuantity\":2.",
                "\"FSTockName\":" + TestEnv.EncJson("门店仓"), "\"FItemID\":1001", "\"FQuantity\":3.", "\"FSiteOrderID\":" + TestEnv.EncJson("JD20260065"), "\"FPickingGoodManName\":" + TestEnv.EncJson("李四"));

            // Serial numbers are sent joined by "|". The second line sends none, and the whole
            // order is still marked picked.
            TestEnv.Has(Call("SubmitCheckGoods", "{\"UserID\":\"16395\",\"Data\":[{\"FLogisticsOrder\":\"SF6500000001\",\"FItemID\":\"1002\",\"SerialNumlist\":\"SN-6501|SN-6502\"},"
                + "{\"FLogisticsOrder\":\"SF6500000001\",\"FItemID\":\"1001\"}]}"), "\"Data\":true");
            TestEnv.Has(Call("IsOrderPicked", order), "\"FPIckingGoodsStatus\":true");
            // On the order line, the serial numbers are stored joined by commas instead of "|".
            Assert.Equal("SN-6501,SN-6502", TestEnv.Rows("SELECT FPDASn FROM SEOrderEntry WHERE FDetailID = 65011", "|")[0]);
            // Only the first row is checked: index 0, serial SN-6501, stock 14, and a serial ID
            // equal to the one in ICSerial for that number.
            Assert.Equal("0|SN-6501|14|1", TestEnv.Rows("SELECT s.FIndex, s.FSerialNum, s.FStockID, CASE WHEN s.FSerialID = c.FSerialID THEN 1 ELSE 0 END"
                + " FROM t_PDAOrderSerial s INNER JOIN ICSerial c ON c.FSerialNum = s.FSerialNum WHERE s.FDetailID = 65011 ORDER BY s.FIndex", "|")[0]);
            // A single serial number is enough to find the picked item and the stock it lies in.
            TestEnv.Has(Call("Search_PickGoodsItemSN", "{\"Data\":{\"FPDASn\":\"SN-6502\"}}"), "\"FSerialNum\":\"SN-6502\"", "\"FItemNumber\":" + TestEnv.EncJson("A.002"),
                "\"FStockName\":" + TestEnv.EncJson("门店仓"), "\"FStatus\":" + TestEnv.EncJson("1"), "\"FStockNumber\":\"MD01\"");

            // Clearing undoes the submit: the status goes back to false, FPDASn is emptied and the
            // serial rows of order 6501 are deleted.
            TestEnv.Has(Call("ClearPickGoodsStatus", order), "\"Data\":true");
            TestEnv.Has(Call("IsOrderPicked", order), "\"FPIckingGoodsStatus\":false");
            // "|0" reads as an empty FPDASn followed by a count of 0 serial rows.
            Assert.Equal("|0", TestEnv.Rows("SELECT e.FPDASn, (SELECT COUNT(*) FROM t_PDAOrderSerial s WHERE s.FInterID = 6501) FROM SEOrderEntry e WHERE e.FDetailID = 65011", "|")[0]);
        }

        [Fact]
        public void SerialNumberFromAnotherStockIsRefused()
        {
            // SN-0001 lies in the finished-goods stock, the order line ships from the store
            string reply = Call("SubmitCheckGoods", "{\"UserID\":\"16395\",\"Data\":[{\"FLogisticsOrder\":\"SF6500000001\",\"FItemID\":\"1002\",\"SerialNumlist\":\"SN-0001|SN-6502\"}]}");
            // The check stops at the first serial whose stock differs from the order line's. The
            // message carries the item name, as GetGoodsInfo reports it, and that serial number.
            TestEnv.Has(reply, "\"Data\":false", "\"ErrMsg\":" + TestEnv.EncJson("商品电机，序列号SN-0001的仓库与订单分录上的不一致！"));

            // SN-6599 has no serial record, after one that has
            reply = Call("SubmitCheckGoods", "{\"UserID\":\"16395\",\"Data\":[{\"FLogisticsOrder\":\"SF6500000001\",\"FItemID\":\"1002\",\"SerialNumlist\":\"SN-6501|SN-6599\"}]}");
            // A serial with no record fails the same stock check, with the item name left empty in
            // the message. The valid SN-6501 before it does not let the submit pass.
            TestEnv.Has(reply, "\"Data\":false", "\"ErrMsg\":" + TestEnv.EncJson("商品，序列号SN-6599的仓库与订单分录上的不一致！"));
        }

        [Fact]
        public void SerialNumbersGoToTheOrderLinesOfTheirItemInTurn()
        {
            // one motor on line 65021, two on line 65022; a serial number with an apostrophe
            TestEnv.Has(Call("SubmitCheckGoods", "{\"UserID\":\"16395\",\"Data\":[{\"FLogisticsOrder\":\"SF6500000002\",\"FItemID\":\"1002\",\"SerialNumlist\":\"SN-6511|SN-6512|SN-65'13\"}]}"),
                "\"Data\":true");
            // The serials are assigned in the order sent. The line with one motor fills first,
            // then the next line takes two. FIndex restarts at 0 on each line, and the apostrophe
            // is stored as sent.
            Assert.Equal(new[] { "65021|0|SN-6511", "65022|0|SN-6512", "65022|1|SN-65'13" },
                TestEnv.Rows("SELECT FDetailID, FIndex, FSerialNum FROM t_PDAOrderSerial WHERE FInterID = 6502 ORDER BY FDetailID, FIndex", "|"));
            const string sn = "SELECT FPDASn FROM SEOrderEntry WHERE FInterID = 6502 ORDER BY FDetailID";
            // Each line's FPDASn holds its own serials, joined by commas.
            Assert.Equal(new[] { "SN-6511", "SN-6512,SN-65'13" }, TestEnv.Rows(sn, "|"));

            // a reissue (rule 14) writes the serial numbers as sent on the item's lines
            TestEnv.Has(Call("SubmitCheckGoods", "{\"UserID\":\"16395\",\"Data\":[{\"IsSupplement\":14,\"FLogisticsOrder\":\"SF6500000002\",\"FItemID\":\"1002\",\"FPDASN\":\"SN-65'13\"}]}"),
                "\"Data\":true");
            // After the reissue, both lines' FPDASn are replaced by the single value sent. It is
            // not split over them.
            Assert.Equal(new[] { "SN-65'13", "SN-65'13" }, TestEnv.Rows(sn, "|"));
        }

        [Fact]
        public void DistributionRequestsDepartmentsAndTheirStocks()
        {
            // The list of request numbers contains the seeded DB000001 and DB006501.
            TestEnv.Has(Call("Get_DistributionListNumber"), "{\"FSourBillNo\":\"DB000001\"}", "{\"FSourBillNo\":\"DB006501\"}");
            // The request comes with its header (requesting department 33 and its stock) and its
            // item lines, including a line with a batch number.
            TestEnv.Has(Call("GetDistributionList"), "\"FBillNo\":" + TestEnv.EncJson("DB006501"), "\"FRequestBrID\":33", "\"FRequestStockID_DSPName\":" + TestEnv.EncJson("门店仓"),
                "\"FItemID\":1001", "\"FRequestQty\":6.", "\"FAllocateUnit_DSPName\":" + TestEnv.EncJson("盒"), "\"FItemID\":1003", "\"FBatchNo\":" + TestEnv.EncJson("B2026-01"));
            TestEnv.Has(Call("GetDistributionMechanism"), "\"FItemID\":32", "\"FName\":" + TestEnv.EncJson("仓储部"), "\"FItemID\":33", "\"FName\":" + TestEnv.EncJson("销售部"));
            // Only stocks of the allocating department 32 are returned.
            string stocks = Call("GetDistributionSTOCK", "{\"Data\":{\"FAllocateBrID\":\"32\"}}");
            TestEnv.Has(stocks, "\"FName\":" + TestEnv.EncJson("原料仓"), "\"FName\":" + TestEnv.EncJson("成品仓"), "\"FIsPositionsManage1\":" + TestEnv.EncJson("True"));
            // The requesting stock shown in GetDistributionList belongs to the other department
            // and must be absent.
            Assert.DoesNotContain(TestEnv.EncJson("门店仓"), stocks);
        }

        [Fact]
        public void DistributionSubmitWritesTheAllocatedQuantitiesAndSender()
        {
            // Doubled braces are literal braces in string.Format. The placeholders stand for
            // barcode {0}, allocated quantity {1}, stock {2}, place {3} and batch {4}.
            const string line = "{{\"FBillNo\":\"DB006501\",\"FBarcode\":\"{0}\",\"FRequestBrID\":\"33\",\"FRequestStockID\":\"14\",\"FRequestPlaceID\":\"0\",\"FAllocateQty\":\"{1}\","
                + "\"FAllocateBrID\":\"32\",\"FAllocateStockID\":\"{2}\",\"FAllocatePlaceID\":\"{3}\",\"FBatchNo\":\"{4}\",\"FExplanation\":\"配货\",\"FNOTE1\":\"\",\"FAllocateCargoUser\":\"41\"}}";
            // One line names its item by barcode with no place or batch. The other names it by
            // item number, with place 22 and a batch.
            TestEnv.Has(Call("GetDistributionSubmit", "{\"UserID\":\"16395\",\"Data\":[" + string.Format(line, "6900000000011", "5", "11", "0", "") + ","
                + string.Format(line, "B.001", "3", "12", "22", "B2026-01") + "]}"), "\"IsSucess\":true", "\"Msg\":" + TestEnv.EncJson("添加成功！"));
            const string entry = "SELECT FAllocateQty, FCheckQty, FAllocateAmount, FAllocateStockID, FAllocatePlaceID, FExplanation FROM t_PDADistributionEntry WHERE FEntryID = ";
            // FCheckQty is set equal to the allocated quantity. The amount works out to 15 / 5 = 3
            // per unit here.
            Assert.Equal("5|5|15|11|0|配货", TestEnv.Rows(entry + "6501", "|")[0]);
            // Here the amount works out to 225 / 3 = 75 per unit.
            Assert.Equal("3|3|225|12|22|配货", TestEnv.Rows(entry + "6502", "|")[0]);
            // The header receives the allocating department, the sender 41 and a non-null
            // allocation date.
            Assert.Equal("32|41|1", TestEnv.Rows("SELECT FAllocateBrID, FAllocateCargoUser, CASE WHEN FAllocateCargoDate IS NULL THEN 0 ELSE 1 END FROM t_PDADistribution WHERE FID = 6501", "|")[0]);

            // a note with an apostrophe
            TestEnv.Has(Call("GetDistributionSubmit", "{\"UserID\":\"16395\",\"Data\":[" + string.Format(line, "6900000000011", "5", "11", "0", "").Replace("\"FNOTE1\":\"\"", "\"FNOTE1\":\"O'Brien\"") + "]}"),
                "\"IsSucess\":true");
            // Submitting the same entry again overwrites it: the quantity stays 5 and the note now
            // holds the apostrophe as sent.
            Assert.Equal("5|O'Brien", TestEnv.Rows("SELECT FAllocateQty, FNOTE1 FROM t_PDADistributionEntry WHERE FEntryID = 6501", "|")[0]);

            // a quantity that is no number: the failure reply, nothing written
            TestEnv.Has(Call("GetDistributionSubmit", "{\"UserID\":\"16395\",\"Data\":[" + string.Format(line, "6900000000011", "x3", "11", "0", "").Replace("\"FNOTE1\":\"\"", "\"FNOTE1\":\"bad\"") + "]}"),
                "\"IsSucess\":false");
            // The values are unchanged from the previous check, so neither the bad quantity nor
            // the note "bad" was stored.
            Assert.Equal("5|O'Brien", TestEnv.Rows("SELECT FAllocateQty, FNOTE1 FROM t_PDADistributionEntry WHERE FEntryID = 6501", "|")[0]);
        }
    }
}
