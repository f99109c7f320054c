using System;
using System.Collections.Generic;

namespace Common.Entities.Base
{
    /// <summary>
    /// A generic list that also gives untyped access to an item by index. An index out of range
    /// throws.
    /// </summary>
    [Serializable]
    public class List<T> : System.Collections.Generic.List<T>
    {
        public object GetObjectByIndex(int index)
        {
            return this[index];
        }
    }
}
