/*
 * Carries serial-number details read from a stock bill as seven string properties, the date and
 * transaction type included, so none of them is parsed or typed here.
 */
using System;
using System.Web;


namespace PDAWebService.model
{
    public class SnInfoFromStockBill
    {
        /// <summary>
        /// FItemName
        /// </summary>

        public String FItemName
        {
            get;
            set;
        }

        /// <summary>
        /// FModel
        /// </summary>

        public String FModel
        {
            get;
            set;
        }

        /// <summary>
        /// FWanglaiName
        /// </summary>

        public String FWanglaiName
        {
            get;
            set;
        }

        /// <summary>
        /// FCheckDate
        /// </summary>

        public String FCheckDate
        {
            // The check date is stored as text; its format is whatever the filling code writes.
            get;
            set;
        }

        /// <summary>
        /// FPDASn
        /// </summary>

        public String FPDASn
        {
            get;
            set;
        }


        /// <summary>
        /// FBillNo
        /// </summary>

        public String FBillNo
        {
            get;
            set;
        }


        /// <summary>
        /// FTranType
        /// </summary>

        public String FTranType
        {
            // This is held as a string, unlike the int FSourTranTypeID in the other models, so
            // comparing it with numeric type codes needs a conversion.
            get;
            set;
        }
    }
}
