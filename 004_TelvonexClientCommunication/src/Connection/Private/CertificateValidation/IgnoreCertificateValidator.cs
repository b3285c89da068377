/*
 * Validator whose callback accepts every certificate, whatever the policy errors or chain, and
 * never touches the pinning service; CertificateValidatorCreator picks it for secure remote access
 * servers.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Validator for ignoring unsignedCertificates. The certificate is always valid and not pinnable.
    /// </summary>
    internal class IgnoreCertificateValidator : CertificateValidatorBase
    {
        /// <inheritdoc/>
        internal override CustomCertificateValidator GetValidator()
        {
            return new CustomCertificateValidator(Validate);
        }

        /// <summary>
        /// The arguments are ignored and the result is always true.
        /// </summary>
        private bool Validate(X509Certificate certificate, SslPolicyErrors errors, X509Chain certificateChain, DnsEndPoint endPoint)
        {
            return true;
        }
    }
}
