/*
 * Loads the camera list from ACS and caches it under one shared key, and uses that list for two
 * things. It filters cameras by a user's permissions, and it brings stored device rows into line
 * with ACS. A fetch that fails is stored as an offline envelope and evicted at once, so the next
 * call fetches again. The sync methods create a fresh async DI scope to get the device repository,
 * load every stored device, and pass the chosen rows to UpdateDeviceDatabaseAsync. Rows missing
 * from ACS are deleted, and rows with a changed name or MAC are updated. A failure on one event or
 * one device is logged and sent to telemetry, and the loop goes on.
 */
using System.Collections.Immutable;
using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Camera.Model;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.DataAccess.Repositories;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Camera;

public class CameraService : ICameraService
{
    private readonly ITelvonexHttpClientFactory httpClientFactory;
    private readonly ILogger logger;
    private readonly ICacheService<ApiEnvelopeModel<IImmutableList<Model.Camera>>> cacheService;
    private readonly MemoryCacheEntryOptions cacheEntryOptions;
    private readonly TelemetryData telemetryData;
    private readonly IServiceProvider serviceProvider;

    private const string CacheKeyCameraServiceGetAll = "CameraServiceGetAll";

    public CameraService(ITelvonexHttpClientFactory httpClientFactory,
                         ILogger<CameraService> logger,
                         ICacheService<ApiEnvelopeModel<IImmutableList<Model.Camera>>> cacheService,
                         TelemetryData telemetryData,
                         IServiceProvider serviceProvider)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;
        this.cacheService = cacheService;
        this.telemetryData = telemetryData;
        this.serviceProvider = serviceProvider;
        // An entry expires after 30 seconds without access, or 30 minutes after it was written,
        // whichever comes first.
        cacheEntryOptions = CacheHelper.GetCacheEntryOptions(TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(30));
    }

    public async Task<ApiEnvelopeModel<IImmutableList<Model.Camera>>> GetAcsCamerasAsync(CancellationToken ct)
    {
        // The request body is built on every call, even on a cache hit, and is disposed when this
        // method returns.
        using var stringContent = httpClientFactory.GetStringContentData(new ExternalData.Model.Range());
        var result = await cacheService.GetOrCreateAsync(CacheKeyCameraServiceGetAll,
            async () =>
            {
                var remotePath = StringConstants.GetCameraListFacadePath;
                var jsonResult = await httpClientFactory.PostAsync(remotePath, stringContent, ct);

                // The error callback only logs and records telemetry; a null result, from whatever
                // cause, falls through to the offline envelope below.
                var camerasFromAcs = Common.StringExtensions.FromJson<Model.Cameras>(jsonResult,
                    (s, e) =>
                    {
                        logger.LogError($"GetAcsCamerasAsync-{s}");
                        telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
                    });

                if (camerasFromAcs != null)
                {
                    // The false flag marks ACS as online, which lets UpdateDeviceDatabaseAsync go
                    // ahead with deletes and updates.
                    return new ApiEnvelopeModel<IImmutableList<Model.Camera>>(camerasFromAcs.CameraList, false);
                }

                // This offline result is removed from the cache once returned, so the next call
                // asks ACS again.
                return new ApiEnvelopeModel<IImmutableList<Model.Camera>>(
                    Enumerable.Empty<Model.Camera>().ToImmutableList(), isApiOffline: true);
            }, cacheEntryOptions);

        if (result.IsApiOffline)
        {
            cacheService.Remove(CacheKeyCameraServiceGetAll);
        }

        return result;
    }

    public async Task<IImmutableList<Model.Camera>> GetCamerasUserHasPermissionsForAsync(
        UserPermissions userPermissions, CancellationToken ct)
    {
        // This query is deferred and runs again for each camera checked by Any below, so the cost
        // is cameras times permissions. Only permissions with HasAccess set count, and repeated
        // ids don't duplicate cameras.
        var camerasUserHasPermissionsFor = userPermissions.CameraPermissions
            .Where(c => c.HasAccess)
            .Select(s => s.CameraId.Id);

        var responseData = await GetAcsCamerasAsync(ct);

        // When ACS is offline ResponseData is empty, so the caller gets an empty list and no
        // error.
        return responseData.ResponseData
            .Where(c => camerasUserHasPermissionsFor.Any(x => x == c.CameraIdDto.Id))
            .ToImmutableList();
    }

    public void ClearCache()
    {
        // Only the camera list key is dropped, so the next GetAcsCamerasAsync posts to ACS again.
        cacheService.Remove(CacheKeyCameraServiceGetAll);
    }

    public async Task SyncDevicesOnChangeEventsAsync(List<Event> deviceChangeEvents, CancellationToken ct)
    {
        // The repository comes from this scope, which is disposed only after
        // UpdateDeviceDatabaseAsync has finished with it.
        await using var scope = serviceProvider.CreateAsyncScope();
        var deviceRepository = scope.ServiceProvider
            .GetService<IDeviceRepository>();

        // Every stored device is loaded once and matched in memory for each event, which avoids
        // one query per event.
        var databaseDevices = await deviceRepository.GetAllAsync(ct);

        var devicesToSync = new List<DataAccess.Model.DeviceEntity>();

        foreach (var deviceEvent in deviceChangeEvents)
        {
            try
            {
                // Events with a null or empty id, or with no matching stored device, are skipped
                // silently. A matching device is added once for each event that names it.
                var deviceId = JsonConvert.DeserializeObject<DeviceId>(deviceEvent.EventJsonData);
                if (deviceId is not null && !string.IsNullOrEmpty(deviceId.Id))
                {
                    var databaseDevice = databaseDevices
                        .FirstOrDefault(c => c.DeviceId == deviceId.Id);

                    if (databaseDevice is not null)
                    {
                        devicesToSync.Add(databaseDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to get device id from: " + deviceEvent.EventJsonData);
                telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
            }
        }

        // When no event matched, ACS is not called at all.
        if (devicesToSync.Any())
        {
            await UpdateDeviceDatabaseAsync(devicesToSync, deviceRepository, ct);
        }
    }

    public async Task SyncAllDevicesWithAcsAsync(CancellationToken ct)
    {
        await using var scope = serviceProvider.CreateAsyncScope();
        var deviceRepository = scope.ServiceProvider
            .GetService<IDeviceRepository>();

        var databaseDevices = await deviceRepository.GetAllAsync(ct);

        // An empty device table also skips the ACS call.
        if (databaseDevices.Any())
        {
            await UpdateDeviceDatabaseAsync(databaseDevices, deviceRepository, ct);
        }
    }

    private async Task UpdateDeviceDatabaseAsync(IEnumerable<DataAccess.Model.DeviceEntity> databaseDevices,
        DataAccess.Repositories.IDeviceRepository deviceRepository,
        CancellationToken ct)
    {
        // This goes through the cache, so a list fetched within the expiry window is reused.
        var acsCameras = await GetAcsCamerasAsync(ct);

        // This guard is needed because the offline envelope holds an empty list. Without it every
        // lookup below would miss, and every stored device would be deleted.
        if (acsCameras.IsApiOffline)
        {
            logger.LogWarning("Failed to sync database cameras. API to get cameras from ACS is offline.");
            return;
        }

        foreach (var databaseDevice in databaseDevices)
        {
            try
            {
                // Devices are matched on DeviceIdDto, not CameraIdDto.
                var acsCamera = acsCameras.ResponseData
                    .FirstOrDefault(c => c.DeviceIdDto.Id == databaseDevice.DeviceId);

                if (acsCamera is null)
                {
                    await deviceRepository.DeleteAsync(databaseDevice);
                    logger.LogInformation("Device with id: " + databaseDevice.DeviceId +
                                          " has been deleted from the database.");
                    continue;
                }

                // The strings are compared by ordinal. For example, a stored name "Gate 1" against
                // "Gate 01" from ACS triggers an update that writes the ACS name and MAC under the
                // same device id.
                if (acsCamera.Name != databaseDevice.DeviceName ||
                    acsCamera.MacAddress != databaseDevice.MacAddress)
                {
                    await deviceRepository.UpdateDeviceAsync(new DeviceModel(acsCamera.DeviceIdDto.Id,
                        acsCamera.Name,
                        acsCamera.MacAddress));

                    logger.LogInformation("Device with id: " + databaseDevice.DeviceId +
                                          " has been synced with ACS.");
                }
            }
            catch (Exception ex)
            {
                // The error is caught per device, so one failure doesn't stop the sync of the
                // rest.
                logger.LogError(ex, "Failed to sync database device with id: " + databaseDevice.DeviceId +
                                    " with ACS.");
                telemetryData.AddOrUpdateTelemetryErrors(ex.Message, ex.StackTrace);
            }
        }
    }
}
