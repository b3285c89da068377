/*
 * Certificate validator for local-host connections that accepts the connection and records a hash
 * for the endpoint in the pinning service; every path returns true. Without the pinning
 * development feature, the presented certificate itself is hashed. With it, a certificate that
 * passes policy checks is accepted without recording. Otherwise the parent certificate from the
 * chain is hashed, and when no parent is found the connection is accepted unrecorded.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.ClientCommunication.Connection.Private.CertificateValidation;
using CA.Core.FeatureToggling;
using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Connection.Private;

internal class LocalHostValidator : CertificateValidatorBase
{
    readonly ICertificatePinningService certificatePinningService;
    readonly IDevelopmentFeatures developmentFeatures;

    public LocalHostValidator(ICertificatePinningService certificatePinningService, IDevelopmentFeatures developmentFeatures)
    {
        this.certificatePinningService = certificatePinningService;
        this.developmentFeatures = developmentFeatures;
    }

    internal override CustomCertificateValidator GetValidator()
    {
        return Validate;
    }

    bool Validate(X509Certificate x509Certificate, SslPolicyErrors sslPolicyErrors, X509Chain certificateChain, DnsEndPoint dnsEndPoint)
    {
        X509Certificate certificate;

        if (developmentFeatures.CACertificatePinning)
        {
            if (IsValidCertificate(sslPolicyErrors))
            {
                return true;
            }

            if (TryGetParentCertificate(x509Certificate, certificateChain, dnsEndPoint, false, out X509Certificate parentCertificate))
            {
                // Skip SSL policy errors for parent certificates (CA and ServerTenancyCA certificates does not fulfill the CertificateStoreLocation.ApplyIdentityValidationPolicy)
                certificate = parentCertificate;
            }
            else
            {
                // Ignore invalid certificates for the time being
                return true;
            }
        }
        else
        {
            certificate = x509Certificate;
        }

        string hashString = CertificateHashHelper.GetCertificateHashOrDefault(certificate, dnsEndPoint);
        // This hash replaces any earlier pin for the endpoint, so later
        // CertificatePinningService.Validate calls compare against it.
        certificatePinningService.AddOrReplace(dnsEndPoint, hashString);

        return true;
    }
}
