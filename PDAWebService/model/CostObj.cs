using System;
using System.Web;

namespace PDAWebService.model
{
    /// <summary>
    /// 成本对象
    /// </summary>
    public class CostObj
    {
        /// <summary>
        /// 内部标示
        /// </summary>
        public int FCostOBJID
        {
            get;
            set;
        }
        /// <summary>
        /// 代码
        /// </summary>
        public String FNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 标准成品
        /// </summary>
        public int FStdProductID
        {
            get;
            set;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public String FName
        {
            get;
            set;
        }
    }
}
