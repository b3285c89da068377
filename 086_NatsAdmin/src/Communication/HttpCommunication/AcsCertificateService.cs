/*
 * Decides during TLS handshakes whether to accept the API server's certificate. The public
 * certificate file named in configuration is loaded lazily on the first validation and cached,
 * including a null result when the path is empty, the file can't be read or the certificate has
 * expired. A certificate that passes the platform's checks is accepted directly; otherwise it is
 * accepted only if its thumbprint equals that of the file's certificate. While no file certificate
 * is loaded, every server certificate is rejected, even one the store would accept.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Telemetry;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Communication.HttpCommunication;

public class AcsCertificateService : IAcsCertificateService
{
    private readonly IOptions<AcsRegistry> acsRegistry;
    private readonly ILogger logger;
    private readonly ITelemetryService telemetryService;
    /// <summary>
    /// Lazy keeps the first result, so a null from a failed read stays for the lifetime of this
    /// service.
    /// </summary>
    private readonly Lazy<X509Certificate2?> publicCertificateForAcsApi;

    public AcsCertificateService(
        IOptions<AcsRegistry> acsRegistry,
        ILogger<AcsCertificateService> logger,
        ITelemetryService telemetryService)
    {
        this.acsRegistry = acsRegistry;
        this.logger = logger;
        this.telemetryService = telemetryService;
        this.publicCertificateForAcsApi = new(TryReadAcsPublicCertificateFromDisk);
    }

    // Validates the certificates used to connect to acs-api.
    // Because acs-api uses a self-signed certificate, the chain validation against the store may fail.
    // In that case the server certificate is compared by thumbprint with the public certificate on disk.
    // The certificate on disk is read once, so a restart is needed when a new server certificate is issued.
    public bool ValidateCertificateAgainstAcs(HttpRequestMessage requestMessage, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        // Reading Value runs the disk read on the first validation; this check comes before the
        // store result, so a missing file blocks even store-valid certificates.
        if (publicCertificateForAcsApi.Value == null)
        {
            logger.LogError("Validation failed. Public acs api certificate used for validation not available.");
            return false;
        }

        if (certificate is null)
        {
            logger.LogError("Validation failed. No certificate provided.");
            return false;
        }

        // None means the chain, name and availability checks against the store all passed.
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            logger.LogTrace("Validation succeeded with store.");
            return true;
        }

        // The reasons text is only built when trace logging is on, avoiding the string work
        // otherwise.
        if (logger.IsEnabled(LogLevel.Trace))
        {
            string failureReasons = BuildValidationFailureReasons(sslPolicyErrors, chain);
            logger.LogTrace("Certificate validation based on store failed:\n{Reasons}", failureReasons);
        }

        // The thumbprint match alone decides here, whatever errors were reported, so a name
        // mismatch or untrusted chain is accepted when the thumbprint matches.
        var validationSuccess = ValidateAgainstCertificateOnDisk(
            certificate, publicCertificateForAcsApi.Value);

        if (!validationSuccess)
            logger.LogWarning("Validation failed. Chain or thumbprint invalid.");

        return validationSuccess;
    }

    private X509Certificate2? TryReadAcsPublicCertificateFromDisk()
    {
        try
        {
            // A missing or empty configured path is handled like an unreadable file: null is
            // cached and validation fails.
            if (string.IsNullOrEmpty(acsRegistry.Value.ExternalApiPublicCertificatePath))
            {
                logger.LogWarning("Error reading server certificate from disk.");
                return null;
            }

            var certificate = new X509Certificate2(acsRegistry.Value.ExternalApiPublicCertificatePath);

            // Expiry is checked only at load time against local time; a certificate expiring later
            // stays cached.
            if (certificate.NotAfter < DateTime.Now)
            {
                logger.LogWarning("Not a valid server certificate. Valid time range has expired.");
                return null;
            }

            logger.LogDebug("Server certificate from disk is valid.");
            return certificate;
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not read server certificate from disk.");
            telemetryService.AddNonFatalErrorToTelemetry(TelemetryCategory.NatsAdminAcsServerCertificate, e);
            return null;
        }
    }

    private static string BuildValidationFailureReasons(SslPolicyErrors sslPolicyErrors, X509Chain? chain)
    {
        StringBuilder sb = new StringBuilder();

        sb.AppendLine("   sslPolicyErrors:");
        sb.AppendLine("     " + sslPolicyErrors);

        // Without a chain, the text holds only the policy errors section.
        if (chain is null)
        {
            return sb.ToString();
        }

        sb.AppendLine("   X509Chain Statuses");

        foreach (X509ChainStatus chainStatus in chain.ChainStatus)
        {
            sb.AppendLine("     " + chainStatus.Status + " | " + chainStatus.StatusInformation);
        }

        return sb.ToString();
    }

    private bool ValidateAgainstCertificateOnDisk(
        X509Certificate2 apiCertificate, X509Certificate2 acsApiPublicCertOnDisk)
    {
        // Both thumbprints are the uppercase hex SHA-1 hash strings, so plain string equality
        // compares the certificates exactly.
        bool thumbprintValidationSuccess = apiCertificate.Thumbprint == acsApiPublicCertOnDisk.Thumbprint;
        logger.LogTrace("Thumbprint validation status: {ThumbprintValidationResult}", thumbprintValidationSuccess);
        return thumbprintValidationSuccess;
    }
}
