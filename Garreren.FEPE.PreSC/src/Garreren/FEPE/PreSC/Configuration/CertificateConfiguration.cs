/*
 * Plain settings for one signing certificate, tied to a RUC and loaded either from a file with a
 * password or by thumbprint.
 */
namespace Garreren.FEPE.PreSC.Configuration
{
    public class CertificateConfiguration
    {
        public string Ruc { get; set; }
        public bool IsCertificateFromFile { get; set; }
        public string Thumbprint { get; set; }
        public string CertificatePath { get; set; }
        public string CertificatePwd { get; set; }
    }
}
