/*
 * Builds license plate summaries for cameras and reads and writes each camera's allow, block and
 * custom plate lists, using the camera, acap, latest-event and list services together with the
 * device and plate repositories. The listing paths first keep one camera per device id and load
 * all stored devices once. For each camera they then use stored lists, where a device's group
 * lists win over its own, or read the lists from the camera if it is online, its acap is running
 * and nothing is stored. Single-device reads use the stored device when there is one and otherwise
 * ask the camera. Updates push the lists to the camera first, then mirror them into the
 * repositories.
 */
using System.Collections.Immutable;
using System.Globalization;
using Telvonex.Telemetry;
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Camera.Model;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Telvonex.Vehicle.Data.DataAccess.Repositories;
using Telvonex.Vehicle.Data.Device;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using Telvonex.Vehicle.Data.Service.LicensePlate;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.LicensePlate;

public class LicensePlateDeviceService : ILicensePlateDeviceService
{
    private readonly IAcapService acapService;
    private readonly ILatestEventsService latestEventsService;
    private readonly ILicensePlateListService licensePlateListService;
    private readonly IDeviceRepository deviceRepository;
    private readonly ICameraService cameraService;
    private readonly ILogger logger;
    private readonly ILicensePlateRepository licensePlateRepository;

    public LicensePlateDeviceService(IAcapService acapService, ILatestEventsService latestEventsService,
        ILicensePlateListService licensePlateListService, IDeviceRepository deviceRepository,
        ICameraService cameraService, ILogger<LicensePlateDeviceService> logger, ILicensePlateRepository licensePlateRepository)
    {
        this.acapService = acapService;
        this.licensePlateListService = licensePlateListService;
        this.latestEventsService = latestEventsService;
        this.deviceRepository = deviceRepository;
        this.cameraService = cameraService;
        this.logger = logger;
        this.licensePlateRepository = licensePlateRepository;
    }

    public async Task<IImmutableList<LicensePlateDeviceInformation>> GetAllLicensePlateDevicesAsync(CancellationToken ct)
    {
        // Grouping by device id and taking the first of each group keeps one camera per device, so
        // two entries with id "A" become one. Every group has at least one member, so
        // FirstOrDefault never yields null here.
        var cameras = (await cameraService.GetAcsCamerasAsync(ct)).ResponseData
            .GroupBy(c => c.DeviceIdDto.Id).Select(s => s.FirstOrDefault()!).ToImmutableList();
        return await GetLicensePlateDeviceInformationAsync(cameras, ct);
    }

    public async Task<IImmutableList<LicensePlateDeviceInformation>> GetPermittedLicensePlateDevicesAsync(UserPermissions userPermissions, CancellationToken ct)
    {
        var response = await cameraService.GetCamerasUserHasPermissionsForAsync(userPermissions, ct);
        // The same one-camera-per-device reduction as the full listing, applied only to cameras
        // the permissions allow.
        var cameras = response.GroupBy(c => c.DeviceIdDto.Id).Select(s => s.FirstOrDefault()!).ToImmutableList();
        return await GetLicensePlateDeviceInformationAsync(cameras, ct);
    }

    public async Task<IImmutableList<LicensePlateDeviceInformation>> GetLicensePlateDevicesWithoutGroupAsync(UserPermissions userPermissions, CancellationToken ct)
    {
        // Both service caches are cleared before the permitted lookup, which goes through both the
        // camera and the acap service.
        cameraService.ClearCache();
        acapService.ClearCache();
        var notGrouped = await GetPermittedLicensePlateDevicesAsync(userPermissions, ct);
        // GroupName is null both for cameras without a stored device and for stored devices
        // outside any group. Offline cameras with no stored lists have already been dropped.
        return notGrouped.Where(d => d.GroupName == null).ToImmutableList();
    }

    public async Task<DeviceLicensePlates?> GetLicensePlateListsAndNamesAsync(string deviceId, CancellationToken ct)
    {
        // Every stored device is loaded and matched in memory by the camera's device id string.
        var dbDevices = await deviceRepository.GetAllAsync(ct);
        var dbDevice = dbDevices.FirstOrDefault(d => d.DeviceId == deviceId);

        // If a stored device exists, both the lists and the names come from it; otherwise both are
        // read from the camera. The two sources are never mixed.
        var licensePlateLists = dbDevice != null
                                ? dbDevice.GetLicensePlateLists()
                                : await licensePlateListService.GetLicensePlateListsFromDeviceAsync(deviceId, ct);

        var licensePlateListNames = dbDevice != null
                                    ? dbDevice.GetLicensePlateListNames()
                                    : await licensePlateListService.GetLicensePlateListNamesFromDeviceAsync(deviceId, ct);

        // If either part is missing, callers get null and only a warning is logged.
        if (licensePlateLists == null || licensePlateListNames == null)
        {
            logger.LogWarning("GetLicensePlateListsAndNamesAsync failed to get lists or list names from device: " + deviceId);
            return null;
        }

        // DeviceName is empty when the data came from the camera, because that path supplies no
        // name.
        return new DeviceLicensePlates
        {
            DeviceId = deviceId,
            DeviceName = dbDevice?.DeviceName ?? string.Empty,
            AllowListName = licensePlateListNames.AllowListName,
            BlockListName = licensePlateListNames.BlockListName,
            CustomListName = licensePlateListNames.CustomListName,
            AllowList = licensePlateLists.AllowList,
            BlockList = licensePlateLists.BlockList,
            CustomList = licensePlateLists.CustomList
        };
    }

    public async Task<ResponseModel<DeviceLicensePlates>> UpdateLicensePlateListsAndNamesAsync(DeviceLicensePlates deviceLicensePlates, CancellationToken ct)
    {
        // Wraps the single device in the multi-device request shape, with an empty third device
        // field.
        var devicesLicensePlates = new DevicesLicensePlates
        {
            Devices = ImmutableList.Create(new DeviceModel(deviceLicensePlates.DeviceId, deviceLicensePlates.DeviceName, string.Empty)),
            AllowListName = deviceLicensePlates.AllowListName,
            BlockListName = deviceLicensePlates.BlockListName,
            CustomListName = deviceLicensePlates.CustomListName,
            AllowList = deviceLicensePlates.AllowList,
            BlockList = deviceLicensePlates.BlockList,
            CustomList = deviceLicensePlates.CustomList
        };
        // The camera update runs before any database work. Its responses are passed back unchanged
        // and are not checked before the database is changed.
        var responses = await licensePlateListService.UpdateLicensePlateListsAndNamesOnDevicesAsync(devicesLicensePlates, ct);

        // Each item is tagged with its list type so that one flat collection can hold all three
        // lists.
        var allowLics = deviceLicensePlates.AllowList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Allow));
        var customLics = deviceLicensePlates.CustomList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Custom));
        var blockLics = deviceLicensePlates.BlockList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Block));

        // ToList materializes the entities once, so the DeviceId assignment further down changes
        // the same instances that AddRangeAsync then saves. Without it, the lazy Select would
        // build new entities on each enumeration.
        var licensePlates = allowLics.Concat(customLics).Concat(blockLics).ToList();

        var devices = await deviceRepository.GetAllAsync(ct);
        var dbDevice = devices.FirstOrDefault(d => d.DeviceId == deviceLicensePlates.DeviceId);
        if (dbDevice == null)
        {
            // With no stored device, the camera's name and MAC address are looked up to create
            // one.
            var cameras = (await cameraService.GetAcsCamerasAsync(ct)).ResponseData;
            var camera = cameras.FirstOrDefault(c => c.DeviceIdDto.Id == deviceLicensePlates.DeviceId);
            if (camera == null)
            {
                logger.LogWarning("UpdateLicensePlateListsAndNamesAsync failed to find acs camera with id " + deviceLicensePlates.DeviceId);
                // Returns null when the camera is unknown, even though the camera update above has
                // already run.
                return null!;
            }

            // The new entity carries its plates through LicensePlates instead of through the
            // DeviceId assignment used for an existing device.
            var newDbDevice = new DeviceEntity(camera.DeviceIdDto.Id, camera.Name, camera.MacAddress)
            {
                AllowListName = deviceLicensePlates.AllowListName,
                BlockListName = deviceLicensePlates.BlockListName,
                CustomListName = deviceLicensePlates.CustomListName,
                LicensePlates = licensePlates
            };

            await deviceRepository.AddAsync(newDbDevice);
            return new ResponseModel<DeviceLicensePlates>(responses, deviceLicensePlates);
        }

        // For an existing device, the list names are overwritten on the entity before it is saved.
        dbDevice.AllowListName = deviceLicensePlates.AllowListName;
        dbDevice.BlockListName = deviceLicensePlates.BlockListName;
        dbDevice.CustomListName = deviceLicensePlates.CustomListName;

        await deviceRepository.UpdateAsync(dbDevice);

        // All of the device's stored plates are replaced. Matching uses the entity's Id key, not
        // the camera device id string. For example, a device with three old plates that is updated
        // with two allow plates and one block plate gets three deletes and then three inserts.
        var lps = await licensePlateRepository.GetAllAsync(ct);
        var licensePlatesToDelete = lps.Where(licensePlate => licensePlate.DeviceId == dbDevice.Id);
        await licensePlateRepository.DeleteRangeAsync(licensePlatesToDelete);

        // Foreign key needs to be set to connect device and license plates
        licensePlates.ForEach(l => l.DeviceId = dbDevice.Id);
        await licensePlateRepository.AddRangeAsync(licensePlates);

        return new ResponseModel<DeviceLicensePlates>(responses, deviceLicensePlates);
    }

    private async Task<IImmutableList<LicensePlateDeviceInformation>> GetLicensePlateDeviceInformationAsync(ImmutableList<Camera.Model.Camera> devices, CancellationToken ct)
    {
        // An empty camera list returns early and skips the database read.
        if (devices.IsEmpty)
        {
            return ImmutableList<LicensePlateDeviceInformation>.Empty;
        }

        var dbDevices = await deviceRepository.GetAllAsync(ct);

        // Per-camera work runs through the throttling helper and shares the one dbDevices
        // snapshot. Only CameraStatus.Ok takes the online path; every other status is treated as
        // offline.
        var licensePlateDevices = await TaskHelper.RunTasksWithThrottlingAsync(async device =>
        {
            var dbDevice = dbDevices.FirstOrDefault(d => d.DeviceId == device.DeviceIdDto.Id);

            if (device.Status == CameraStatus.Ok)
            {
                return await GetLicensePlateDeviceFromOnlineDeviceAsync(device, dbDevice, ct);
            }
            return GetLicensePlateDeviceFromOfflineDevice(device, dbDevice);
        }, devices, ct);

        // Drops cameras for which no lists could be determined: offline ones without stored lists,
        // and online ones with neither stored lists nor acap information.
        return licensePlateDevices.Where(d => d != null).ToImmutableList();
    }

    private LicensePlateDeviceInformation? GetLicensePlateDeviceFromOfflineDevice(Camera.Model.Camera device, DeviceEntity? dbDevice)
    {
        // An offline camera is described from the database alone, so its acap version and status
        // stay null.
        var licensePlateLists = GetLicensePlateListsFromDatabase(dbDevice);

        if (licensePlateLists != null)
        {
            return GetLicensePlateDevice(device, null, licensePlateLists, dbDevice?.Group?.Name);
        }

        // If database doesn't have license plate lists, we cannot get them since device is offline.
        return null;
    }

    private async Task<LicensePlateDeviceInformation?> GetLicensePlateDeviceFromOnlineDeviceAsync(Camera.Model.Camera device, DeviceEntity? dbDevice, CancellationToken ct)
    {
        // Acap information is fetched even when stored lists exist, so an online camera still
        // reports its version and status.
        var alpvInformation = await acapService.GetDeviceAcapInformationAsync(device.DeviceIdDto.Id, AcapApplication.LicensePlate, ct);
        var licensePlateLists = GetLicensePlateListsFromDatabase(dbDevice);

        if (licensePlateLists != null)
        {
            return GetLicensePlateDevice(device, alpvInformation, licensePlateLists, dbDevice?.Group?.Name);
        }

        // No stored lists and no acap information leaves nothing to report, so the camera is
        // excluded.
        if (alpvInformation == null)
        {
            return null;
        }

        // The lists are read from the camera only when its acap status equals the running
        // constant. Any other status yields an entry with null list counts.
        if (alpvInformation.Status == StringConstants.LicensePlateStatusRunning)
        {
            var licensePlateListsFromDevice = await licensePlateListService.GetLicensePlateListsFromDeviceAsync(device.DeviceIdDto.Id, ct);

            return GetLicensePlateDevice(device, alpvInformation, licensePlateListsFromDevice, dbDevice?.Group?.Name);
        }

        return GetLicensePlateDevice(device, alpvInformation, null, dbDevice?.Group?.Name);
    }

    private LicensePlateLists? GetLicensePlateListsFromDatabase(DeviceEntity? dbDevice)
    {
        if (dbDevice != null)
        {
            // When the device belongs to a group, the group's lists replace the device's own
            // lists.
            if (dbDevice.Group != null) 
            {
                return dbDevice.Group.GetLicensePlateLists();
            }
            return dbDevice.GetLicensePlateLists();
        }
        
        return null;
    }

    private LicensePlateDeviceInformation GetLicensePlateDevice(Camera.Model.Camera device, Acap? acapInfo, LicensePlateLists? licensePlateLists, string? groupName)
    {
        // List counts are turned into strings and are null when there are no lists. The latest
        // event is converted to local time and formatted with the current culture, and stays null
        // if the camera has no event.
        return new LicensePlateDeviceInformation(
            device.DeviceIdDto.Id,
            device.Name,
            device.MacAddress,
            device.Status.ToString(),
            acapInfo?.Version,
            acapInfo?.Status,
            latestEventsService.GetLatestEventFromDevice(device.DeviceIdDto.Id)?.ToLocalTime().ToString(CultureInfo.CurrentCulture),
            licensePlateLists?.AllowList.Count.ToString(),
            licensePlateLists?.BlockList.Count.ToString(),
            licensePlateLists?.CustomList.Count.ToString(),
            groupName
        );
    }
}
