using System;
using Common.Entities.Base;

namespace Common.Entities
{
    /// <summary>Typed list of CDPAnexo entries filled through IEntityCollection.</summary>
    [Serializable]
    public class CDPAnexos : System.Collections.Generic.List<CDPAnexo>, IEntityCollection
    {
        void IEntityCollection.AddEntity(Entity entity)
        {
            base.Add((CDPAnexo)entity);
        }
    }
}
