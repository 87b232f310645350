// Stand-in for the ERP platform's string resources (Kingdee.K3.ResManager): answers with the default (Chinese) text it is given.
using System;

namespace Kingdee.K3
{
    public enum SubSystemType
    {
        GL = 1,
        SALE = 2,
        BOS = 14
    }

    public static class ResManager
    {
        /// <summary>The text for resource id in language; this stand-in holds no other languages, so it is the default text, filled with args when any are given.</summary>
        public static string LoadKDString(string defaultText, string id, string language, SubSystemType subSystem, params object[] args)
        {
            return (args == null || args.Length == 0) ? defaultText : string.Format(defaultText, args);
        }
    }
}
