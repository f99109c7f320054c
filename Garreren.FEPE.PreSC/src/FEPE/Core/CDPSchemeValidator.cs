/*
 * Validates a UBL receipt against XSD files stored under the application base directory. The
 * UBLVersionID element selects the set of schemas. A value of "2.0" loads the shared modules from
 * "Esquemas", and any other value, including the empty string returned when the lookup fails,
 * loads the 2.1 modules from "Esquemas21". The schema for the document kind is then added to the
 * same collection. The whole document is streamed through a validating reader, and the event
 * handler turns the first reported problem into an exception. The LoadXmlSchema overloads read a
 * single XSD and are not called by the validation path.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using FEPE.Core.Commons.Interface;
using System.Xml.Serialization;
using static Common.Constantes;
using System.Xml.XPath;
using Common.Support;

namespace FEPE.Core
{
    public class CDPSchemeValidator : ICDPSchemeValidator
    {
        public void ValidateCdpSchema(XmlDocument xmlDocument, XmlCdpType xmlCdpType)
        {
            XmlSchemaCollection commonSchemaCollection;

            // Validation runs on a reparse of InnerXml, so it sees the serialized document rather
            // than the in-memory XmlDocument nodes. DTD processing is prohibited on the text
            // reader.
            StringReader stringReader = new StringReader(xmlDocument.InnerXml);
            XmlTextReader xmlTextReader = new XmlTextReader(stringReader);
            xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
            XmlValidatingReader xmlValidatingReader = new XmlValidatingReader(xmlTextReader);

            xmlValidatingReader.ValidationType = System.Xml.ValidationType.Schema;

            string versionXMLFile = GetVersionUBLXMLFile(xmlDocument);

            // The match is exact, so a version such as "2.0 " or an empty value falls into the 2.1
            // branch.
            if (versionXMLFile == "2.0")
            {
                commonSchemaCollection = GetCommonSchemaCollection();
                // An XmlCdpType value not listed in this switch adds no document schema, and only
                // the shared modules are then applied.
                switch (xmlCdpType)
                {
                    case XmlCdpType.Invoice:
                        commonSchemaCollection.Add(UBL_NS_INVOICE, GetSchemaPath(UBL_NS_INVOICE));
                        break;

                    case XmlCdpType.CreditNote:
                        commonSchemaCollection.Add(UBL_NS_CREDITNOTE, GetSchemaPath(UBL_NS_CREDITNOTE));
                        break;

                    case XmlCdpType.DebitNote:
                        commonSchemaCollection.Add(UBL_NS_DEBITNOTE, GetSchemaPath(UBL_NS_DEBITNOTE));
                        break;

                    case XmlCdpType.Perception: //Resolucion 134-2014/SUNAT
                        commonSchemaCollection.Add(UBL_NS_PERCEPTION, GetSchemaPath(UBL_NS_PERCEPTION));
                        break;

                    case XmlCdpType.Retention: //Resolucion 275-2015/SUNAT
                        commonSchemaCollection.Add(UBL_NS_RETENTION, GetSchemaPath(UBL_NS_RETENTION));
                        break;
                }
            }
            else
            {
                commonSchemaCollection = GetCommonSchemaCollection21();

                // Perception and Retention are rejected in the 2.1 branch, so these receipts can
                // only be validated when their UBLVersionID is "2.0".
                switch (xmlCdpType)
                {
                    case XmlCdpType.Invoice:
                        commonSchemaCollection.Add(UBL_NS_INVOICE_21, GetSchemaPath21(UBL_NS_INVOICE_21));
                        break;

                    case XmlCdpType.CreditNote:
                        commonSchemaCollection.Add(UBL_NS_CREDITNOTE_21, GetSchemaPath21(UBL_NS_CREDITNOTE_21));
                        break;

                    case XmlCdpType.DebitNote:
                        commonSchemaCollection.Add(UBL_NS_DEBITNOTE_21, GetSchemaPath21(UBL_NS_DEBITNOTE_21));
                        break;

                    case XmlCdpType.Perception://Resolucion 134-2014/SUNAT
                        throw new Exception("Tipo de documento no valido para UBL2.1");
                    case XmlCdpType.Retention: //Resolucion 275-2015/SUNAT
                        throw new Exception("Tipo de documento no valido para UBL2.1");
                }
            }

            // The schemas and the handler must be in place before the first Read, because
            // validation happens as the reader advances.
            xmlValidatingReader.Schemas.Add(commonSchemaCollection);
            xmlValidatingReader.ValidationEventHandler += new ValidationEventHandler(ValidationXMLDocumentEventHandler);

            // Reading to the end is what performs the validation. Nothing is kept, and a valid
            // document simply completes the loop.
            while (xmlValidatingReader.Read()) { }

            xmlValidatingReader.Close();

        }

        /// <summary>
        /// Example: a namespace mapped by GetSchemaFileNameToNameSpace to a file name resolves to
        /// that file inside BaseDirectory\Esquemas. The file is not checked here, and a missing
        /// file surfaces when the collection adds it.
        /// </summary>
        private string GetSchemaPath(string nameSpace)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Esquemas"), GetSchemaFileNameToNameSpace(nameSpace));
        }

        private string GetSchemaPath21(string nameSpace)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Esquemas21"), GetSchemaFileNameToNameSpace21(nameSpace));
        }

        /// <summary>
        /// Any failure while reading the XSD is rethrown as a bare Exception with no message and no
        /// inner exception.
        /// </summary>
        public XmlSchema LoadXmlSchema(string xsdSchemaPath)
        {
            XmlSchema xmlSchema = null;
            try
            {
                xmlSchema = XmlSchema.Read(new XmlTextReader(xsdSchemaPath), null);
            }
            catch
            {
                throw new System.Exception();
            }
            return xmlSchema;
        }

        /// <summary>
        /// Builds the 2.0 set of eleven shared modules. This set includes the SUNAT aggregate
        /// components schema, which the 2.1 set does not.
        /// </summary>
        private XmlSchemaCollection GetCommonSchemaCollection()
        {
            XmlSchemaCollection xmlSchemaCollection = new XmlSchemaCollection();
            xmlSchemaCollection.Add(UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE, GetSchemaPath(UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_54217_2001, GetSchemaPath(UBL_NS_SPECIFICATION_54217_2001));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_5639_1988, GetSchemaPath(UBL_NS_SPECIFICATION_5639_1988));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003, GetSchemaPath(UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_66411_2001, GetSchemaPath(UBL_NS_SPECIFICATION_66411_2001));
            xmlSchemaCollection.Add(UBL_NS_QUALIFIED_DATA_TYPES, GetSchemaPath(UBL_NS_QUALIFIED_DATA_TYPES));
            xmlSchemaCollection.Add(UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE, GetSchemaPath(UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE));
            xmlSchemaCollection.Add(UBL_NS_COMMON_BASIC_COMPONENTS, GetSchemaPath(UBL_NS_COMMON_BASIC_COMPONENTS));
            xmlSchemaCollection.Add(UBL_NS_COMMON_EXTENSION_COMPONENTS, GetSchemaPath(UBL_NS_COMMON_EXTENSION_COMPONENTS));
            xmlSchemaCollection.Add(UBL_NS_COMMON_AGGREGATE_COMPONENTS, GetSchemaPath(UBL_NS_COMMON_AGGREGATE_COMPONENTS));
            xmlSchemaCollection.Add(UBL_NS_SUNAT_AGGREGATE_COMPONENTS, GetSchemaPath(UBL_NS_SUNAT_AGGREGATE_COMPONENTS));
            return xmlSchemaCollection;
        }
        
        /// <summary>
        /// The code-list specification namespaces are the same constants as in 2.0, but they are
        /// resolved through GetSchemaFileNameToNameSpace21 under Esquemas21. The other modules use
        /// their _21 namespace constants, giving ten entries in all.
        /// </summary>
        private XmlSchemaCollection GetCommonSchemaCollection21()
        {
            XmlSchemaCollection xmlSchemaCollection = new XmlSchemaCollection();

            xmlSchemaCollection.Add(UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE_21, GetSchemaPath21(UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE_21));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_54217_2001, GetSchemaPath21(UBL_NS_SPECIFICATION_54217_2001));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_5639_1988, GetSchemaPath21(UBL_NS_SPECIFICATION_5639_1988));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003, GetSchemaPath21(UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003));
            xmlSchemaCollection.Add(UBL_NS_SPECIFICATION_66411_2001, GetSchemaPath21(UBL_NS_SPECIFICATION_66411_2001));
            xmlSchemaCollection.Add(UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE_21, GetSchemaPath21(UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE_21)); //No Cambio
            xmlSchemaCollection.Add(UBL_NS_QUALIFIED_DATA_TYPES_21, GetSchemaPath21(UBL_NS_QUALIFIED_DATA_TYPES_21)); //2.1:Cambio
            xmlSchemaCollection.Add(UBL_NS_COMMON_BASIC_COMPONENTS_21, GetSchemaPath21(UBL_NS_COMMON_BASIC_COMPONENTS_21)); //2.1:Cambio
            xmlSchemaCollection.Add(UBL_NS_COMMON_EXTENSION_COMPONENTS_21, GetSchemaPath21(UBL_NS_COMMON_EXTENSION_COMPONENTS_21)); //2.1:Cambio
            xmlSchemaCollection.Add(UBL_NS_COMMON_AGGREGATE_COMPONENTS_21, GetSchemaPath21(UBL_NS_COMMON_AGGREGATE_COMPONENTS_21)); //2.1:Cambio

            return xmlSchemaCollection;
        }
        
        /// <summary>
        /// Reads the schema from xsdSchemaPath only, and replaces any failure with a bare
        /// Exception, the same as the single-argument overload.
        /// </summary>
        public XmlSchema LoadXmlSchema(string uri, string xsdSchemaPath)
        {
            XmlSchema xmlSchema = null;
            try
            {
                xmlSchema = XmlSchema.Read(new XmlTextReader(xsdSchemaPath), null);
            }
            catch
            {
                throw new System.Exception();
            }
            return xmlSchema;
        }

        /// <summary>
        /// XmlSeverityType has only Error and Warning, so every validation event throws. A warning
        /// therefore rejects the document just as an error does, and the line and position come
        /// from the event's exception.
        /// </summary>
        private static void ValidationXMLDocumentEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error || e.Severity == XmlSeverityType.Warning)
                throw new System.Xml.Schema.XmlSchemaValidationException(string.Format("Error en la validación del documento contra el esquema. Line: {0}, Position: {1} \"{2}\"", 
                    e.Exception.LineNumber, e.Exception.LinePosition, e.Exception.Message));
        }

        public string GetVersionUBLXMLFile(XmlDocument xmlDoc)
        {
            try
            {
                var strXpathVersion = "//*[local-name()='" + xmlDoc.DocumentElement.LocalName + "']/*[local-name()='UBLVersionID']";
                return XmlUtils.GetValueNode(xmlDoc, strXpathVersion);
            }
            catch (Exception)
            {
                // Any exception, such as a document with no root element, yields an empty string.
                // ValidateCdpSchema then treats the document as 2.1.
                return string.Empty;
            }
        }
    }
}
