using System;
using System.Web;

namespace PDAWebService.model
{
    /// <summary>
    /// 库存调拨任务单物料信息
    /// </summary>
    public class ItemInfo
    {
        #region 属性
        /// <summary>
        /// 物料id
        /// </summary>
        public Int32 FItemID
        {
            get;
            set;
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public String FName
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
        /// 物料简代码
        /// </summary>
        public String FShortNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 全名
        /// </summary>
        public String FFullName
        {
            get;
            set;
        }

        /// <summary>
        /// 单位名称1
        /// </summary>
        public String FName1
        {
            get;
            set;
        }

        /// <summary>
        /// 单价小数位
        /// </summary>
        public Decimal FPriceDecimal
        {
            get;
            set;
        }

        /// <summary>
        /// 数量小数位
        /// </summary>
        public Decimal FQtyDecimal
        {
            get;
            set;
        }

        /// <summary>
        /// 条码
        /// </summary>
        public String FBarcode
        {
            get;
            set;
        }


        /// <summary>
        /// 库存数量
        /// </summary>
        public Decimal FQty
        {
            get;
            set;
        }

        /// <summary>
        /// 默认库位
        /// </summary>
        public Int32 FDefaultLoc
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
        /// 仓位
        /// </summary>
        public Int32 FSPID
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
        /// 仓位名称
        /// </summary>
        public String FStockPlaceName
        {
            get;
            set;
        }
        /// <summary>
        /// 物料是否启用序列号管理
        /// </summary>
        public Boolean FIsSnManage
        {
            get;
            set;
        }


        /// <summary>
        /// 序列号类别=0表示不启用序列号管理
        /// </summary>
        public Int32 FSerialClassID
        {
            get;
            set;
        }


        /// <summary>
        /// 物料的保质期类型
        /// </summary>
        public Boolean FISKFPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 物料的保质期
        /// </summary>
        public Decimal FKFPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 物料是否启用批次号管理
        /// </summary>
        public Boolean FBatchManager
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类别
        /// </summary>
        public Int32 FAuxClassID
        {
            get;
            set;
        }

        /// <summary>
        /// 表示这个物料有启用序列号管理(以前的版本)
        /// </summary>
        public Boolean FIsSnManage1
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public Int32 FAuxPropID
        {
            get;
            set;
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        public int FUnitID
        {
            get;
            set;
        }

        /// <summary>
        /// 物料是否需要PDA特殊串号检验
        /// </summary>
        public Boolean FIsPDASnManage
        {
            get;
            set;
        }

        /// <summary>
        /// 物料销售价格
        /// </summary>
        public Decimal FSalePrice
        {
            get;
            set;
        }
        /// <summary>
        /// 物料订货价格
        /// </summary>
        public Decimal FOrderPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助单位和基本单位的换算比率
        /// </summary>
        public Decimal FCoefficient
        {
            get;
            set;
        }

        /// <summary>
        /// 多条序列号以冒号隔开
        /// </summary>
        public String FSerialNums
        {
            get;
            set;
        }

        #endregion
    }
}
