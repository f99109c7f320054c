/*
 * Serializes UBL document objects into XML text, picking a set of namespace prefixes by document
 * type, and offers variants that patch the serialized string to add an empty ext:ExtensionContent
 * slot. Serialize does the core work. SerializeAddSignContainer and
 * SerializeAddSignContainerSummary call it and then apply plain string replacements, so their
 * edits depend on the exact prefixes and tag spelling the serializer emits. ValidXML separately
 * reads a fixed XML file against a set of UBL schemas and reports findings through
 * ValidationCallBack.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Common.Support;
using System.Xml.Schema;

namespace Common.Support
{
	public static class UBLSerializer
	{
        /// <summary>
        /// Prefix map for every document type except voided and summary documents. The prefixes
        /// given here are the ones XmlSerializer writes on the root, so string patches elsewhere
        /// that look for "ext:" or "cbc:" depend on them.
        /// </summary>
        static XmlSerializerNamespaces ns_CDP()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
            ns.Add("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            ns.Add("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
            ns.Add("ccts", "urn:un:unece:uncefact:documentation:2");
            ns.Add("ext", "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2");
            ns.Add("qdt", "urn:oasis:names:specification:ubl:schema:xsd:QualifiedDatatypes-2");
            ns.Add("sac", "urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1");
            ns.Add("udt", "urn:un:unece:uncefact:data:specification:UnqualifiedDataTypesSchemaModule:2");
            ns.Add("cts", Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS);
            return ns;
        }

        /// <summary>
        /// Smaller prefix map for voided and summary documents. It still declares "ext", which the
        /// summary patch needs because it inserts ext:UBLExtensions elements as raw text.
        /// </summary>
        static XmlSerializerNamespaces ns_Summary()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
            ns.Add("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            ns.Add("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
            ns.Add("ext", "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2");
            ns.Add("sac", "urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1");

            return ns;
        }

        public static string Serialize(object obj, Type tipo)
        {
            XmlSerializerNamespaces ns;

            // Only these two types get the summary prefixes; any other type, including unknown
            // ones, gets the full set.
            if (tipo == typeof(UBL20.VoidedDocumentsType) || tipo == typeof(UBL20.SummaryDocumentsType))
                ns = ns_Summary();
            else
                ns = ns_CDP();

            string strXML = string.Empty;

            MemoryStream memStream = new MemoryStream();
			XmlSerializer serializer = new XmlSerializer(tipo);
			XmlTextWriter textWriter = new XmlTextWriter(memStream, Constantes.UBL_ENCODING);
			textWriter.Formatting = Formatting.None;
			// The declaration is written by hand with the literal ISO-8859-1 label, whatever
			// Constantes.UBL_ENCODING actually is.
			textWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"ISO-8859-1\"");
            serializer.Serialize(textWriter, obj,ns);
			// BaseStream is the same MemoryStream passed in above, so this reassignment points at
			// the same buffer.
			memStream = (MemoryStream)textWriter.BaseStream;
			// The bytes are decoded with the same encoding the writer used, so the returned string
			// holds the characters rather than the raw bytes.
			strXML = Constantes.UBL_ENCODING.GetString(memStream.ToArray());
			textWriter.Flush();
			textWriter.Close();
			memStream.Close();

            // Trim removes whitespace at either end of the decoded text.
            return strXML.Trim();
        }
        public static bool ValidXML(Type tipo)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
                settings.Schemas.Add("urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBL-CommonAggregateComponents-2.0.xsd");
                settings.Schemas.Add("urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBL-CommonBasicComponents-2.0.xsd");
                settings.Schemas.Add("urn:un:unece:uncefact:documentation:2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBL-CoreComponentParameters-2.0.xsd");
                settings.Schemas.Add("urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBL-CommonExtensionComponents-2.0.xsd");
                settings.Schemas.Add("urn:oasis:names:specification:ubl:schema:xsd:QualifiedDatatypes-2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBL-QualifiedDatatypes-2.0.xsd");
                settings.Schemas.Add("urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UBLPE-SunatAggregateComponents-1.0.xsd");
                settings.Schemas.Add("urn:un:unece:uncefact:data:specification:UnqualifiedDataTypesSchemaModule:2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\common\UnqualifiedDataTypeSchemaModule-2.0.xsd");
                settings.Schemas.Add("urn:oasis:names:specification:ubl:schema:xsd:ApplicationResponse-2", @"C:\Users\Administrador\Documents\Visual Studio 2010\Projects\FEPE\UBL20\schemas\maindoc\PE-XSD-ApplicationResponse-UBL-2.0_v1.0.xsd");
            // Reading the document to the end is what triggers validation; each problem is
            // reported only as console output from ValidationCallBack.
            XmlReader objReader = XmlReader.Create(@"C:\Users\Administrador\Desktop\generado.xml", settings);
            
            while (objReader.Read())
            {
            }
            return false;
        }
		/// <summary>
		/// Schema warnings and errors are written to the console and are not rethrown.
		/// </summary>
		private static void ValidationCallBack(object sender, ValidationEventArgs args) 
		{
		  if (args.Severity == XmlSeverityType.Warning)
              Console.WriteLine("\tWarning: Matching schema not found.  No validation occurred." + args.Message);
		  else
              Console.WriteLine("\tValidation error: " + args.Message);

		}

        public static string SerializeAddSignContainer(object XMLSUNAT, Type type)
        {
            string strXML = UBLSerializer.Serialize(XMLSUNAT, type);
            // Every closing UBLExtensions tag gets an empty UBLExtension/ExtensionContent appended
            // as its last child. If the serialized object has no UBLExtensions element, the text
            // is returned unchanged.
            strXML = strXML.Replace("</ext:UBLExtensions>", "<ext:UBLExtension><ext:ExtensionContent></ext:ExtensionContent></ext:UBLExtension></ext:UBLExtensions>");
            return strXML;

        }

        public static string SerializeAddSignContainerSummary(object XMLSUNAT, Type type,string RazonSocial)
        {
            string strXML = UBLSerializer.Serialize(XMLSUNAT, type);
            // Every occurrence of RazonSocial in the whole text is wrapped, not just the one in
            // its intended element. The match is made against the serialized text, so a name
            // containing characters such as & (written as &amp;) will not be found and stays
            // unwrapped.
            strXML = strXML.Replace(RazonSocial, "<![CDATA[" +RazonSocial + "]]>");
            // The whole extensions block is inserted as raw text in front of each UBLVersionID
            // opening tag, so it becomes the sibling just before that element. This relies on the
            // "cbc" prefix from ns_Summary.
            strXML = strXML.Replace("<cbc:UBLVersionID>", "<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent></ext:ExtensionContent></ext:UBLExtension></ext:UBLExtensions><cbc:UBLVersionID>");  
            return strXML;

        }

	}
}
