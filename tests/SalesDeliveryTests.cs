using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Kingdee.DRAVEZA.PDA.StockService.DataDal;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;
using Xunit;

namespace Tests
{
    /// <summary>Sales delivery (Sales_DeliveryOperator) on the seed of the database stand-in.</summary>
    public class SalesDeliveryTests
    {
        public SalesDeliveryTests()
        {
            BaseOperatorDal.Con = TestEnv.AcctCnnStr;
        }

        private static object Scalar(string sql)
        {
            using (var cnn = new SqlConnection(TestEnv.AcctCnnStr))
            {
                cnn.Open();
                return new SqlCommand(sql, cnn).ExecuteScalar();
            }
        }

        [Fact]
        public void SalesOrderByNumberGivesItsOpenLinesWithCustomerAndReceiver()
        {
            DataTable dt = Sales_DeliveryOperator.Search_Sale_SEOrder_WithID(new Condition { FSourBillNo = "SEORD000002" });

            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(new[] { 1003, 1001 }, new[] { Convert.ToInt32(dt.Rows[0]["FItemID"]), Convert.ToInt32(dt.Rows[1]["FItemID"]) });
            foreach (DataRow row in dt.Rows)
            {
                Assert.Equal(81, Convert.ToInt32(row["FSourTranTypeID"]));
                Assert.Equal(602, Convert.ToInt32(row["FInterID"]));
                Assert.Equal("天猫专卖店", row["FCustID_DSPName"]);
                Assert.Equal("赵六", row["FReceiverName"]);
            }
            Assert.Empty(Sales_DeliveryOperator.Search_Sale_SEOrder_WithID(new Condition { FSourBillNo = "" }).Rows);
        }

        [Fact]
        public void DeliveryFromSalesOrderWritesTheBillAndMovesOrderAndInventory()
        {
            const string inventory = "SELECT FQty FROM ICInventory WHERE FItemID = 1003 AND FStockID = 12 AND FStockPlaceID = 22 AND FBatchNo = 'B2026-01'";
            const string delivered = "SELECT FStockQty FROM SEOrderEntry WHERE FInterID = 602 AND FEntryID = 1";
            decimal inventoryBefore = Convert.ToDecimal(Scalar(inventory));
            decimal deliveredBefore = Convert.ToDecimal(Scalar(delivered));

            // one bag (25 kg) of flour from line 1 of SEORD000002
            var line = new Condition
            {
                FSourTranTypeID = "81", FSourBillNo = "SEORD000002", FInterID = "602", FSourEntryID = "1", FItemID = "1003", FQty = "1", FUnitID = "302",
                FStock = "12", FSCSPID = "22", FBatchNo = "B2026-01", FKFDate = "2026-01-05", FKFPeriod = "365", FPeriodDate = "", FAuxQtyMust = "1",
                FAuxPrice = "100", FAuxTaxPrice = "110", FOrderInterID = "602", FOrderEntryID = "1", FOrderBillNo = "SEORD000002",
                FCustID = "62", FDeptID = "33", FEmpID = "42", FUserID = "16394", Fdate = "2026-03-02", FReceiverName = "赵六"
            };
            string errMsg = "";
            NotifyMsg msg = Sales_DeliveryOperator.Sales_Delivery(new List<Condition> { line }, ref errMsg);

            Assert.True(msg.IsSucess, msg.Msg);
            var bill = new DataTable();
            using (var cnn = new SqlConnection(TestEnv.AcctCnnStr))
                new SqlDataAdapter("SELECT b.FTranType, b.FSupplyID, b.FDeptID, b.FReceiverName, e.FAuxQty, e.FQty, e.FSCStockID, e.FSourInterId, e.FSourEntryID"
                    + " FROM ICStockBill b INNER JOIN ICStockBillEntry e ON e.FInterID = b.FInterID WHERE b.FBillNo = '" + msg.BillID + "'", cnn).Fill(bill);
            Assert.Single(bill.Rows);
            DataRow row = bill.Rows[0];
            Assert.Equal(new object[] { 21, 62, 33, "赵六", 1m, 25m, 12, 602, 1 },
                new object[] { row["FTranType"], row["FSupplyID"], row["FDeptID"], row["FReceiverName"], Convert.ToDecimal(row["FAuxQty"]),
                    Convert.ToDecimal(row["FQty"]), row["FSCStockID"], row["FSourInterId"], row["FSourEntryID"] });
            Assert.Equal(deliveredBefore + 25, Convert.ToDecimal(Scalar(delivered)));
            Assert.Equal(inventoryBefore - 25, Convert.ToDecimal(Scalar(inventory)));
        }
    }
}
