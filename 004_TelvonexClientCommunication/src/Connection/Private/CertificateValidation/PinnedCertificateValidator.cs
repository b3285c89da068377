/*
 * Validator that checks a server certificate against the pinned SHA-256 hash for its endpoint
 * through ICertificatePinningService. Depending on CACertificatePinning, it pins either the
 * certificate's issuer, found with the base class helpers, or the certificate itself. Only a Valid
 * result returns true; Invalid and Untrusted results are logged and thrown as certificate
 * validation exceptions, which is how the caller learns that a first-trust decision is needed.
 */
using Telvonex.ClientCommunication.Connection.Exceptions;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using CA.Core.FeatureToggling;

namespace Telvonex.ClientCommunication.Connection.Private.CertificateValidation
{
    /// <summary>
    /// Validator for validating the certificate and
    /// Automatically pinning the certificate when signed certificate is received for the first time.
    /// Pinning = Storing it locally
    /// </summary>
    internal class PinnedCertificateValidator : CertificateValidatorBase
    {
        private readonly ICertificatePinningService certificatePinningService;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IServerNameLookupService serverNameLookupService;

        /// <summary>
        /// Creates a new <see cref="PinnedCertificateValidator"/>
        /// </summary>
        /// <param name="certificatePinningService">Logic for validating the certificates</param>
        /// <param name="developmentFeatures">Feature toggling for development features</param>
        /// <param name="serverNameLookupService">Lookup service for server names</param>
        internal PinnedCertificateValidator(
            ICertificatePinningService certificatePinningService,
            IDevelopmentFeatures developmentFeatures,
            IServerNameLookupService serverNameLookupService)
        {
            this.certificatePinningService = certificatePinningService;
            this.developmentFeatures = developmentFeatures;
            this.serverNameLookupService = serverNameLookupService;
        }

        /// <inheritdoc/>
        internal override CustomCertificateValidator GetValidator()
        {
            return new CustomCertificateValidator(Validate);
        }

        /// <summary>
        /// Never returns false: every rejection surfaces as an exception carrying
        /// CertificateValidationDetails.
        /// </summary>
        internal bool Validate(X509Certificate certificate, SslPolicyErrors sslPolicyErrors, X509Chain certificateChain, DnsEndPoint endPoint)
        {
            Parameter.RequiresNotNull(certificate);
            Parameter.RequiresNotNull(endPoint);

            X509Certificate parentCertificate;
            if (developmentFeatures.CACertificatePinning)
            {
                // With CACertificatePinning on, a certificate the platform already accepts skips
                // pinning entirely.
                if (IsValidCertificate(sslPolicyErrors))
                {
                    return true;
                }

                // Chain errors other than an untrusted root, or an issuer missing from the chain,
                // leave the parent null.
                parentCertificate = TryGetParentCertificate(certificate, certificateChain, endPoint, true, out var parent)
                    ? parent
                    : null;
            }
            else
            {
                // With the toggle off, the server's own certificate is what gets pinned.
                parentCertificate = certificate;
            }

            // A null parent becomes Invalid without asking the pinning service, with details
            // describing the original certificate and the looked-up server name.
            var result = parentCertificate != null
                ? certificatePinningService.Validate(parentCertificate, endPoint, sslPolicyErrors)
                : new CertificateValidationResult(
                        CertificateValidationStatus.Invalid,
                        new CertificateValidationDetails(certificate, endPoint, LookupServerNameOrDefault(endPoint), sslPolicyErrors));

            switch (result.Status)
            {
                case CertificateValidationStatus.Valid:
                    return true;
                case CertificateValidationStatus.Invalid:
                    Log.Warn(result.ValidationSummary());
                    throw new CertificateInvalidException(result.ValidationSummary(), result.Details);
                case CertificateValidationStatus.Untrusted:
                    Log.Warn(result.ValidationSummary());
                    // Untrusted means the endpoint has no pin yet; the distinct exception type
                    // lets the caller offer to trust the certificate.
                    throw new CertificateFirstTrustException(result.ValidationSummary(), result.Details);
                default:
                    // Reached only for a status outside the three declared values.
                    throw Asserter.FailException($"Unmatched enum value {result}");
            }
        }

        private string LookupServerNameOrDefault(DnsEndPoint dnsEndPoint)
        {
            // Null when the lookup finds no name or conflicting names.
            return !serverNameLookupService.TryGetDistinctServerName(dnsEndPoint, out var name) ? null : name;
        }
    }
}
