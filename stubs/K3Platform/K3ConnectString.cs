// Stand-in for the ERP platform's connection properties (Kingdee.K3.K3ConnectString): a "Key=Value;Key={a;b}" string.
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.K3
{
    public class K3ConnectString
    {
        private readonly string propsString;
        private readonly Dictionary<string, string> props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public K3ConnectString(string PropsString)
        {
            propsString = PropsString ?? "";
            int i = 0;
            while (i < propsString.Length)
            {
                int eq = propsString.IndexOf('=', i);
                if (eq < 0) break;
                string key = propsString.Substring(i, eq - i).Trim();
                string value;
                int next;
                if (eq + 1 < propsString.Length && propsString[eq + 1] == '{')
                {
                    int close = propsString.IndexOf('}', eq + 2);
                    if (close < 0) close = propsString.Length;
                    value = propsString.Substring(eq + 2, close - eq - 2);
                    next = propsString.IndexOf(';', Math.Min(close, propsString.Length));
                }
                else
                {
                    next = propsString.IndexOf(';', eq + 1);
                    value = propsString.Substring(eq + 1, (next < 0 ? propsString.Length : next) - eq - 1);
                }
                if (key.Length > 0) props[key] = value.Trim();
                i = next < 0 ? propsString.Length : next + 1;
            }
        }

        public string PropsString { get { return propsString; } }

        /// <summary>The value of one property, or "" when the string does not hold it.</summary>
        public string GetProperty(string name)
        {
            string value;
            return props.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>The database connection string (property ConnectString), without an OLE DB Provider key.</summary>
        public string ConStr
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (string part in GetProperty("ConnectString").Split(';'))
                {
                    if (part.Trim().Length == 0 || part.Trim().StartsWith("Provider=", StringComparison.OrdinalIgnoreCase)) continue;
                    sb.Append(part).Append(';');
                }
                return sb.ToString();
            }
        }

        public int UserID
        {
            get
            {
                int id;
                return int.TryParse(GetProperty("UserID"), out id) ? id : 0;
            }
        }

        public K3Language Language { get { return new K3Language(GetProperty("Language")); } }
    }

    /// <summary>A session language: its code ("chs", "cht", "en") as a string, its locale ID as an int.</summary>
    public struct K3Language
    {
        private readonly string code;

        public K3Language(string code) { this.code = string.IsNullOrEmpty(code) ? "chs" : code; }

        public string ToLower() { return ToString().ToLower(); }
        public override string ToString() { return code ?? "chs"; }

        public static implicit operator string(K3Language language) { return language.ToString(); }

        public static implicit operator int(K3Language language)
        {
            switch (language.ToLower())
            {
                case "cht": return 1028;
                case "en": return 1033;
                default: return 2052;
            }
        }
    }
}
