/*
 * Shared base for the certificate validators. Each subclass supplies a CustomCertificateValidator
 * callback through GetValidator, and the two helpers here let that callback check the policy
 * errors and find the issuing certificate in the chain the TLS stack built.
 * PinnedCertificateValidator uses both helpers before it consults the pinning service.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Base class for certificate validators
    /// </summary>
    public abstract class CertificateValidatorBase
    {
        /// <summary>
        /// Returns a new certificate validator delegate (<see cref="CustomCertificateValidator"/>)
        /// </summary>
        /// <returns>New certificate validator</returns>
        internal abstract CustomCertificateValidator GetValidator();

        /// <summary>
        /// Validation whether the certificate validation had any errors.
        /// </summary>
        /// <param name="sslPolicyErrors"><see cref="SslPolicyErrors"/> of the certificate validation</param>
        /// <returns>Returns true if the certificate has no errors</returns>
        internal bool IsValidCertificate(SslPolicyErrors sslPolicyErrors)
        {
            // Any flag, such as a name mismatch or chain errors, makes this false; only the empty
            // set counts as valid.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// tries to get the parent certificate if 'certificate' was the client certificate or the 'certificateChain' contains a root element
        /// </summary>
        ///
        /// <param name="certificate">
        /// The certificate.
        /// </param>
        /// <param name="certificateChain">
        /// The certificate chain.
        /// </param>
        /// <param name="endPoint">
        /// The DNS end point.
        /// </param>
        /// <param name="validateChain">true if the chain should be checked for status errors other than an untrusted root when a client certificate was provided</param>
        /// <param name="parentCertificate">
        /// The parent certificate.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal bool TryGetParentCertificate(
            X509Certificate certificate,
            X509Chain certificateChain,
            DnsEndPoint endPoint,
            bool validateChain,
            out X509Certificate parentCertificate)
        {
            // With validateChain set, an untrusted root is tolerated, but any other chain status
            // rejects the certificate before the parent search; an empty ChainStatus passes.
            if (validateChain)
            {
                if (certificateChain.ChainStatus.Any(x => x.Status != X509ChainStatusFlags.UntrustedRoot))
                {
                    Log.Warn("Certificate chain validation failed {0} = '{1}'", endPoint, certificate.GetCertHashString());
                    parentCertificate = null;
                    return false;
                }
            }

            // Wrapped as X509Certificate2 to reach IssuerName and Thumbprint.
            var cert = new X509Certificate2(certificate);
            foreach (var chainElement in certificateChain.ChainElements)
            {
                // Picks the first element whose subject equals the certificate's issuer but whose
                // thumbprint differs. For a leaf issued by CN=Example CA the CA element matches,
                // while a self-signed certificate never matches itself.
                if (chainElement.Certificate?.SubjectName.Name?.Equals(cert.IssuerName.Name, StringComparison.Ordinal) == true
                    && chainElement.Certificate?.Thumbprint?.Equals(cert.Thumbprint, StringComparison.Ordinal) == false)
                {
                    // Returned as a plain X509Certificate built from the chain element.
                    parentCertificate = new X509Certificate(chainElement.Certificate);
                    return true;
                }
            }

            // No issuer was found, for example because the chain holds only the certificate
            // itself.
            Log.Warn("Unable to get parent certificate {0} = '{1}'", endPoint, certificate.GetCertHashString());
            parentCertificate = null;
            return false;
        }
    }
}
