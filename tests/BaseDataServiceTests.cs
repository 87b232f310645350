/*
 * Checks that each base-data look-up of the service returns the seeded rows. Each test posts a
 * method name through TestEnv, optionally with a JSON Data object, and searches the raw JSON reply
 * for key/value fragments. Chinese names are passed through TestEnv.EncJson so that they match the
 * reply. An unknown key is expected to give an empty "Data" array, not an error.
 */
using Xunit;

namespace Tests
{
    /// <summary>Base-data look-ups of PDAService, called through the started service on the seed.</summary>
    public class BaseDataServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so UseAccount runs before every test method.
        /// </summary>
        public BaseDataServiceTests()
        {
            TestEnv.UseAccount();
        }

        /// <summary>
        /// Without data only the method is posted. With data the fragment is wrapped as the Data
        /// object: Call("Get_StockPlace", "\"FStock\":\"12\"") posts {"Data":{"FStock":"12"}}.
        /// </summary>
        static string Call(string method, string data = null)
        {
            return data == null ? TestEnv.Post(method) : TestEnv.Post(method, "result", "{\"Data\":{" + data + "}}");
        }

        [Fact]
        public void CostObjectsComeWithTheirStandardProduct()
        {
            TestEnv.Has(Call("Get_CostObjInfo"), "\"FCostOBJID\":71", "\"FStdProductID\":1002", "\"FName\":" + TestEnv.EncJson("电机成本"),
                "\"FCostOBJID\":6071", "\"FNumber\":" + TestEnv.EncJson("CB02"), "\"FStdProductID\":1003");
        }

        [Fact]
        public void StocksTellWhetherTheyKeepStockPlaces()
        {
            string reply = Call("Get_StockInfo");
            // Each fragment joins FIsStockMgr to the FName that follows it, so the flag is tied to
            // its stock: false for 原料仓 and true for 成品仓.
            TestEnv.Has(reply, "\"FItemID\":11", "\"FIsStockMgr\":false,\"FName\":" + TestEnv.EncJson("原料仓"), "\"FItemID\":12", "\"FIsStockMgr\":true,\"FName\":" + TestEnv.EncJson("成品仓"));
        }

        [Fact]
        public void StockPlacesAreThoseOfTheGivenStock()
        {
            TestEnv.Has(Call("Get_StockPlace", "\"FStock\":\"12\""), "\"FSPID\":21", "\"FName\":" + TestEnv.EncJson("A区01"), "\"FSPID\":22", "\"FDescription\":" + TestEnv.EncJson("成品仓A区02"));
            // Stock 11 keeps no places, so the reply must carry an empty array rather than fail.
            Assert.Contains("\"Data\":[]", Call("Get_StockPlace", "\"FStock\":\"11\""));
        }

        [Fact]
        public void ItemByBarcodeOrNumberInTheBaseOrGivenUnit()
        {
            // Four look-ups cover a barcode hit, a number hit on a serial-managed item, a barcode
            // giving stock quantity and stock name, and a number with an explicit unit name.
            TestEnv.Has(Call("GetT_ItemInfo", "\"FBarcode\":\"6900000000035\""), "\"FItemID\":1003", "\"FName1\":" + TestEnv.EncJson("千克"), "\"FSPID\":22", "\"FIsSnManage\":false", "\"FBatchManager\":true", "\"FUnitID\":301");
            TestEnv.Has(Call("GetT_ItemInfo", "\"FNumber\":\"A.002\""), "\"FItemID\":1002", "\"FIsSnManage\":true", "\"FSerialClassID\":1");
            // The trailing dot in "FQty":150. lets any decimal rendering of 150 match, such as
            // 150.0 or 150.0000.
            TestEnv.Has(Call("GetT_ItemInfo", "\"FBarcode\":\"6900000060010\""), "\"FItemID\":6001", "\"FQty\":150.", "\"FSTockName\":" + TestEnv.EncJson("原料仓"));
            // Giving FUnitName 盒 switches the reply to unit 102 with coefficient 10 instead of the
            // item's base unit.
            TestEnv.Has(Call("GetT_ItemInfo", "\"FNumber\":\"A.001\",\"FUnitName\":\"盒\""), "\"FItemID\":1001", "\"FUnitID\":102", "\"FCoefficient\":10.");
            // an unknown barcode: no item
            Assert.Contains("\"Data\":[]", Call("GetT_ItemInfo", "\"FBarcode\":\"0000000000000\""));
        }

        [Fact]
        public void EmployeesAndCustomers()
        {
            TestEnv.Has(Call("GetT_EmpInfo"), "\"FItemID\":41,\"FNumber\":" + TestEnv.EncJson("E01") + ",\"FName\":" + TestEnv.EncJson("张三"), "\"FItemID\":42");
            TestEnv.Has(Call("Get_Customer"), "\"FItemID\":61,\"FNumber\":" + TestEnv.EncJson("C01") + ",\"FName\":" + TestEnv.EncJson("京东旗舰店"), "\"FItemID\":62");
        }

        [Fact]
        public void SuppliersAndDepartments()
        {
            TestEnv.Has(Call("Get_Supplier"), "\"FItemID\":51", "\"FName\":" + TestEnv.EncJson("华东五金"), "\"FItemID\":52", "\"FShortNumber\":" + TestEnv.EncJson("S02"));
            TestEnv.Has(Call("GetT_DeptInfo"), "\"FItemID\":31", "\"FName\":" + TestEnv.EncJson("生产一车间"), "\"FItemID\":33", "\"FName\":" + TestEnv.EncJson("销售部"));
        }

        [Fact]
        public void PurchaseOutsourcingAndIssueTypesComeFromTheirOwnAuxiliaryData()
        {
            string po = Call("Get_POStyle"), ww = Call("GetT_WWType"), ll = Call("GetT_LLType");
            TestEnv.Has(po, "\"FTypeID\":162,\"FItemID\":16201", "\"FName\":" + TestEnv.EncJson("普通采购"), "\"FItemID\":16202");
            TestEnv.Has(ww, "\"FTypeID\":163,\"FItemID\":16301", "\"FName\":" + TestEnv.EncJson("来料加工"), "\"FItemID\":16302");
            TestEnv.Has(ll, "\"FTypeID\":164,\"FItemID\":16401", "\"FName\":" + TestEnv.EncJson("维修领料"), "\"FItemID\":16402");
            // Type 163 belongs only to outsourcing, so it must not appear in the purchase or issue
            // replies. This proves each method filters on its own type.
            Assert.DoesNotContain("\"FTypeID\":163", po + ll);
        }

        [Fact]
        public void WorkshopsAreTheProductionDepartments()
        {
            string reply = Call("GetT_ProductionWorkshop");
            // The D01 and D06 fragments also fix the key order FNumber, FItemID, FName in each
            // workshop row.
            TestEnv.Has(reply, "\"FNumber\":\"D01\",\"FItemID\":31,\"FName\":" + TestEnv.EncJson("生产一车间"), "\"FNumber\":\"D06\",\"FItemID\":6031");
            // Department 32 exists but is not a production department, so it must be left out.
            Assert.DoesNotContain("\"FItemID\":32", reply);
        }

        [Fact]
        public void AuxiliaryPropertiesOfAnItem()
        {
            TestEnv.Has(Call("Search_ItemAuxPropInfo", "\"FItemID\":\"1004\""), "\"FPropName\":" + TestEnv.EncJson("白色") + ",\"F_101\":" + TestEnv.EncJson("W") + ",\"FItemID\":300101",
                "\"FPropName\":" + TestEnv.EncJson("蓝色"));
            // An item without auxiliary properties gives an entirely empty reply, not an empty
            // "Data" array as the other look-ups do.
            Assert.Equal("", Call("Search_ItemAuxPropInfo", "\"FItemID\":\"1001\""));
        }

        [Fact]
        public void BatchNumbersInStockOfAnItem()
        {
            string reply = Call("Get_ICStockBill_BatchNo", "\"FItemID\":\"6001\"");
            // The whole array is matched, so the order S2026-01 then S2026-02 is part of the
            // expectation.
            Assert.Contains("[{\"FBatchNo\":" + TestEnv.EncJson("S2026-01") + "},{\"FBatchNo\":" + TestEnv.EncJson("S2026-02") + "}]", reply);
            // Item 1001 has no batches in stock, so the reply holds an empty array.
            Assert.Contains("\"Data\":[]", Call("Get_ICStockBill_BatchNo", "\"FItemID\":\"1001\""));
        }

        [Fact]
        public void UnitsOfTheItemsUnitGroup()
        {
            Assert.Contains("[{\"FItemID\":\"301\",\"FName\":\"\\u5343\\u514B\"},{\"FItemID\":\"302\",\"FName\":\"\\u888B\"}]", Call("Serch_ItemUnit", "\"FItemID\":\"6001\""));
            // For item 1001 only the first unit, 101, is pinned.
            Assert.Contains("[{\"FItemID\":\"101\",", Call("Serch_ItemUnit", "\"FItemID\":\"1001\""));
        }

        [Fact]
        public void PricePolicyOfTheUnitOrOfTheBaseUnitTimesTheCoefficient()
        {
            // The same customer (61), auxiliary property 0 and quantity 2 are used for every price
            // request below.
            const string rest = "\"FRelatedID\":\"61\",\"FAuxPropID\":\"0\",\"FQty\":\"2\",";
            // Item 1002 in unit 201 with coefficient 1 must be priced 780; the trailing dot allows
            // any decimals.
            TestEnv.Has(Call("GetICPrcPly", "\"FItemID\":\"1002\",\"FUnitID\":\"201\"," + rest + "\"FCoefficient\":\"1\""), "\"FItemID\":\"1002\"", "\"FPrice\":\"780.");
            // Item 1001 in unit 102 with coefficient 10 must be priced 4.5. The method name says
            // this comes from a policy on that unit, or from the base-unit price times the
            // coefficient.
            TestEnv.Has(Call("GetICPrcPly", "\"FItemID\":\"1001\",\"FUnitID\":\"102\"," + rest + "\"FCoefficient\":\"10\""), "\"FItemID\":\"1001\"", "\"FPrice\":\"4.5");
            // Item 1003 has no price policy for this customer and unit, so the reply holds an
            // empty array.
            Assert.Contains("\"Data\":[]", Call("GetICPrcPly", "\"FItemID\":\"1003\",\"FUnitID\":\"301\"," + rest + "\"FCoefficient\":\"1\""));
        }
    }
}
