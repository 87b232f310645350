// Stand-in for the ERP platform's keyed collection (Kingdee.K3.Dictionary): a Hashtable whose string keys ignore case.
using System;
using System.Collections;

namespace Kingdee.K3
{
    [Serializable]
    public class Dictionary : Hashtable
    {
        private sealed class KeyComparer : IEqualityComparer
        {
            public new bool Equals(object x, object y)
            {
                if (x is string a && y is string b) return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
                return object.Equals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return obj is string s ? StringComparer.OrdinalIgnoreCase.GetHashCode(s) : obj.GetHashCode();
            }
        }

        public Dictionary() : base(new KeyComparer()) { }

        // The value under key, or defaultValue when the key is absent.
        public object GetValue(object key, object defaultValue)
        {
            return ContainsKey(key) ? this[key] : defaultValue;
        }

        public bool LookUp(object key)
        {
            return ContainsKey(key);
        }
    }
}
