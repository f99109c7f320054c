/*
 * Serializable list of schema fields that can be filled through IEntityCollection and filtered by
 * section.
 */
using System.Collections.Generic;
using Common.Entities.Base;
using System.Linq;

namespace Common.Entities.Esquema
{
    [System.Serializable]
    public class CamposSUNAT : System.Collections.Generic.List<CampoSUNAT>, IEntityCollection
    {
        void IEntityCollection.AddEntity(Entity entity)
        {
            // The cast throws if the entity is not a CampoSUNAT.
            this.Add((CampoSUNAT)entity);
        }

        public void RemoveEntityByIndex(int index)
        {
            this.RemoveAt(index);
        }

        public IEnumerable<CampoSUNAT> SelectByPadre(string padre)
        {
            // Matches sections without regard to case by lowering both sides; a null padre or
            // Seccion throws.
            return this.Where(h => h.Seccion.ToLower() == padre.ToLower());
        }
    }
}
