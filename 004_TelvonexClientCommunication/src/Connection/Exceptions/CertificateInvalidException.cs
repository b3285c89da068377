/*
 * Certificate validation failure raised when a certificate check fails outright, as opposed to the
 * first-trust case; it carries the same validation details.
 */
namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class CertificateInvalidException : CertificateValidationException
    {
        /// <summary>
        /// Delegates with a null inner exception.
        /// </summary>
        public CertificateInvalidException(string message, CertificateValidationDetails certificateValidationDetails)
            : this(message, certificateValidationDetails, null)
        {
        }

        public CertificateInvalidException(string message, CertificateValidationDetails certificateValidationDetails, System.Exception innerException)
            : base(message, certificateValidationDetails, innerException)
        {
        }
    }
}
