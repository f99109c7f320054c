/*
 * Wraps one X509 signing certificate, loaded through XMLSigner either by thumbprint or from a file
 * with its password. Callers get an instance only through the static GetCertificateManager
 * overloads. These overloads turn any loading failure into a CertificateException that carries the
 * original message and inner exception.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Garreren.FEPE.PreSC.Exceptions;
using Common.Support;

namespace Garreren.FEPE.PreSC.Core
{
    public class CertificateManager
    {
        private X509Certificate2 certificate { get; set; }

        private CertificateManager(string certificateThumbprint)
        {
            certificate = XMLSigner.GetPersonalPrivateCertificate(certificateThumbprint);
        }

        private CertificateManager(string certificatePath, string certificatePwd)
        {
            certificate = XMLSigner.GetCertificateFromFile(certificatePath, certificatePwd);
        }

        public static CertificateManager GetCertificateManager(string certificateName)
        {
            try
            {
               // The single-string overload passes its argument to XMLSigner as the thumbprint.
               return new CertificateManager(certificateName);
            }
            catch (Exception e)
            {
                throw new CertificateException(e.Message, e);
            }
        }

        public static CertificateManager GetCertificateManager(string certificatePath, string certificatePwd)
        {
            try
            {
                return new CertificateManager(certificatePath,certificatePwd);
            }
            catch (Exception e)
            {
                throw new CertificateException(e.Message, e);
            }
        }

        public X509Certificate2 GetCertificate()
        {
            // Reached when a loader returned null instead of throwing, so the missing certificate
            // surfaces at its first use.
            if (certificate == null)
                throw new CertificateException("No se ha instanciado el certificado para firma");
            return certificate;
        }
    }
}
