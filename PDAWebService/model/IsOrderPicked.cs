/*
 * Carries three status values for one order: a picked flag and two integers, one of them a count
 * of returned items. Unset members read false and 0.
 */
using System;
using System.Web;

namespace PDAWebService.model
{
    public class IsOrderPicked
    {
        #region 属性
        /// <summary>
        /// 拣货状态
        /// </summary>
        public Boolean FPIckingGoodsStatus
        {
            get;
            set;
        }

        /// <summary>
        ///订单包含退货物料数量
        /// </summary>
        public Int32 hasRefundItem
        {
            get;
            set;
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public Int32 FOrderStatus
        {
            get;
            set;
        }
        #endregion
    }
}
