/*
 * Connects this component to an AAM server and disconnects it, delegating ongoing status tracking
 * to IAamConnectionListener. ValidateAamCertificate probes candidate settings once, checks the
 * server certificate against the configured thumbprint, and turns failures into a localized
 * ValidateResponseModel. The one exception is certificate errors, which it rethrows. ConnectAsync
 * starts the listener and DisconnectAsync removes actions, triggers, web pages and stored settings
 * before stopping it.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Lannetor.Component.BFF.Aam.Connection.Exceptions;
using Lannetor.Component.BFF.Shared.Models;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Config;
using Lannetor.Component.Core.AcsActions.Services;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Core.WebPages.Services;
using Lannetor.Component.Properties.Translations;
using Lannetor.Component.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Telvonex.Acs.ServiceApi.Exceptions;
using Microsoft.Extensions.Localization;
namespace Lannetor.Component.Core.AamConnection.Services;

public class AamConnectionService : IAamConnectionService
{
    private readonly ISingleUseDigestClient singleUseDigestClient;
    private readonly ISettingsService settingsService;
    private readonly IAcsActionService acsActionService;
    private readonly IAcsTriggersService acsTriggersService;
    private readonly IComponentWebPageService componentWebPageService;
    private readonly IAamConnectionListener aamConnectionListener;
    private readonly ILogger<AamConnectionService> logger;
    private readonly CertificateService certificateService;
    private readonly ITelemetryService telemetryService;
    private readonly IStringLocalizer localizer;

    public AamConnectionService(ISingleUseDigestClient singleUseDigestClient, ISettingsService settingsService, IAcsActionService acsActionService
        , IAcsTriggersService acsTriggersService, IComponentWebPageService componentWebPageService
        , IAamConnectionListener aamConnectionListener, ILogger<AamConnectionService> logger, CertificateService certificateService, ITelemetryService telemetryService
        , IStringLocalizer localizer)
    {
        this.singleUseDigestClient = singleUseDigestClient;
        this.settingsService = settingsService;
        this.acsActionService = acsActionService;
        this.acsTriggersService = acsTriggersService;
        this.componentWebPageService = componentWebPageService;
        this.aamConnectionListener = aamConnectionListener;
        this.logger = logger;
        this.certificateService = certificateService;
        this.telemetryService = telemetryService;
        this.localizer = localizer;
    }

    /// <summary>
    /// Validates settings are a working connection for Aam, using single use digest client.
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="ct"></param>
    /// <param name="verbose"></param>
    /// <returns></returns>
    public async Task<ValidateResponseModel> ValidateAamCertificate(AamSettingsDto settings, CancellationToken ct, bool verbose = false)
    {
        try
        {
            // The validation callback checks the server certificate against the thumbprint from
            // the supplied settings rather than any stored settings.
            var response = await singleUseDigestClient.ProbeCertificate(settings, ct,
                (object sender, X509Certificate? certificate, X509Chain? chains, SslPolicyErrors errors) =>
                    certificateService.ValidateAamCertificateOrThrowThumbprint(sender, certificate, chains, errors, settings.CertificateThumbprint));

            // Validity reflects only whether the probe returned a success status code; a reachable
            // server answering with an error code yields false with no message.
            return new ValidateResponseModel { IsValid = response.IsSuccessStatusCode, };
        }
        catch (HttpRequestException httpRequestException) when (httpRequestException.InnerException is SslException sslException)
        {
            // Unwrapping lets callers handle certificate problems directly; an exception thrown
            // from a catch block is not caught by the later catch clauses of the same try.
            throw sslException;
        }
        // Server has timed out connection
        catch (TaskCanceledException taskCanceledException) when (taskCanceledException.InnerException is TimeoutException)
        {
            // A timeout surfaces as TaskCanceledException wrapping TimeoutException and is
            // reported as the server not being found.
            return new ValidateResponseModel
            {
                IsValid = false,
                Message = localizer[nameof(Localization.CouldNotLocateAAMPServer)]
            };
        }
        catch (Exception ex)
        {
            // Other failures are logged only on request, but every such failure returns the
            // generic could-not-connect message.
            if (verbose)
            {
                logger.LogWarning(ex, "Could not access TELVONEX Audio Manager Pro server with the provided settings. Url: {url}", settings.Url);
            }

            return new ValidateResponseModel
            {
                IsValid = false,
                Message = localizer[nameof(Localization.CouldNotConnectToAAMP)]
            };
        }
    }

    /// <summary>
    /// Triggers Aam connection - starts listening for Aam API updates.
    /// Settings must be updated atm for this to succeed.
    /// </summary>
    public async Task ConnectAsync(CancellationToken ct = default)
    {
        // StartAsync returns early if the listener is already running, yet telemetry and the
        // connected log entry are still produced.
        await aamConnectionListener.StartAsync(ct);
        telemetryService.SendTelemetry(TelemetryCategory.Config, "Connected");
        logger.LogInformation("Connected to TELVONEX Audio Manager Pro server");
    }

    /// <summary>
    /// Disconnects from Aam, remove pages, signals connection listening service to stop.
    /// Also attempts to delete all AACS Actions
    /// </summary>
    public async Task DisconnectAsync(CancellationToken ct = default)
    {
        try
        {
            // Cleanup runs in sequence, so if one step throws, the later steps, including stopping
            // the listener, do not run.
            await acsActionService.RemoveAllActionsAsync(ct);
            await acsTriggersService.RemoveAllTriggersAsync(ct);
            await componentWebPageService.RemoveNonSettingsWebPagesAsync(ct);
            await settingsService.RemoveAamSettingsAsync();

            // The listener is stopped last, after the settings have already been removed.
            await aamConnectionListener.StopAsync(ct);

            telemetryService.SendTelemetry(TelemetryCategory.General, "Disconnected");
            logger.LogInformation("Disconnected from TELVONEX Audio Manager Pro server");
        }
        catch (CoreException ex)
        {
            // Only CoreException is wrapped into a ConnectException; any other exception type
            // propagates unchanged.
            throw new ConnectException(Localization.CouldNotDisconnectFromAAMP, ex);
        }
    }

    public AamConnectionMessage GetCurrentConnectionStatus()
    {
        // Hands out the listener's live status object, whose fields change as polling goes on.
        return aamConnectionListener.GetCurrentConnectionStatus();
    }
}
