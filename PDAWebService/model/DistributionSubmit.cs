using System;
using System.Web;

namespace PDAWebService.model
{
    public class DistributionSubmit
    {
        /// <summary>
        /// ICStok中的FQty
        /// </summary>
        public String FQty
        {
            get;
            set;
        }
        /// <summary>
        /// ICStok中的FitemID
        /// </summary>
        public int FItemID
        {
            get;
            set;
        }
        /// <summary>
        /// ICStok中的FSourBillNo
        /// </summary>
        public String FSourBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 调出部门
        /// </summary>
        public int FAllocateBrID
        {
            get;
            set;
        }
        /// <summary>
        /// 调出仓库
        /// </summary>
        public int FAllocateStockID
        {
            get;
            set;
        }

        /// <summary>
        /// 调出仓位
        /// </summary>
        public int FAllocatePlaceID
        {
            get;
            set;
        }

        /// <summary>
        /// 调入部门
        /// </summary>
        public int FRequestBrID
        {
            get;
            set;
        }
        /// <summary>
        /// 调入仓库
        /// </summary>
        public int FRequestStockID
        {
            get;
            set;
        }

        /// <summary>
        /// 调入仓位
        /// </summary>
        public int FRequestPlaceID
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public String FExplanation
        {
            get;
            set;
        }
        /// <summary>
        /// 备注（头注）
        /// </summary>
        public String FNOTE1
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
        /// 调出批号
        /// </summary>
        public String FBatchNo
        {
            get;
            set;
        }
        /// <summary>
        /// 调出序列号
        /// </summary>
        public String FBarcode
        {
            get;
            set;
        }

        /// <summary>
        /// ICStokBill中的FID_Requcst
        /// </summary>
        public String FID_Requcst
        {
            get;
            set;
        }
        /// <summary>
        ///  ICStokBill中的FID_SRC1
        /// </summary>
        public int FID_SRC1
        {
            get;
            set;
        }

        public int FAllocateCargoUser
        {
            get;
            set;
        }
    }
}
