// Stand-in for the ERP platform's list (Kingdee.K3.Vector): an ordered list indexed from 1.
using System;
using System.Collections;

namespace Kingdee.K3
{
    [Serializable]
    public class Vector : IEnumerable
    {
        private readonly ArrayList items = new ArrayList();

        public int Count { get { return items.Count; } }

        public int Size { get { return items.Count; } }

        public object this[int index]
        {
            get { return items[index - 1]; }
        }

        public void Add(object value)
        {
            items.Add(value);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
