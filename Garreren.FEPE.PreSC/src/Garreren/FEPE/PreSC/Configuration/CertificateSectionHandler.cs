/*
 * Reads the custom XML configuration section of signing certificates into a Configuration object.
 * Create converts the raw section to LINQ to XML with ToXElement. It then turns each Certificado
 * child into a CertificateConfiguration and adds it in document order. A missing required element
 * stops the whole load with a ConfigurationException.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Linq;
using Common;

namespace Garreren.FEPE.PreSC.Configuration
{
    public class CertificateSectionHandler : IConfigurationSectionHandler
    {
        public CertificateSectionHandler()
        {
        }

        #region IConfigurationSectionHandler Members

        public object Create(Object parent, Object configContext, XmlNode section)
        {
            var certificates = new Configuration();

            var sectionElement = section as XmlElement;

            var sectionXml = ToXElement(sectionElement);

            // Only direct children named Certificado are read, and other elements are ignored; a
            // section with none yields an empty Configuration.
            var certificateNodes = sectionXml.Elements("Certificado");

            foreach (var nodeCertificate in certificateNodes)
            {
                var certificate = new CertificateConfiguration();

                try
                {
                    certificate.Ruc = nodeCertificate.Element(Constantes.PRESC_KEY_SENDER_RUC).Value;

                    // The flag is true only when the element exists and its text equals
                    // Constantes.SI ignoring case; an absent element sends the entry to the
                    // thumbprint branch.
                    certificate.IsCertificateFromFile = nodeCertificate.Element(Constantes.PRESC_KEY_CERTIFICATE_FROM_FILE) != null &&
                        nodeCertificate.Element(Constantes.PRESC_KEY_CERTIFICATE_FROM_FILE).Value != null &&
                        nodeCertificate.Element(Constantes.PRESC_KEY_CERTIFICATE_FROM_FILE).Value.ToLower().Equals(Constantes.SI.ToLower());

                    if(certificate.IsCertificateFromFile) {
                         certificate.CertificatePath = nodeCertificate.Element(Constantes.PRESC_KEY_CERTIFICATE_PATH).Value;
                         certificate.CertificatePwd = nodeCertificate.Element(Constantes.PRESC_KEY_CERTIFICATE_PWD).Value;
                    }
                    else {
                        certificate.Thumbprint = nodeCertificate.Element(Constantes.PRESC_KEY_THUMBPRINT).Value;
                    }
                    
                }
                catch (Exception ex)
                {
                    // A missing required element makes Element return null, so reading Value
                    // throws; the wrapper keeps that inner exception and adds its message.
                    throw new ConfigurationException("Falta información en la configuración del certificado, Error: " + ex.Message, ex);
                }
                
                certificates.AddCertificateConfiguration(certificate);
            }

            return certificates;
        }

        #endregion

        public static XElement ToXElement(XmlElement xml)
        {
            var doc = new XmlDocument();
            // Importing into a fresh document and reparsing its InnerXml is how the XmlElement
            // becomes an XElement.
            doc.AppendChild(doc.ImportNode(xml, true));

            return XElement.Parse(doc.InnerXml);
        }

    }
}
