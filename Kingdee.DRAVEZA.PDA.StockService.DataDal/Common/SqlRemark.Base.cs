/*
 * Holds SQL text as const strings in one partial class, so fragments join by concatenation at
 * compile time and other parts reuse the private pieces declared here. The customer, department,
 * workshop and stock place lookups drop deleted rows and sort by number. The type and source-type
 * queries are each a shared prefix plus a literal tail. The item column list expects the entry
 * table aliased e, plus the item, unit, stock, place and auxiliary aliases that the join list
 * adds.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 基础资料、类型与源单类型的查询，及选单查询共用的物料列
    /// </summary>
    public partial class SqlRemark
    {
        #region 选单共用的物料列(分录别名 e)
        /// <summary>
        /// Begins with a space and no comma, so the select text before it must end in a comma, as
        /// the transfer queries do with "AS FAuxQty,". FNumber1, FIsSnManage1 and FIsPDASnManage
        /// repeat existing columns under second names, and FAuxBarCode is always an empty string.
        /// FInventory sums ICInventory over every row of the item, across all stocks. An item with
        /// no inventory rows gives a NULL sum, which ISNULL turns into 0.
        /// </summary>
        private const string Item_Columns = @" e.FItemID, i.FName AS FItemName, i.FNumber, i.FNumber AS FNumber1, ISNULL(i.FShortNumber, '') AS FShortNumber, ISNULL(i.FModel, '') AS FModel,
 ISNULL(u.FName, '') AS FUnitName, e.FUnitID, i.FAuxClassID, i.FBatchManager, i.FISKFPeriod, i.FKFPeriod, i.FIsSnManage, i.FIsSnManage AS FIsSnManage1,
 i.FIsSnManage AS FIsPDASnManage, i.FSerialClassID, i.FDefaultLoc, ISNULL(st.FName, '') AS FSTockName, i.FSPID, ISNULL(sp.FName, '') AS FStockPlaceName,
 ISNULL(e.FAuxPropID, 0) AS FAuxPropID, ISNULL(ax.FName, '') AS FAuxName, ISNULL(i.FBarCode, '') AS FBarCode, '' AS FAuxBarCode, i.FQtyDecimal, i.FPriceDecimal,
 ISNULL((SELECT SUM(v.FQty) FROM ICInventory v WHERE v.FItemID = e.FItemID), 0) AS FInventory";

        /// <summary>
        /// Starts with a line break so it can follow the entry table in a FROM clause. Only the
        /// item join is inner, so an entry whose item row is absent drops out. A missing unit,
        /// stock, place or auxiliary property keeps the row and shows the empty-string defaults
        /// from Item_Columns. The stock name comes from the item's default location, not from the
        /// entry.
        /// </summary>
        private const string Item_Joins = @"
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_MeasureUnit u ON u.FMeasureUnitID = e.FUnitID
LEFT JOIN t_Stock st ON st.FItemID = i.FDefaultLoc
LEFT JOIN t_StockPlace sp ON sp.FSPID = i.FSPID
LEFT JOIN t_AuxItem ax ON ax.FItemID = e.FAuxPropID";
        #endregion

        #region 基础资料
        /// <summary>
        /// 客户
        /// </summary>
        public const string Search_Customer_Sql = @"SELECT FItemID, FNumber, FName, FShortNumber, FDeleted, FDetail FROM t_Organization WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// 部门
        /// </summary>
        public const string Search_DeptID_Sql = @"SELECT FItemID, FNumber, FName, FShortNumber, FDeleted, FDetail FROM t_Department WHERE FDeleted = 0 ORDER BY FNumber";

        /// <summary>
        /// 生产车间(部门属性 1)
        /// </summary>
        public const string Search_ProductionWorkshop_Sql = @"SELECT FItemID, FNumber AS FWorkShopNumber, FName AS FWorkShopName FROM t_Department WHERE FDeleted = 0 AND FDProperty = 1 ORDER BY FNumber";

        /// <summary>
        /// 仓库 @FStockID 的仓位
        /// </summary>
        public const string StockPlace_SQL = @"SELECT p.FSPID, p.FNumber, p.FName FROM t_StockPlace p INNER JOIN t_Stock s ON s.FSPGroupID = p.FSPGroupID
WHERE s.FItemID = @FStockID AND p.FDeleted = 0 ORDER BY p.FNumber";
        #endregion

        #region 类型(辅助资料)
        /// <summary>
        /// Ends at "FTypeID = " so each constant below completes the predicate with its own type
        /// number and ordering; for example, the outsourcing type query becomes "... FTypeID = 163
        /// ORDER BY FID". FInterID and FID come back as FItemID and FNumber, the same column names
        /// the customer and department lookups return.
        /// </summary>
        private const string SubMessage_Select = @"SELECT FTypeID, FInterID AS FItemID, FID AS FNumber, FName, ISNULL(FSpec, '') AS FSpec FROM t_SubMessage WHERE FDeleted = 0 AND FTypeID = ";

        /// <summary>
        /// 委外类型
        /// </summary>
        public const string Search_WWJGIn_WWType_Sql = SubMessage_Select + "163 ORDER BY FID";

        /// <summary>
        /// 领料类型
        /// </summary>
        public const string Sale_LLStype_Sql = SubMessage_Select + "164 ORDER BY FID";

        /// <summary>
        /// 其他入库类型
        /// </summary>
        public const string Search_InStockType_Sql = SubMessage_Select + "165 ORDER BY FID";

        /// <summary>
        /// 调拨参照类型
        /// </summary>
        public const string DiaoBoDan_FRefType_Sql = SubMessage_Select + "166 ORDER BY FID";
        #endregion

        #region 源单类型
        /// <summary>
        /// Ends at "FID IN ", so every appended tail must start with a parenthesized id list. The
        /// ids come back as FSourTranTypeID, and an id absent from ICTransactionType just yields no
        /// row.
        /// </summary>
        private const string TranType_Select = @"SELECT FID AS FSourTranTypeID, FName FROM ICTransactionType WHERE FID IN ";

        /// <summary>
        /// 产品入库：销售订单、生产任务单、生产任务汇报单
        /// </summary>
        public const string FSourTranType_ProductInstock_Sql = TranType_Select + "(81, 85, 551) ORDER BY FID";

        /// <summary>
        /// 生产领料：外购入库单、其他入库单、生产任务单
        /// </summary>
        public const string SCLLOut_FSourTranType_Sql = TranType_Select + "(1, 10, 85) ORDER BY FID";

        /// <summary>
        /// 委外加工入库：收料通知单、委外订单
        /// </summary>
        public const string Search_WWJGIn_SourceType_Sql = TranType_Select + "(72, 1007105) ORDER BY FID";

        /// <summary>
        /// 委外加工出库：委外订单
        /// </summary>
        public const string WWJGOut_FSourTranType_Sql = TranType_Select + "(1007105) ORDER BY FID";

        /// <summary>
        /// 其他入库：其他出库单、收料通知单
        /// </summary>
        public const string Search_OthersIn_SourceType_Sql = TranType_Select + "(29, 72) ORDER BY FID";

        /// <summary>
        /// 其他出库：其他入库单、发货通知单
        /// </summary>
        public const string OthersOut_FSourTranType_Sql = TranType_Select + "(10, 83) ORDER BY FID";

        /// <summary>
        /// 调拨：外购入库单、退货通知单、发货通知单、生产任务单、委外订单
        /// </summary>
        public const string DiaoBoDan_FSourTranType_Sql = TranType_Select + "(1, 82, 83, 85, 1007105) ORDER BY FID";
        #endregion
    }
}
