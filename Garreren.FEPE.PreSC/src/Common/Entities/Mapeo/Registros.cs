/*
 * Keeps the record types of a text layout in their defined order, which Texto relies on.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    using System.Collections.Generic;
    [Serializable]
    public class Registros : List<Registro>, IEntityCollection
    {
        void IEntityCollection.AddEntity(Entity entity)
        {
            this.Add((Registro)entity);
        }

        public void RemoveEntityByIndex(int index)
        {
            this.RemoveAt(index);
        }

        /// <summary>
        /// Returns one prefix per registro in list order, keeping duplicates and nulls.
        /// </summary>
        internal List<string> GetPrefijosList()
        {
            List<String> lista = new List<string>();
            foreach (Registro registro in this)
                lista.Add(registro.Prefijo);
            return lista;
        }

    }
}
