using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Common.Entities.Parser
{
    /// <summary>
    /// Representa la colección de campos de un registro extraído de un archivo ERP que sigue el parser de esta clase.
    /// </summary>
    [Serializable()]
    public class ERPFields : List<ERPField>
    {
        /// <summary>
        /// Obtiene una nueva instancia con los mismos valores.
        /// </summary>
        /// <returns></returns>
        internal ERPFields Clone()
        {
            // Deep copy through an XML round trip, so every element type in the list must be
            // serializable by ClassSerializer.
            string xml = Support.ClassSerializer.Serialize(this, typeof(ERPFields));
            return (ERPFields)Support.ClassSerializer.UnSerialize(xml, typeof(ERPFields));
        }

    }
}
