/*
 * Carries request values into the data-access methods as plain get/set properties with no logic or
 * validation. Most members are strings, so numeric IDs, dates and quantities arrive as text and
 * are converted where they are used, as CheckProcess does with StockOperatorDal.Num. Only a few
 * members are double, decimal or int.
 */
using Kingdee.DRAVEZA.PDA.StockService.DataDal.Common;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    /// <summary>
    /// Unset strings stay null and numeric members stay 0. CheckProcess replaces nulls with "" or
    /// "0" before building parameters, but a null FDCStockID still produces an invalid DataTable
    /// filter there. Up_ICInvBackup takes the stock from FStock, while Add_ICInvBackup uses
    /// FDCStockID and FDCSPID.
    /// </summary>
    public class Condition
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string FUserID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string FUserName { get; set; }
        /// <summary>
        /// 登陆密码
        /// </summary>
        public string FPwd { get; set; }

        //条码编号
        public string FBarcode { get; set; }

        //物料ID
        public string FItemID { get; set; }

        //数量
        public string FQty { get; set; }

        //辅助单位必录
        public string FAuxQtyMust { get; set; }

        //基本单位必录
        public string FQtyMust { get; set; }

        //现购自销 or 委外加工=WOWithProcess;WOWithoutProcess，现购自销=PUBuySale
        public string FPOStyle { get; set; }

        //供应商ID
        public string FSupplyID { get; set; }


        //付款日期
        public string FSettleDate { get; set; }

        //单据日期
        public string Fdate { get; set; }


        public string FInterID { get; set; }

        //单据编号
        public string FBillNo { get; set; }

        //采购人员
        public string FSManagerID { get; set; }

        //部门
        public string FFManagerID { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string FStock { get; set; }

        //仓位
        public string FDCSPID { get; set; }

        public string FOrderBillNo { get; set; }

        public string FOrderEntryID { get; set; }


        public string FSaleStyle { get; set; }
        //MarketingStyle 
        public string FMarketingStyle { get; set; }

        /// <summary>
        /// 盘点方案ID
        /// </summary>
        public string FProcessID { get; set; }

        /// <summary>
        /// 源单类型返回
        /// </summary>
        public string FSourTranTypeID { get; set; }

        public double FCheckQty { get; set; }
        /// <summary>
        /// 要修改的盘点数量
        /// </summary>
        public double FAdjQty { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string FKFDate { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public string FKFPeriod { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string FBatchNo { get; set; }

        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string FMtoNo { get; set; }

        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public string FAuxPropID { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public string FUnitID { get; set; }

        /// <summary>
        /// Declared with its accessors on separate lines, but it behaves like the one-line
        /// auto-properties.
        /// </summary>
        public string FUnitName
        {
            get;
            set;
        }

        /// <summary>
        /// Each number and its short form, here and in the pairs below, are separate strings, and
        /// nothing in this class keeps them in step.
        /// </summary>
        public string FCustomNo { get; set; }
        public string FShortCustomNo { get; set; }


        public string FSelectNo { get; set; }

        public string FRowCount { get; set; }

        public string FDepartmentNo { get; set; }

        public string FShortDepartmentNo { get; set; }


        public string FSalesmanNo { get; set; }

        public string FShortSalesmanNo { get; set; }

        public string FStockNo { get; set; }

        public string FShortStockNo { get; set; }


        public string FNumber { get; set; }
        public string FShortNumber { get; set; }

        public string FSupplyNo { get; set; }
        public string FShortSupplyNo { get; set; }

        public string FPeriodDate { get; set; }



        //序列号相关
        /// <summary>
        /// 序列号当前类型
        /// </summary>
        public string FSerialClassID { get; set; }

        /// <summary>
        /// The serial settings that follow, including length, start and step, are text with no
        /// range or format check here.
        /// </summary>
        public string FSerialID { get; set; }

        public string FISNewSerialRule { get; set; }

        public string FGenerateID { get; set; }

        public string FEnd { get; set; }

        public string FHead { get; set; }

        public string FLength { get; set; }

        /// <summary>
        /// 最大编码产生值
        /// </summary>
        public string FPropID { get; set; }

        public string FStart { get; set; }

        public string FStep { get; set; }

        public string FTail { get; set; }

        public string FSerialNum { get; set; }

        public string F_S001 { get; set; }


        //EAS添加
        public string FStockPlace { get; set; }

        public string FOutStockID { get; set; }

        public string FOutStockPlace { get; set; }

        public string FSNListID { get; set; }
        /// <summary>
        /// Prices are held as text, so any arithmetic depends on the reader converting them.
        /// </summary>
        public string FAuxPrice { get; set; }
        public string FPrice { get; set; }
        public string FAuxTaxPrice { get; set; }
        /// <summary>
        /// This is a single string, not a collection.
        /// </summary>
        public string SerialNumlist { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string FDeptID { get; set; }

        /// <summary>
        /// 返回的生产人员
        /// </summary>
        public string FEmpID { get; set; }


        /// <summary>
        /// 生产任务单源单
        /// </summary>
        public string FICMOInterID { get; set; }

        public string FICMOBillNo { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
        public string FBillTypeID { get; set; }
        /// <summary>
        /// 返回的用途
        /// </summary>
        public string FPurposeID { get; set; }

        /// <summary>
        /// 调拨中，领料部门 冲减仓库
        /// </summary>
        public string FCostOBJID { get; set; }

        /// <summary>
        /// 调拨中的调入仓库ID
        /// </summary>
        public string FDCStockID { get; set; }


        /// <summary>
        /// 委外订单源单
        /// </summary>
        public string FSourBillNo { get; set; }

        /// <summary>
        /// 委外订单源单行号
        /// </summary>
        public string FSourEntryID { get; set; }

        /// <summary>
        /// 委外订单源单内码
        /// </summary>
        public string FOrderInterID { get; set; }

        /// <summary>
        /// 订单类型：销售订单，生产任务单
        /// </summary>
        public string FRefType { get; set; }

        /// <summary>
        /// FCustID is a string and FCustomerID further down is an int; they are separate
        /// properties, and setting one leaves the other unchanged.
        /// </summary>
        public string FCustID { get; set; }
        /// <summary>
        /// 调入仓位
        /// </summary>
        public string FSCSPID { get; set; }


        public string FPDASN { get; set; }
        public string TempPDASN { get; set; }

        /// <summary>
        /// 物流单号
        /// </summary>
        public string FLogisticsOrder { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string FItemName { get; set; }
        /// <summary>
        /// 调出组织内码
        /// </summary>
        public string FAllocateBrID { get; set; }
        /// <summary>
        /// 调拨库存
        /// </summary>
        public string FAllocateStockID { get; set; }
        /// <summary>
        /// 调拨仓位
        /// </summary>
        public string FAllocatePlaceID { get; set; }

        /// <summary>
        /// 调入组织内码
        /// </summary>
        public string FRequestBrID { get; set; }
        public string FRequestStockID { get; set; }
        public string FRequestPlaceID { get; set; }
        /// <summary>
        /// 分配数量
        /// </summary>
        public string FAllocateQty { get; set; }
        public string FNOTE1 { get; set; }
        /// <summary>
        /// 需求预留ID
        /// </summary>
        public string FID_Requcst { get; set; }

        /// <summary>
        /// 备货人员姓名
        /// </summary>
        public string FAllocateCargoUser { get; set; }

        /// <summary>
        /// These stock name, number, parent, address and delete fields are separate strings that
        /// CheckProcess never reads.
        /// </summary>
        public string FStockName { get; set; }
        public string FStockNumber { get; set; }

        /// <summary>
        /// 上级仓库
        /// </summary>
        public string FUnderStock { get; set; }
        /// <summary>
        /// This is a string; CheckProcess decides place management from the FIsStockMgr column of
        /// its stock lookup with Boolean.Parse, not from this property.
        /// </summary>
        public string FIsStockMgr { get; set; }
        public string FStockAddress { get; set; }
        public string FStockFDelete { get; set; }

        /// <summary>
        /// 序列号关联库存ID
        /// </summary>
        public string FRelatedID { get; set; }

        /// <summary>
        /// 系数
        /// </summary>
        public decimal FCoefficient
        {
            // As a decimal, it is 0 when not set.
            get;
            set;
        }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public string FSecQty
        {
            get;
            set;
        }

        public string FMTONo
        {
            get;
            set;
        }
        public string FModifyTime
        {
            get;
            set;
        }
        public string GetAvailNumber { get; set; }
        /// <summary>
        /// These int members default to 0 when absent, unlike the string members, which default to
        /// null, so a value of 0 cannot be told apart from unset.
        /// </summary>
        public int FCustomerID { get; set; }
        public int IsSupplement { get; set; }

        public int FSourInterId { get; set; }
        /// <summary>
        /// 特殊领料-错误原因
        /// </summary>
        public string FFailureCause { get; set; }
        /// <summary>
        /// 特殊领料-备注
        /// </summary>
        public string FNote { get; set; }
        /// <summary>
        /// 特殊领料-数量
        /// </summary>
        public string FQuantity { get; set; }
		/// <summary>
        /// 特殊领料-用途
        /// </summary>
        public string FUse { get; set; }

        /// <summary>
        /// 特殊领料-领取人
        /// </summary>
        public string FROB { get; set; }
        /// <summary>
        /// 特殊领料-用途说明
        /// </summary>
        public string FExplanation { get; set; }
        /// <summary>
        /// 收货人姓名
        /// </summary>
        public string FReceiverName { get; set; }
        /// <summary>
        /// 收货地址
        /// </summary>
        public string FDeliveryAddress { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string FMobile { get; set; }
        /// <summary>
        /// 省
        /// </summary>
        public string FDeliveryProvinceName { get; set; }
        /// <summary>
        /// 市
        /// </summary>
        public string FDeliveryCityName { get; set; }
        /// <summary>
        /// 区
        /// </summary>
        public string FDeliveryDistrictName { get; set; }
        /// <summary>
        /// 街道
        /// </summary>
        public string FDeliveryTownshipName { get; set; }
    }
}
