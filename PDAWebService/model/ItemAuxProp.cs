/*
 * Describes an item's auxiliary-property setup: a usage flag, 64-bit class and type IDs, a class
 * name, and two DataTables whose columns are set by whatever fills them.
 */
using System;
using System.Web;
using System.Data;



namespace PDAWebService.model
{
    public class ItemAuxProp
    {
        /// <summary>
        /// 是否使用辅助属性
        /// </summary>
       public bool IsAuxprop
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类别ID
        /// </summary>
        public Int64 ItemClassID
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类别
        /// </summary>
        public String ItemClassName
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类型ID
        /// </summary>
        public Int64 AuxpropType
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性类型定义
        /// </summary>
        public DataTable AuxpropDesc
        {
            // The DataTable reference reads null until assigned, so readers must check it before
            // touching its rows.
            get;
            set;
        }

        /// <summary>
        /// 物料的辅助属性信息
        /// </summary>
        public DataTable AuxpropInfo
        {
            get;
            set;
        }

    }
}
