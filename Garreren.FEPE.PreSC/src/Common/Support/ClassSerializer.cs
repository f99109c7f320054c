using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Common.Support
{
    /// <summary>
    /// Esta clase permite serializar y unserializar objetos a XML
    /// </summary>
    public static class ClassSerializer
    {
        /// <summary>
        /// Método para serializar un objeto con la codificación de UTF-8
        /// </summary>
        /// <param name="obj">objeto que va a ser serializado (convertido en xml-fe)</param>
        /// <param name="tipo">tipo de objeto a serializar, es decir el tipo del objeto (por ejemplo: typeof(nombre_tipo_objeto_a_serializar))</param>
        /// <returns>Retorna un string con el xml del objeto serializado</returns>
        public static string Serialize(object obj, Type tipo)
        {
            return Serialize(obj, tipo, Encoding.UTF8);
        }



        /// <summary>
        /// Método para serializar un objeto con la codificación de ISO-8859-1
        /// </summary>
        /// <param name="obj">objeto que va a ser serializado (convertido en xml-fe)</param>
        /// <param name="tipo">tipo de objeto a serializar, es decir el tipo del objeto (por ejemplo: typeof(nombre_tipo_objeto_a_serializar))</param>
        /// <returns>Retorna un string con el xml del objeto serializado</returns>
        public static string SerializeISO8859_1(object obj, Type tipo)
        {
            // Constantes.UBL_ENCODING is also the decoder used in the final branch of Serialize.
            return Serialize(obj, tipo, Constantes.UBL_ENCODING);
        }

        /// <summary>
        /// Método para serializar un objeto 
        /// </summary>
        /// <param name="obj">objeto que va a ser serializado (convertido en xml-fe)</param>
        /// <param name="tipo">tipo de objeto a serializar, es decir el tipo del objeto (por ejemplo: typeof(nombre_tipo_objeto_a_serializar))</param>
        /// <param name="encoding">codificación del Xml a generar</param>
        /// <returns>Retorna un string con el xml del objeto serializado</returns>
        public static string Serialize(object obj, Type tipo, Encoding encoding)
        {
            string result = string.Empty;

            MemoryStream stream = new MemoryStream();

            XmlSerializer serializer = new XmlSerializer(tipo);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, encoding);

            // Output is indented with 4 spaces, so it differs byte for byte from compact
            // serialization of the same object.
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 4;

            serializer.Serialize(xmlTextWriter, obj);
            // BaseStream is the same MemoryStream created above.
            stream = (MemoryStream)xmlTextWriter.BaseStream;

            // This is a reference comparison. Only the static Encoding.UTF8 and Encoding.ASCII
            // instances match. Any other encoding object, including a new UTF8Encoding, is decoded
            // with Constantes.UBL_ENCODING.
            if (encoding == Encoding.UTF8)
            {
                UTF8Encoding encoder = new UTF8Encoding();
                result = encoder.GetString(stream.ToArray());
            }
            else if (encoding == Encoding.ASCII)
            {
                ASCIIEncoding encoder = new ASCIIEncoding();
                result = encoder.GetString(stream.ToArray());
            }
            else
            {
                Encoding encoder = Constantes.UBL_ENCODING;
                result = encoder.GetString(stream.ToArray());
            }

            xmlTextWriter.Flush();
            xmlTextWriter.Close();
            stream.Close();

            // Leading and trailing whitespace and the UTF-8 byte order mark are removed from the returned text.
            return result.Trim().TrimStart('\uFEFF');
        }

        /// <summary>
        /// Método para deserializar un objeto de tipo X con los datos del xml-fe
        /// </summary>
        /// <param name="xml">Cadena con al información del xml-fe</param>
        /// <param name="tipo">Tipo de objeto Xml, es decir, el tipo del objeto a deserializar</param>
        /// <returns>object</returns>
        public static object UnSerialize(string xml, Type tipo)
        {
            // Este código toca porque los xml llegan con la primera línea en este formato '<?xml version="1.0" encoding="utf-8"?>'
            if (string.IsNullOrWhiteSpace(xml))
                return null;

            // Drops anything before the first '<'. Null or whitespace input returns null. Input
            // with no '<' makes Substring throw ArgumentOutOfRangeException.
            xml = xml.Substring(xml.IndexOf('<'));

            XmlSerializer serializer = new XmlSerializer(tipo);
            TextReader textReader = new StringReader(xml.Trim());
            object result = serializer.Deserialize(textReader);

            textReader.Close();

            return result;
        }

        /// <summary>
        /// Serializa una clase con los namespace correctos
        /// </summary>
        /// <param name="obj">Objeto a serializar</param>
        /// <param name="type">Tipo del objeto a serializar</param>
        /// <param name="prefix">Prefijo del namespace</param>
        /// <param name="nameSpace">Namespace del objeto</param>
        /// <returns>Xml generado</returns>
        public static XmlDocument SerializeWithNameSpace(object obj, Type type, string prefix, string nameSpace)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Only these namespaces are declared; the default xsi and xsd declarations are left
            // out.
            namespaces.Add(prefix, nameSpace);
            XmlDocument doc = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(type);
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj, namespaces);
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                // The serializer wrote UTF-8 into the stream, and Load detects the encoding from
                // the bytes.
                doc.Load(stream);
            }
            return doc;
        }

        /// <summary>
        /// Serializa una clase con los namespace correctos
        /// </summary>
        /// <param name="obj">Objeto a serializar</param>
        /// <param name="type">Tipo del objeto a serializar</param>
        /// <param name="nameSpace">Namespaces del objeto</param>
        /// <returns>Xml generado</returns>
        public static XmlDocument SerializeWithNameSpace(object obj, Type type, XmlSerializerNamespaces nameSpace)
        {
            XmlDocument doc = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(type);
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj, nameSpace);
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                doc.Load(stream);
            }
            return doc;
        }

    }
}
