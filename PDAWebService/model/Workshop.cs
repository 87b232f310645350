/*
 * Holds one workshop's code, integer ID and name; FItemID reads 0 and the two strings read null
 * until they are set.
 */
using System;
using System.Web;

namespace PDAWebService.model
{
    public class Workshop
    {
        /// <summary>
        /// 代码
        /// </summary>
        public String FNumber
        {
            get;
            set;
        }


        /// <summary>
        /// 内码
        /// </summary>
        public int FItemID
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
