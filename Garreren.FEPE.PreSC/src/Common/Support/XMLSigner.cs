using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Common.Support
{
    /// <summary>
    /// XML-DSig signing of the UBL documents and loading of the signing certificate.
    /// </summary>
    public static class XMLSigner
    {
        /// <summary>
        /// Signs the whole document (enveloped signature, C14N, RSA-SHA1, SHA1 digest) and returns
        /// the ds:Signature element: its first child is SignedInfo (whose text is the digest value)
        /// and the next one SignatureValue. The document itself is not changed.
        /// </summary>
        public static XmlElement FirmarXML(XmlDocument xmlUnsigned, X509Certificate2 cert)
        {
            var signedXml = new SignedXml(xmlUnsigned) { SigningKey = cert.PrivateKey };
            signedXml.Signature.Id = Constantes.UBL_SIGNATURE_ID;
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

            var reference = new Reference(string.Empty) { DigestMethod = SignedXml.XmlDsigSHA1Url };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);

            var keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(cert));
            signedXml.KeyInfo = keyInfo;

            signedXml.ComputeSignature();
            XmlElement signature = signedXml.GetXml();

            // SUNAT's documents carry the signature as ds:Signature. With the prefix SignedInfo has
            // another canonical form, so the value is computed again over that form, taking in the
            // namespaces declared on the document's root as a verifier does.
            XmlUtils.AddPrefixToNode(signature, "ds");
            var signedInfo = new XmlDocument { PreserveWhitespace = true };
            signedInfo.LoadXml(signature.FirstChild.OuterXml);
            foreach (XmlAttribute attribute in xmlUnsigned.DocumentElement.Attributes)
                if (attribute.NamespaceURI == "http://www.w3.org/2000/xmlns/" && !signedInfo.DocumentElement.HasAttribute(attribute.Name))
                    signedInfo.DocumentElement.SetAttributeNode((XmlAttribute)signedInfo.ImportNode(attribute, true));
            var c14n = new XmlDsigC14NTransform();
            c14n.LoadInput(signedInfo);
            byte[] value = ((RSA)cert.PrivateKey).SignHash(c14n.GetDigestedOutput(SHA1.Create()), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            signature.FirstChild.NextSibling.InnerText = Convert.ToBase64String(value);
            return signature;
        }

        public static X509Certificate2 GetCertificateFromFile(string path, string pwd)
        {
            return new X509Certificate2(path, pwd);
        }

        /// <summary>
        /// Looks the certificate up by thumbprint in the current user's personal (My) store; it
        /// must carry its private key.
        /// </summary>
        public static X509Certificate2 GetPersonalPrivateCertificate(string thumbprint)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                var found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                if (found.Count == 0)
                    throw new Exception("No se encontró el certificado con huella digital " + thumbprint);
                if (!found[0].HasPrivateKey)
                    throw new Exception("El certificado con huella digital " + thumbprint + " no tiene clave privada");
                return found[0];
            }
            finally
            {
                store.Close();
            }
        }

        public static bool CertificateIsExpired(X509Certificate2 cert)
        {
            return DateTime.Now > cert.NotAfter;
        }
    }
}
