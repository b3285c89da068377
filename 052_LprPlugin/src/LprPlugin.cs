/*
 * A background service that connects to the server and then keeps polling for device events. At
 * start it checks the proxy settings and certificate, and tries each certificate IP address until
 * a session is obtained. The main loop is driven by configuration.SessionId: while it is empty the
 * loop reconnects with growing delays, and otherwise it polls device events.
 */
using Lpr.Plugin.Configuration;
using Lpr.Plugin.DeviceEvents;
using Lpr.Plugin.ExternalData;
using Lpr.Plugin.LicensePlateEvents;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lpr.Plugin
{
    public class LprPlugin : BackgroundService
    {
        private readonly Configuration.Configuration configuration;
        private readonly IConfigurationService configurationService;
        private readonly ILogger logger;
        private readonly ICertificateService certificateService;
        private readonly IDeviceEventService deviceEventService;
        private readonly IExternalDataService externalDataService;
        private readonly ILicensePlateEventService licensePlateEventService;

        public LprPlugin(Configuration.Configuration configuration, IConfigurationService configurationService, ILogger<LprPlugin> logger, ICertificateService certificateService, IDeviceEventService deviceEventService, IExternalDataService externalDataService, ILicensePlateEventService licensePlateEventService)
        {
            this.configuration = configuration;
            this.configurationService = configurationService;
            this.logger = logger;
            this.certificateService = certificateService;
            this.deviceEventService = deviceEventService;
            this.externalDataService = externalDataService;
            this.licensePlateEventService = licensePlateEventService;
        }

        protected async override Task ExecuteAsync(CancellationToken ct)
        {
            // Counts consecutive failed reconnects to drive the back-off below, and is reset by
            // any successful reconnect or poll.
            var numberOfConnectionRetries = (ushort)0;            

            if (configurationService.ProxyEnvironmentVariablesIsSet())
            {
                logger.LogWarning("Environment variables HTTP_PROXY or HTTPS_PROXY is set. This can cause error in plugin.");
            }

            if (!certificateService.TryGetCertificate())
            {
                logger.LogError("No valid server certificate found in " + configuration.ExternalApiPublicCertificatePath + ".");
                // Ends the whole process with exit code 1, not just this service.
                Environment.Exit(exitCode: 1);
            }

            var ipAddresses = certificateService.GetIPAddressesFromCertificate(configuration.ServerCertificate);

            // The first address that yields a session stays in configuration.ExternalIPAddress. If
            // none succeeds, the last address tried stays set and the main loop retries with it.
            foreach (string ipAddress in ipAddresses)
            {
                configuration.ExternalIPAddress = ipAddress;

                if (await deviceEventService.GetDeviceEventsSessionIdAsync(ct))
                {
                    await externalDataService.GetAndCacheExternalDataSourceListAsync(ct);
                    await licensePlateEventService.SubscribeToLicensePlateEventsAsync(new List<DeviceEvent>(), ct);
                    break;
                }
            }

            if (!configurationService.ValidateServerConfiguration(configuration))
            {
                logger.LogError("Required ACS server values not found in registry.");
                Environment.Exit(exitCode: 1);
            }

            logger.LogInformation(configuration.ToString());

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (configuration.SessionId == Guid.Empty)
                    {
                        // All four steps must succeed in order, and short-circuiting skips the
                        // rest after the first failure. The explicit SessionId check covers a call
                        // that returns true without setting a session.
                        if (await deviceEventService.GetDeviceEventsSessionIdAsync(ct) && configuration.SessionId != Guid.Empty && await externalDataService.GetAndCacheExternalDataSourceListAsync(ct) && await licensePlateEventService.SubscribeToLicensePlateEventsAsync(new List<DeviceEvent>(), ct))
                        {
                            numberOfConnectionRetries = 0;
                            // Goes back to the loop head, which now polls because SessionId is
                            // set.
                            continue;
                        }
                        else
                        {
                            configuration.SessionId = Guid.Empty;

                            // The counter is capped at 30, which already selects the longest
                            // delay.
                            if (numberOfConnectionRetries < 30)
                            {
                                numberOfConnectionRetries++;
                            }

                            TimeSpan timeDelay;

                            // Failures 1 to 9 wait 30 seconds, 10 to 29 wait 600 seconds, and from
                            // the 30th on each retry waits 21600 seconds. For example, the 12th
                            // consecutive failure waits ten minutes.
                            if (numberOfConnectionRetries > 9 && numberOfConnectionRetries < 30)
                            {
                                timeDelay = TimeSpan.FromSeconds(seconds: 600);
                            }
                            else if (numberOfConnectionRetries > 29)
                            {
                                timeDelay = TimeSpan.FromSeconds(seconds: 21600);
                            }
                            else
                            {
                                timeDelay = TimeSpan.FromSeconds(seconds: 30);
                            }

                            // Cancellation makes this delay throw, and the catch below handles it
                            // before the loop condition ends the loop.
                            await Task.Delay(timeDelay, ct);
                        }
                    }
                    else
                    {
                        await deviceEventService.GetLongPollingDeviceEventsAsync(ct);
                        // A poll that returns without throwing counts as a healthy connection and
                        // resets the back-off.
                        numberOfConnectionRetries = 0;
                    }
                }
                catch (Exception ex)
                {
                    // Clearing SessionId makes the next pass reconnect instead of polling again.
                    configuration.SessionId = Guid.Empty;
                    logger.LogInformation(configuration.ToString());
                    logger.LogError(ex, "ExecuteAsync while loop failed.");

                    try
                    {
                        // A fixed 30-second pause after an error. Cancellation here is swallowed
                        // so that the loop condition, not an exception, ends ExecuteAsync.
                        await Task.Delay(TimeSpan.FromSeconds(seconds: 30), ct);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            }
        }
    }
}
