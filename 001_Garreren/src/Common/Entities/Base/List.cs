using System;
using System.Collections.Generic;

namespace Common.Entities.Base
{
    /// <summary>
    /// The type parameter is named Type and hides System.Type inside this class.
    /// </summary>
    [Serializable]
    public class List<Type> : System.Collections.Generic.List<Type>
    {
        public object GetObjectByIndex(int index)
        {
            return this[index];
        }
    }
}
