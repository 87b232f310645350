using System;
using System.Web;

namespace PDAWebService.model
{
    /// <summary>
    /// 销售出产品类库
    /// </summary>
    public class Sale_SEOrder
    {
        #region 物料信息属性
        /// <summary>
        /// 时间
        /// </summary>
        public String FDate
        {
            get;
            set;
        }
        /// <summary>
        /// 物料内码
        /// </summary>
        public int FItemID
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
        /// 销售类型
        /// </summary>
        public int FSaleStyle
        {
            get;
            set;
        }
        /// <summary>
        /// 销售类型名称
        /// </summary>
        public String FSaleTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 销售部门
        /// </summary>
        public int FDeptID
        {
            get;
            set;
        }

        /// <summary>
        /// 销售部门名称
        /// </summary>
        public String FDeptName
        {
            get;
            set;
        }

        /// <summary>
        /// 销售业务员
        /// </summary>
        public int FEmpID
        {
            get;
            set;
        }

        /// <summary>
        /// 业务员
        /// </summary>
        public String FEmpName
        {
            get;
            set;
        }
        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal FAuxQty
        {
            get;
            set;
        }
        /// <summary>
        /// 默认库位
        /// </summary>
        public int FDefaultLoc
        {
            get;
            set;
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public String FSTockName
        {
            get;
            set;
        }
        /// <summary>
        /// 仓位
        /// </summary>
        public int FSPID
        {
            get;
            set;
        }
        /// <summary>
        /// 仓位
        /// </summary>
        public String FStockPlaceName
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
        /// 物料简码
        /// </summary>
        public String FShortNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类别
        /// </summary>
        public int FAuxClassID
        {
            get;
            set;
        }

        /// <summary>
        /// 客户
        /// </summary>
        public int FCustID
        {
            get;
            set;
        }

        /// <summary>
        /// 客户
        /// </summary>
        public String FCustID_DSPName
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

        /// <summary>
        /// 批号管理
        /// </summary>
        public bool FBatchManager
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
        /// 批号
        /// </summary>
        public String FBatchNo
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
        /// 呆滞期
        /// </summary>
        public bool FISKFPeriod
        {
            get;
            set;
        }
        /// <summary>
        /// 呆滞期
        /// </summary>
        public decimal FKFPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 计量单位
        /// </summary>
        public int FUnitID
        {
            get;
            set;
        }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal FAuxPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 含税单价
        /// </summary>
        public decimal FAuxTaxPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 分录内码
        /// </summary>
        public int FInterID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源类型
        /// </summary>
        public int FSourTranTypeID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源分录内码
        /// </summary>
        public int FSourEntryID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源单据编号
        /// </summary>
        public String FSourBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 源单编号
        /// </summary>
        public String FOrderBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 源单分录
        /// </summary>
        public int FOrderEntryID
        {
            get;
            set;
        }
        /// <summary>
        /// 源单内码
        /// </summary>
        public int FOrderInterID
        {
            get;
            set;
        }
        /// <summary>
        /// 生产部门名称
        /// </summary>
        public String FWorkShopName
        {
            get;
            set;
        }
        /// <summary>
        /// 生产部门代码
        /// </summary>
        public String FWorkShopNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 生产任务单编号
        /// </summary>
        public String FICMOBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 生产任务单内码
        /// </summary>
        public int FICMOInterID
        {
            get;
            set;
        }


        /// <summary>
        /// 序列号管理
        /// </summary>
        public bool FIsSnManage1
        {
            get;
            set;
        }

        /// <summary>
        /// 序列号类别
        /// </summary>
        public int FSerialClassID
        {
            get;
            set;
        }

        /// <summary>
        /// 是否启用串号
        /// </summary>
        public bool FIsPDASnManage
        {
            get;
            set;
        }

        /// <summary>
        /// 条码
        /// </summary>
        public String FBarCode
        {
            get;
            set;
        }
        /// <summary>
        /// 型号规格
        /// </summary>
        public String FModel
        {
            get;
            set;
        }
        /// <summary>
        /// 物料单位名称
        /// </summary>
        public String FUnitName
        {
            get;
            set;
        }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal FInventory
        {
            get;
            set;
        }
        /// <summary>
        /// 辅单位条码
        /// </summary>
        public String FAuxBarCode
        {
            get;
            set;
        }
        /// <summary>
        /// 备注
        /// </summary>
        public String FNote
        {
            get;
            set;
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public String FExplanation
        {
            get;
            set;
        }

        /// <summary>
        /// 是否锁库存
        /// </summary>
        public bool FIsLockStock
        {
            get;
            set;
        }

        /// <summary>
        /// 收货人
        /// </summary>
        public String FReceiverName
        {
            get;
            set;
        }
        /// <summary>
        /// 收货地址
        /// </summary>
        public String FDeliveryAddress
        {
            get;
            set;
        }
        /// <summary>
        /// 手机号
        /// </summary>
        public String FMobile
        {
            get;
            set;
        }
        /// <summary>
        /// 省
        /// </summary>
        public String FDeliveryProvinceName
        {
            get;
            set;
        }
        /// <summary>
        /// 市
        /// </summary>
        public String FDeliveryCityName
        {
            get;
            set;
        }
        /// <summary>
        /// 区
        /// </summary>
        public String FDeliveryDistrictName
        {
            get;
            set;
        }
        /// <summary>
        /// 镇
        /// </summary>
        public String FDeliveryTownshipName
        {
            get;
            set;
        }


        #endregion

    }
}
