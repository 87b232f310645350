/*
 * Drives other in-stock, other out-stock and transfer through the running service, then checks the
 * source lists, new bills, source counters, inventory and serial rows. Helpers turn JSON replies
 * and query results into strings joined by |, so a whole set of lines compares in one assertion.
 * Lines does this for source-bill rows, Rows for SQL results, Bill for a new bill's lines and
 * Serial for one serial number's state. Save posts a payload, checks the error text, the success
 * flag and the exact success message, and returns the new bill's FInterID for the queries that
 * follow. Save tests take inventory first and compare differences afterwards.
 */
using System;
using System.Linq;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>Other in, other out and transfer through the started service, on the rows of 64_others.sql.</summary>
    public class OthersServiceTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the account is selected before every
        /// test.
        /// </summary>
        public OthersServiceTests()
        {
            TestEnv.UseAccount();
        }

        static string Join(JsonData rows, Func<JsonData, string> text)
        {
            // No rows give an empty string.
            return string.Join("|", Enumerable.Range(0, rows.Count).Select(i => text(rows[i])));
        }

        /// <summary>The lines of source bill billNo in a list: type:interID/entry item quantity.</summary>
        static string Lines(JsonData rows, string billNo, string field = null)
        {
            // Only rows of the given source bill are kept, so other bills in the same list cannot
            // change the result. For example, "72:14201/1 1003 3" is type 72, interior ID 14201,
            // entry 1, item 1003, quantity 3. When field is given, its value is appended after a
            // space.
            return string.Join("|", Enumerable.Range(0, rows.Count).Select(i => rows[i]).Where(r => (string)r["FSourBillNo"] == TestEnv.Enc(billNo))
                .Select(r => r["FSourTranTypeID"] + ":" + r["FInterID"] + "/" + r["FSourEntryID"] + " " + r["FItemID"] + " " + r["FAuxQty"] + (field == null ? "" : " " + r[field])));
        }

        static void Types(string method, string id, params string[] idNames)
        {
            // Each expected entry is "id:name", with only the name passed through TestEnv.Enc. The
            // whole list is compared in order, so an extra, missing or reordered type fails the
            // test.
            Assert.Equal(string.Join("|", idNames.Select(s => s.Split(':')[0] + ":" + TestEnv.Enc(s.Split(':')[1]))), Join(TestEnv.Data(method), r => r[id] + ":" + r["FName"]));
        }

        /// <summary>The rows of a query joined by |, the values of each by a space.</summary>
        static string Rows(string sql)
        {
            // Values within a row are joined by a space, and rows by |.
            return string.Join("|", TestEnv.Rows(sql, " "));
        }

        /// <summary>The new bill's lines: bill columns b.*, entry columns e.*</summary>
        static string Bill(string id, string columns)
        {
            // Ordering by FEntryID keeps the lines in the order they were sent.
            return Rows("SELECT " + columns + " FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FInterID = " + id + " ORDER BY e.FEntryID");
        }

        static string Serial(string sn)
        {
            return Rows("SELECT FStatus, FStockID, FStockPlace, FInterID, FTranType FROM ICSerial WHERE FSerialNum = '" + sn + "'");
        }

        /// <summary>Saves through method; returns the new bill's FInterID after checking the reply.</summary>
        static string Save(string method, string result, string log, string errMsg)
        {
            JsonData reply = TestEnv.Reply(method, result.Replace('\'', '"')), data = reply["DataJson"]["Data"];
            // The expected ErrMsg depends on the method: empty for OthersInStock, and "OK!" for
            // Others_Delivery and DiaoBoDan.
            Assert.Equal(errMsg, (string)reply["ErrMsg"]);
            Assert.True((bool)data["IsSucess"], (string)data["Msg"]);
            string bill = (string)data["BillID"], id = Rows("SELECT FInterID FROM ICStockBill WHERE FBillNo = '" + bill + "'");
            // The success message joins the log text, a full-width colon, the bill number and the
            // FInterID with no further separators, so the whole text is compared exactly.
            Assert.Equal(TestEnv.Enc(log + "：FBillID:" + bill + "FInterID:" + id), (string)data["Msg"]);
            return id;
        }

        [Fact]
        public void SourceTypesAndTransferReferenceTypes()
        {
            Types("Get_OthersIn_FSourTranType", "FSourTranTypeID", "29:其他出库", "72:收料通知单");
            Types("Get_OthersOut_FSourTranType", "FSourTranTypeID", "10:其他入库", "83:发货通知单");
            Types("Get_DiaoBoDan_FSourTranType", "FSourTranTypeID", "1:外购入库", "82:退货通知单", "83:发货通知单", "85:生产任务单", "1007105:委外订单");
            // Reference types are keyed on FItemID, not FSourTranTypeID.
            Types("Get_DiaoBoDan_FRefType", "FItemID", "16601:普通调拨", "16602:门店调拨");
        }

        [Fact]
        public void OtherInListsOpenReceiptNoticesAndOtherOutBills()
        {
            JsonData notices = TestEnv.Data("Get_Others_POInstock"), outs = TestEnv.Data("Get_OthersIn_OthersOut");
            Assert.Equal("72:14201/1 1003 3|72:14201/2 6401 2", Lines(notices, "DD140001"));
            // Other-out lines also carry the customer name, which is appended through the field
            // argument.
            Assert.Equal("29:14101/1 1003 2 " + TestEnv.Enc("天猫专卖店") + "|29:14101/2 6401 2 " + TestEnv.Enc("天猫专卖店"), Lines(outs, "QOUT140001", "FCustID_DSPName"));
        }

        [Fact]
        public void OtherOutListsDeliveryNoticesAndOtherInBillsAllOrByNumber()
        {
            Assert.Equal("83:14301/1 1003 6|83:14301/2 6401 2", Lines(TestEnv.Data("Get_OthersOut_FFTZ"), "SEOUT140001"));
            Assert.Equal("10:14103/1 1003 4|10:14103/2 6401 2", Lines(TestEnv.Data("Get_OthersOut_OthersInStock"), "QIN140001"));
            Assert.Contains("QIN140001", Join(TestEnv.Data("Get_OthersOut_OthersInStock_JustID"), r => (string)r["FSourBillNo"]).Split('|'));
            // A lookup by number must return just the two lines of that bill, and an unknown
            // number must return an empty list.
            JsonData one = TestEnv.Data("Get_OthersOut_OthersInStock_WithID", "{\"Data\":{\"FSourBillNo\":\"QIN140001\"}}");
            Assert.Equal("10:14103/1 1003 4|10:14103/2 6401 2", Lines(one, "QIN140001"));
            Assert.Equal(2, one.Count);
            Assert.Equal(0, TestEnv.Data("Get_OthersOut_OthersInStock_WithID", "{\"Data\":{\"FSourBillNo\":\"QIN149999\"}}").Count);
        }

        [Fact]
        public void TransferListsProductionMaterialAndPurchaseInBillsAllOrByNumber()
        {
            Assert.Equal("85:14401/1 1003 40|85:14401/2 6401 2", Lines(TestEnv.Data("Get_DiaoBoDan_SCRWD"), "WORK140001"));
            Assert.Contains("WORK140001", Join(TestEnv.Data("Get_DiaoBoDan_SCRWD_JustID"), r => (string)r["FSourBillNo"]).Split('|'));
            Assert.Equal("85:14401/1 1003 40|85:14401/2 6401 2", Lines(TestEnv.Data("Get_DiaoBoDan_SCRWD_WithID", "{\"Data\":{\"FSourBillNo\":\"WORK140001\"}}"), "WORK140001"));
            Assert.Equal("1:14105/1 1003 4|1:14105/2 6401 1", Lines(TestEnv.Data("Get_DiaoBoDan_WGInStock"), "WIN140001"));
            Assert.Contains("WIN140001", Join(TestEnv.Data("Get_DiaoBoDan_WGInStock_JustID"), r => (string)r["FSourBillNo"]).Split('|'));
            JsonData one = TestEnv.Data("Get_DiaoBoDan_WGInStock_WithID", "{\"Data\":{\"FSourBillNo\":\"WIN140001\"}}");
            Assert.Equal("1:14105/1 1003 4|1:14105/2 6401 1", Lines(one, "WIN140001"));
            Assert.Equal(2, one.Count);
            // A number containing an apostrophe returns an empty list rather than an error.
            Assert.Equal(0, TestEnv.Data("Get_DiaoBoDan_SCRWD_WithID", "{\"Data\":{\"FSourBillNo\":\"O'Brien\"}}").Count);
            Assert.Equal(0, TestEnv.Data("Get_DiaoBoDan_WGInStock_WithID", "{\"Data\":{\"FSourBillNo\":\"O'Brien\"}}").Count);
        }

        [Fact]
        public void TransferListsNoticesAndOutsourcingOrdersByWhatIsLeftToTransfer()
        {
            Assert.Equal("83:14301/1 1003 9|83:14301/2 6401 2", Lines(TestEnv.Data("Get_DiaoBoDan_FFTZ"), "SEOUT140001"));
            Assert.Equal("82:14302/1 1003 2|82:14302/2 6401 1", Lines(TestEnv.Data("Get_DiaoBoDan_THTZ"), "SEOUT140002"));
            Assert.Equal("1007105:14501/1 1003 3|1007105:14501/2 6401 3", Lines(TestEnv.Data("Get_DiaoBoDan_WWDD"), "WW140001"));
        }

        [Fact]
        public void OtherInFromOtherOutBillOrReceiptNoticeReturnsStockAndSerialAndCountsBack()
        {
            // Flour at stock 12, place 22 and scanners at stock 12, place 21 are read before the
            // save.
            decimal flour = TestEnv.Inventory(1003, 12, 22), scanners = TestEnv.Inventory(6401, 12, 21);
            string id = Save("OthersInStock", "{'UserID':'16394','Data':[{'FSourTranTypeID':'29','FSourBillNo':'QOUT140002','FInterID':'14102','FSourEntryID':'1','FItemID':'1003',"
                + "'FQty':'1','FUnitID':'302','FDCStockID':'12','FDCSPID':'22','FBatchNo':'B14-01','FKFDate':'2026-02-01','FKFPeriod':'365','FAuxQtyMust':'2','FCustID':'62','Fdate':'2026-03-01'},"
                + "{'FSourTranTypeID':'29','FSourBillNo':'QOUT140002','FInterID':'14102','FSourEntryID':'2','FItemID':'6401','FQty':'1','FUnitID':'201','FDCStockID':'12','FDCSPID':'21',"
                + "'FBatchNo':'','FKFDate':'','FAuxQtyMust':'1','FPDASN':'SN-6401'}]}", "PDA其它入库操作", "");
            // The bill has FTranType 10, and FSupplyID 62 comes from the FCustID of the first
            // line. One bag is stored as 25 and one scanner as 1. Both lines link back to
            // other-out bill 14102, entries 1 and 2.
            Assert.Equal("10 62 1003 25 12 22 29 14102 1|10 62 6401 1 12 21 29 14102 2", Bill(id, "b.FTranType, b.FSupplyID, e.FItemID, e.FQty, e.FDCStockID, e.FDCSPID, e.FSourTranType, e.FSourInterId, e.FSourEntryID"));
            // The source other-out lines count the amount taken back as committed: 25 in base
            // units and 1 in the entered unit for flour, and 1 and 1 for the scanner.
            Assert.Equal("25 1|1 1", Rows("SELECT FCommitQty, FAuxCommitQty FROM ICStockBillEntry WHERE FInterID = 14102 ORDER BY FEntryID"));
            Assert.Equal(new[] { flour + 25, scanners + 1 }, new[] { TestEnv.Inventory(1003, 12, 22), TestEnv.Inventory(6401, 12, 21) });
            // The serial is back in stock with status 1, at stock 12, place 21, linked to the new
            // bill with type 10.
            Assert.Equal("1 12 21 " + id + " 10", Serial("SN-6401"));

            // 1 bag (25 kg) against line 2 of receipt notice DD000001 (72): the notice counts it as received
            const string notice = " FROM POInstockEntry WHERE FInterID = 201 AND FEntryID = 2";
            decimal qty = TestEnv.Num("SELECT FStockQty" + notice), auxQty = TestEnv.Num("SELECT FAuxStockQty" + notice);
            Save("OthersInStock", "{'UserID':'16394','Data':[{'FSourTranTypeID':'72','FSourBillNo':'DD000001','FInterID':'201','FSourEntryID':'2','FItemID':'1003','FQty':'1',"
                + "'FUnitID':'302','FDCStockID':'12','FDCSPID':'22','FBatchNo':'B2026-02','FKFDate':'2026-02-01','FKFPeriod':'365','FAuxQtyMust':'10','FAuxPrice':'75',"
                + "'FOrderInterID':'101','FOrderEntryID':'2','FOrderBillNo':'POORD000001','FDeptID':'32','Fdate':'2026-02-01'}]}", "PDA其它入库操作", "");
            // The notice line grows by 25 in base units and by 1 in the entered unit.
            Assert.Equal(new[] { qty + 25, auxQty + 1 }, new[] { TestEnv.Num("SELECT FStockQty" + notice), TestEnv.Num("SELECT FAuxStockQty" + notice) });

            // a free line whose batch, note, serial and explanation hold an apostrophe is saved as sent; a free line without unit and a line with a quantity that is no number are refused
            id = Save("OthersInStock", "{'UserID':'16394','Data':[{'FItemID':'6401','FQty':'1','FUnitID':'201','FDCStockID':'12','FDCSPID':'21','FBatchNo':'B14-O\\u00271','FKFDate':'',"
                + "'FNote':'O\\u0027Brien','FExplanation':'O\\u0027Brien','FPDASN':'SN-O\\u00276401'}]}", "PDA其它入库操作", "");
            // The explanation, batch and note keep their apostrophes exactly as sent.
            Assert.Equal("O'Brien 6401 1 B14-O'1 O'Brien", Bill(id, "b.FExplanation, e.FItemID, e.FQty, e.FBatchNo, e.FNote"));
            Assert.Equal("1 12 21 " + id + " 10", Serial("SN-O''6401"));
            // A free line without FUnitID is refused, and no bill number is returned.
            JsonData refused = TestEnv.Data("OthersInStock", "{\"UserID\":\"16394\",\"Data\":[{\"FItemID\":\"1003\",\"FQty\":\"1\",\"FDCStockID\":\"12\",\"FDCSPID\":\"22\",\"FBatchNo\":\"B14-01\",\"FKFDate\":\"2026-02-01\"}]}");
            Assert.False((bool)refused["IsSucess"]);
            Assert.Null(refused["BillID"]);
            TestEnv.SaveRefused("OthersInStock", 10, "{'UserID':'16394','Data':[{'FSourTranTypeID':'29','FSourBillNo':'QOUT140002','FInterID':'14102','FSourEntryID':'1','FItemID':'1003',"
                + "'FQty':'x1','FUnitID':'302','FDCStockID':'12','FDCSPID':'22'}]}");
        }

        [Fact]
        public void OtherOutFromOtherInBillTakesStockAndSerialAndCountsOut()
        {
            decimal flour = TestEnv.Inventory(1003, 12, 22), scanners = TestEnv.Inventory(6401, 12, 21);
            // Other-out lines name the stock to take from with FStock and FSCSPID rather than
            // FDCStockID and FDCSPID.
            string id = Save("Others_Delivery", "{'UserID':'16394','Data':[{'FSourTranTypeID':'10','FSourBillNo':'QIN140002','FInterID':'14104','FSourEntryID':'1','FItemID':'1003',"
                + "'FQty':'1','FUnitID':'302','FStock':'12','FSCSPID':'22','FBatchNo':'B14-01','FKFDate':'2026-02-01','FKFPeriod':'365','FAuxQtyMust':'4','FSupplyID':'61','Fdate':'2026-03-02'},"
                + "{'FSourTranTypeID':'10','FSourBillNo':'QIN140002','FInterID':'14104','FSourEntryID':'2','FItemID':'6401','FQty':'1','FUnitID':'201','FStock':'12','FSCSPID':'21',"
                + "'FBatchNo':'','FKFDate':'','FAuxQtyMust':'2','FPDASN':'SN-6402'}]}", "PDA出库操作", "OK!");
            // The bill has FTranType 29, FSupplyID 61 from the first line, and the source stock in
            // FSCStockID and FSCSPID.
            Assert.Equal("29 61 1003 25 12 22 10 14104 1|29 61 6401 1 12 21 10 14104 2", Bill(id, "b.FTranType, b.FSupplyID, e.FItemID, e.FQty, e.FSCStockID, e.FSCSPID, e.FSourTranType, e.FSourInterId, e.FSourEntryID"));
            // The source other-in bill 14104 counts the same amounts as committed.
            Assert.Equal("25 1|1 1", Rows("SELECT FCommitQty, FAuxCommitQty FROM ICStockBillEntry WHERE FInterID = 14104 ORDER BY FEntryID"));
            // Both inventories fall by the amounts taken out: 25 for flour and 1 for the scanner.
            Assert.Equal(new[] { flour - 25, scanners - 1 }, new[] { TestEnv.Inventory(1003, 12, 22), TestEnv.Inventory(6401, 12, 21) });
            // Taking the serial out sets its status to 0 and links it to the new bill with type
            // 29.
            Assert.Equal("0 12 21 " + id + " 29", Serial("SN-6402"));
        }

        [Fact]
        public void TransferMovesStockAndSerialToTheOtherPlaceOrStockAndCountsOnTheReturnNotice()
        {
            // There are four inventory rows: flour at 12/22 and 12/21, and scanners at 12/21 and
            // 14/0. Each transfer line leaves one row and enters another.
            decimal[] before = { TestEnv.Inventory(1003, 12, 22), TestEnv.Inventory(1003, 12, 21), TestEnv.Inventory(6401, 12, 21), TestEnv.Inventory(6401, 14, 0) };
            string id = Save("DiaoBoDan", "{'UserID':'16394','Data':[{'FSourTranTypeID':'82','FSourBillNo':'SEOUT140003','FInterID':'14303','FSourEntryID':'1','FItemID':'1003',"
                + "'FQty':'1','FUnitID':'302','FStock':'12','FSCSPID':'22','FDCStockID':'12','FDCSPID':'21','FBatchNo':'B14-01','FKFDate':'2026-02-01','FKFPeriod':'365','FRefType':'16601','Fdate':'2026-03-03'},"
                + "{'FSourTranTypeID':'82','FSourBillNo':'SEOUT140003','FInterID':'14303','FSourEntryID':'2','FItemID':'6401','FQty':'1','FUnitID':'201','FStock':'12','FSCSPID':'21',"
                + "'FDCStockID':'14','FDCSPID':'0','FBatchNo':'','FKFDate':'','FPDASN':'SN-6403'}]}", "PDA出库操作", "OK!");
            // FRefType is a bill column, so both lines show 16601 although only the first line
            // sends it. The transfer has FTranType 41.
            Assert.Equal("41 16601 1003 25 12 22 12 21 82 14303|41 16601 6401 1 12 21 14 0 82 14303", Bill(id, "b.FTranType, b.FRefType, e.FItemID, e.FQty, e.FSCStockID, e.FSCSPID, e.FDCStockID, e.FDCSPID, e.FSourTranType, e.FSourInterId"));
            Assert.Equal("25 1 0 2|1 1 1 2", Rows("SELECT e.FCommitQty, e.FAuxCommitQty, e.FEntryClosed, o.FStatus FROM SEOutStockEntry e INNER JOIN SEOutStock o ON o.FInterID = e.FInterID "
                + "WHERE o.FInterID = 14303 ORDER BY e.FEntryID"));
            // Flour moves 25 from place 22 to place 21, and one scanner moves from stock 12 to
            // stock 14.
            Assert.Equal(new[] { before[0] - 25, before[1] + 25, before[2] - 1, before[3] + 1 }, new[] { TestEnv.Inventory(1003, 12, 22), TestEnv.Inventory(1003, 12, 21), TestEnv.Inventory(6401, 12, 21), TestEnv.Inventory(6401, 14, 0) });
            Assert.Equal("1 14 0 " + id + " 41", Serial("SN-6403"));

            // a line without a source bill takes its serial number back; a quantity that is no number is refused
            id = Save("DiaoBoDan", "{'UserID':'16394','Data':[{'FItemID':'6401','FQty':'1','FUnitID':'201','FStock':'14','FSCSPID':'0','FDCStockID':'12','FDCSPID':'21',"
                + "'FPDASN':'SN-6403','FRefType':'16602','Fdate':'2026-03-05','FExplanation':'no source'}]}", "PDA出库操作", "OK!");
            // The same serial moves back to stock 12, place 21, and is now linked to the second
            // transfer.
            Assert.Equal("1 12 21 " + id + " 41", Serial("SN-6403"));
            TestEnv.SaveRefused("DiaoBoDan", 41, "{'UserID':'16394','Data':[{'FItemID':'1003','FQty':'x1','FUnitID':'302','FStock':'12','FSCSPID':'22','FDCStockID':'12','FDCSPID':'21'}]}");

            // an explanation and a note with an apostrophe
            id = Save("DiaoBoDan", "{'UserID':'16394','Data':[{'FItemID':'1003','FQty':'1','FUnitID':'302','FStock':'12','FSCSPID':'22','FDCStockID':'12','FDCSPID':'21',"
                + "'FBatchNo':'B14-01','FKFDate':'2026-02-01','FKFPeriod':'365','FRefType':'16601','Fdate':'2026-03-03','FNote':'box of O\\u0027Brien','FExplanation':'for O\\u0027Brien'}]}", "PDA出库操作", "OK!");
            // The explanation and the note keep their apostrophes, and one bag is stored as 25.
            Assert.Equal("for O'Brien box of O'Brien 25", Bill(id, "b.FExplanation, e.FNote, e.FQty"));
        }

        [Fact]
        public void OtherOutRefusesMoreThanAStockWithoutNegativeStockHoldsOrALineWithoutUnit()
        {
            // This is the exact text expected when taking stock would leave a stock negative where
            // that is not allowed. It is compared through TestEnv.Enc.
            string refused = "审核失败，以下物料(代码 名称)所属仓库不能为负库存！\r\nA.001 螺丝";
            // 99999 of item 1001 is far more than stock 11 holds, so the save is refused without a
            // bill number.
            JsonData data = TestEnv.Data("Others_Delivery", "{\"UserID\":\"16394\",\"Data\":[{\"FItemID\":\"1001\",\"FQty\":\"99999\",\"FUnitID\":\"101\",\"FStock\":\"11\",\"FSCSPID\":\"0\",\"FBatchNo\":\"\",\"FKFDate\":\"\"}]}");
            Assert.False((bool)data["IsSucess"]);
            Assert.Equal(TestEnv.Enc(refused), (string)data["Msg"]);
            Assert.Null(data["BillID"]);

            // A line without FUnitID is refused, even for an item and stock that succeed elsewhere
            // in these tests.
            data = TestEnv.Data("Others_Delivery", "{\"UserID\":\"16394\",\"Data\":[{\"FItemID\":\"1003\",\"FQty\":\"1\",\"FStock\":\"12\",\"FSCSPID\":\"22\",\"FBatchNo\":\"B14-01\",\"FKFDate\":\"2026-02-01\"}]}");
            Assert.False((bool)data["IsSucess"]);
            Assert.Null(data["BillID"]);
        }
    }
}
