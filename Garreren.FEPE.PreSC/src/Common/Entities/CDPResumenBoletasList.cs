/*
 * A serializable List<CDPResumenBoletas> that also implements IEntityCollection, so entity-based
 * code can add and remove items without knowing the element type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Entities.Base;

namespace Common.Entities
{
    [Serializable]
    public class CDPResumenBoletasList : System.Collections.Generic.List<CDPResumenBoletas>, IEntityCollection
    {
        #region ICollection Members

        /// <summary>
        /// Reachable only through IEntityCollection; the cast throws InvalidCastException for any
        /// other Entity type.
        /// </summary>
        void Common.Entities.Base.IEntityCollection.AddEntity(Entity entity)
        {
            base.Add((CDPResumenBoletas)entity);
        }

		public void RemoveEntityByIndex(int index)
		{
			base.RemoveAt(index);
		}

        #endregion
    }
}
