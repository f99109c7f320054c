/*
 * Lazily loads the Certificados configuration section once and looks up certificate settings by
 * sender RUC. The first GetConfigurationManager call reads the section and caches its list. Later
 * calls reuse that list, so configuration edits made after the first call are not seen.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Configuration
{
    public class ConfigurationManagerSglton
    {
        private static ConfigurationManagerSglton configuration;

        List<CertificateConfiguration> CertificateConfigurations;

        private ConfigurationManagerSglton()
        {
        }

        public static ConfigurationManagerSglton GetConfigurationManager()
        {
            if (configuration == null)
            {
                configuration = new ConfigurationManagerSglton();
                configuration.CertificateConfigurations = GetCertificatesConfiguration();
            }

            return configuration;
        }

        private static List<CertificateConfiguration> GetCertificatesConfiguration()
        {
            var config = ReadCertificateConfiguration();

            return config == null ? null : config.GetCertificatesConfiguration();
        }

        private static Configuration ReadCertificateConfiguration()
        {
            var section = ConfigurationManager.GetSection("Certificados");

            // Yields null when the section is absent or is not a Configuration, and
            // GetCertificatesConfiguration passes that on as a null list.
            return (section as Configuration);
        }

        public CertificateConfiguration GetCertificateBySenderRuc(string ruc)
        {
            if (configuration.CertificateConfigurations == null)
                throw new CertificateException("No se encontró configurado ningún certificado");

            // Matching uses exact, case-sensitive string equality; with duplicate RUC entries the
            // first in section order wins.
            var certificateGet = (from certificate in configuration.CertificateConfigurations
                where certificate.Ruc == ruc
                select certificate);

            if (certificateGet.Any())
                return certificateGet.First();
            else
                throw new CertificateException("No se encontró configurado un certificado para el RUC " + ruc);
        }
    }
}
