using System;
using System.Web;

namespace PDAWebService.model
{
    /// <summary>
    /// 打印标签时序列号信息
    /// </summary>
    public class ItemSnInfo
    {
        #region
        /// <summary>
        /// 物料编码
        /// </summary>
        public String FNumber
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
        /// 物料序列号
        /// </summary>
        public String FSerialNum
        {
            get;
            set;
        }
        #endregion

    }
}
