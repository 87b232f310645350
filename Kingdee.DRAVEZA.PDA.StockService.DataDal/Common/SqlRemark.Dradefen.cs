namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.Common
{
    /// <summary>
    /// 店铺订单生成销售出库单(扣货日志 t_PDASalesLog)；门店要货单(总部仓 HQ，日志 t_PDAYaoHuoDanLog)
    /// </summary>
    public partial class SqlRemark
    {
        #region 店铺销售出库
        /// <summary>
        /// 扣货日志表，没有时建立
        /// </summary>
        public const string DradefenSaleslog_Sql = @"IF OBJECT_ID('t_PDASalesLog') IS NULL
 CREATE TABLE t_PDASalesLog (FInterID INT, FSourceBillNo NVARCHAR(255), FStockNumber NVARCHAR(80), FItemID VARCHAR(50), FStatus VARCHAR(20), ErrMsg NVARCHAR(500), FPag INT, FDate DATETIME)";

        /// <summary>
        /// 店铺订单的销售出库单分录 {0}内码 {1}行号 {2}数量 {3}物料 {4}仓库 {5}店铺订单号 {6}源单类型 {7}源单内码 {8}源单分录 {9}仓位 {10}辅助属性
        /// {11}生产日期 {12}到期日 {13}保质期 {14}单位 {15}批号 {16}订单内码 {17}订单分录 {18}订单号 {19}单价
        /// </summary>
        public const string Dradefen_Sales_Deivery_Sql = Entry_Columns + @"
VALUES ('0', {0}, {1}, {3}, {2}, {2}, 0, 0, 0, {14},
 {19}, {19}, 0, 0, '{15}', '', {10}, '{11}', ISNULL(NULLIF('{13}', ''), 0), '{12}',
 {4}, {9}, {4}, {9}, {6}, {7}, {8}, '', '{5}',
 {16}, {17}, '{18}', 0, '', '', '', '', '', 0" + Entry_Zeros;
        #endregion

        #region 要货单
        /// <summary>
        /// 要货单新内码
        /// </summary>
        public const string YHDNewInterID = @"DECLARE @FInterID INT
EXEC GetICMaxNum 't_PDAYaoHuoDan', @FInterID OUTPUT
SELECT @FInterID AS FInterID";

        /// <summary>
        /// 总部要货的用户，没有时加上
        /// </summary>
        public const string YaoHuoDanInit_Sql = @"IF NOT EXISTS (SELECT 1 FROM HR_TS_User WHERE EM_ID = 'B9EAE070-17B9-44DC-90A6-183D32D81170')
 INSERT INTO HR_TS_User (ID, EM_ID, Name) VALUES (CONVERT(varchar(50), NEWID()), 'B9EAE070-17B9-44DC-90A6-183D32D81170', '总部要货')";

        /// <summary>
        /// 总部仓 HQ，没有时加上
        /// </summary>
        public const string YaoHuoDanHQStockInit_Sql = @"IF NOT EXISTS (SELECT 1 FROM t_Stock WHERE FNumber = 'HQ')
 INSERT INTO t_Stock (FItemID, FNumber, FName, FShortNumber, FLevel, FDetail, FDeleted, FIsStockMgr, FSPGroupID, FUnderStock, FTypeID, FBrID)
 SELECT ISNULL(MAX(FItemID), 0) + 1, 'HQ', '总部仓', 'HQ', 1, 1, 0, 0, 0, 0, 500, 0 FROM t_Stock";

        /// <summary>
        /// 要货单表头：门店仓库 {0}(名称 {1}) 向总部仓要货，单号 {2}，内码 {3}，发出单号 {4}，时间 {5}；写表头日志
        /// </summary>
        public const string GenerateYaoHuoDanHeader_Sql = @"IF EXISTS (SELECT 1 FROM t_Stock WHERE FNumber = '{0}' AND FDeleted = 0)
BEGIN
 INSERT INTO t_PDAYaoHuoDan (FInterID, FBillNo, FStockID, FStockName, FHQStockID, FSourceBillNo, FDate, FStatus)
 SELECT {3}, '{2}', FItemID, '{1}', ISNULL((SELECT FItemID FROM t_Stock WHERE FNumber = 'HQ'), 0), '{4}', '{5}', 0 FROM t_Stock WHERE FNumber = '{0}'
 INSERT INTO t_PDAYaoHuoDanLog (FInterID, FSourceBillNo, FStockNumber, FItemID, FStatus, ErrMsg, FPag, FDate) VALUES ({3}, '{4}', '{0}', '', 'Successful', '', 1, '{5}')
END
ELSE
 INSERT INTO t_PDAYaoHuoDanLog (FInterID, FSourceBillNo, FStockNumber, FItemID, FStatus, ErrMsg, FPag, FDate) VALUES ({3}, '{4}', '{0}', '', 'Failed', '仓库{0}不存在！', 1, '{5}')";

        /// <summary>
        /// 要货单分录：要货单 {3}(仓库 {0}，名称 {1}，单号 {2}，发出单号 {4}) 第 {7} 行(从0起) 物料 {5}(代码或内码) 数量 {6}，时间 {8}；写分录日志
        /// </summary>
        public const string GenerateYaoHuoDanBody_Sql = @"INSERT INTO t_PDAYaoHuoDanEntry (FInterID, FEntryID, FItemID, FUnitID, FQty, FSourceBillNo)
SELECT TOP 1 h.FInterID, {7} + 1, i.FItemID, i.FUnitID, {6}, '{4}' FROM t_PDAYaoHuoDan h, t_ICItem i
WHERE h.FInterID = {3} AND h.FBillNo = '{2}' AND (i.FNumber = '{5}' OR CONVERT(varchar(20), i.FItemID) = '{5}') AND i.FDeleted = 0
INSERT INTO t_PDAYaoHuoDanLog (FInterID, FSourceBillNo, FStockNumber, FItemID, FStatus, ErrMsg, FPag, FDate)
SELECT {3}, '{4}', '{0}', '{5}',
 CASE WHEN EXISTS (SELECT 1 FROM t_PDAYaoHuoDanEntry WHERE FInterID = {3} AND FEntryID = {7} + 1) THEN 'Successful' ELSE 'Failed' END,
 CASE WHEN EXISTS (SELECT 1 FROM t_PDAYaoHuoDanEntry WHERE FInterID = {3} AND FEntryID = {7} + 1) THEN ''
  WHEN NOT EXISTS (SELECT 1 FROM t_PDAYaoHuoDan WHERE FInterID = {3}) THEN '要货单表头未生成！' ELSE '物料{5}不存在！' END, 2, '{8}'";
        #endregion
    }
}
