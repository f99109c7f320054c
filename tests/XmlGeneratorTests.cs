/*
 * Runs a sample flat file through the flat pipeline and strips the signature extension from the
 * signed output. The resulting XML then goes, through XmlHost, to the XmlDocument overloads of the
 * generators, and the digest, codes and signed file are checked with
 * FlatPipelineTests.AssertProofs. Each pipeline call leaves exactly one file in the generator's
 * output folder, and Output removes it, so a call and its Output must alternate. Other tests cover
 * UBL 2.1 legends and prices, parts kept from a given document, and the messages for refused
 * input, which must leave the folder empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using FEPE.Core;
using Garreren.FEPE.PreSC.Core;
using Xunit;

namespace Garreren.Tests
{
    // Unsigned UBL XML (the flat pipeline's signed output without its signature) -> schema check, register data and
    // hash, signed <CDPFileName>.xml through the XmlDocument overloads of GeneratorCdp and GeneratorCdp21.
    public class XmlGeneratorTests
    {
        /// <summary>
        /// Base directory from which the Data/Samples flat files are read.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Deriving from MarshalByRefObject lets the instance that g.Create returns be called
        /// through a proxy across an application-domain boundary.
        /// </summary>
        public sealed class XmlHost : MarshalByRefObject
        {
            /// <summary>xml: the document's text ("" for an empty document); ubl21 picks GeneratorCdp21.</summary>
            public object Call(string method, string xml, bool ubl21)
            {
                var doc = new XmlDocument();
                // An empty string leaves the XmlDocument without a root, which the generators
                // report as an empty input file.
                if (xml != "") doc.LoadXml(xml);
                // The cast to object is needed because the two generator types have no common type
                // for the conditional operator.
                var generator = ubl21 ? (object)new GeneratorCdp21() : new GeneratorCdp();
                // Reflection looks up the overload that takes exactly one XmlDocument, so
                // overloads with other parameters are never chosen.
                try { return generator.GetType().GetMethod(method, new[] { typeof(XmlDocument) }).Invoke(generator, new object[] { doc }); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            }
        }

        static FlatPipelineTests.Generator Generator(bool ubl21) => ubl21 ? FlatPipeline21Tests.Generator21() : new FlatPipelineTests.Generator();

        /// <summary>A sample flat file (changed by edit) signed by the flat pipeline, taken out of the output folder without its signature (or with it).</summary>
        static string Unsigned(FlatPipelineTests.Generator g, string kind, string sample, bool ubl21, bool signed = false, Func<string, string> edit = null)
        {
            var text = File.ReadAllText(Path.Combine(Bin, "Data", "Samples", sample));
            if (edit != null) text = edit(text);
            // UBL 2.1 samples go through a Host21 made by the generator, and UBL 2.0 samples go
            // through the generator itself. Both write one signed file to g.Output.
            if (ubl21) g.Create<FlatPipeline21Tests.Host21>().Call("GetHashFor" + kind + "Cdp", text);
            else g.Call("GetHashFor" + kind + "Cdp", text);
            return Output(g, signed);
        }

        /// <summary>The one signed file of the output folder, taken out of it without its signature (or with it).</summary>
        static string Output(FlatPipelineTests.Generator g, bool signed = false)
        {
            // Single throws unless the folder holds exactly one file, which is why each pipeline
            // call is followed by Output.
            var path = Directory.GetFiles(g.Output).Single();
            var doc = new XmlDocument();
            doc.Load(path);
            // Deleting the file keeps the folder empty for the next call and for the final check
            // that refused documents write nothing.
            File.Delete(path);
            if (signed) return doc.OuterXml;

            // The element two levels above ds:Signature is the extension that holds it, so
            // removing it leaves the document unsigned.
            var extension = doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0].ParentNode.ParentNode;
            extension.ParentNode.RemoveChild(extension);
            return doc.OuterXml;
        }

        /// <summary>Digest, codes and images of one document through the XmlDocument overloads; the signed file verifies.</summary>
        static void AssertSignedProofs(FlatPipelineTests.Generator g, string kind, string xml, bool ubl21, string fields)
        {
            var host = g.Create<XmlHost>();
            // AssertProofs calls each method name it needs through the host, with the same XML and
            // UBL choice.
            FlatPipelineTests.AssertProofs(method => host.Call(method, xml, ubl21), g.Output, kind, fields);
        }

        [Theory]
        [InlineData("Invoice", "factura.txt", false, "20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|")]
        [InlineData("Note", "nota_credito.txt", false, "20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|")]
        [InlineData("Note", "nota_debito.txt", false, "20100000001|08|FD01|00000046|9.00|59.00|2024-05-12|6|20987654321|")]
        [InlineData("Retention", "retencion.txt", false, "20100000001|20|R001|00000001|0.00|30.00|2024-05-15|6|20987654321|")]
        [InlineData("Perception", "percepcion.txt", false, "20100000001|40|P001|00000001|0.00|20.00|2024-05-15|6|20987654321|")]
        [InlineData("Invoice", "factura21.txt", true, "20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|")]
        [InlineData("Note", "nota_credito21.txt", true, "20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|")]
        [InlineData("Note", "nota_debito21.txt", true, "20100000001|08|FD01|00000046|9.00|59.00|2024-05-12|6|20987654321|")]
        public void UnsignedUblGivesDigestCodesAndAVerifiedSignedFile(string kind, string sample, bool ubl21, string fields)
        {
            using (var g = Generator(ubl21))
            {
                var xml = Unsigned(g, kind, sample, ubl21);
                AssertSignedProofs(g, kind, xml, ubl21, fields);
                // The regex is non-greedy, so only the document information extension is replaced
                // with an element from another namespace.
                if (kind == "Note")
                {
                    // A note without the document information extension has no template and is still read.
                    var bare = Regex.Replace(xml, "<cts:AdditionalDocumentInformation .*?</cts:AdditionalDocumentInformation>",
                        "<Otra xmlns=\"urn:ejemplo\" />");
                    // Confirms that the replacement happened, so the second proof check covers a
                    // different document.
                    Assert.NotEqual(xml, bare);
                    AssertSignedProofs(g, kind, bare, ubl21, fields);
                }
                if (kind == "Retention" || kind == "Perception")
                {
                    // GeneratorCdp21 takes UBL 2.0 retentions and perceptions, and refuses them as UBL 2.1.
                    AssertSignedProofs(g, kind, xml, true, fields);
                    // Only the version ID changes, so the refusal comes from the version alone.
                    var as21 = xml.Replace(">2.0</cbc:UBLVersionID>", ">2.1</cbc:UBLVersionID>");
                    Assert.Equal("Exception: el XML tiene error de estructura. El error del esquema es: Tipo de documento no valido para UBL2.1",
                        Assert.Throws<Exception>(() => g.Create<XmlHost>().Call("GetHashFor" + kind + "Cdp", as21, true)).Message);
                }
            }
        }

        [Fact]
        public void Ubl21LegendsAreNotesOfTheirOwnDebitNotePricesTakeTheDocumentCurrencyAndTheXmlOverloadKeepsSunatParts()
        {
            using (var g = Generator(true))
            {
                // Adds a LEY line before the REM line so that the invoice carries a second legend,
                // code 2006.
                var invoice = Unsigned(g, "Invoice", "factura21.txt", true, edit: text => text.Replace("\nREM|", "\nLEY|2006|OPERACION SUJETA A DETRACCION\nREM|"));
                var notes = Regex.Matches(invoice, "<cbc:Note [^<]*</cbc:Note>").Cast<Match>().Select(m => m.Value);
                // The amount-in-words legend, 1000, comes first, followed by the added legend;
                // each is its own cbc:Note with the code in languageLocaleID.
                Assert.Equal(new[] { "<cbc:Note languageLocaleID=\"1000\">CIENTO DIECIOCHO CON 00/100 SOLES</cbc:Note>",
                    "<cbc:Note languageLocaleID=\"2006\">OPERACION SUJETA A DETRACCION</cbc:Note>" }, notes);

                var debitNote = Unsigned(g, "Note", "nota_debito21.txt", true);
                // Exactly one alternative price appears in the debit note, and it takes the
                // document currency PEN.
                Assert.Equal(new[] { "PEN" }, Regex.Matches(debitNote, "<cac:AlternativeConditionPrice><cbc:PriceAmount currencyID=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value));

                // The parts of a SUNAT 2.1 invoice that the flat path does not write: the signed document is the one given.
                const string category = "<cbc:ID schemeID=\"UN/ECE 5305\" schemeName=\"Tax Category Identifier\" schemeAgencyName=\"United Nations Economic Commission for Europe\">S</cbc:ID>";
                var given = invoice.Replace("<cac:TaxCategory>", "<cac:TaxCategory>" + category)
                    .Replace("schemeName=\"Codigo de tributos\"", "schemeName=\"Codigo de tributos\" schemeAgencyID=\"6\"")
                    .Replace("</cac:Party></cac:AccountingSupplierParty>", "<cac:Contact><cbc:Telephone>01-4445555</cbc:Telephone><cbc:ElectronicMail>ventas@demo.pe</cbc:ElectronicMail></cac:Contact></cac:Party></cac:AccountingSupplierParty>")
                    .Replace("</cac:CommodityClassification>", "</cac:CommodityClassification><cac:ClassifiedTaxCategory>" + category
                        + "<cbc:Percent>18.00</cbc:Percent><cac:TaxScheme><cbc:ID schemeAgencyID=\"6\">1000</cbc:ID></cac:TaxScheme></cac:ClassifiedTaxCategory>");
                // The counts confirm that each Replace found its target, so the document given
                // really holds the added parts.
                Assert.Equal((4, 3, 1), (Regex.Matches(given, "UN/ECE 5305").Count, Regex.Matches(given, "schemeAgencyID").Count, Regex.Matches(given, "<cbc:Telephone>").Count));
                g.Create<XmlHost>().Call("GetHashForInvoiceCdp", given, true);
                // After the signature is removed, the output equals the input, so the signer kept
                // every added part unchanged.
                Assert.Equal(given, Output(g));
            }
        }

        [Theory]
        [InlineData("factura.txt", false)]
        [InlineData("factura21.txt", true)]
        public void EmptyUnknownUntypedBrokenAndSignedDocumentsAreRefused(string sample, bool ubl21)
        {
            using (var g = Generator(ubl21))
            {
                var host = g.Create<XmlHost>();
                var invoice = Unsigned(g, "Invoice", sample, ubl21);
                // Refusal returns the rethrown message that XmlHost produces for a document the
                // generator rejects.
                string Refusal(string xml) => Assert.Throws<Exception>(() => host.Call("GetHashForInvoiceCdp", xml, ubl21)).Message;

                Assert.Equal("ValidationException: El archivo de entrada esta vacio", Refusal(""));
                // A root element that is not a known receipt type, or an invoice without its type
                // code, gives the same refusal.
                Assert.Equal("ValidationException: Tipo de comprobante recibido es inválido", Refusal("<Factura/>"));
                Assert.Equal("ValidationException: Tipo de comprobante recibido es inválido",
                    Refusal(Regex.Replace(invoice, "<cbc:InvoiceTypeCode[^>]*>[^<]*</cbc:InvoiceTypeCode>", "")));
                // Removing the issue date makes schema validation fail; only the start of the
                // message is fixed.
                Assert.StartsWith("ValidationException: el XML tiene error de estructura. El error del esquema es: Error en la validación del documento contra el esquema",
                    Refusal(Regex.Replace(invoice, "<cbc:IssueDate>[^<]*</cbc:IssueDate>", "")));
                // A document that already contains a Signature is refused.
                Assert.StartsWith("ValidationException: El archivo XML recibido contiene el tag 'Signature'", Refusal(Unsigned(g, "Invoice", sample, ubl21, signed: true)));
                // None of the refused documents left a file in the output folder.
                Assert.Empty(Directory.GetFiles(g.Output));
            }
        }
    }
}
