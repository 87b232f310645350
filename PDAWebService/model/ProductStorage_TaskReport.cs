using System;
using System.Web;

namespace PDAWebService.model
{
    public class ProductStorage_TaskReport
    {

        /**********************物料添加*************************************/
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
        /// 物料编码
        /// </summary>
        public String FNumber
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
        /// 时间
        /// </summary>
        public String Fdate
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
        /// 客户
        /// </summary>
        public int FCustID
        {
            get;
            set;
        }
        /// <summary>
        /// 客户（名称）
        /// </summary>
        public String FCustID_DSPName
        {
            get;
            set;
        }

        /// <summary>
        /// 物料型号
        /// </summary>
        public String FModel
        {
            get;
            set;
        }
        /// <summary>
        /// 单位（名称）
        /// </summary>
        public String FUnitName
        {
            get;
            set;
        }
        /// <summary>
        /// 辅助属性组
        /// </summary>
        public int FAuxClassID
        {
            get;
            set;
        }
        /// <summary>
        ///检验批管理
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
        /// 单位
        /// </summary>
        public int FUnitID
        {
            get;
            set;
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal FAuxPrice
        {
            get;
            set;
        }
        /// <summary>
        /// 附加属性内码
        /// </summary>
        public int FAuxPropID
        {
            get;
            set;
        }
        /// <summary>
        /// 批次管理
        /// </summary>
        public bool FBatchManager
        {
            get;
            set;
        }
        /// <summary>
        /// 批号
        /// </summary>


        public String asFBatchNo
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
        /// 物料辅助属性（名称）
        /// </summary>
        public String FAuxName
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
        /// 已被后续单据核销数量
        /// </summary>
        public int FPeerStateCancelVerification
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
        public bool FIsSnManage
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
        /// 序列号类别
        /// </summary>
        public int FSerialClassID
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
    }
}
