/*
 * A serializable List<CDPStatus> that implements IEntityCollection, letting entity-based code fill
 * and trim it.
 */
using System;
using System.Collections;
using Common.Entities.Base;

namespace Common.Entities
{
    [Serializable]
    public class CDPsStatus:System.Collections.Generic.List<CDPStatus>,IEntityCollection
    {
        #region ICollection Members

        void Common.Entities.Base.IEntityCollection.AddEntity(Entity entity)
        {
            base.Add((CDPStatus)entity);
        }

        /// <summary>
        /// An index outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveEntityByIndex(int index)
        {
            base.RemoveAt(index);
        }

        #endregion
    }

}
