/*
 * Read-only stock queries for the PDA. Each method takes fields from one Condition, binds them as
 * named parameters of a fixed SqlRemark statement, and returns the rows from Query unchanged. Text
 * fields that are null are bound as empty strings. No method writes data or keeps state.
 */
using System.Data;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;
using Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    /// <summary>
    /// 即时库存与锁库
    /// </summary>
    public partial class StockOperatorDal
    {
        /// <summary>
        /// 按条码(或物料代码)查在库的仓库、仓位、批次和数量
        /// </summary>
        public static DataTable GetInventoryByBarcode(Condition condition)
        {
            // A null barcode is sent as an empty string, so the query still runs rather than
            // receiving a missing value.
            return Query(SqlRemark.Stock_InventoryByBarcode_Sql, P("@FBarcode", condition.FBarcode ?? ""));
        }

        /// <summary>
        /// 某仓库某仓位的库存明细
        /// </summary>
        public static DataTable GetInventoryStockAndStockPlace(Condition condition)
        {
            return Query(SqlRemark.Stock_InventoryByStock_Sql, P("@FStockID", Id(condition.FStock)), P("@FStockPlaceID", Id(condition.FStockPlace)));
        }

        /// <summary>
        /// 物料在某仓库仓位、辅助属性、批次下被订单锁定的数量
        /// </summary>
        public static DataTable GetInvLockStock(Condition condition)
        {
            // The auxiliary-property parameter is filled from FPropID here, while the serial
            // lookups in StockOperatorDal fill it from FAuxPropID.
            return Query(SqlRemark.Stock_InvLockStock_Sql, P("@FItemID", Id(condition.FItemID)), P("@FStockID", Id(condition.FStock)),
                P("@FStockPlaceID", Id(condition.FStockPlace)), P("@FAuxPropID", Id(condition.FPropID)), P("@FBatchNo", condition.FBatchNo ?? ""));
        }

        /// <summary>
        /// 拣配单分录的锁库数量
        /// </summary>
        public static DataTable GetLockStockQty(Condition condition)
        {
            return Query(SqlRemark.Stock_LockStockQty_Sql, P("@FInterID", Id(condition.FInterID)), P("@FEntryID", Id(condition.FOrderEntryID)));
        }

        /// <summary>
        /// 物料在某仓库仓位、辅助属性、批次下的库存，折算为所给单位的数量
        /// </summary>
        public static DataTable GetInventory(Condition condition)
        {
            // Uses the same filters as GetInvLockStock, plus @FUnitID for the unit the quantity is
            // converted into.
            return Query(SqlRemark.Stock_Inventory_Sql, P("@FItemID", Id(condition.FItemID)), P("@FStockID", Id(condition.FStock)),
                P("@FStockPlaceID", Id(condition.FStockPlace)), P("@FAuxPropID", Id(condition.FPropID)), P("@FBatchNo", condition.FBatchNo ?? ""),
                P("@FUnitID", Id(condition.FUnitID)));
        }
    }
}
