using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    using System.Collections.Generic;
    /// <summary>
    /// Campos compares names without regard to case. Only AddCampo enforces uniqueness; Add and
    /// AddEntity do not.
    /// </summary>
    [Serializable]
    public class Campos : List<Campo>, IEntityCollection
    {
        void IEntityCollection.AddEntity(Entity entity)
        {
            this.Add((Campo)entity);
        }

        public void RemoveEntityByIndex(int index)
        {
            this.RemoveAt(index);
        }

        /// <returns>
        /// return false when a campo with the same name as nuevo is already in the list. 
        /// Campos.Add(nuevo) is done in other case.
        /// </returns>
        public bool AddCampo(Campo nuevo)
        {
            foreach (Campo campo in this)
            {
                if (campo.Nombre.ToLower() == nuevo.Nombre.ToLower())
                    return false;
            }

            this.Add(nuevo);
            return true;
        }
    }
}
