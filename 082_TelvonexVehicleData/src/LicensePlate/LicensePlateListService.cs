/*
 * Pushes license plate allow, block and custom lists and their display names to a set of devices
 * through a proxy HTTP client, and reads them back with per-device caching. Writing list contents
 * runs a new, upload, save command sequence for each list on each device, sending the items as CSV
 * in chunks. Writing names fetches the device's list-info JSON, rewrites each entry's name by its
 * mode and posts the object back. Reads go through two cache services keyed as
 * prefix-methodName-deviceId, and each write path removes the matching key for the device so the
 * next read goes back to the device. Devices are handled through
 * TaskHelper.RunTasksWithThrottlingAsync, and every per-device outcome is returned as a Result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.LicensePlate
{
    internal class LicensePlateListService : ILicensePlateListService
    {
        /// <summary>
        /// Upper bound on items per upload post; for example, 1,201 plates are sent as three
        /// uploads of 500, 500 and 201.
        /// </summary>
        private const int LicensePlateChunkSize = 500;
        /// <summary>
        /// Prefix shared by every cache key here; reads and removals must build the same
        /// prefix-methodName-deviceId string or stale entries survive an update.
        /// </summary>
        private const string CacheKeyLicensePlateDeviceService = "LicensePlateListService";

        private readonly ITelvonexHttpClientFactory httpClientFactory;
        private readonly ILogger logger;
        private readonly IParser<LicensePlateItemModel> licensePlateXmlParser;
        private readonly ICacheService<LicensePlateLists> listsCacheService;
        private readonly ICacheService<LicensePlateListsInfo> listsInfoCacheService;
        /// <summary>
        /// Built once in the constructor from one-hour and five-hour spans and shared by both cache
        /// services.
        /// </summary>
        private readonly MemoryCacheEntryOptions cacheEntryOptions;

        public LicensePlateListService(ITelvonexHttpClientFactory httpClientFactory, ILogger<LicensePlateListService> logger, IParser<LicensePlateItemModel> licensePlateXmlParser, ICacheService<LicensePlateLists> listsCacheService, ICacheService<LicensePlateListsInfo> listsInfoCacheService)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
            this.licensePlateXmlParser = licensePlateXmlParser;
            this.listsCacheService = listsCacheService;
            this.listsInfoCacheService = listsInfoCacheService;
            cacheEntryOptions = CacheHelper.GetCacheEntryOptions(TimeSpan.FromHours(1), TimeSpan.FromHours(5));
        }

        /// <summary>
        /// Runs the content update on all devices to completion before the name update starts, so a
        /// device's list names are changed only after every device's list contents have been
        /// attempted.
        /// </summary>
        public async Task<IImmutableList<Result>> UpdateLicensePlateListsAndNamesOnDevicesAsync(DevicesLicensePlates devicesLicensePlates, CancellationToken ct)
        {
            LicensePlateLists licensePlateLists = new LicensePlateLists()
            {
                AllowList = devicesLicensePlates.AllowList,
                BlockList = devicesLicensePlates.BlockList,
                CustomList = devicesLicensePlates.CustomList
            };

            LicensePlateListNames licensePlateListNames = new LicensePlateListNames()
            {
                AllowListName = devicesLicensePlates.AllowListName,
                BlockListName = devicesLicensePlates.BlockListName,
                CustomListName = devicesLicensePlates.CustomListName
            };

            var updatedLicensePlateContentResult = await UpdateLicensePlateListsOnDevicesAsync(devicesLicensePlates.Devices, licensePlateLists, ct);
            var updatedLicensePlateNamesResult = await UpdateLicensePlateListNamesOnDevicesAsync(devicesLicensePlates.Devices, licensePlateListNames, ct);

            // Union concatenates both result sets and drops entries equal under Result's equality.
            // The null filter removes devices that produced no content result because every list
            // in the request was null.
            return updatedLicensePlateContentResult.Union(updatedLicensePlateNamesResult).Where(r => r != null).ToImmutableList();
        }

        /// <summary>
        /// Each non-null list is written in the order allow, block, custom. A null list leaves that
        /// device list untouched, while an empty set clears it. Each device yields one Result, or
        /// null when nothing was written.
        /// </summary>
        public async Task<IImmutableList<Result>> UpdateLicensePlateListsOnDevicesAsync(IImmutableList<DeviceModel> devices, LicensePlateLists licensePlateLists, CancellationToken ct)
        {
            var result = await TaskHelper.RunTasksWithThrottlingAsync(async device =>
            {
                List<Result> resultList = new List<Result>();
                try
                {
                    if (licensePlateLists.AllowList is not null)
                    {
                        // The lowercased type name, here "allow", becomes the list form field sent
                        // to the device.
                        resultList.Add(await UpdateListsPerDeviceAsync(device, "Allow".ToLower(), licensePlateLists.AllowList, ct));
                    }

                    if (licensePlateLists.BlockList is not null)
                    {
                        resultList.Add(await UpdateListsPerDeviceAsync(device, "Block".ToLower(), licensePlateLists.BlockList, ct));
                    }

                    if (licensePlateLists.CustomList is not null)
                    {
                        resultList.Add(await UpdateListsPerDeviceAsync(device, "Custom".ToLower(), licensePlateLists.CustomList, ct));
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any list stops the remaining lists for this device; a
                    // failure naming the device is added after any results already collected.
                    logger.LogWarning(ex, $"UpdateLicensePlateListsOnDevicesAsync: failed to update license plate lists on device: {device.DeviceId}");
                    resultList.Add(Result.Failure(new Error(StringConstants.UpdateLicensePlateExceptionErrorKey, device.DeviceName)));
                }

                // Runs whether the update succeeded or failed, so the next read always refetches
                // this device's lists.
                listsCacheService.Remove($"{CacheKeyLicensePlateDeviceService}-{nameof(GetLicensePlateListsFromDeviceAsync)}-{device.DeviceId}");

                // Any failure takes precedence over successes; with an empty list both lookups
                // return null.
                return resultList.Find(r => r.IsFailure) ?? resultList.Find(r => r.IsSuccess);
            }, devices, ct);

            return result.ToImmutableList();
        }

        public async Task<IImmutableList<Result>> UpdateLicensePlateListNamesOnDevicesAsync(IImmutableList<DeviceModel> devices, LicensePlateListNames licensePlateListNames, CancellationToken ct)
        {
            // Names are written only when all three are supplied; otherwise a single success is
            // returned and no device is contacted.
            if (licensePlateListNames.AllowListName is null ||
                licensePlateListNames.BlockListName is null ||
                licensePlateListNames.CustomListName is null)
            {
                Result allErrorsResult = Result.Success();
                return new[] { allErrorsResult }.ToImmutableList();
            }

            var result = await TaskHelper.RunTasksWithThrottlingAsync(async device =>
            {
                // Goes through the info cache, so the object edited below may be a cached copy
                // rather than a fresh read.
                var licensePlateListsInfoResult = await GetLicensePlateListsInfoAsync(device.DeviceId, ct);
                if (licensePlateListsInfoResult is null ||
                    licensePlateListsInfoResult.Lists is null)
                {
                    logger.LogWarning($"UpdateLicensePlateListNamesOnDevicesAsync: failed to get license plate lists info from device: {device.DeviceId}");
                    return Result.Failure(new Error(StringConstants.UpdateListNamesLicensePlateExceptionErrorKey, device.DeviceName));
                }

                // Mode decides which name applies; any mode other than allow or block, including
                // an unrecognized one, gets the custom name.
                foreach (var licenseListInfo in licensePlateListsInfoResult.Lists)
                {
                    if (licenseListInfo.Mode == StringConstants.AllowListMode)
                    {
                        licenseListInfo.Name = licensePlateListNames.AllowListName;
                    }
                    else if (licenseListInfo.Mode == StringConstants.BlockListMode)
                    {
                        licenseListInfo.Name = licensePlateListNames.BlockListName;
                    }
                    else
                    {
                        licenseListInfo.Name = licensePlateListNames.CustomListName;
                    }
                }

                // Posts the whole info object back with only the Name fields changed, so every
                // other field keeps what the device reported.
                using var stringContent = httpClientFactory.GetStringContentData(licensePlateListsInfoResult);
                string? updateListNamesJsonResult = await httpClientFactory.SendProxyRequestAsync(StringConstants.LicensePlateListManagementUrl, RequestMethod.Post, device.DeviceId, ct, stringContent);
                // A null response counts as failure. Unlike the content path, the info cache entry
                // is kept on failure and cleared only after a successful post.
                if (updateListNamesJsonResult == null)
                {
                    logger.LogWarning($"UpdateLicensePlateListNamesOnDevicesAsync: failed to update license plate lists info to device: {device.DeviceId}");
                    return Result.Failure(new Error(StringConstants.UpdateListNamesLicensePlateExceptionErrorKey, device.DeviceName));
                }

                listsInfoCacheService.Remove($"{CacheKeyLicensePlateDeviceService}-{nameof(GetLicensePlateListsInfoAsync)}-{device.DeviceId}");

                return Result.Success();
            }, devices, ct);

            return result.ToImmutableList();
        }

        public Task<LicensePlateLists> GetLicensePlateListsFromDeviceAsync(string deviceId, CancellationToken ct)
        {
            // Same key that UpdateLicensePlateListsOnDevicesAsync removes; a cached hit skips all
            // three device requests.
            string cacheKey = $"{CacheKeyLicensePlateDeviceService}-{nameof(GetLicensePlateListsFromDeviceAsync)}-{deviceId}";
            var licensePlateListsResult = listsCacheService.GetOrCreateAsync(cacheKey, async () =>
            {
                // The three lists are fetched one after another, not concurrently.
                var allowList = await GetDeviceListAsync(deviceId, LicensePlateListType.Allow, ct);
                var blockList = await GetDeviceListAsync(deviceId, LicensePlateListType.Block, ct);
                var customList = await GetDeviceListAsync(deviceId, LicensePlateListType.Custom, ct);

                // Only the case where all three bodies are null or empty is treated as unreadable;
                // a single empty list still goes through the parser.
                if (string.IsNullOrEmpty(allowList) && string.IsNullOrEmpty(blockList) && string.IsNullOrEmpty(customList))
                {
                    logger.LogWarning("Failed to parse lists from device with id: " + deviceId + ".");
                    return null;
                }

                // Parse errors are logged with this method's prefix. Converting to an immutable
                // hash set collapses items that are equal under LicensePlateItemModel's equality.
                var parsedAllowList = licensePlateXmlParser.Parse(allowList, (s) => logger.LogError("GetLicensePlateListsFromDeviceAsync-" + s)).ToImmutableHashSet();
                var parsedBlockList = licensePlateXmlParser.Parse(blockList, (s) => logger.LogError("GetLicensePlateListsFromDeviceAsync-" + s)).ToImmutableHashSet();
                var parsedCustomList = licensePlateXmlParser.Parse(customList, (s) => logger.LogError("GetLicensePlateListsFromDeviceAsync-" + s)).ToImmutableHashSet();

                return new LicensePlateLists
                {
                    AllowList = parsedAllowList,
                    BlockList = parsedBlockList,
                    CustomList = parsedCustomList
                };
            }, cacheEntryOptions);

            return licensePlateListsResult;
        }

        /// <summary>
        /// Returns names only when the device reports an entry with a name for each of the three
        /// modes; the first entry per mode wins, and any gap gives null.
        /// </summary>
        public async Task<LicensePlateListNames?> GetLicensePlateListNamesFromDeviceAsync(string deviceId, CancellationToken ct)
        {
            var licensePlateListsInfo = await GetLicensePlateListsInfoAsync(deviceId, ct);

            var allowListName = licensePlateListsInfo?.Lists?.FirstOrDefault(l => l?.Mode == StringConstants.AllowListMode)?.Name;
            var blockListName = licensePlateListsInfo?.Lists?.FirstOrDefault(l => l?.Mode == StringConstants.BlockListMode)?.Name;
            var customListName = licensePlateListsInfo?.Lists?.FirstOrDefault(l => l?.Mode == StringConstants.CustomListMode)?.Name;

            if (allowListName is not null && blockListName is not null && customListName is not null)
            {
                return new LicensePlateListNames { AllowListName = allowListName, BlockListName = blockListName, CustomListName = customListName };
            }

            return null;
        }

        /// <summary>
        /// Fetches the list-management JSON with a GET and deserializes it, logging deserialization
        /// errors. The result, possibly null, is cached per device under the key the name update
        /// removes.
        /// </summary>
        private Task<LicensePlateListsInfo?> GetLicensePlateListsInfoAsync(string deviceId, CancellationToken ct)
        {
            var cacheKey = $"{CacheKeyLicensePlateDeviceService}-{nameof(GetLicensePlateListsInfoAsync)}-{deviceId}";
            var licensePlateListsInfoResult = listsInfoCacheService.GetOrCreateAsync(cacheKey, async () =>
            {
                var licensePlateListsJsonResult = await httpClientFactory.SendProxyRequestAsync(StringConstants.LicensePlateListManagementUrl, RequestMethod.Get, deviceId, ct);

                return licensePlateListsJsonResult.FromJson<LicensePlateListsInfo>((s, e) => logger.LogError("GetLicensePlateListsInfoAsync-" + s));
            }, cacheEntryOptions);

            return licensePlateListsInfoResult;
        }

        /// <summary>
        /// Emits one line per item as plate,created,description, each ending in
        /// Environment.NewLine; Created is written with its default string conversion.
        /// </summary>
        private IEnumerable<string> LicensePlateListToCsv(IEnumerable<LicensePlateItemModel> licensePlateItems)
        {
            foreach (var l in licensePlateItems)
            {
                yield return $"{l.LicensePlate},{l.Created},{l.Description}{Environment.NewLine}";
            }
        }

        /// <summary>
        /// A failed new command stops before any upload, and a failed upload stops before save. The
        /// device list is committed only if every step returns a response.
        /// </summary>
        private async Task<Result> UpdateListsPerDeviceAsync(DeviceModel device, string licensePlateListType, ImmutableHashSet<LicensePlateItemModel> licensePlateList, CancellationToken ct)
        {
            bool isNewCompleted = await UpdateDeviceListAsync(device.DeviceId, licensePlateListType, LicensePlateUpdateType.New, ct);
            if (!isNewCompleted)
            {
                logger.LogWarning("UpdateListsPerDeviceAsync Failed to communicate with device with id: " + device.DeviceId + ".");
                return Result.Failure(new Error(StringConstants.UpdateLicensePlateExceptionErrorKey, device.DeviceName));
            }

            // Chunk yields arrays of at most LicensePlateChunkSize items; an empty set yields no
            // chunks, so the loop below sends nothing.
            var licensePlateItems = licensePlateList.Chunk(LicensePlateChunkSize);

            foreach (var licensePlateItemsInChunks in licensePlateItems)
            {
                var lpsAsStrings = LicensePlateListToCsv(licensePlateItemsInChunks);
                bool isUploadCompleted = await UpdateDeviceListAsync(device.DeviceId, licensePlateListType, LicensePlateUpdateType.Upload, ct, string.Concat(lpsAsStrings));
                if (!isUploadCompleted)
                {
                    return Result.Failure(new Error(StringConstants.UpdateLicensePlateExceptionErrorKey, device.DeviceName));
                }
            }

            // For an empty set, one upload with no data is sent so the save that follows commits
            // an empty list.
            if (!licensePlateList.Any())
            {
                bool isEmptyUploadCompleted = await UpdateDeviceListAsync(device.DeviceId, licensePlateListType, LicensePlateUpdateType.Upload, ct);
                if (!isEmptyUploadCompleted)
                {
                    return Result.Failure(new Error(StringConstants.UpdateLicensePlateExceptionErrorKey, device.DeviceName));
                }
            }

            // The save command is sent last, after all uploads have succeeded.
            bool isSaveCompleted = await UpdateDeviceListAsync(device.DeviceId, licensePlateListType, LicensePlateUpdateType.Save, ct);
            if (!isSaveCompleted)
            {
                return Result.Failure(new Error(StringConstants.UpdateLicensePlateExceptionErrorKey, device.DeviceName));
            }

            return Result.Success();
        }

        private async Task<string> GetDeviceListAsync(string deviceId, LicensePlateListType licensePlateListType, CancellationToken ct)
        {
            // Any list type other than Allow or Block falls through to the custom list URL.
            var licensePlateListUrl = licensePlateListType switch
            {
                LicensePlateListType.Allow => StringConstants.LicensePlateAllowListUrl,
                LicensePlateListType.Block => StringConstants.LicensePlateBlockListUrl,
                _ => StringConstants.LicensePlateCustomListUrl,
            };

            return await httpClientFactory.SendProxyRequestAsync(licensePlateListUrl, RequestMethod.Get, deviceId, ct);
        }

        /// <summary>
        /// Builds form content for the requested command; any update type other than New or Upload
        /// sends save. The data field is set only for upload. Success means only that the proxy
        /// returned a non-null body; the body itself is not inspected.
        /// </summary>
        private async Task<bool> UpdateDeviceListAsync(string deviceId, string licensePlateList, LicensePlateUpdateType licensePlateUpdateType, CancellationToken ct, string? licensePlateItemsInChunks = null)
        {
            HttpContent content = licensePlateUpdateType switch
            {
                LicensePlateUpdateType.New => new CustomFormUrlEncoding(new Dictionary<string, string>() {
                    { "command", "new" },
                    { "list", licensePlateList }
                }),
                LicensePlateUpdateType.Upload => new CustomFormUrlEncoding(new Dictionary<string, string>() {
                    { "list", licensePlateList },
                    { "command", "upload" },
                    { "data", licensePlateItemsInChunks! }
                }),
                _ => new CustomFormUrlEncoding(new Dictionary<string, string>() {
                    { "command", "save" },
                    { "list", licensePlateList },
                }),
            };

            // Disposes the form content once the request completes, on every path.
            using (content)
            {
                string? licensePlateListJsonResult = await httpClientFactory.SendProxyRequestAsync(StringConstants.LicensePlateUploadListUrl, RequestMethod.Post, deviceId, ct, content);
                return licensePlateListJsonResult is not null;
            }
        }
    }
}
