/*
 * Tests CDPSchemeValidator on small UBL documents built in memory. The version lookup reads
 * cbc:UBLVersionID whatever prefix the root uses, and gives an empty string when the element is
 * absent. A schema file under Esquemas21 loads with its target namespace, and a missing file
 * throws. Schema validation accepts a complete invoice body but throws
 * XmlSchemaValidationException for each of six damaged variants made from that body by string
 * edits.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Common;
using FEPE.Core;
using Xunit;

namespace Garreren.Tests
{
    public class CDPSchemeValidatorTests
    {
        /// <summary>
        /// The UBL namespaces bound to the cac and cbc prefixes, which every body fragment below
        /// uses.
        /// </summary>
        const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";

        /// <summary>
        /// Wraps a body fragment in a root whose default namespace is ns and which declares cac and
        /// cbc, so fragments can use those prefixes without declaring them. LoadXml throws if the
        /// joined text is not well-formed XML.
        /// </summary>
        static XmlDocument Doc(string root, string ns, string body)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<" + root + " xmlns=\"" + ns + "\" xmlns:cac=\"" + Cac + "\" xmlns:cbc=\"" + Cbc + "\">" + body + "</" + root + ">");
            return doc;
        }

        /// <summary>
        /// The smallest invoice body the tests treat as valid, in schema order: ID, IssueDate,
        /// InvoiceTypeCode, then the supplier party. The broken variants below are cut from this
        /// exact text, so changing it changes them too.
        /// </summary>
        const string InvoiceBody = "<cbc:ID>F001-1</cbc:ID><cbc:IssueDate>2024-01-02</cbc:IssueDate><cbc:InvoiceTypeCode>01</cbc:InvoiceTypeCode>"
            + "<cac:AccountingSupplierParty><cbc:CustomerAssignedAccountID>20100000001</cbc:CustomerAssignedAccountID></cac:AccountingSupplierParty>";

        /// <summary>
        /// Puts UBLVersionID first, ahead of the body, under the invoice namespace.
        /// </summary>
        static XmlDocument Invoice(string version, string body = InvoiceBody) =>
            Doc("Invoice", Constantes.UBL_NS_INVOICE, "<cbc:UBLVersionID>" + version + "</cbc:UBLVersionID>" + body);

        [Fact]
        public void VersionIsReadFromTheDocumentAndSchemaFilesLoad()
        {
            var validator = new CDPSchemeValidator();
            Assert.Equal("2.0", validator.GetVersionUBLXMLFile(Invoice("2.0")));
            Assert.Equal("2.1", validator.GetVersionUBLXMLFile(Invoice("2.1")));
            var prefixed = new XmlDocument();
            // A prefixed root with no default namespace still yields its version.
            prefixed.LoadXml("<inv:Invoice xmlns:inv=\"" + Constantes.UBL_NS_INVOICE + "\" xmlns:cbc=\"" + Cbc + "\"><cbc:UBLVersionID>2.0</cbc:UBLVersionID></inv:Invoice>");
            Assert.Equal("2.0", validator.GetVersionUBLXMLFile(prefixed));
            // A retention with no UBLVersionID gives an empty string rather than an exception.
            Assert.Equal(string.Empty, validator.GetVersionUBLXMLFile(Doc("Retention", Constantes.UBL_NS_RETENTION, "<cbc:ID>R001-1</cbc:ID>")));

            // The schema file name is looked up from the 2.1 invoice namespace and must declare
            // that same namespace as its target.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Esquemas21", Constantes.GetSchemaFileNameToNameSpace21(Constantes.UBL_NS_INVOICE_21));
            Assert.Equal(Constantes.UBL_NS_INVOICE_21, validator.LoadXmlSchema(path).TargetNamespace);
            // Any exception type is accepted for a file that does not exist.
            Assert.ThrowsAny<Exception>(() => validator.LoadXmlSchema(path + ".missing"));
        }

        [Fact]
        public void MissingOrMisplacedElementsAndAWrongRootAreRefused()
        {
            var validator = new CDPSchemeValidator();
            // The complete invoice passes without an exception.
            validator.ValidateCdpSchema(Invoice("2.0"), Constantes.XmlCdpType.Invoice);
            var good = InvoiceBody;
            // The variants are: missing ID, missing IssueDate, the supplier party cut off at its
            // start, InvoiceTypeCode moved after the party, an unknown element appended, and an
            // Invoice root in the credit-note namespace.
            foreach (var broken in new[] {
                Invoice("2.0", good.Replace("<cbc:ID>F001-1</cbc:ID>", "")),
                Invoice("2.0", good.Replace("<cbc:IssueDate>2024-01-02</cbc:IssueDate>", "")),
                Invoice("2.0", good.Substring(0, good.IndexOf("<cac:AccountingSupplierParty"))),
                Invoice("2.0", good.Replace("<cbc:InvoiceTypeCode>01</cbc:InvoiceTypeCode>", "") + "<cbc:InvoiceTypeCode>01</cbc:InvoiceTypeCode>"),
                Invoice("2.0", good + "<cbc:Unknown>1</cbc:Unknown>"),
                Doc("Invoice", Constantes.UBL_NS_CREDITNOTE, "<cbc:UBLVersionID>2.0</cbc:UBLVersionID>" + good),
            })
                Assert.Throws<XmlSchemaValidationException>(() => validator.ValidateCdpSchema(broken, Constantes.XmlCdpType.Invoice));
        }
    }
}
