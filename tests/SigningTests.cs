/*
 * Signs a UBL 2.0 invoice with a certificate file through CDPProcessorCommon and checks the result
 * with its XML-DSig verifier. The invoice is first serialized with an empty signature container.
 * GenerateSigning then adds an extension to the list it is given and returns the signature
 * element. The list is copied back before serializing again, so the signed XML carries the
 * signature. A second test expects an expired certificate to be refused.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using Common;
using Common.Support;
using FEPE.Core;
using UBL20;
using Xunit;

namespace Garreren.Tests
{
    // Sign a UBL document with a certificate file and verify the XML-DSig signature.
    public class SigningTests
    {
        const string Pfx = "Data/Certificados/firma-prueba.pfx";

        [Fact]
        public void SignedInvoiceVerifiesAndFailsAfterAChange()
        {
            var info = new XmlDocument();
            info.LoadXml("<sac:AdditionalInformation xmlns:sac=\"urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1\">1</sac:AdditionalInformation>");
            var invoice = new InvoiceType
            {
                UBLExtensions = new[] { new UBLExtensionType { ExtensionContent = info.DocumentElement } },
                UBLVersionID = new UBLVersionIDType { Value = "2.0" },
                ID = new IDType { Value = "F001-123" },
            };
            var unsigned = new XmlDocument();
            unsigned.LoadXml(UBLSerializer.SerializeAddSignContainer(invoice, typeof(InvoiceType)));

            // As the generators do: sign, put the extension list back, serialize again.
            var extensions = invoice.UBLExtensions.ToList();
            var signature = new CDPProcessorCommon().GenerateSigning(extensions, unsigned, Pfx, "prueba123");
            // ToList made a separate list, so the invoice's array does not see the added extension
            // until it is written back here; without this step the reserialized XML would lack the
            // signature.
            invoice.UBLExtensions = extensions.ToArray();
            var signed = new XmlDocument();
            signed.LoadXml(UBLSerializer.Serialize(invoice, typeof(InvoiceType)));

            Assert.Equal(2, extensions.Count);
            Assert.Equal(Constantes.UBL_SIGNATURE_ID, signature.GetAttribute("Id"));
            Assert.Equal("SignedInfo", signature.FirstChild.LocalName);
            // SignedInfo's whole text equals the digest, so its other children carry no text.
            Assert.Equal(signed.GetElementsByTagName("DigestValue", "http://www.w3.org/2000/09/xmldsig#")[0].InnerText, signature.FirstChild.InnerText);
            Assert.Equal("SignatureValue", signature.FirstChild.NextSibling.LocalName);

            CDPProcessorCommon.VerifyXmlDSigC14Signature(signed, null);
            // Verification runs once with no certificate and once with the one read from the file;
            // both calls must return without throwing.
            CDPProcessorCommon.VerifyXmlDSigC14Signature(signed, XMLSigner.GetCertificateFromFile(Pfx, "prueba123"));

            // Changing the ID after signing breaks the digest, so verification must now throw.
            signed.GetElementsByTagName("cbc:ID")[0].InnerText = "F001-124";
            var e = Assert.Throws<CryptographicException>(() => CDPProcessorCommon.VerifyXmlDSigC14Signature(signed, null));
            Assert.StartsWith("el XML tiene una firma inválida", e.Message);
        }

        [Fact]
        public void ExpiredCertificateIsRefused()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Invoice/>");
            // Assert.Throws matches the exact type, so the refusal must be a plain Exception,
            // raised even with an empty list and a bare document.
            var e = Assert.Throws<Exception>(() => new CDPProcessorCommon().GenerateSigning(new System.Collections.Generic.List<UBLExtensionType>(), doc, "Data/Certificados/firma-vencida.pfx", "prueba123"));
            Assert.StartsWith("La fecha del certificado ha caducado!", e.Message);
        }
    }
}
