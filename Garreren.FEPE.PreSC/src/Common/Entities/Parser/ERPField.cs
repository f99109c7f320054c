using System;
using System.Xml.Serialization;
using Common.Entities.Mapeo;

namespace Common.Entities.Parser
{
    /// <summary>
    /// Representa un campo extraído de un archivo que respeta el esquema de esta clase.
    /// </summary>
    [Serializable()]
    public class ERPField
    {
        private CampoID campoID = null;
        /// <summary>
        /// Obtiene o emite la posición que ocupa el campo en el registro.
        /// </summary>
        public CampoID CampoID
        {
            get { return campoID; }
            set { campoID = value; }
        }

        private String valor = null;
        /// <summary>
        /// Obtiene o emite el valor del campo.
        /// </summary>
        public String Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        private Boolean empty;

        /// <summary>
        /// Serialized as an attribute; FillCampos sets it true when the trimmed value is null or
        /// empty.
        /// </summary>
        [XmlAttribute()]
        public Boolean Empty
        {
            get { return empty; }
            set { empty = value; }
        }

        /// <summary>
        /// Obtiene la representación del identificador del campo.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws when CampoID is null, which is its initial value, so only call this after the
            // identifier has been assigned.
            return campoID.ToString();
        }


        /// <summary>
        /// Parameterless constructor needed by the XML serializer used in Clone.
        /// </summary>
        public ERPField()
        {
        }
    }
}
