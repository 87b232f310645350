/*
 * Pairs a user ID string with a display name; both read null until they are set.
 */
using System;
using System.Web;


namespace PDAWebService
{
    public class UserEntity
    {
        public String FUserID
        {
            get;
            set;
        }


        public String FName
        {
            get;
            set;
        }
    }
}
