/*
 * Validates server certificates for ACS API requests against a public certificate read from the
 * path in the AcsRegistry options. The disk certificate is loaded on first use and kept. A request
 * passes when the platform's checks report no policy errors, and otherwise only when the presented
 * certificate's thumbprint equals the one on disk. Without a usable disk certificate, or without a
 * presented certificate, every request fails.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CollectorService.AppConfiguration.Model;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CollectorService.Communication.AcsCommunication.AcsApi;

public class AcsCertificateService : IAcsCertificateService
{
    private readonly IOptions<AcsRegistry> acsRegistry;
    private readonly ILogger logger;
    private readonly ITelemetryService telemetryService;

    private readonly Lazy<X509Certificate2?> publicCertificateForAcsApi;

    public AcsCertificateService(IOptions<AcsRegistry> acsRegistry, ILogger<AcsCertificateService> logger, ITelemetryService telemetryService)
    {
        this.acsRegistry = acsRegistry;
        this.logger = logger;
        this.telemetryService = telemetryService;
        // Lazy runs the loader at most once and caches its result, null included, so a missing or
        // expired file stays unusable for the life of this instance.
        this.publicCertificateForAcsApi = new Lazy<X509Certificate2?>(this.TryReadAcsPublicCertificateFromDisk);
    }

    /// <summary>
    /// Order matters: the disk certificate is required before the policy errors are even looked at.
    /// </summary>
    public bool ValidateCertificateAgainstAcs(HttpRequestMessage requestMessage, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        if (this.publicCertificateForAcsApi.Value == null)
        {
            this.logger.LogError("Validation failed. Public acs api certificate used for validation not available.");
            return false;
        }

        if (certificate == null)
        {
            this.logger.LogError("Validation failed. No certificate provided.");
            return false;
        }

        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        // The reasons text is built only when trace logging is on, avoiding the string work
        // otherwise.
        if (this.logger.IsEnabled(LogLevel.Trace))
        {
            string reasons = BuildValidationFailureReasons(sslPolicyErrors, chain);
            this.logger.LogTrace("Certificate validation based on store failed:\n{Reasons}", reasons);
        }

        // From here acceptance rests only on thumbprint equality, whatever the reported policy
        // errors were.
        bool isValid = this.ValidateAgainstCertificateOnDisk(certificate, this.publicCertificateForAcsApi.Value);

        if (!isValid)
        {
            this.logger.LogWarning("Validation failed. Chain or thumbprint invalid.");
        }

        return isValid;
    }

    /// <summary>
    /// Returns null for an empty path, for a certificate whose NotAfter is earlier than local now,
    /// or on any exception; only exceptions are also reported to telemetry.
    /// </summary>
    private X509Certificate2? TryReadAcsPublicCertificateFromDisk()
    {
        try
        {
            if (string.IsNullOrEmpty(this.acsRegistry.Value.ExternalApiPublicCertificatePath))
            {
                this.logger.LogWarning("Error reading server certificate from disk.");
                return null;
            }

            var certificateFromDisk = new X509Certificate2(this.acsRegistry.Value.ExternalApiPublicCertificatePath);

            if (certificateFromDisk.NotAfter < DateTime.Now)
            {
                this.logger.LogWarning("Not a valid server certificate. Valid time range has expired.");
                return null;
            }

            this.logger.LogDebug("Server certificate from disk is valid.");
            return certificateFromDisk;
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, "Could not read server certificate from disk.");
            this.telemetryService.AddErrorToTelemetry(TelemetryCategory.AcsServerCertificate, ex);
            return null;
        }
    }

    /// <summary>
    /// Lists the policy error flags, then, when a chain is given, one line per chain status with
    /// its code and text.
    /// </summary>
    private static string BuildValidationFailureReasons(SslPolicyErrors sslPolicyErrors, X509Chain? chain)
    {
        var stringBuilder = new StringBuilder();

        stringBuilder.AppendLine("   sslPolicyErrors:");
        stringBuilder.AppendLine("     " + sslPolicyErrors);

        if (chain == null)
        {
            return stringBuilder.ToString();
        }

        stringBuilder.AppendLine("   X509Chain Statuses");

        foreach (X509ChainStatus chainStatus in chain.ChainStatus)
        {
            stringBuilder.AppendLine("     " + chainStatus.Status + " | " + chainStatus.StatusInformation);
        }

        return stringBuilder.ToString();
    }

    private bool ValidateAgainstCertificateOnDisk(X509Certificate2 apiCertificate, X509Certificate2 acsApiPublicCertOnDisk)
    {
        // Thumbprints are compared as strings with ordinal equality.
        bool thumbprintValid = apiCertificate.Thumbprint == acsApiPublicCertOnDisk.Thumbprint;

        this.logger.LogTrace("Thumbprint validation status: {ThumbprintValidationResult}", thumbprintValid);

        return thumbprintValid;
    }
}
