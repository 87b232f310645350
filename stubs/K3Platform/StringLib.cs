// Stand-in for the ERP platform's string helpers (Kingdee.K3.StringLib).
using System;
using System.Text;

namespace Kingdee.K3
{
    public static class StringLib
    {
        /// <summary>count copies of fill ("" when count is not positive).</summary>
        public static string Space(int count, string fill)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(fill);
            return sb.ToString();
        }

        /// <summary>The last length characters of text (all of it when shorter).</summary>
        public static string Right(string text, int length)
        {
            if (text == null) return "";
            return length >= text.Length ? text : text.Substring(text.Length - length);
        }

        /// <summary>Replaces oldValue (any case) with newValue outside the parts of text quoted by quote.</summary>
        public static string CustomReplace(string text, string oldValue, string newValue, char quote)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue)) return text;
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            int i = 0;
            while (i < text.Length)
            {
                if (text[i] == quote)
                {
                    quoted = !quoted;
                    sb.Append(text[i++]);
                }
                else if (!quoted && string.Compare(text, i, oldValue, 0, oldValue.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    sb.Append(newValue);
                    i += oldValue.Length;
                }
                else
                {
                    sb.Append(text[i++]);
                }
            }
            return sb.ToString();
        }
    }
}
