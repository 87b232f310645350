/*
 * Carries one account's number, name and database name as three independent string properties that
 * hold values and nothing else.
 */
using System;
using System.Web;


namespace PDAWebService
{
    public class AcctEntity
    {
        public String FAcctNumber
        {
            get;
            set;
        }


        public String FDBName
        {
            get;
            set;
        }


        public String FAcctName
        {
            get;
            set;
        }
    }
}
