/*
 * Carries the thumbprint of the certificate whose SSL/TLS validation failed, along with the usual
 * message and an optional inner exception.
 */
using System;

namespace Lannetor.Component.Shared.Exceptions
{
    /// <summary>
    /// Exception thrown when SSL/TLS certificate validation fails.
    /// </summary>
    public class SslException : Exception
    {
        public SslException(string message, string certificateThumbprint, Exception? innerException = null)
            : base(message, innerException)
        {
            // Stored as passed, without a null check.
            CertificateThumbprint = certificateThumbprint;
        }

        public string CertificateThumbprint { get; }
    }
}
