/*
 * Loads the server certificate from the configured path, checks its expiry, stores it in the
 * shared Configuration, and then uses it two ways: as the only extra authority for chain building
 * and as the expected thumbprint when a TLS peer certificate is validated. TryGetCertificate must
 * run first, because ValidateCertificate and ValidateAgainstCertificateAuthority both read
 * configuration.ServerCertificate, which it assigns. Failures are logged, and exceptions are also
 * recorded in the telemetry error data. GetIPAddressesFromCertificate stands apart and pulls
 * dotted-quad addresses out of a certificate's extensions.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public class CertificateService : ICertificateService
{
    private readonly Configuration configuration;
    private readonly ILogger logger;
    private readonly TelemetryData telemetryData;

    public CertificateService(Configuration configuration, ILogger<CertificateService> logger, TelemetryData telemetryData)
    {
        this.configuration = configuration;
        this.logger = logger;
        this.telemetryData = telemetryData;
    }
    /// <summary>
    /// Returns true only when the file loads, is not past NotAfter and builds a chain that contains
    /// the stored certificate. The certificate is assigned to configuration before the chain check
    /// because ValidateAgainstCertificateAuthority reads the authority from there, so here the
    /// certificate is checked against itself. An empty path, an expired certificate or a failed
    /// chain gives false. Any exception from loading is logged and sent to telemetry instead of
    /// propagating.
    /// </summary>
    public bool TryGetCertificate()
    {
        try
        {
            if (!string.IsNullOrEmpty(this.configuration.ExternalApiPublicCertificatePath))
            {
                var certificate = new X509Certificate2(this.configuration.ExternalApiPublicCertificatePath);

                if (this.ValidateCertificateInternal(certificate))
                {
                    this.configuration.ServerCertificate = certificate;
                    if (this.ValidateAgainstCertificateAuthority(certificate))
                    {
                        this.logger.LogInformation("Server certificate is valid.");
                        return true;
                    }
                }
                this.logger.LogWarning("Not a valid certificate.");
            }
            this.logger.LogWarning("Error reading server certificate.");
            return false;
        }
        catch (Exception ex)
        {
            this.HandleException(ex, "Could not read server certificate. ");
            return false;
        }
    }
    /// <summary>
    /// Accepts the peer only if its thumbprint equals the stored server certificate's. With no SSL
    /// policy errors that equality alone is enough; otherwise the peer must also build a chain
    /// containing the stored certificate. For example, a self-signed peer reported with chain
    /// errors passes only if it is the stored certificate itself.
    /// </summary>
    public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        // Wraps the incoming certificate as X509Certificate2 for chain building and thumbprint
        // access, and disposes the wrapper when the callback returns.
        using var clientCertificate = new X509Certificate2(certificate);

        if (sslPolicyErrors == SslPolicyErrors.None && ValidateThumbprint(this.configuration.ServerCertificate, clientCertificate))
        {
            return true;
        }
        return ValidateAgainstCertificateAuthority(clientCertificate) && ValidateThumbprint(this.configuration.ServerCertificate, clientCertificate);
    }
    /// <summary>
    /// Formats each extension's raw ASN.1 data as readable text and collects every dotted-quad
    /// match in it, so addresses held in any extension are found, in the order the extensions
    /// appear.
    /// </summary>
    public IImmutableList<string> GetIPAddressesFromCertificate(X509Certificate2 certificate)
    {
        var addresses = new List<string>();
        // A null certificate yields an empty list, without the loopback entry added below.
        if (certificate == null)
        {
            return ImmutableList.ToImmutableList(addresses);
        }

        var extensions = certificate.Extensions;
        var exp = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
        foreach (var extension in extensions)
        {
            var asnData = new AsnEncodedData(extension.Oid, extension.RawData);
            var asnString = asnData.Format(false);
            for (var match = exp.Match(asnString); match.Success; match = match.NextMatch())
            {
                addresses.Add(asnString.Substring(match.Index, match.Length));
            }
        }
        // Loopback is appended for every non-null certificate, even when no extension holds an
        // address and even if it already matched.
        addresses.Add("127.0.0.1");
        return ImmutableList.ToImmutableList(addresses);
    }
    /// <summary>
    /// Builds a chain for the certificate with the stored server certificate in the extra store,
    /// then requires that certificate's thumbprint to appear among the chain elements. Revocation
    /// is not checked, an unknown root is allowed, and the zero timeout keeps chain building from
    /// waiting on URL retrieval. Argument and cryptographic errors from Build count as failure;
    /// other exceptions propagate.
    /// </summary>
    private bool ValidateAgainstCertificateAuthority(X509Certificate2 certificate)
    {
        var authority = this.configuration.ServerCertificate;

        using var chain = new X509Chain
        {
            ChainPolicy =
                    {
                        RevocationMode = X509RevocationMode.NoCheck,
                        RevocationFlag = X509RevocationFlag.ExcludeRoot,
                        VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority,
                        VerificationTime = DateTime.Now,
                        UrlRetrievalTimeout = new TimeSpan(0, 0, 0)
                    }
        };
        chain.ChainPolicy.ExtraStore.Add(authority);

        try
        {
            var chainBuilt = chain.Build(certificate);
            if (!chainBuilt)
            {
                this.logger.LogWarning("Invalid certificate");
                return false;
            }

            // Because AllowUnknownCertificateAuthority lets a chain build to any root, this
            // thumbprint check is what ties the result to the stored certificate.
            if (chain.ChainElements.All(x => x.Certificate.Thumbprint != authority.Thumbprint))
            {
                this.logger.LogWarning($"Invalid certificate thumbprint: {certificate.Thumbprint}. Authority thumbprint: {authority.Thumbprint}");
                return false;
            }
            return true;
        }
        catch (ArgumentException ex)
        {
            this.HandleException(ex, "Failed to build certificate chain using specified policies. ");
            return false;
        }
        catch (CryptographicException ex)
        {
            this.HandleException(ex, "Failed to build certificate chain using specified policies. ");
            return false;
        }
    }
    /// <summary>
    /// Treats a null certificate, or one whose NotAfter is earlier than the current local time, as
    /// invalid.
    /// </summary>
    private bool ValidateCertificateInternal(X509Certificate2 certificate)
    {
        if (certificate == null || certificate.NotAfter < DateTime.Now)
        {
            this.logger.LogWarning("Expired or none existing certificate");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Thumbprints are compared ordinally, and a null on either side counts as a mismatch.
    /// </summary>
    private static bool ValidateThumbprint(X509Certificate2 currentCertificate, X509Certificate2 remoteCertificate)
    {
        if (remoteCertificate == null || currentCertificate == null)
        {
            return false;
        }
        return string.Equals(remoteCertificate.Thumbprint, currentCertificate.Thumbprint, StringComparison.Ordinal);
    }
    /// <summary>
    /// Logs the message with the exception text appended, and records the exception message and
    /// stack trace in telemetry.
    /// </summary>
    private void HandleException(Exception ex, string message)
    {
        this.logger.LogWarning(message + ex);
        this.telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
    }
}
