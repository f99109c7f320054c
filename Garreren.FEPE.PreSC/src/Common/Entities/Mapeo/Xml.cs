using System;
using System.Xml.Serialization;
using System.Xml;

namespace Common.Entities.Mapeo
{
    /// <summary>
    /// The XML input definition, which keeps the sample document used to pick fields.
    /// </summary>
    [Serializable]
    public sealed class Xml
    {
        // CFD.xml u otro que se tome de ejemplo
        private String fileNameEjemplo;

        // Contenido de CFD.xml u otro que se tome de ejemplo
        // Tiene un root principal, no confundir si se explora el documeno
        private XmlDocument fileContentsEjemplo;

        public string FileNameEjemplo
        {
            get { return fileNameEjemplo; }
            set { fileNameEjemplo = value; }
        }

        public XmlDocument FileContentsEjemplo
        {
            get { return fileContentsEjemplo; }
            set { fileContentsEjemplo = value; }
        }
    }
}
