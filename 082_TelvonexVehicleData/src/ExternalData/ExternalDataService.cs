/*
 * Talks to the server's external-data endpoints over HTTP through the injected client factory. It
 * posts external data items, registers and removes per-device data sources, fetches and caches the
 * source list, reads settings, and posts a fixed set of vehicle search filters. To register a
 * source, it first asks the camera service for cameras and the view service for views, so that a
 * device whose number matches exactly one camera gets that camera's video view attached. The
 * device name is looked up from the same camera list. Most failures are caught, logged and
 * recorded in the shared telemetry, then reported as false or as nothing rather than thrown;
 * GetExternalDataSettingsAsync is the exception, because its GET is not wrapped. The list fetch
 * writes its result into the shared Configuration, so other readers of that object see the latest
 * cached sources.
 */
using System.Collections.Immutable;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Camera.Model;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.View;
using Telvonex.Vehicle.Data.View.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using SearchOption = Telvonex.Vehicle.Data.ExternalData.Model.SearchOption;

namespace Telvonex.Vehicle.Data.ExternalData
{
    /// <summary>
    /// Holds no mutable state of its own: all fields are set once in the constructor, and the only
    /// shared state it changes is Configuration.ExternalDataSources.
    /// </summary>
    public class ExternalDataService : IExternalDataService
    {
        private readonly ITelvonexHttpClientFactory httpClientFactory;
        private readonly ILogger logger;
        /// <summary>
        /// Shared configuration object whose ExternalDataSources is replaced by
        /// GetAndCacheExternalDataSourceListAsync, so that cache is only as fresh as the last
        /// successful call.
        /// </summary>
        private readonly Configuration configuration;
        /// <summary>
        /// Every catch block in this class passes the exception message and stack trace here, in
        /// addition to logging it.
        /// </summary>
        private readonly TelemetryData telemetryData;
        private readonly ICameraService cameraService;
        private readonly IViewService viewService;

        /// <summary>
        /// All six dependencies are stored without null checks, so every method assumes they were
        /// supplied non-null.
        /// </summary>
        public ExternalDataService(
            ITelvonexHttpClientFactory httpClientFactory,
            ILogger<ExternalDataService> logger,
            Configuration configuration,
            TelemetryData telemetryData,
            ICameraService cameraService,
            IViewService viewService)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            this.configuration = configuration;
            this.telemetryData = telemetryData;
            this.cameraService = cameraService;
            this.viewService = viewService;
        }

        /// <summary>
        /// Adds external data to the server.
        /// </summary>
        /// <param name="request">Contains data to be added.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>nothing.</returns>
        public async Task AddExternalDataAsync(AddExternalDataRequest request, CancellationToken ct)
        {
            // Http request is being wrapped within a try catch block to handle connectivity issues.
            try
            {
                // The response body is discarded and exceptions are swallowed below, so a caller
                // cannot tell whether the server accepted the data.
                _ = await this.httpClientFactory.PostAsync(StringConstants.AddExternalDataUrl, this.httpClientFactory.GetStringContentData(request), ct);
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, "AddExternalDataAsync failed. " + request.ExternalDataRequest.ExternalDataType);
                this.telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
            }
        }

        /// <summary>
        /// Add a new external data source with the provided device id.
        /// </summary>
        /// <param name="deviceId">Device id that will get a new external data source.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>True if successful.</returns>
        public async Task<bool> AddExternalDataSourceAsync(string deviceId, CancellationToken ct)
        {
            // Http request is being wrapped within a try catch block to handle connectivity issues.
            try
            {
                // The view lookup runs first. A null viewId, which results from no matching camera
                // or from more than one, still produces a request, just without a view.
                string? viewId = await this.TryGetViewIdFromDeviceAsync(deviceId, ct);

                // Builds the body from the device id, the device name and the view id; looking up
                // the name queries the camera service a second time.
                AddExternalDataSourceRequest request = await this.GetExternalDataSourceRequestAsync(deviceId, viewId, ct);

                using var content = this.httpClientFactory.GetStringContentData(request);

                // Success means a non-null, non-empty body. An empty body counts as failure here,
                // unlike RemoveExternalDataSourceAsync, which accepts an empty string.
                var response = await this.httpClientFactory.PostAsync(StringConstants.AddExternalDataSourceUrl, content, ct);
                return !string.IsNullOrEmpty(response);
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, $"AddExternalDataSourceAsync failed for DeviceId: {deviceId}.");
                this.telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
                // A failure in the camera lookup, the view lookup or the post all land here and
                // are reported as false.
                return false;
            }
        }

        /// <summary>
        /// Gets the list of all the added external data sources.
        /// </summary>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>True if successful.</returns>
        public async Task<bool> GetAndCacheExternalDataSourceListAsync(CancellationToken ct)
        {
            // Http request is being wrapped within a try catch block to handle connectivity issues.
            try
            {
                // The list is requested with a Range left at its default values as the POST body.
                var requests = new Model.Range();
                using var stringContent = this.httpClientFactory.GetStringContentData(requests);
                var response = await this.httpClientFactory.PostAsync(StringConstants.GetExternalDataSourceListUrl, stringContent, ct);
                if (!string.IsNullOrEmpty(response))
                {
                    // Overwrites the cached list only when a body arrived; after an empty response
                    // or an exception, the previous cache is kept.
                    this.configuration.ExternalDataSources = JsonConvert.DeserializeObject<ExternalDataSources>(response);
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, $"GetAndCacheExternalDataSourceListAsync failed.");
                this.telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Gets the external data source settings.
        /// </summary>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>Returns external data source settings.</returns>
        public async Task<ExternalDataSettings?> GetExternalDataSettingsAsync(CancellationToken ct)
        {
            // The GET is not in a try block, so a failure thrown by GetAsync reaches the caller.
            var response = await this.httpClientFactory.GetAsync(StringConstants.GetExternalDataSettings, ct);
            // FromJson is given a callback taking a message and an exception, which logs the
            // message and records the exception in telemetry; the method returns whatever FromJson
            // yields, which may be null.
            return response.FromJson<ExternalDataSettings>((s, exception) =>
            {
                this.logger.LogError("GetExternalDataSettingsAsync-" + s);
                this.telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
            });
        }

        /// <summary>
        /// Add Vehicle search options for the server's Alarm List.
        /// </summary>
        /// <param name="ct">Cancellation Token.</param>
        public async Task AddExternalDataSearchOptionsAsync(CancellationToken ct)
        {
            try
            {
                // Builds the fixed nine-filter request; nothing in it depends on runtime state, so
                // every call sends the same body.
                AddExternalDataSearchOptionRequest searchOptionRequest = GetSearchOptionsRequest();

                using var stringContent = this.httpClientFactory.GetStringContentData(searchOptionRequest);
                var response = await this.httpClientFactory.PostAsync(StringConstants.AddExternalDataSearchOptionUrl, stringContent, ct);

                // Only a null response is treated as failure, and it is only logged as a warning;
                // the method returns normally either way.
                if (response is null)
                {
                    this.logger.LogWarning("Failed to add external data search options.");
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError($"{nameof(this.AddExternalDataSearchOptionsAsync)}-{ex}");
                this.telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the external data source.
        /// </summary>
        /// <param name="request">Request that contains the source to be deleted.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <returns>True if successful.</returns>
        public async Task<bool> RemoveExternalDataSourceAsync(RemoveExternalDataSourceRequest request, CancellationToken ct)
        {
            try
            {
                string? result = await this.httpClientFactory.PostAsync(StringConstants.RemoveExternalDataSourceUrl, this.httpClientFactory.GetStringContentData(request), ct);

                // Any non-null body, including an empty string, counts as success.
                return result != null;
            }
            catch (Exception exception)
            {
                // Null-conditional access keeps this message from throwing when request or its
                // nested ids are null; a missing id just leaves a blank in the text.
                this.logger.LogError(exception, $"RemoveExternalDataSourceAsync failed for source id: " + request?.Data?.SourceId?.Id + ".");
                this.telemetryData.AddOrUpdateTelemetryErrors(exception.Message, exception.StackTrace);
                return false;
            }
        }

        private async Task AddSearchOptionsAsync(CancellationToken ct)
        {
            AddExternalDataSearchOptionRequest searchOptionRequest = GetSearchOptionsRequest();

            using var stringContent = this.httpClientFactory.GetStringContentData(searchOptionRequest);
            var response = await this.httpClientFactory.PostAsync(StringConstants.AddExternalDataSearchOptionUrl, stringContent, ct);

            if (response is null)
            {
                this.logger.LogWarning("Failed to add external data search options.");
            }
        }

        /// <summary>
        /// ComponentId is the same constant that GetExternalDataSourceRequestAsync sends as
        /// PluginId.
        /// </summary>
        private static AddExternalDataSearchOptionRequest GetSearchOptionsRequest()
        {
            return new AddExternalDataSearchOptionRequest()
            {
                ComponentId = StringConstants.ComponentId,
                ComponentTypeNames = LanguageConstants.GetTranslationDataSearchComponentName,
                SourceNames = LanguageConstants.GetTranslationDataSearchSource,
                SearchOptions = GetSearchOptions()
            };
        }

        /// <summary>
        /// The list order is the order sent to the server: data type, plate, vehicle type, make,
        /// model, color, zone, then the two speed bounds.
        /// </summary>
        private static List<SearchOption> GetSearchOptions()
        {
            return new List<SearchOption>() { GetDataTypeSearchOption(), GetLicensePlateSearchOption(), GetVehicleTypeSearchOption(), GetVehicleMakeSearchOption(), GetVehicleModelSearchOption(), GetVehicleColorSearchOption(), GetZoneSearchOption(), GetSpeedGreaterThanSearchOption(), GetSpeedLowerThanSearchOption() };
        }

        /// <summary>
        /// The only multi-select filter. Its two choices carry fixed expressions with an empty
        /// quoted literal instead of a {0} placeholder, so they take no user input and differ only
        /// in the field they name.
        /// </summary>
        private static SearchOption GetDataTypeSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionDataTypeId,
                Names = LanguageConstants.GetTranslationDataSearchDataTypeFilter,
                Type = SearchOptionTypes.MultiSelect.ToString(),
                Options = new List<Option>(2)
                {
                    new()
                    {
                        Names = LanguageConstants.GetTranslationLicensePlateDataType,
                        Expression = "[License plate] CONTAINS \"\"",
                    },
                    new()
                    {
                        Names = LanguageConstants.GetTranslationSpeedMonitoringDataType,
                        Expression = "[Average speed] CONTAINS \"\"",
                    },
            }
            };
        }

        /// <summary>
        /// Text filters carry a {0} placeholder for the user's input; this and the other CONTAINS
        /// filters differ only in id, label and bracketed field name.
        /// </summary>
        private static SearchOption GetLicensePlateSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionLicensePlateId,
                Names = LanguageConstants.GetTranslationDataSearchLicensePlateFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[License plate] CONTAINS {0}",
            };
        }

        private static SearchOption GetVehicleTypeSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionVehicleTypeId,
                Names = LanguageConstants.GetTranslationDataSearchVehicleTypeFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Vehicle type] CONTAINS {0}",
            };
        }

        private static SearchOption GetVehicleColorSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionVehicleColorId,
                Names = LanguageConstants.GetTranslationDataSearchVehicleColorFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Vehicle color] CONTAINS {0}",
            };
        }

        /// <summary>
        /// Both speed filters are Text type and compare the same [Max speed] field, one with &gt;
        /// and one with &lt;; with 50 substituted for {0}, this one reads [Max speed] &gt; 50.
        /// </summary>
        private static SearchOption GetSpeedGreaterThanSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionSpeedGreaterThanId,
                Names = LanguageConstants.GetTranslationDataSearchSpeedGreaterThanFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Max speed] > {0}",
            };
        }

        private static SearchOption GetSpeedLowerThanSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionSpeedLowerThanId,
                Names = LanguageConstants.GetTranslationDataSearchSpeedLowerThanFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Max speed] < {0}",
            };
        }

        private static SearchOption GetZoneSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionZoneId,
                Names = LanguageConstants.GetTranslationDataSearchZoneFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Zone] CONTAINS {0}",
            };
        }

        private static SearchOption GetVehicleMakeSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionVehicleMakeId,
                Names = LanguageConstants.GetTranslationDataSearchVehicleMakeFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Vehicle make] CONTAINS {0}",
            };
        }

        private static SearchOption GetVehicleModelSearchOption()
        {
            return new SearchOption
            {
                Id = StringConstants.SearchOptionVehicleModelId,
                Names = LanguageConstants.GetTranslationDataSearchVehicleModelFilter,
                Type = SearchOptionTypes.Text.ToString(),
                Expression = "[Vehicle model] CONTAINS {0}",
            };
        }

        /// <summary>
        /// Picks the first view whose video source camera id equals cameraId, ignoring case, and
        /// whose ViewType is VideoSource; returns null when no view matches.
        /// </summary>
        private async Task<string?> TryGetViewFromCameraIdAsync(string cameraId, CancellationToken ct)
        {
            Views views = await this.viewService.GetViewsAsync(ct);
            View.Model.View? view = views.ViewList.FirstOrDefault(v => string.Equals(cameraId, v.VideoSourceParameters.CameraId, StringComparison.OrdinalIgnoreCase) && string.Equals(v.ViewType, "VideoSource", StringComparison.OrdinalIgnoreCase));

            return view?.ViewId;
        }

        /// <summary>
        /// Compares the value GetDeviceIdNumber extracts from deviceId with '#' and index 1 against
        /// the value it extracts from each camera's device id with '_' and index 0, ignoring case.
        /// </summary>
        private async Task<string?> TryGetViewIdFromDeviceAsync(string deviceId, CancellationToken ct)
        {
            ApiEnvelopeModel<IImmutableList<Camera.Model.Camera>> cameras = await this.cameraService.GetAcsCamerasAsync(ct);

            string deviceIdNumber = deviceId.GetDeviceIdNumber('#', 1);
            List<Camera.Model.Camera> camerasFound = cameras.ResponseData.Where(c => string.Equals(deviceIdNumber, c.DeviceIdDto.Id.GetDeviceIdNumber('_', 0), StringComparison.OrdinalIgnoreCase)).ToList();

            // If only 1 camera is found, video stream is added. Otherwise, the device name is most likely not unique.
            if (camerasFound.Any() && camerasFound.Count == 1)
            {
                return await this.TryGetViewFromCameraIdAsync(camerasFound.First().CameraIdDto.Id, ct);
            }

            return null;
        }

        /// <summary>
        /// Returns deviceId itself when it is null, empty or has no '#', or when the camera list is
        /// empty. Otherwise it returns the name of the first camera whose number equals the
        /// device's, or null when none does. This comparison is case-sensitive, unlike the one in
        /// TryGetViewIdFromDeviceAsync.
        /// </summary>
        private async Task<string?> GetDeviceNameOrDefaultAsync(string deviceId, CancellationToken ct)
        {
            var deviceName = deviceId;
            if (!string.IsNullOrEmpty(deviceId) && deviceId.Contains('#'))
            {
                ApiEnvelopeModel<IImmutableList<Camera.Model.Camera>> cameras = await this.cameraService.GetAcsCamerasAsync(ct);
                if (cameras.ResponseData.Any())
                {
                    var deviceIdNumber = deviceId.GetDeviceIdNumber('#', 1);
                    var camera = cameras.ResponseData.FirstOrDefault(x => x.DeviceIdDto.Id.GetDeviceIdNumber('_', 0) == deviceIdNumber);
                    // A null here makes the source name built in GetExternalDataSourceRequestAsync
                    // consist of just the number followed by a space.
                    deviceName = camera?.Name;
                }
            }

            return deviceName;
        }

        /// <summary>
        /// Key carries the full, unmodified deviceId, while Name joins the extracted number and the
        /// device name with a space.
        /// </summary>
        private async Task<AddExternalDataSourceRequest> GetExternalDataSourceRequestAsync(string deviceId, string? viewId, CancellationToken ct)
        {
            string? deviceName = await this.GetDeviceNameOrDefaultAsync(deviceId, ct);

            string deviceIdNumber = deviceId.GetDeviceIdNumber('#', 1);
            var externalDataSourceData = new ExternalDataSourceData
            {
                Name = $"{deviceIdNumber} {deviceName}",
                PluginId = StringConstants.ComponentId,
                Key = deviceId,
                ViewId = viewId,
            };

            return new AddExternalDataSourceRequest() { ExternalDataSourceData = externalDataSourceData };
        }
    }
}
