/*
 * Serializable list of ReferenceDocument that generic code can fill through IEntityCollection;
 * AddEntity casts, so any other Entity subtype throws InvalidCastException.
 */
using Common.Entities.Base;
using System;

namespace Common.Entities
{
    using System.Collections.Generic;
    [Serializable]
    public class ReferenceDocumentList: List<ReferenceDocument>, IEntityCollection
    {

        void IEntityCollection.AddEntity(Entity entity)
        {
            this.Add((ReferenceDocument)entity);
        }

        public void RemoveEntityByIndex(int index)
        {
            this.RemoveAt(index);
        }
    }
}
