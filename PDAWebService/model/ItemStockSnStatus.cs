/*
 * Records a serial number's status code along with the ID of the user who checked it and the
 * number and name of the bill that scanned it. The status is an integer and the other three values
 * are strings.
 */
using System;
using System.Web;

namespace PDAWebService.model
{
    public class ItemStockSnStatus
    {
        /// <summary>
        /// 序列号状态--1有效 2无效
        /// </summary>
        public Int32 FStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public String FCheckerID
        {
            get;
            set;
        }
        /// <summary>
        /// 扫描该序列号的单据编号
        /// </summary>
        public String FBillNo
        {
            get;
            set;
        }
        /// <summary>
        /// 扫描该序列号的单据类型
        /// </summary>
        public String FBillName
        {
            get;
            set;
        }

    }
}
