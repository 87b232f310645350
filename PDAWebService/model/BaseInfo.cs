/*
 * Pairs an integer ID with a name; FItemID reads 0 and FName reads null until they are assigned.
 */
using System.Web;
namespace PDAWebService.model
{
    public class BaseInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int FItemID
        {
            get;
            set;
        }
        /// <summary>
        ///名称
        /// </summary>
        public string FName
        {
            get;
            set;
        }
    }
}
