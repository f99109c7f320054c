/*
 * Holds the certificate entries built by the section handler in the order they were added, keeping
 * duplicates.
 */
using System.Collections.Generic;

namespace Garreren.FEPE.PreSC.Configuration
{
    public class Configuration
    {
        private readonly List<CertificateConfiguration> certificatesConfiguration;

        public Configuration()
        {
            certificatesConfiguration = new List<CertificateConfiguration>();
        }

        public void AddCertificateConfiguration(CertificateConfiguration certificateConfiguration)
        {
            certificatesConfiguration.Add(certificateConfiguration);
        }

        public List<CertificateConfiguration> GetCertificatesConfiguration()
        {
            // Returns the internal list itself, so changes a caller makes to it affect this
            // object.
            return certificatesConfiguration;
        }
    }
}
