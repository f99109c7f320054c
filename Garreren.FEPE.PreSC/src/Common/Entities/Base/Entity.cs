/*
 * Serializable base type whose @this property returns the instance itself as object.
 */
using System;

namespace Common.Entities.Base
{
    [Serializable]
    public class Entity
    {
        public object @this
        {
            get
            {
                return this;
            }
        }
    }
}
