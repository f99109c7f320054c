using System;

namespace Garreren.FEPE.PreSC.Exceptions
{
    /// <summary>A certificate could not be loaded or used.</summary>
    public class CertificateException : Exception
    {
        public CertificateException(string message) : base(message)
        {
        }

        public CertificateException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
