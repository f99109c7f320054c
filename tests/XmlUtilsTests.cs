/*
 * Checks the XmlUtils helpers on a small namespaced invoice: validation against an XSD and against
 * XPath/regex rules, canonicalization, XSLT transformation into an original string, and XPath and
 * tag-name lookups. Schemas and stylesheets are written to uniquely named temporary files, which
 * are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Common.Support;
using Xunit;

namespace Garreren.Tests
{
    public class XmlUtilsTests
    {
        /// <summary>
        /// Root in the urn:test:factura namespace with prefix f, a serie attribute, and two
        /// children in fixed order that the XPath tests depend on.
        /// </summary>
        const string Doc = "<f:Factura xmlns:f=\"urn:test:factura\" serie=\"F001\"><f:Ruc>20131312955</f:Ruc><f:Total>118.00</f:Total></f:Factura>";

        static string TempFile(string ext, string content)
        {
            // The Guid keeps parallel or repeated runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), "T" + Guid.NewGuid() + ext);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ValidatesAgainstAnXsd()
        {
            string xsd = TempFile(".xsd",
                "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"urn:test:factura\" elementFormDefault=\"qualified\">" +
                "<xs:element name=\"Factura\"><xs:complexType><xs:sequence>" +
                "<xs:element name=\"Ruc\" type=\"xs:string\"/><xs:element name=\"Total\" type=\"xs:decimal\"/>" +
                "</xs:sequence><xs:attribute name=\"serie\" type=\"xs:string\"/></xs:complexType></xs:element></xs:schema>");
            try
            {
                // Both overloads are exercised: one schema path here, and a path array for the
                // failing case.
                XmlUtils.ValidateXmlStructure(XmlUtils.GetXmlDocumentFromXmlString(Doc, false), xsd);
                var bad = XmlUtils.GetXmlDocumentFromXmlString(Doc.Replace("118.00", "ciento"), false);
                // A non-numeric Total breaks the xs:decimal type, and the failure surfaces as
                // ApplicationException.
                var ex = Assert.Throws<ApplicationException>(() => XmlUtils.ValidateXmlStructure(bad, new[] { xsd }));
                Assert.StartsWith("Error al validar la estructura del archivo xml:", ex.Message);
            }
            finally { File.Delete(xsd); }
        }

        [Fact]
        public void ValidatesAgainstRegexRules()
        {
            const string rules = "<validations>" +
                "<validation><xpath>/f:Factura/f:Ruc/text()</xpath><regex>^\\d{11}$</regex><errorMessage>RUC invalido</errorMessage></validation>" +
                "<validation><xpath>/f:Factura/@serie</xpath><regex>^[FB]\\d{3}$</regex><errorMessage>Serie invalida</errorMessage></validation>" +
                "</validations>";
            // Each call builds a fresh XPathDocument from the rules text, so each validation reads
            // the rules from the start.
            XPathDocument Rules() => new XPathDocument(new StringReader(rules));

            XmlUtils.ValidateXMLWithRegex(XmlUtils.GetXmlDocumentFromXmlString(Doc, false), Rules());

            // Both the RUC and the serie are broken, to show that every failing rule is reported.
            var bad = XmlUtils.GetXmlDocumentFromXmlString(Doc.Replace("F001", "X1").Replace("20131312955", "2013"), false);
            var ex = Assert.Throws<ApplicationException>(() => XmlUtils.ValidateXMLWithRegex(bad, Rules()));
            // Messages come in rule order, each followed by \r\n, so validation collects all
            // failures and does not stop at the first one.
            Assert.Equal("RUC invalido\r\nSerie invalida\r\n", ex.Message);
        }

        [Fact]
        public void CanonicalizesAndBuildsTheCadenaOriginal()
        {
            // Canonical form drops the XML declaration and comments, sorts attributes, uses double
            // quotes and writes empty elements as start and end tags.
            Assert.Equal("<a b=\"1\" c=\"2\"><d></d></a>", XmlUtils.Canonicalize("<?xml version=\"1.0\"?><a c='2' b='1'><!-- x --><d/></a>"));

            string xslt = TempFile(".xslt",
                "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\" xmlns:f=\"urn:test:factura\">" +
                "<xsl:output method=\"text\"/><xsl:template match=\"/\">||<xsl:value-of select=\"f:Factura/@serie\"/>|" +
                "<xsl:value-of select=\"f:Factura/f:Ruc\"/>|<xsl:value-of select=\"f:Factura/f:Total\"/>||</xsl:template></xsl:stylesheet>");
            try
            {
                var doc = XmlUtils.GetXmlDocumentFromXmlString(Doc, false);
                Assert.Equal("||F001|20131312955|118.00||", XmlUtils.GetOriginalStringByXslt(doc, xslt));
                // A second call with the same stylesheet gives the same string.
                Assert.Equal("||F001|20131312955|118.00||", XmlUtils.GetOriginalStringByXslt(doc, xslt));
            }
            finally { File.Delete(xslt); }
        }

        [Fact]
        public void ReadsByXPath()
        {
            var doc = XmlUtils.GetXmlDocumentFromXmlString(Doc, false);
            var ns = new XmlNamespaceManager(doc.NameTable);
            // GetNsManager fills ns with the document's prefixes, so the f: XPaths below resolve.
            XmlUtils.GetNsManager(doc.CreateNavigator(), ref ns);

            Assert.Equal("F001", XmlUtils.GetXmlAttributeByXPath(doc, "/f:Factura/@serie", ns));
            // A missing attribute gives null, not an empty string.
            Assert.Null(XmlUtils.GetXmlAttributeByXPath(doc, "/f:Factura/@nada", ns));
            // Returns the child elements of the matched node, in document order.
            Assert.Equal(new[] { "Ruc", "Total" }, Array.ConvertAll(XmlUtils.GetArrayXmlElementByXPath(doc, "/f:Factura", ns), e => e.LocalName));
            Assert.Equal("F001", XmlUtils.GetValueFromXmlByTagName(doc, "f:Factura", "serie"));
            // The position step picks the second child of the root, Total.
            Assert.Equal("118.00", XmlUtils.GetValueNode(doc, "/*/*[2]"));
            // GetNodes matches by namespace URI and local name, not by prefix.
            Assert.Equal(1, XmlUtils.GetNodes(doc.DocumentElement, "urn:test:factura", "Total").Count);
        }
    }
}
