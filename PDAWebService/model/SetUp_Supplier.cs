/*
 * Holds one supplier row: an integer ID, a code, a short code, a name, a bool detail flag and an
 * integer FDeleted. The class only stores these values and does no filtering.
 */
using System.Web;
namespace PDAWebService.model
{
    public class SetUp_Supplier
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
        public string FNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 简码
        /// </summary>
        public string FShortNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string FName
        {
            get;
            set;
        }
        /// <summary>
        /// 是否明细
        /// </summary>
        public bool FDetail
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike FDetail, this is an int rather than a bool, so callers compare it against numbers
        /// instead of true or false.
        /// </summary>
        public int FDeleted
        {
            get;
            set;
        }
    }
}
