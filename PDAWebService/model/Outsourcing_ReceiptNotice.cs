using System;
using System.Web;
namespace PDAWebService.model
{
    public class Outsourcing_ReceiptNotice
    {
        /// <summary>
        /// 单据号
        /// </summary>
        public String FBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 日期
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
        public String FName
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
        /// 收货类型
        /// </summary>
        public int FPOStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 收货类型（名称）
        /// </summary>
        public String FPOStyleName
        {
            get;
            set;
        }
        /// <summary>
        /// 部门
        /// </summary>
        public int FDeptID
        {
            get;
            set;
        }

        /// <summary>
        /// 部门(名称)
        /// </summary>
        public String FDeptName
        {
            get;
            set;
        }

        /// <summary>
        /// 业务员
        /// </summary>
        public int FEmpID
        {
            get;
            set;
        }

        /// <summary>
        /// 业务员(名称)
        /// </summary>
        public String FEmpID_DSPName
        {
            get;
            set;
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        public int FDCStockID
        {
            get;
            set;
        }
        /// <summary>
        /// 收货仓库(名称)
        /// </summary>
        public String FDCStockName
        {
            get;
            set;
        }

        /// <summary>
        /// 收货仓位
        /// </summary>
        public int FDCSPID
        {
            get;
            set;
        }
        /// <summary>
        /// 收货仓位(名称)
        /// </summary>
        public String FDCSPIDName
        {
            get;
            set;
        }

        /// <summary>
        /// 默认库位
        /// </summary>
        public int? FDefaultLoc
        {
            get;
            set;
        }

        /// <summary>
        /// 仓库（名称）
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
        /// 仓位（名称）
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
        /// 物料简代码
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
        /// 是否有批号管理
        /// </summary>
        public bool FBatchManager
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
        /// 供应商
        /// </summary>
        public int FCustID
        {
            get;
            set;
        }

        /// <summary>
        /// 供应商(名称)
        /// </summary>
        public String FCustID_DSPName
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
        /// 附辅属性名称
        /// </summary>
        public String FAuxName
        {
            get;
            set;
        }

        /// <summary>
        /// 有呆滞期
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
        /// 单位内码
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
        /// 分录内码
        /// </summary>
        public int FInterID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源单类型，ICStockBill.FTranType
        /// </summary>
        public int FSourTranTypeID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源单分录内码
        /// </summary>
        public int FSourEntryID
        {
            get;
            set;
        }
        /// <summary>
        /// 来源单编号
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
        /// 源单行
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
        /// 序列号管理
        /// </summary>
        public bool FIsSnManage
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
        /// 条码
        /// </summary>
        public String FBarCode
        {
            get;
            set;
        }
        /// <summary>
        /// 辅助条码
        /// </summary>
        public String FAuxBarCode
        {
            get;
            set;
        }
        /// <summary>
        /// 备注(表体)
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
        /// 物料单位名称
        /// </summary>
        public String FUnitName
        {
            get;
            set;
        }

        /// <summary>
        /// 物料型号
        /// </summary>
        public string FModel
        {
            get;
            set;
        }
    }
}
