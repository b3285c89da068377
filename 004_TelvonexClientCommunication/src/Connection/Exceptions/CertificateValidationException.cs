/*
 * Abstract base for certificate validation failures during session setup; each subclass passes its
 * details up here, so one catch of this type reaches them through CertificateValidationDetails.
 */
using System;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    /// <summary>
    /// Base class for all the exceptions that are thrown when a certificate validation fails
    /// </summary>
    public abstract class CertificateValidationException : SessionInitializationException
    {
        protected CertificateValidationException(string message, CertificateValidationDetails certificateValidationDetails)
            : this(message, certificateValidationDetails, null)
        {
        }

        protected CertificateValidationException(string message, CertificateValidationDetails certificateValidationDetails, Exception innerException)
            : base(message, innerException)
        {
            // Stored as given, without a null check, and read-only afterwards.
            CertificateValidationDetails = certificateValidationDetails;
        }

        /// <summary>
        /// Gets the certificate validation details.
        /// </summary>
        public CertificateValidationDetails CertificateValidationDetails { get; }
    }
}
