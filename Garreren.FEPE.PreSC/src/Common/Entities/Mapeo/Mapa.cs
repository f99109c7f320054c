/*
 * Describes one map as a serializable entity. It holds its name, the parsing layout of the input,
 * the field mappings, integer ids for map type, file type and schema, a preprocessing script and
 * an active flag. The name and the integer and bool settings are written as XML attributes.
 * ParsingData, Mapeos and PreprocessJS are written as child elements. With no constructor, those
 * references stay null until set.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    [Serializable]
    public class Mapa : Entity
    {
        private string nombre;
        private Interfaz parsingData;
        private Mapeos mapeos;
        private int idTipoMapa;
        private int tipoArchivo;
        private int idEsquema;
        private string preprocessJS;
        private bool activo;

        [XmlAttribute]
        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public Interfaz ParsingData
        {
            get { return parsingData; }
            set { parsingData = value; }
        }

        public Mapeos Mapeos
        {
            get { return mapeos; }
            set { mapeos = value; }
        }

        [XmlAttribute]
        public int IdTipoMapa
        {
            get { return idTipoMapa; }
            set { idTipoMapa = value; }
        }

        [XmlAttribute]
        public int TipoArchivo
        {
            get { return tipoArchivo; }
            set { tipoArchivo = value; }
        }

        [XmlAttribute]
        public int IdEsquema
        {
            get { return idEsquema; }
            set { idEsquema = value; }
        }

        public string PreprocessJS
        {
            get { return preprocessJS; }
            set { preprocessJS = value; }
        }

        [XmlAttribute]
        public bool Activo
        {
            get { return activo; }
            set { activo = value; }
        }
    }
}
