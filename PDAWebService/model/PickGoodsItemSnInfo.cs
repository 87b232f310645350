using System;
using System.Web;
namespace PDAWebService.model
{
    public class PickGoodsItemSnInfo
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public String FSerialNum
        {
            get;
            set;
        }

        /// <summary>
        /// 批号
        /// </summary>
        public String FBatchNo
        {
            get;
            set;
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public String FStockName
        {
            get;
            set;
        }
        /// <summary>
        /// 库位
        /// </summary>
        public String FStockPlaceName
        {
            get;
            set;
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public String FItemNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public String FItemName
        {
            get;
            set;
        }
        /// <summary>
        /// 物料属性
        /// </summary>
        public String FAuxPropName
        {
            get;
            set;
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public String FModel
        {
            get;
            set;
        }
        /// <summary>
        /// 是否启用保质期
        /// </summary>
        public String FKFPeriod
        {
            get;
            set;
        }
        /// <summary>
        /// 保质期
        /// </summary>
        public String FKFDate
        {
            get;
            set;
        }
        /// <summary>
        /// 过期日期
        /// </summary>
        public String FLimitDate
        {
            get;
            set;
        }
        /// <summary>
        /// PDA库存状态  0【未设置】，1【已入库】，2【已出库】
        /// </summary>
        public String FSerialClassID
        {
            get;
            set;
        }
        /// <summary>
        /// 序列号内码
        /// </summary>
        public String FSerialID
        {
            get;
            set;
        }
        /// <summary>
        /// 是否已盘点
        /// </summary>
        public String F_S001
        {
            get;
            set;
        }
        /// <summary>
        /// 序列号库存状态
        /// </summary>
        public String FStatus
        {
            get;
            set;
        }
        /// <summary>
        /// 仓库代码
        /// </summary>
        public String FStockNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 库位代码
        /// </summary>
        public String FStockPlaceNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 调出仓库代码
        /// </summary>
        public String FOutStockNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 调出仓库
        /// </summary>
        public String FOutStockName
        {
            get;
            set;
        }
        /// <summary>
        /// 调出库位代码
        /// </summary>
        public String FOutStockPlaceNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 调出库位
        /// </summary>
        public String FOutStockPlaceName
        {
            get;
            set;
        }
        /// <summary>
        /// 扫描序列号时对应的单据类型
        /// </summary>
        public String FLasttranType
        {
            get;
            set;
        }
        public String FWanglaiName
        {
            get;
            set;
        }
        /// <summary>
        /// 分录内码
        /// </summary>
        public String FInterID
        {
            get;
            set;
        }
        /// <summary>
        /// ICSerialChild表的内码
        /// </summary>
        public String FSNListID
        {
            get;
            set;
        }
        /// <summary>
        /// 排序标识
        /// </summary>
        public String FSumSort
        {
            get;
            set;
        }
        /// <summary>
        /// 顺序标识
        /// </summary>
        public String FOrder
        {
            get;
            set;
        }
    }
}
