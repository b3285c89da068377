/*
 * Runs as a hosted service that prepares the component when the host starts and cleans up when it
 * stops. On start it checks the configuration, then, in order, updates telemetry settings, adds
 * external data search options, registers license plate web pages, syncs cameras with ACS and
 * uninstalls the license plate component if it is present. Any check that fails, and any
 * exception, is recorded as a telemetry error, sent, and followed by a request to stop the
 * application. StartAsync learns of such a stop through the ApplicationStopping token. One shared
 * Configuration instance is read and changed throughout.
 */
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.Security.AcsEndpointRegistration;
using Telvonex.Vehicle.Data.Service.Component;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.WebPage;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data
{
    public class VehicleComponent : IHostedService
    {
        /// <summary>
        /// Shared, changeable state: the IP probe loop overwrites ExternalIPAddress, and later
        /// validation and logging read the result.
        /// </summary>
        private readonly Configuration configuration;
        private readonly IConfigurationService configurationService;
        private readonly ILogger logger;
        private readonly ICertificateService certificateService;
        private readonly IServiceHelper serviceHelper;
        private readonly IComponentService componentService;
        private readonly ITelemetryService telemetryService;
        private readonly ILatestEventsService latestEventsService;
        private readonly IWebPageService webPageService;
        private readonly TelemetryData telemetryData;
        private readonly ICameraService cameraService;
        private readonly IHostApplicationLifetime hostApplicationLifetime;
        private readonly IExternalDataService externalDataService;
        private readonly IEndpointRegistrationService endpointRegistrationService;

        public VehicleComponent(
            Configuration configuration, IConfigurationService configurationService, ILogger<VehicleComponent> logger,
            ICertificateService certificateService, IServiceHelper serviceHelper, IComponentService componentService,
            ITelemetryService telemetryService, TelemetryData telemetryData, ILatestEventsService latestEventsService,
            IWebPageService webPageService, ICameraService cameraService, IHostApplicationLifetime hostApplicationLifetime,
            IExternalDataService externalDataService, IEndpointRegistrationService endpointRegistrationService)
        {
            this.configuration = configuration;
            this.configurationService = configurationService;
            this.logger = logger;
            this.certificateService = certificateService;
            this.serviceHelper = serviceHelper;
            this.componentService = componentService;
            this.telemetryService = telemetryService;
            this.webPageService = webPageService;
            this.telemetryData = telemetryData;
            this.latestEventsService = latestEventsService;
            this.cameraService = cameraService;
            this.hostApplicationLifetime = hostApplicationLifetime;
            this.externalDataService = externalDataService;
            this.endpointRegistrationService = endpointRegistrationService;
        }

        public async Task StartAsync(CancellationToken ct)
        {
            try
            {          
                logger.LogInformation("Started Component");
                await LoadAndCheckConfigurationAsync(ct);
                // A failed configuration check has already called StopApplication, which cancels
                // ApplicationStopping. Returning here keeps the setup steps below from running
                // against a configuration that is not valid.
                if (hostApplicationLifetime.ApplicationStopping.IsCancellationRequested)
                {
                    return;
                }
                await telemetryService.UpdateTelemetryConfigAsync(ct);
                await externalDataService.AddExternalDataSearchOptionsAsync(ct);
                await webPageService.AddLicensePlateWebPagesAsync(ct);
                await cameraService.SyncAllDevicesWithAcsAsync(ct);

                // The license plate component is removed only when it is reported as installed, so
                // a start without it skips the uninstall call.
                bool lpInstalled = await componentService.LicensePlateComponentIsInstalledAsync(ct);
                if (lpInstalled)
                {
                    await componentService.UninstallLicensePlateComponentAsync(ct);
                }
            }
            catch (Exception exception)
            {
                // The configuration is logged before the critical entry, so the values in effect
                // at the failure stay next to the error.
                logger.LogInformation(configuration.ToString());
                logger.LogCritical(exception, "StartAsync failed.");
                // The tag prefix marks the message as critical in telemetry. The exception's stack
                // trace goes into the stack trace slot.
                await SendTelemetryAndStopServiceAsync(StringConstants.CriticalExceptionTag + exception.Message, exception.StackTrace, ct);
            }
        }

        /// <summary>
        /// Steps run in order: latest events are written to disk first, so they persist even if the
        /// network calls below fail. Web pages are removed and queued telemetry is sent before the
        /// stop request.
        /// </summary>
        public async Task StopAsync(CancellationToken ct)
        {
            latestEventsService.SaveLatestEventsToFile();
            logger.LogInformation("Saved latest event to file system.");

            logger.LogInformation("Unregistering webpages");
            await webPageService.RemoveLicensePlateWebPagesAsync(ct);
            await telemetryService.SendTelemetryEventsAndExceptionsAsync(ct);
            logger.LogInformation("Stopping component");
            hostApplicationLifetime.StopApplication();
        }

        private async Task SendTelemetryAndStopServiceAsync(string message, string? stackTrace, CancellationToken ct)
        {
            // The error is stored in the shared telemetryData before sending, so this send
            // includes it along with anything already queued.
            telemetryData.AddOrUpdateTelemetryErrors(message, stackTrace);
            await telemetryService.SendTelemetryEventsAndExceptionsAsync(ct);
            hostApplicationLifetime.StopApplication();
        }

        private async Task LoadAndCheckConfigurationAsync(CancellationToken ct)
        {
            logger.LogInformation($"Dotnet version: {Environment.Version}");

            // A proxy setting only produces a warning; startup continues.
            if (configurationService.ProxyEnvironmentVariablesIsSet())
            {
                logger.LogWarning($"Environment variables HTTP_PROXY or HTTPS_PROXY is set. This can cause error in component.");
            }
            // StopApplication only requests shutdown and returns, so this branch returns at once
            // and the checks below do not run.
            if (!certificateService.TryGetCertificate())
            {
                string message = $"No valid server certificate found in {configuration.ExternalApiPublicCertificatePath}.";
                logger.LogCritical(message);
                await SendTelemetryAndStopServiceAsync(message, nameof(LoadAndCheckConfigurationAsync), ct);
                return;
            }

            // The certificate's IP addresses are the candidate external addresses for reaching the
            // ACS API.
            var ipAddresses = certificateService.GetIPAddressesFromCertificate(configuration.ServerCertificate);

            // Each address is written to configuration and probed in turn, and the first success
            // ends the loop. For example, with addresses A and B where only B answers,
            // ExternalIPAddress ends as B. If none answer, it keeps the last one tried. An empty
            // list leaves it unchanged.
            foreach (var ipAddress in ipAddresses)
            {
                configuration.ExternalIPAddress = ipAddress;
                if (await serviceHelper.GetAcsApiVersionAsync(ct))
                {
                    break;
                }
            }
          
            // Validation runs after probing, so it sees whichever ExternalIPAddress the loop left
            // behind.
            if (!configurationService.ValidateServerConfiguration(configuration))
            {
                string message = $"Required ACS server values not found in registry.";
                logger.LogCritical(message);
                await SendTelemetryAndStopServiceAsync(StringConstants.CriticalExceptionTag + message, nameof(LoadAndCheckConfigurationAsync), ct);
                return;
            }

            // A missing image endpoint is only a warning. Startup still goes on without images in
            // Data search.
            bool imageListenerIsCreated = await endpointRegistrationService.EnsureImageEndpointAddedAsync();
            if (!imageListenerIsCreated)
            {
                string message = "Failed to validate image endpoint in ACS. Images will not be shown in Data search. Restart the service to try again.";
                logger.LogWarning(message);
            }

            // This logs the final configuration after a successful check, including the chosen
            // external address.
            logger.LogInformation($"Configuration: {configuration}");
        }
    }
}
