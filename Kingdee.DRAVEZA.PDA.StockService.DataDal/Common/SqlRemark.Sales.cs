/*
 * Holds parameterized SQL for sales delivery: lists of sales orders, delivery notices and product
 * inbound bills with quantity left to ship, an update of a sales outbound bill head, and
 * statements that bind product serial numbers to order entries and track repairs. Several
 * constants are joined with + from shared SqlRemark fragments, so editing a fragment changes every
 * query built on it. PDASN_UpdateByOrder_Sql first picks one entry into @FDetailID, then inserts
 * the serial and appends it to that entry's comma list; if no entry qualifies, both later
 * statements match nothing. PDASN_Select joins only each serial's newest repair row (MAX(FID)),
 * the row PDARepair_In_Sql opens at status 1 and PDARepair_Out_Sql moves to 2.
 */
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// Sales_DeliveryOperator 的SQL(参数化)
    /// </summary>
    public partial class SqlRemark
    {
        #region 销售出库源单
        /// <summary>
        /// Offers the three source bill types a sales outbound can be built from. The list is
        /// appended straight after TranType_Select, so that fragment must end where a parenthesized
        /// ID list can follow. 81 and 83 are the FSourTranTypeID values that Sale_SEOrder_Sql and
        /// Sale_SEOutStock_Sql stamp on their rows, and 2 is the value appended to the product
        /// inbound bill queries below, so a new source type needs both an entry here and matching
        /// queries.
        /// </summary>
        public const string Sale_FSourTranType_Sql = TranType_Select + "(81, 83, 2) ORDER BY FID";

        public const string Sale_SEOrder_JustID_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo FROM SEOrder o INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty ORDER BY o.FBillNo";

        /// <summary>
        /// 销售订单未出库的分录(@FBillNo 为空时取全部)
        /// </summary>
        public const string Sale_SEOrder_Sql = @"SELECT o.FDate, ISNULL(o.FSaleStyle, 0) AS FSaleStyle, ISNULL(ss.FName, '') AS FSaleTypeName,
 ISNULL(o.FDeptID, 0) AS FDeptID, ISNULL(d.FName, '') AS FDeptName, ISNULL(o.FEmpID, 0) AS FEmpID, ISNULL(em.FName, '') AS FEmpName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, ISNULL(o.FCustID, 0) AS FCustID, ISNULL(c.FName, '') AS FCustID_DSPName, ISNULL(e.FBatchNo, '') AS FBatchNo,
 e.FAuxPrice, e.FAuxTaxPrice, o.FInterID, 81 AS FSourTranTypeID, e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo,
 o.FBillNo AS FOrderBillNo, e.FEntryID AS FOrderEntryID, o.FInterID AS FOrderInterID, '' AS FWorkShopName, '' AS FWorkShopNumber,
 ISNULL(o.FExplanation, '') AS FExplanation, ISNULL(e.FNote, '') AS FNote, '' AS FICMOBillNo, 0 AS FICMOInterID, ISNULL(e.FLockFlag, 0) AS FLockFlag,
 o.FReceiverName, o.FDeliveryAddress, o.FMobile, o.FDeliveryProvinceName, o.FDeliveryCityName, o.FDeliveryDistrictName, o.FDeliveryTownshipName,"
 + Item_Columns + @"
FROM SEOrder o
INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID" + Item_Joins + @"
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
LEFT JOIN t_SubMessage ss ON ss.FInterID = o.FSaleStyle
LEFT JOIN t_Organization c ON c.FItemID = o.FCustID
LEFT JOIN t_Emp em ON em.FItemID = o.FEmpID
WHERE o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty AND (@FBillNo = '' OR o.FBillNo = @FBillNo)
ORDER BY o.FBillNo, e.FEntryID";

        public const string Sale_SEOutStock_JustID_Sql = @"SELECT DISTINCT o.FBillNo AS FSourBillNo FROM SEOutStock o INNER JOIN SEOutStockEntry e ON e.FInterID = o.FInterID
WHERE o.FTranType = 83 AND o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty ORDER BY o.FBillNo";

        /// <summary>
        /// 发货通知单未出库的分录(@FBillNo 为空时取全部)
        /// </summary>
        public const string Sale_SEOutStock_Sql = @"SELECT o.FDate, ISNULL(o.FSalType, 0) AS FSalType, ISNULL(ss.FName, '') AS FSaleTypeName,
 ISNULL(o.FDeptID, 0) AS FDeptID, ISNULL(d.FName, '') AS FDeptName, ISNULL(o.FEmpID, 0) AS FEmpID, ISNULL(em.FName, '') AS FEmpName,
 e.FAuxQty - e.FAuxStockQty AS FAuxQty, ISNULL(o.FCustID, 0) AS FCustID, ISNULL(c.FName, '') AS FCustID_DSPName, ISNULL(e.FBatchNo, '') AS FBatchNo,
 e.FAuxPrice, ISNULL(e.FSCStockID, 0) AS FSCStockID, ISNULL(sc.FName, '') AS FSCStockName, o.FInterID, 83 AS FSourTranTypeID,
 e.FEntryID AS FSourEntryID, o.FBillNo AS FSourBillNo, ISNULL(e.FOrderBillNo, '') AS FOrderBillNo, ISNULL(e.FOrderEntryID, 0) AS FOrderEntryID,
 ISNULL(e.FOrderInterID, 0) AS FOrderInterID, ISNULL(o.FExplanation, '') AS FExplanation, ISNULL(e.FNote, '') AS FNote,"
 + Item_Columns + @"
FROM SEOutStock o
INNER JOIN SEOutStockEntry e ON e.FInterID = o.FInterID" + Item_Joins + @"
LEFT JOIN t_Department d ON d.FItemID = o.FDeptID
LEFT JOIN t_SubMessage ss ON ss.FInterID = o.FSalType
LEFT JOIN t_Organization c ON c.FItemID = o.FCustID
LEFT JOIN t_Emp em ON em.FItemID = o.FEmpID
LEFT JOIN t_Stock sc ON sc.FItemID = e.FSCStockID
WHERE o.FTranType = 83 AND o.FCheckerID > 0 AND o.FStatus < 3 AND ISNULL(o.FCancellation, 0) = 0 AND e.FAuxQty > e.FAuxStockQty AND (@FBillNo = '' OR o.FBillNo = @FBillNo)
ORDER BY o.FBillNo, e.FEntryID";

        public const string Sale_Product_ICStockBill_JustID_Sql = @"SELECT DISTINCT b.FBillNo AS FSourBillNo" + StockBill_From + "2 ORDER BY FSourBillNo";

        /// <summary>
        /// 产品入库单未出库的分录(@FBillNo 为空时取全部)
        /// </summary>
        public const string Sale_Product_ICStockBill_Sql = StockBill_Select + Item_Columns + StockBill_From + "2 AND (@FBillNo = '' OR b.FBillNo = @FBillNo) ORDER BY b.FBillNo, e.FEntryID";
        #endregion

        #region 销售出库单
        /// <summary>
        /// 销售出库单 @FInterID 表头的部门、业务员、摘要
        /// </summary>
        public const string Sale_UpdateICStockBillHead_Sql = @"UPDATE ICStockBill SET FDeptID = @FDeptID, FEmpID = @FEmpID, FExplanation = @FExplanation
WHERE FInterID = @FInterID";
        #endregion

        #region 产品序列号(销售订单按物流单号拣货的序列号 t_PDAOrderSerial)与返修(t_PDARepair)
        // 序列号所在的订单分录(FUniqueCode 分录唯一号)、客户、物料，及其最近一次返修(FInterID 返修内码，FProductStatus 1 在修 2 已修出库)
        private const string PDASN_Select = @"SELECT o.FCheckDate, e.FItemID, e.FDetailID AS FUniqueCode, s.FSerialNum AS FPDASn, ISNULL(c.FName, '') AS FWanglaiName,
 i.FName AS FItemName, ISNULL(r.FID, 0) AS FInterID, o.FLogisticsOrder, ISNULL(i.FModel, '') AS FModel, o.FInterID AS FSourceInterId,
 ISNULL(r.FProductStatus, 0) AS FProductStatus, r.FFetchDate, ISNULL(r.FFailureCause, '') AS FFailureCause
FROM t_PDAOrderSerial s
INNER JOIN SEOrderEntry e ON e.FDetailID = s.FDetailID
INNER JOIN SEOrder o ON o.FInterID = e.FInterID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID
LEFT JOIN t_Organization c ON c.FItemID = o.FCustID
LEFT JOIN t_PDARepair r ON r.FID = (SELECT MAX(FID) FROM t_PDARepair WHERE FPDASn = s.FSerialNum)
WHERE ";

        /// <summary>
        /// 序列号 @FPDASN 的订单、客户、物料与返修
        /// </summary>
        public const string PDASN_InfoBySn_Sql = PDASN_Select + "s.FSerialNum = @FPDASN";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的序列号
        /// </summary>
        public const string PDASN_InfoByOrder_Sql = PDASN_Select + "o.FLogisticsOrder = @FLogisticsOrder ORDER BY e.FEntryID, s.FIndex";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 的订单物料
        /// </summary>
        public const string PDASN_ItemInfoByOrder_Sql = @"SELECT DISTINCT e.FItemID, i.FName FROM SEOrder o INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID
INNER JOIN t_ICItem i ON i.FItemID = e.FItemID WHERE o.FLogisticsOrder = @FLogisticsOrder AND o.FCancellation = 0 ORDER BY e.FItemID";

        /// <summary>
        /// 物流单号 @FLogisticsOrder 物料 @FItemID 的序列号
        /// </summary>
        public const string PDASN_Info_Sql = @"SELECT s.FSerialNum AS FPDASn FROM t_PDAOrderSerial s INNER JOIN SEOrderEntry e ON e.FDetailID = s.FDetailID
INNER JOIN SEOrder o ON o.FInterID = e.FInterID WHERE o.FLogisticsOrder = @FLogisticsOrder AND e.FItemID = @FItemID ORDER BY e.FEntryID, s.FIndex";

        /// <summary>
        /// 序列号 @FPDASN 记到物流单号 @FLogisticsOrder 中物料 @FItemID 的第一行序列号未记满数量的分录(都记满时第一行，订单上已有时不记)，并加到分录的序列号串
        /// </summary>
        public const string PDASN_UpdateByOrder_Sql = @"DECLARE @FDetailID INT
SELECT TOP 1 @FDetailID = e.FDetailID FROM SEOrder o INNER JOIN SEOrderEntry e ON e.FInterID = o.FInterID
WHERE o.FLogisticsOrder = @FLogisticsOrder AND o.FCancellation = 0 AND e.FItemID = @FItemID
 AND NOT EXISTS (SELECT 1 FROM t_PDAOrderSerial s WHERE s.FInterID = o.FInterID AND s.FSerialNum = @FPDASN)
ORDER BY CASE WHEN (SELECT COUNT(*) FROM t_PDAOrderSerial x WHERE x.FDetailID = e.FDetailID) < e.FAuxQty THEN 0 ELSE 1 END, e.FEntryID
INSERT INTO t_PDAOrderSerial (FInterID, FDetailID, FIndex, FSerialNum, FBatchNo, FStockID, FStockPlace, FSerialID, FKFDate, FKFPeriod)
SELECT e.FInterID, e.FDetailID, (SELECT COUNT(*) FROM t_PDAOrderSerial WHERE FDetailID = e.FDetailID), @FPDASN, ISNULL(r.FBatchNo, ''),
 ISNULL(r.FStockID, 0), ISNULL(r.FStockPlace, 0), ISNULL(r.FSerialID, 0), ISNULL(r.FKFDate, ''), ISNULL(r.FKFPeriod, 0)
FROM SEOrderEntry e LEFT JOIN ICSerial r ON r.FItemID = e.FItemID AND r.FSerialNum = @FPDASN
WHERE e.FDetailID = @FDetailID
UPDATE SEOrderEntry SET FPDASn = CASE WHEN ISNULL(FPDASn, '') = '' THEN @FPDASN ELSE FPDASn + ',' + @FPDASN END WHERE FDetailID = @FDetailID";

        /// <summary>
        /// 删除序列号 @FPDASN，并从分录的序列号串去掉
        /// </summary>
        public const string PDASN_DeleteBySn_Sql = @"UPDATE SEOrderEntry SET FPDASn = REPLACE(',' + ISNULL(FPDASn, '') + ',', ',' + @FPDASN + ',', ',')
WHERE FDetailID IN (SELECT FDetailID FROM t_PDAOrderSerial WHERE FSerialNum = @FPDASN)
UPDATE SEOrderEntry SET FPDASn = CASE WHEN LEN(FPDASn) <= 2 THEN '' ELSE SUBSTRING(FPDASn, 2, LEN(FPDASn) - 2) END
WHERE FDetailID IN (SELECT FDetailID FROM t_PDAOrderSerial WHERE FSerialNum = @FPDASN)
DELETE FROM t_PDAOrderSerial WHERE FSerialNum = @FPDASN";

        /// <summary>
        /// 返修入库可选：序列号 @FPDASN 所在的订单分录已发货(FStockQty > 0)且不在修
        /// </summary>
        public const string PDARepair_InInfo_Sql = PDASN_Select + "s.FSerialNum = @FPDASN AND e.FStockQty > 0 AND ISNULL(r.FProductStatus, 0) <> 1";

        /// <summary>
        /// 返修出库可选：序列号 @FPDASN 在修
        /// </summary>
        public const string PDARepair_OutInfo_Sql = PDASN_Select + "s.FSerialNum = @FPDASN AND r.FProductStatus = 1";

        /// <summary>
        /// 返修入库：序列号 @FPDASN 登记一条在修记录
        /// </summary>
        public const string PDARepair_In_Sql = @"INSERT INTO t_PDARepair (FSourceInterId, FDetailID, FItemID, FPDASn, FProductStatus, FInDate, FFailureCause)
SELECT e.FInterID, e.FDetailID, e.FItemID, s.FSerialNum, 1, GETDATE(), '' FROM t_PDAOrderSerial s INNER JOIN SEOrderEntry e ON e.FDetailID = s.FDetailID
WHERE s.FSerialNum = @FPDASN";

        /// <summary>
        /// 返修出库：序列号 @FPDASN 的在修记录改为已修出库
        /// </summary>
        public const string PDARepair_Out_Sql = @"UPDATE t_PDARepair SET FProductStatus = 2, FFetchDate = GETDATE() WHERE FPDASn = @FPDASN AND FProductStatus = 1";

        /// <summary>
        /// 返修记录 @FInterID (订单 @FSourceInterId，物料 @FItemID) 的故障原因
        /// </summary>
        public const string PDARepair_BreakenReason_Sql = @"UPDATE t_PDARepair SET FFailureCause = @FFailureCause
WHERE FID = @FInterID AND FSourceInterId = @FSourceInterId AND FItemID = @FItemID";
        #endregion
    }
}
