/*
 * Groups the two parsing descriptions of a map, a text layout and an XML sample, for serialization
 * as Mapa.ParsingData.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Common.Entities.Mapeo
{
    [Serializable]
    public class Interfaz
    {
        private Texto texto;
        private Xml xml;

        public Texto Texto
        {
            get { return texto; }
            set { texto = value; }
        }

        public Xml Xml
        {
            get { return xml; }
            set { xml = value; }
        }
    }
}
