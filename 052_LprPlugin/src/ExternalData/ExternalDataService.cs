/*
 * Registers license plate devices as external data sources on the server, posts plate readings as
 * external data, and caches the server's external data source list in the shared Configuration.
 * Every call goes through IHttpClientFactory.PostAsync, whose null result on failure these methods
 * turn into false or ignore; exceptions are logged and not rethrown. Device names come from a
 * second request, which matches an id of the form prefix#number against the part of each listed id
 * before '_'.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lpr.Plugin.Common;
using Lpr.Plugin.Connections;
using Lpr.Plugin.Configuration;
using Lpr.Plugin.LicensePlateEvents;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Lpr.Plugin.ExternalData
{
    public class ExternalDataService : IExternalDataService
    {
        private readonly IHttpClientFactory httpClientFactory;
        private readonly ILogger logger;
        private readonly Configuration.Configuration configuration;

        public ExternalDataService(IHttpClientFactory httpClientFactory, ILogger<ExternalDataService> logger, Configuration.Configuration configuration)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            this.configuration = configuration;
        }

        /// <summary>
        /// Sends one reading with the plate text, the occurrence time, the fixed data type and the
        /// device id as its source. The server's reply is discarded, so a rejected post shows only
        /// in HttpClientFactory's warning log.
        /// </summary>
        public async Task AddExternalDataAsync(LicensePlateData licensePlateData, CancellationToken ct)
        {
            try
            {
                var externalDataRequest = GetExternalDataRequest(licensePlateData);
                _ = await httpClientFactory.PostAsync(StringConstants.AddExternalDataUrl,
                    httpClientFactory.GetStringContentData(externalDataRequest), ct);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"SendExternalDataAsync failed for CarId: {licensePlateData?.CarId}");
            }
        }

        /// <summary>
        /// Builds the data source request, which may itself query the device list, and posts it;
        /// true means the server returned a non-empty body.
        /// </summary>
        public async Task<bool> AddExternalDataSourceAsync(string deviceId, CancellationToken ct)
        {
            try
            {
                var request = await GetExternalDataSourceRequestAsync(deviceId, ct);

                var result = await httpClientFactory.PostAsync(StringConstants.AddExternalDataSourceUrl,
                    httpClientFactory.GetStringContentData(request), ct);

                return !string.IsNullOrEmpty(result);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"AddExternalDataSourceAsync failed for DeviceId: {deviceId}.");
                return false;
            }
        }

        /// <summary>
        /// Fetches up to 1000 data sources starting at index 0 and replaces
        /// Configuration.ExternalDataSources. Any non-empty body counts as success; on failure, the
        /// previously cached list is kept.
        /// </summary>
        public async Task<bool> GetAndCacheExternalDataSourceListAsync(CancellationToken ct)
        {
            try
            {
                var rangeData = new Range();
                var postContent = httpClientFactory.GetStringContentData(rangeData);
                var result = await httpClientFactory.PostAsync(StringConstants.GetExternalDataSourceListUrl, postContent, ct);

                if (!string.IsNullOrEmpty(result))
                {
                    configuration.ExternalDataSources = JsonConvert.DeserializeObject<ExternalDataSources>(result);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"GetExternalDataSourceListAsync failed.");
                return false;
            }
        }

        /// <summary>
        /// Splits deviceId on delimiter and returns the part at the given index: a#7 with '#', 1
        /// gives 7, and 7_x with '_', 0 gives 7. Null, empty, a missing delimiter or too few parts
        /// return deviceId unchanged.
        /// </summary>
        public string GetDeviceIdNumber(string deviceId, char delimiter, int indexOfArrayToReturn)
        {
            if (!string.IsNullOrEmpty(deviceId) && deviceId.Contains(delimiter))
            {
                var array = deviceId.Split(delimiter);
                if (array.Length > indexOfArrayToReturn)
                {
                    return array[indexOfArrayToReturn];
                }
            }

            return deviceId;
        }

        /// <summary>
        /// For an id containing '#', posts for the first 1000 devices and returns the Name of the
        /// first device whose id before '_' equals the part after '#', or null when none matches.
        /// An id without '#', or an empty response, returns deviceId itself.
        /// </summary>
        private async Task<string> GetDeviceNameOrDefaultAsync(string deviceId, CancellationToken ct)
        {
            if (!string.IsNullOrEmpty(deviceId) && deviceId.Contains('#'))
            {
                var rangeData = new Range();
                var postContent = httpClientFactory.GetStringContentData(rangeData);
                var result = await httpClientFactory.PostAsync(StringConstants.GetDeviceListUrl, postContent, ct);

                if (!string.IsNullOrEmpty(result))
                {
                    var deviceIdNumber = GetDeviceIdNumber(deviceId, '#', 1);
                    var devices = JsonConvert.DeserializeObject<DeviceEvents.Devices>(result);
                    var device = devices?.DeviceList.FirstOrDefault(x => GetDeviceIdNumber(x.DeviceId.Id, '_', 0) == deviceIdNumber);
                    return device?.Name;
                }
            }

            return deviceId;
        }

        /// <summary>
        /// Example: the key cam#7 with a listed device 7_a named Gate gives LicensePlate 7 Gate.
        /// With no match, the name ends in a trailing space; without '#', the id appears twice.
        /// </summary>
        private async Task<AddExternalDataSourceRequest> GetExternalDataSourceRequestAsync(string deviceId, CancellationToken ct)
        {
            var name = await GetDeviceNameOrDefaultAsync(deviceId, ct);
            var deviceIdNumber = GetDeviceIdNumber(deviceId, '#', 1);
            var externalDataSourceData = new ExternalDataSourceData
            {
                Name = $"LicensePlate {deviceIdNumber} {name}",
                PluginId = StringConstants.PlugInId,
                Key = deviceId
            };

            return new AddExternalDataSourceRequest
            {
                ExternalDataSourceData = externalDataSourceData
            };
        }

        /// <summary>
        /// Maps a reading into the request body; a null licensePlateData throws here, and
        /// AddExternalDataAsync logs it with a null CarId.
        /// </summary>
        private AddExternalDataRequest GetExternalDataRequest(LicensePlateData licensePlateData)
        {
            var data = new Data
            {
                LicensePlate = licensePlateData.LicensePlateText
            };

            var externalDataRequest = new ExternalDataRequest()
            {
                Data = data,
                OccurrenceTime = licensePlateData.OccurenceTime,
                ExternalDataType = StringConstants.ExternalDataType,
                Source = licensePlateData.DeviceId
            };

            return new AddExternalDataRequest
            {
                ExternalDataRequest = externalDataRequest
            };
        }
    }
}
