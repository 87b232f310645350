/*
 * Holds one entry of a leveled list: an integer ID, a code, a name and an integer level. No parent
 * reference is stored, so any hierarchy must be rebuilt by callers.
 */
using System;
using System.Web;
namespace PDAWebService.model
{
    public class Select_DistributionMechanism
    {
        /// <summary>
        /// 内码
        /// </summary>
        public int FItemID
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
        /// 层级
        /// </summary>
        public int FLevel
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
