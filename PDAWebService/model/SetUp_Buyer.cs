/*
 * Holds an integer ID, a name and an integer type ID; the class has no key, so nothing stops two
 * entries from sharing an ID.
 */
using System.Web;
namespace PDAWebService.model
{
    public class SetUp_Buyer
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
        /// 名称
        /// </summary>
        public string FName
        {
            get;
            set;
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        public int  FTypeID
        {
            get;
            set;
        }
        
    }
}
