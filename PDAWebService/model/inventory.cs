using System;
using System.Web;

namespace PDAWebService.model
{
    /// <summary>
    /// 盘点
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// 操作人
        /// </summary>
        public String Username
        {
            get;
            set;
        }

        /// <summary>
        /// 分录内码
        /// </summary>
        public int FID
        {
            get;
            set;
        }
        /// <summary>
        /// 盘点计划名称
        /// </summary>
        public String FProcessID
        {
            get;
            set;
        }

        /// <summary>
        /// FDate
        /// </summary>
        public String FDate
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public String FRemark
        {
            get;
            set;
        }
    }
}
