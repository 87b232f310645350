/*
 * Carries one item's ID, code, name and price, all as strings. The ID and the price are therefore
 * not numeric here, and any code that computes with them must parse them first.
 */
using System;
using System.Web;

namespace PDAWebService.model
{
    public class ICPrcPly
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public String FItemID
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
        /// 物料名称
        /// </summary>
        public String FName
        {
            get;
            set;
        }
        /// <summary>
        /// 取价方案的价格
        /// </summary>
        public String FPrice
        {
            get;
            set;
        }
    }
}
