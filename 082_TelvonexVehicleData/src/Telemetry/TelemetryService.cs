/*
 * Refreshes telemetry settings, the ACS version and the component version from the server into the
 * shared Configuration. It then reports the event counters and recorded errors from TelemetryData
 * through a TelemetryInstance. UpdateTelemetryConfigAsync fills the version fields that every
 * event carries. SendTelemetryEventsAndExceptionsAsync re-reads the sharing permission, sends the
 * data if allowed, and always clears the counters and errors afterwards.
 */
using System.Collections.Generic;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Telemetry;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Service.Component.Model;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Telvonex.Vehicle.Data.Communication;

namespace Telvonex.Vehicle.Data.Telemetry {
    public class TelemetryService : ITelemetryService {
        private readonly Configuration configuration;
        private readonly TelemetryData telemetryData;
        private readonly ILogger logger;
        private readonly ITelvonexHttpClientFactory telvonexHttpClientFactory;

        /// <summary>
        /// The instance is static, and each constructor replaces it, so every TelemetryService
        /// object sends through the most recently built one.
        /// </summary>
        private static TelemetryInstance _telemetryInstance;

        public TelemetryService(Configuration configuration, TelemetryData telemetryData, ILogger<TelemetryService> logger, ITelvonexHttpClientFactory telvonexHttpClientFactory) {
            this.configuration = configuration;
            _telemetryInstance = new TelemetryInstance(new TelemetryContext(configuration));
            this.telemetryData = telemetryData;
            this.logger = logger;
            this.telvonexHttpClientFactory = telvonexHttpClientFactory;
        }

        public async Task UpdateTelemetryConfigAsync(CancellationToken ct) {

            // Update server telemetry settings and ACS and component versions in configuration
            var getUpdateServerTelemetrySettingsTask = UpdateServerTelemetrySettingsAsync(ct);
            var getUpdateAcsAndComponentVersionTask = UpdateAcsAndComponentVersionAsync(ct);

            // Both updates run concurrently and write different configuration fields. An exception
            // from either one surfaces from WhenAll.
            await Task.WhenAll(getUpdateServerTelemetrySettingsTask, getUpdateAcsAndComponentVersionTask);
        }

        public async Task SendTelemetryEventsAndExceptionsAsync(CancellationToken ct) {

            // Update server telemetry settings
            await UpdateServerTelemetrySettingsAsync(ct);

            // The flag was refreshed just above and is false when the settings could not be
            // fetched. In that case nothing is sent, but the reset below still discards the counts
            // and errors.
            if (configuration.MaySendTelemetryData) {
                // License plate count 
                SendTelemetry(StringConstants.LicensePlateEvent, false, telemetryData.NumberOfLicensePlateEvents.ToString());

                // Speed monitor count 
                SendTelemetry(StringConstants.SpeedMonitorEvent, false, telemetryData.NumberOfSpeedMonitorEvents.ToString());

                // Errors
                SendTelemetry(StringConstants.TelemetryErrorCategory, flush: true);

                logger.LogInformation("Telemetry data is sent.");
            }

            // Reset telemetry count and exceptions after sending
            telemetryData.NumberOfLicensePlateEvents = 0;
            telemetryData.NumberOfSpeedMonitorEvents = 0;
            // Recording an error takes the same lock, so the dictionary is never swapped while an
            // entry is being added. The counters above are reset without any lock.
            lock (TelemetryDataExtensions.dictionaryLock) {
                telemetryData.Exceptions = new Dictionary<string, TelemetryExceptionInfo>();
            }
        }

        private async Task UpdateServerTelemetrySettingsAsync(CancellationToken ct) {
            var serverTelemetrySettings = await telvonexHttpClientFactory.GetAsync(StringConstants.GetServerTelemetrySettings,ct);
            // A null response disables sending but leaves the user id and deployment environment
            // from the previous fetch in place.
            if (serverTelemetrySettings == null) {
                logger.LogWarning("Could not fetch server telemetry settings. Result was null.");
                configuration.MaySendTelemetryData = false;
                return;
            }

            var telemetrySettings = JsonConvert.DeserializeObject<TelemetrySettingsDto>(serverTelemetrySettings);
            // A body that deserializes to null also disables sending, and both strings then become
            // empty rather than null.
            configuration.MaySendTelemetryData = telemetrySettings?.MayShareAnonymousData ?? false;
            configuration.TelemetryUserId = telemetrySettings?.UserId ?? string.Empty;
            configuration.DeploymentEnvironment = telemetrySettings?.DeploymentEnvironment ?? string.Empty;
        }

        private async Task UpdateAcsAndComponentVersionAsync(CancellationToken ct) {
            var systemInformationResult = await telvonexHttpClientFactory.GetAsync(StringConstants.GetSystemInformation, ct);
            if (systemInformationResult != null) {
                var systemInformationResponse = JsonConvert.DeserializeObject<SystemInformationDto>(systemInformationResult);
                configuration.AcsVersion = systemInformationResponse.ServerDisplayVersion;
            }

            var getPluginsUrlResult = await telvonexHttpClientFactory.GetAsync(StringConstants.GetPluginsUrl, ct);
            if (getPluginsUrlResult != null) {
                var systemPlugins = JsonConvert.DeserializeObject<ComponentList>(getPluginsUrlResult);
                // If no component matches ComponentId, ComponentVersion becomes null;
                // GetTelemetryProperties then reports it as an empty string.
                Component data = systemPlugins.Components.FirstOrDefault(c => c.Id == StringConstants.ComponentId);
                configuration.ComponentVersion = data?.Version;
            }
        }

        /// <summary>
        /// Sends in one of three ways. When statisticsData is given, it becomes the message of one
        /// event and the method returns without flushing. Otherwise it sends a single "No errors."
        /// event when nothing is recorded, or one event per recorded error. Flush applies only to
        /// these last two cases.
        /// </summary>
        private void SendTelemetry(string eventType, bool flush = false, string statisticsData = null) {
            if (statisticsData != null) {
                _telemetryInstance.Event(StringConstants.TelemetryCategory, eventType, GetTelemetryProperties(null, statisticsData, null));
                return;
            }

            // Send no error message if no errors occur
            if (telemetryData.Exceptions == null || telemetryData.Exceptions.Count == 0) {
                _telemetryInstance.Event(StringConstants.TelemetryCategory, eventType, GetTelemetryProperties(null, "No errors.", null));
            } else {
                // Send telemetry errors otherwise, under the lock that recording an error takes
                lock (TelemetryDataExtensions.dictionaryLock) {
                    foreach (var exception in telemetryData.Exceptions) {
                        // The dictionary key goes in as the stack trace, and the messages are
                        // joined by newlines. For example, an entry with Count 3 and messages "a"
                        // and "b" yields message "a\nb" and ErrorCount "3".
                        var properties = GetTelemetryProperties(exception.Key, string.Join("\n", exception.Value.Messages), exception.Value.Count.ToString(CultureInfo.InvariantCulture));
                        _telemetryInstance.Event(StringConstants.TelemetryCategory, eventType, properties);
                    }
                }
            }

            if (flush) {
                _telemetryInstance.Flush();
            }
        }

        /// <summary>
        /// Every event carries the same context fields from configuration alongside its own stack
        /// trace, message and count. Any of these three may be null, as for count events. The ACS
        /// and component versions are replaced with empty strings when missing.
        /// </summary>
        private Dictionary<string, string> GetTelemetryProperties(string stackTrace, string message, string errorCount) {
            return new Dictionary<string, string> {
                { TelemetryProperty.StackTrace.ToString(), stackTrace },
                { TelemetryProperty.Message.ToString(), message },
                { TelemetryProperty.ErrorCount.ToString(), errorCount },
                { TelemetryProperty.LogContext.ToString(), StackedLogContext.CurrentText ?? string.Empty},
                { TelemetryProperty.DeploymentEnvironment.ToString(), configuration.DeploymentEnvironment },
                { TelemetryProperty.AcsVersion.ToString(), configuration.AcsVersion ?? string.Empty },
                { TelemetryProperty.ComponentVersion.ToString(), configuration.ComponentVersion ?? string.Empty },
                { TelemetryProperty.UserId.ToString(), configuration.TelemetryUserId }
            };
        }
    }
}
