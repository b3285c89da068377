/*
 * Certificate validation failure raised when a server's certificate has no pinned entry yet; the
 * validation details travel on the base class, so a handler can show them before trusting the
 * certificate.
 */
namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class CertificateFirstTrustException : CertificateValidationException
    {
        /// <summary>
        /// Chains to the three-argument constructor with no inner exception.
        /// </summary>
        public CertificateFirstTrustException(string message, CertificateValidationDetails certificateValidationDetails)
            : this(message, certificateValidationDetails, null)
        {
        }

        public CertificateFirstTrustException(string message, CertificateValidationDetails certificateValidationDetails, System.Exception innerException)
            : base(message, certificateValidationDetails, innerException)
        {
        }
    }
}
