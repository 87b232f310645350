/*
 * Plain data holder for the outcome of processing one source bill. It carries the bill number,
 * stock code, status text and error text, plus the detail records in body.
 */
using System.Runtime.Serialization.Json;
namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    public class YaoHuoDanlog
    {
        /// <summary>
        /// 发出单单号
        /// </summary>
        public string FSourceBillNo
        {
            set;
            get;
        }

        /// <summary>
        /// 仓库编号
        /// </summary>
        public string FStockNumber 
        {
            set;
            get;
        }
        /// <summary>
        /// 处理状态
        /// </summary>
        public string FStatus
        { 
            set;
            get; 
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg
        { 
            set;
            get;
        }

        /// <summary>
        /// 明细表数组
        /// </summary>
        public YaoHuoDanEntrylog[] body
        {
            // Unlike the other properties, this name is lower-case, so any mapping by property
            // name uses the key body.
            set;
            get;
        }

    }
}
