/*
 * Numeric codes for the fields a batch-number rule can draw on. The values are explicit and have
 * gaps, so each member must keep its number to stay equal to the codes callers compare against.
 */
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;


namespace Kingdee.DRAVEZA.PDA.StockService.DataDal
{
    #region 基础资料的固有值
    /// <summary>
    /// 批号生成规则
    /// </summary>
    public enum FBatchNoRuleField
    {
        FCustomNo = 1,
        FDepartmentNo = 2,
        FSalesmanNo = 3,
        FItemID = 4,
        FStock = 5,
        FSupplyID = 8,
        FBillNo = 20,
        FSelectNo = 21,
        FDate = 23,
        FUserDefined = 24,
        FRowCount = 25,
        FRunningNum = 26,
    }
    #endregion
}
