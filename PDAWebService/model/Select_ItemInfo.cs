using System;
using System.Web;
namespace PDAWebService.model
{
    public class Select_ItemInfo
    {
        public String FBarCode
        {
            get;
            set;
        }
        public int FItemID
        {
            get;
            set;
        }
        /// <summary>
        /// 物料代码
        /// </summary>
        public String FNumber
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
        /// 数量
        /// </summary>
        public decimal FQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// 物流订单号
        /// </summary>
        public String FLogisticsOrder
        {
            get;
            set;
        }
        /// <summary>
        /// 是否启用PDA串号管理
        /// </summary>
        public bool FIsPDASnManage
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
        /// 批号
        /// </summary>
        public String FBatchNo
        {
            get;
            set;
        }
        /// <summary>
        /// 序列号管理
        /// </summary>
        public bool FIsSnManage
        {
            get;
            set;
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int FOrderStatus
        {
            get;
            set;
        }
        /// <summary>
        /// PDA扫描的PDA串号
        /// </summary>
        public String FPDASn
        {
            get;
            set;
        }
        /// <summary>
        /// 网站订单号
        /// </summary>
        public String FSiteOrderID
        {
            get;
            set;
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public String FSTockName
        {
            get;
            set;
        }
        /// <summary>
        /// 仓位名称
        /// </summary>
        public String FStockPlaceName
        {
            get;
            set;
        }
        /// <summary>
        /// 物料辅助属性（名称）
        /// </summary>
        public String FAuxName
        {
            get;
            set;
        }
        /// <summary>
        /// 物料拣货员
        /// </summary>
        public String FPickingGoodManName
        {
            get;
            set;
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public String FSTockID
        {
            get;
            set;
        }
        /// <summary>
        /// 仓位ID
        /// </summary>
        public String FStockPlaceID
        {
            get;
            set;
        }
        /// <summary> 
        /// 辅助属性组
        /// </summary> 
        public int FAuxPropID
        {
            get;
            set;
        }
    }

}
