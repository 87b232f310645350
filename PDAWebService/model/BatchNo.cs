/*
 * Declares two small records with no logic: BatchNo wraps a single batch string, and SourTranType
 * pairs an integer type ID with its name.
 */
using System;
using System.Web;
namespace PDAWebService.model
{
    public class BatchNo
    {
        /// <summary>
        /// 批号
        /// </summary>
        public String FBatchNo
        {
            get;
            set;
        }
    }


    public class SourTranType
    {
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
        public int FSourTranTypeID
        {
            get;
            set;
        }
    }
}
