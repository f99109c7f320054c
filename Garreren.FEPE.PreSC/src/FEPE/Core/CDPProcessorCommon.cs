/*
 * Signs UBL documents and checks existing signatures and document types. GenerateSigning loads a
 * certificate from a file, refuses it once expired, signs the XML and appends the signature node
 * to the caller's UBL extension list. VerifyXmlDSigC14Signature re-parses a document without
 * insignificant whitespace, requires exactly one Signature element and checks it against a given
 * certificate or the one embedded in the signature. ValidateSchemaTypeToDocumentType matches a
 * numeric schema kind to the receipt type and throws on a mismatch.
 */
using UBL20;
using static Common.Constantes;
using System.Xml;
using System.Security.Cryptography;
using System;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Collections.Generic;
using FEPE.Core.Commons.Interface;

using Common.Support;

namespace FEPE.Core
{
    public class CDPProcessorCommon : ICDPProcessorCommon
    {
        /// <summary>
        /// Mutates the caller's list: the returned signature node is also wrapped in a new
        /// UBLExtensionType and appended to extensiones. An expired certificate throws before any
        /// signing happens, so the list is left unchanged in that case.
        /// </summary>
        public XmlElement GenerateSigning(List<UBLExtensionType> extensiones, XmlDocument xmlUnsigned, string certificatePath, string certificatePwd)
        {
            X509Certificate2 cert;
            cert = XMLSigner.GetCertificateFromFile(certificatePath, certificatePwd);
            if (XMLSigner.CertificateIsExpired(cert))
            {
                throw new System.Exception(string.Format("La fecha del certificado ha caducado!. Fecha de expiracion del certificado actual: {0}", cert.GetExpirationDateString()));
            }
            XmlElement signatureNode = XMLSigner.FirmarXML(xmlUnsigned, cert);

            UBLExtensionType extension = new UBLExtensionType();
            extension.ExtensionContent = signatureNode;
            extensiones.Add(extension);
            return signatureNode;
        }

        public static void VerifyXmlDSigC14Signature(XmlDocument xmlDocOriginal, X509Certificate2 cert)
        {
            // CHECK PARAMETERS
            if (null == xmlDocOriginal)
                throw new ArgumentNullException("xmlDocOriginal");

            // Creamos una copia del documento asegurando no tener otros saltos de líneas que no formen parte del mensaje
            // ya que al navegar por los nodos del elemento firma podría considerar el texto entre tags
            // (que son saltos de líneas) como parte del mensaje firmado.
            XmlDocument xmlDoc = new XmlDocument { PreserveWhitespace = false, XmlResolver = null };
            // Reloading from OuterXml into a document with PreserveWhitespace off drops
            // whitespace-only text between tags, and XmlResolver null keeps external resources
            // from being fetched during the load.
            xmlDoc.LoadXml(xmlDocOriginal.OuterXml);

            // check signature elements
            XmlNodeList signatureNodePath = xmlDoc.SelectNodes(Common.Constantes.XPATH_SIGNATURE);
            // Exactly one match is accepted: zero throws and two or more throws, so the index 0
            // below always refers to the only Signature.
            if (signatureNodePath.Count <= 0)
                throw new CryptographicException("No se encontró un elemento Signature en el documento.");
            if (signatureNodePath.Count >= 2)
                throw new CryptographicException("El documento tiene más de un elemento Signature.");
            // Apuntamos al primer elemento Signature
            XmlNode signatureNode = signatureNodePath[0];

            RSACryptoServiceProvider publicKey;
            if (null != cert)
            {
                publicKey = (RSACryptoServiceProvider)cert.PublicKey.Key;
            }
            else
            {
                // With no certificate supplied, the key comes from the first X509Certificate
                // element under the Signature, in the XML-DSig namespace, decoded from its Base64
                // text.
                XmlNode x509CertificateNode = XmlUtils.GetNodes(signatureNode, "http://www.w3.org/2000/09/xmldsig#", "X509Certificate", true)[0];
                string certificadoBase64 = x509CertificateNode.InnerText;
                cert = new X509Certificate2(UtilsStrings.Base64Decode(certificadoBase64));

                publicKey = (RSACryptoServiceProvider)cert.PublicKey.Key;
            }
            SignedXml signedXml = new SignedXml(xmlDoc);
            signedXml.LoadXml((XmlElement)signatureNode);

            // CheckSignature verifies the SignedInfo references and signature value against the
            // public key only; a false result becomes a CryptographicException rather than a
            // return value.
            if (!signedXml.CheckSignature(publicKey))
            {
                throw new System.Security.Cryptography.CryptographicException(
                    "el XML tiene una firma inválida. El comprobante fue firmado con otro certificado diferente al del emisor o el contenido del documento puede haber sido alterado.");
            }
        } // VerifyXmlDSigC14Signature

        /// <summary>
        /// The Perception and Retention checks are separate ifs, while Invoice and CreditDebitNote
        /// form an if/else-if pair; any other schemeType passes without a check. Example: Invoice
        /// with FACTURA passes, but Invoice with NOTA_DE_CREDITO throws.
        /// </summary>
        public static void ValidateSchemaTypeToDocumentType(int schemeType, CDP_TIPOS cdpType)
        {
            if (schemeType == (int)XmlSchemaType.Perception) //Resolucion 134-2014/SUNAT
            {
                if (cdpType != CDP_TIPOS.PERCEPCION) throw new Exception("Tipo de comprobante recibido inválido para Comprobante de percepción");
            }
            if (schemeType == (int)XmlSchemaType.Retention)
            {
                if (cdpType != CDP_TIPOS.RETENCION) throw new Exception("Tipo de comprobante recibido inválido para Comprobante de Retención");
            }
            if (schemeType == (int)XmlSchemaType.Invoice)
            {
                if ((cdpType != CDP_TIPOS.BOLETA) && (cdpType != CDP_TIPOS.FACTURA))
                    throw new Exception("Tipo de comprobante recibido inválido para Factura/Boleta");
            }
            else if (schemeType == (int)XmlSchemaType.CreditDebitNote)
            {
                if ((cdpType != CDP_TIPOS.NOTA_DE_CREDITO) && (cdpType != CDP_TIPOS.NOTA_DE_DEBITO))
                    throw new Exception("Tipo de comprobante recibido inválido para Notas de Crédito/Notas de Débito");
            }
        }
    }
}
