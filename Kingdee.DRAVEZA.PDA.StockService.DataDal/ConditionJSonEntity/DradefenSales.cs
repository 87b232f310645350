/*
 * Carries one sales record's source bill number, date, stock, item, quantity and price. Every
 * value is a string, so the serializer passes the text through unconverted.
 */
using System.Runtime.Serialization;

namespace Kingdee.DRAVEZA.PDA.StockService.DataDal.ConditionJSonEntity
{
    /// <summary>
    /// DataContract serialization is opt-in: only members marked DataMember are read or written.
    /// </summary>
    [DataContract]
    public class DradefenSales
    {
        
        [DataMember]
        public string   FSourceBillNo
        {
            get;
            set;
        }
        [DataMember]
        public string FDateTime
        {
            get;
            set;
        }
        [DataMember]
        public string FBOR
        {
            get;
            set;
        }
        [DataMember]
        public string   FStockNumber
        {
            get;
            set;
        }
        [DataMember]
        public string FItemID
        {
            get;
            set;
        }
        [DataMember]
        public string FQty
        {
            get;
            set;
        }
        [DataMember]
        public string   FPrice
        {
            get;
            set;
        }

        
    }
}
