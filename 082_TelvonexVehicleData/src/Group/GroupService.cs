/*
 * Manages groups of license-plate camera devices and keeps the allow, custom and block plate lists
 * and their list names consistent between the database and the devices. The public methods read
 * groups, filter them by a user's camera permissions, create, rename, resize and delete groups,
 * and edit a group's lists. Where they change what a device holds, they push lists or names to the
 * devices through the license plate list service and then write group, device and plate rows
 * through the repositories. During sync, a device that belongs to a group follows the group's
 * lists, and a device outside any group follows the lists on its own device row.
 * SyncLicensePlateDevicesAsync walks every stored device. It resolves plates that appear in more
 * than one list using block over custom over allow priority, then pushes any lists or names that
 * differ from what the device reports.
 */
using Telvonex.Vehicle.Data.Camera;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.DataAccess;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Telvonex.Vehicle.Data.DataAccess.Repositories;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.Group.Model;
using Telvonex.Vehicle.Data.LicensePlate;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using Microsoft.Extensions.Logging;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Camera = Telvonex.Vehicle.Data.Camera.Model.Camera;

namespace Telvonex.Vehicle.Data.Group
{
    public class GroupService : IGroupService
    {
        private readonly IGroupRepository groupRepository;
        /// <summary>
        /// Every read or write of plate lists and list names on the devices themselves goes through
        /// this service.
        /// </summary>
        private readonly ILicensePlateListService licensePlateListService;
        private readonly ILogger logger;
        private readonly ILogService logService;
        private readonly ICameraService cameraService;
        private readonly IDeviceRepository deviceRepository;
        private readonly ILicensePlateRepository licensePlateRepository;

        public GroupService(
            IGroupRepository groupRepository,
            ILicensePlateListService licensePlateListService, ILogger<GroupService> logger,
            ILogService logService, ICameraService cameraService, IDeviceRepository deviceRepository,
            ILicensePlateRepository licensePlateRepository)
        {
            this.groupRepository = groupRepository;
            this.licensePlateListService = licensePlateListService;
            this.logger = logger;
            this.logService = logService;
            this.cameraService = cameraService;
            this.deviceRepository = deviceRepository;
            this.licensePlateRepository = licensePlateRepository;
        }

        /// <summary>
        /// Maps each stored group entity to a model and returns them as an immutable list, so
        /// callers cannot alter the result.
        /// </summary>
        public async Task<IImmutableList<GroupModel>> GetGroupsAsync(CancellationToken ct)
        {
            var groupEntities = await groupRepository.GetAllAsync(ct);

            return [.. groupEntities.Select(g => g.ToGroupModel())];
        }

        public async Task<IImmutableList<GroupModel>> GetPermittedGroupsAsync(UserPermissions userPermissions, CancellationToken ct)
        {
            var allGroups = await GetGroupsAsync(ct);
            var cameras = await cameraService.GetCamerasUserHasPermissionsForAsync(userPermissions, ct);

            // This is a deferred query, so it is evaluated again for each device check below.
            var permittedDeviceIds = cameras.Select(c => c.DeviceIdDto.Id);

            return [.. allGroups
                .Where(group =>
                {
                    var groupDeviceIds = group.Devices.Select(c => c.DeviceId);
                    // A group is kept only when every one of its devices is in the permitted set.
                    // For example, with permitted {1,2}, a group of {1,3} is dropped. A group with
                    // no devices is kept, because All is true on an empty sequence.
                    return groupDeviceIds.All(groupDeviceId => permittedDeviceIds.Contains(groupDeviceId));
                })];
        }

        public async Task<ResponseModel<GroupModel>> CreateGroupAsync(GroupModel group, CancellationToken ct)
        {
            // The selected devices are captured once because they drive three steps: merging
            // lists, pushing to devices, and deleting device rows.
            var devicesToRemoveFromDevicesTable = group.Devices.ToImmutableList();

            var mergedLicensePlateLists = await GetMergedLicensePlateListsAsync(devicesToRemoveFromDevicesTable, ct);

            // The merged lists and names are pushed to the devices before anything is written to
            // the database. The per-device results are returned in the response together with the
            // new group.
            var updateLicensePlateListsResults = await licensePlateListService.UpdateLicensePlateListsAndNamesOnDevicesAsync(mergedLicensePlateLists, ct);

            var allDevices = await deviceRepository.GetAllAsync(ct);

            // Standalone device rows for the new members are deleted, so those devices no longer
            // carry their own plate lists apart from the group.
            var devicesToDelete = allDevices.Where(c => devicesToRemoveFromDevicesTable.Select(d => d.DeviceId).Contains(c.DeviceId));

            await deviceRepository.DeleteRangeAsync(devicesToDelete);

            // The group takes the merged names and lists, so the stored group matches what was
            // just pushed to its devices.
            group.AllowListName = mergedLicensePlateLists.AllowListName;
            group.CustomListName = mergedLicensePlateLists.CustomListName;
            group.BlockListName = mergedLicensePlateLists.BlockListName;
            group.AllowList = mergedLicensePlateLists.AllowList;
            group.CustomList = mergedLicensePlateLists.CustomList;
            group.BlockList = mergedLicensePlateLists.BlockList;

            var groupEntity = await groupRepository.AddAsync(group.ToGroupEntity());

            return new ResponseModel<GroupModel>(updateLicensePlateListsResults, groupEntity.ToGroupModel());
        }

        public async Task<IEnumerable<GroupModel>> DeleteGroupsAsync(IEnumerable<GroupModel> groups, CancellationToken ct)
        {
            // Only ids that exist are found and processed. The method still returns the whole
            // input, including any groups that were not found.
            var groupList = await groupRepository.FindAsync(g =>
                groups.Select(x => x.Id).Contains(g.Id), ct);

            foreach (var group in groupList)
            {
                await groupRepository.DeleteAsync(group);
                // Each member is detached and given copies of the deleted group's plates and list
                // names, so it keeps the same plates as a standalone device.
                await HandleDevicesRemovedFromGroupAsync([.. group.Devices], group);
            }

            return groups;
        }

        public async Task<bool> UpdateGroupAsync(GroupModel updatedGroup, CancellationToken ct)
        {
            var dbGroup = await groupRepository.GetAsync(updatedGroup.Id, ct);
            // An unknown group id is reported as false, and nothing is written.
            if (dbGroup == null)
            {
                return false;
            }

            // Returning here means any membership change sent along with a rename is not compared
            // in this call. Only the name is written, using an entity that carries just the id and
            // the name.
            if (updatedGroup.Name != dbGroup.Name)
            {
                var groupEntity = new GroupEntity
                {
                    Id = updatedGroup.Id,
                    Name = updatedGroup.Name,
                };
                await groupRepository.UpdateGroupAsync(groupEntity);

                return true;
            }


            // Membership changes are detected by count alone. Equal counts do nothing, even when
            // members differ: stored {A,B} and updated {A,C} leave the group unchanged.
            if (updatedGroup.Devices.Count() < dbGroup.Devices.Count)
            {
                // Stored members whose DeviceId is absent from the update are the ones removed.
                // They are reset to standalone with the group's lists.
                var removedDevices = dbGroup.Devices.Where(c =>
                    !updatedGroup.Devices.Select(x => x.DeviceId).Contains(c.DeviceId));

                await HandleDevicesRemovedFromGroupAsync(removedDevices, dbGroup);
            }
            else if (updatedGroup.Devices.Count() > dbGroup.Devices.Count)
            {
                // Updated members whose DeviceId is not yet stored are the ones added. They
                // receive the group's lists and names.
                var addedDevices = updatedGroup.Devices.Where(c =>
                    !dbGroup.Devices.Select(x => x.DeviceId).Contains(c.DeviceId));

                await HandleDevicesAddedToGroupAsync(addedDevices, dbGroup, ct);
            }

            return true;
        }

        public async Task<IImmutableList<Result>> UpdateGroupListsAsync(GroupModel updatedGroup, CancellationToken ct)
        {
            var dbGroup = await groupRepository.GetAsync(updatedGroup.Id, ct);
            if (dbGroup == null)
            {
                // A missing group returns a single generic license-plate failure, and nothing is
                // pushed or written.
                return [Result.Failure(new Error(StringConstants.LicensePlateGenericExceptionErrorKey, StringConstants.LicensePlateGenericExceptionErrorMessage))];
            }

            // If any one of the three names differs from the stored one, all three are sent and
            // stored together.
            var licensePlateListNamesChanged = updatedGroup.AllowListName != dbGroup.AllowListName ||
                updatedGroup.BlockListName != dbGroup.BlockListName ||
                updatedGroup.CustomListName != dbGroup.CustomListName;

            var dbGroupAsGroupModel = dbGroup.ToGroupModel();

            // A name or list left null here is one this method found unchanged. Only the changed
            // parts are meant to reach the devices.
            var licensePlateListsWithCamera = new DevicesLicensePlates
            {
                Devices = [.. updatedGroup.Devices],
                AllowListName = licensePlateListNamesChanged ? updatedGroup.AllowListName : null,
                CustomListName = licensePlateListNamesChanged ? updatedGroup.CustomListName : null,
                BlockListName = licensePlateListNamesChanged ? updatedGroup.BlockListName : null,
                AllowList = (LicensePlateSetEquals(dbGroupAsGroupModel.AllowList, updatedGroup.AllowList) ? null : updatedGroup.AllowList),
                CustomList = (LicensePlateSetEquals(dbGroupAsGroupModel.CustomList, updatedGroup.CustomList) ? null : updatedGroup.CustomList),
                BlockList = (LicensePlateSetEquals(dbGroupAsGroupModel.BlockList, updatedGroup.BlockList) ? null : updatedGroup.BlockList),
            };
            // The devices are updated before the database. If a DatabaseException occurs below, a
            // failure is returned even though the devices already hold the new lists.
            var updateLicensePlateListResult = await licensePlateListService.UpdateLicensePlateListsAndNamesOnDevicesAsync(licensePlateListsWithCamera, ct);

            try
            {
                if (licensePlateListNamesChanged)
                {
                    dbGroup.AllowListName = updatedGroup.AllowListName;
                    dbGroup.BlockListName = updatedGroup.BlockListName;
                    dbGroup.CustomListName = updatedGroup.CustomListName;

                    await groupRepository.UpdateGroupAsync(dbGroup);
                }

                // All plates are loaded and filtered in memory by GroupId. The group's rows are
                // then replaced wholesale: old rows are deleted before the new set is added.
                var currentLicensePlates = await licensePlateRepository.GetAllAsync(ct);
                var groupLicensePlates = currentLicensePlates.Where(licensePlate => licensePlate.GroupId == updatedGroup.Id);
                await licensePlateRepository.DeleteRangeAsync(groupLicensePlates);

                var updatedGroupLicensePlates = updatedGroup.ToGroupEntity().LicensePlates.ToList();
                // GroupId is set on each new row explicitly, so every added plate points back at
                // this group.
                updatedGroupLicensePlates.ForEach(l => l.GroupId = updatedGroup.Id);
                await licensePlateRepository.AddRangeAsync(updatedGroupLicensePlates);

                return updateLicensePlateListResult;
            }
            catch (DatabaseException)
            {
                return [Result.Failure(new Error(StringConstants.UpdateDatabaseExceptionErrorKey, StringConstants.UpdateDatabaseExceptionErrorMessage))];
            }
        }

        public async Task SyncLicensePlateDevicesAsync(CancellationToken ct)
        {
            var groups = await groupRepository.GetAllAsync(ct);
            var devices = await deviceRepository.GetAllAsync(ct);
            foreach (var device in devices)
            {
                try
                {
                    // This finds the first group whose members include the device. A null result
                    // means the device is standalone and follows its own stored lists.
                    var group = groups.FirstOrDefault(g => g.Devices.Select(d => d.DeviceId).Contains(device.DeviceId));

                    // Deduplication rewrites the group or device entity in place first, so the two
                    // sync steps that follow read the cleaned lists from that same entity.
                    await RemoveDuplicateLicensePlatesInDbAsync(device, group);
                    await SyncLicensePlateListsOnDeviceAsync(device, group, ct);
                    await SyncLicensePlateListNamesOnDeviceAsync(device, group, ct);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Failed to sync device " + device.DeviceId + " with license plate lists and list names");
                }
            }
        }

        /// <summary>
        /// Replaces the group's plate rows with new entities built from the three lists, each
        /// tagged with its list type.
        /// </summary>
        private static void OverwriteGroupEntityLists(GroupEntity group, LicensePlateLists licensePlateLists)
        {
            group.LicensePlates =
            [
                .. licensePlateLists.AllowList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Allow)),
                .. licensePlateLists.CustomList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Custom)),
                .. licensePlateLists.BlockList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Block)),
            ];
        }

        /// <summary>
        /// Does the same as OverwriteGroupEntityLists, but for a standalone device row.
        /// </summary>
        private static void OverwriteDeviceEntityLists(DeviceEntity device, LicensePlateLists licensePlateLists)
        {
            device.LicensePlates =
            [
                .. licensePlateLists.AllowList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Allow)),
                .. licensePlateLists.CustomList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Custom)),
                .. licensePlateLists.BlockList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Block)),
            ];
        }

        /// <summary>
        /// Makes each plate string appear at most once across all three lists, with block over
        /// custom over allow. For example, "AB1" in both allow and block ends up only in block.
        /// </summary>
        private static LicensePlateLists FilterLicensePlateListsByPriority(LicensePlateLists lists)
        {
            Dictionary<string, LicensePlateListType> plateToListType = [];
            // Null lists become empty. Within each list, only the first item for a given plate
            // string is kept.
            LicensePlateLists listsWithNoDuplicates = new()
            {
                AllowList = lists.AllowList != null ? RemoveDuplicatePlates(lists.AllowList) : [],
                CustomList = lists.CustomList != null ? RemoveDuplicatePlates(lists.CustomList) : [],
                BlockList = lists.BlockList != null ? RemoveDuplicatePlates(lists.BlockList) : [],
            };

            if (listsWithNoDuplicates.BlockList != null)
            {
                // Block plates are claimed first. Custom and allow can then claim only plates that
                // are still unclaimed, which is what gives block its priority.
                foreach (var plate in listsWithNoDuplicates.BlockList)
                {
                    plateToListType[plate.LicensePlate] = LicensePlateListType.Block;
                }
            }
            if (listsWithNoDuplicates.CustomList != null)
            {
                foreach (var plate in listsWithNoDuplicates.CustomList.Where(plate => !plateToListType.ContainsKey(plate.LicensePlate)))
                {
                    plateToListType[plate.LicensePlate] = LicensePlateListType.Custom;
                }
            }
            if (listsWithNoDuplicates.AllowList != null)
            {
                foreach (var plate in listsWithNoDuplicates.AllowList.Where(plate => !plateToListType.ContainsKey(plate.LicensePlate)))
                {
                    plateToListType[plate.LicensePlate] = LicensePlateListType.Allow;
                }
            }

            // Each item stays only in the list its plate was assigned to. Every plate string was
            // assigned above, so the dictionary lookups always find a key.
            return new LicensePlateLists
            {
                AllowList = listsWithNoDuplicates.AllowList?.Where(p => plateToListType[p.LicensePlate] == LicensePlateListType.Allow).ToImmutableHashSet(),
                CustomList = listsWithNoDuplicates.CustomList?.Where(p => plateToListType[p.LicensePlate] == LicensePlateListType.Custom).ToImmutableHashSet(),
                BlockList = listsWithNoDuplicates.BlockList?.Where(p => plateToListType[p.LicensePlate] == LicensePlateListType.Block).ToImmutableHashSet(),
            };
        }

        private async Task SyncLicensePlateListsOnDeviceAsync(DeviceEntity device, GroupEntity group, CancellationToken ct)
        {
            // These are the lists the device currently reports. A null result means it could not
            // be read, so the device is skipped with a warning.
            var deviceLicensePlateLists = await licensePlateListService.GetLicensePlateListsFromDeviceAsync(device.DeviceId, ct);
            if (deviceLicensePlateLists == null)
            {
                logger.LogWarning("Failed to get device license plate lists from: " + device.DeviceId);
                return;
            }

            // The target is the group's lists when the device is grouped, and otherwise its own
            // stored lists.
            var groupLicensePlateLists = group != null ? group.GetLicensePlateLists() : device.GetLicensePlateLists();

            // A list is sent only when its plate strings differ from the device's. A null entry
            // marks that list as already matching.
            var licensePlateListToUpdate = new LicensePlateLists
            {
                AllowList = (LicensePlateSetEquals(groupLicensePlateLists.AllowList, deviceLicensePlateLists.AllowList) ? null : groupLicensePlateLists.AllowList),
                CustomList = (LicensePlateSetEquals(groupLicensePlateLists.CustomList, deviceLicensePlateLists.CustomList) ? null : groupLicensePlateLists.CustomList),
                BlockList = (LicensePlateSetEquals(groupLicensePlateLists.BlockList, deviceLicensePlateLists.BlockList) ? null : groupLicensePlateLists.BlockList),
            };

            // The device is updated and an event logged only when at least one list differs, so a
            // device already in sync causes no traffic.
            if (licensePlateListToUpdate.AllowList != null || licensePlateListToUpdate.CustomList != null || licensePlateListToUpdate.BlockList != null)
            {
                await licensePlateListService.UpdateLicensePlateListsOnDevicesAsync([device.ToDeviceModel()], licensePlateListToUpdate, ct);
                await logService.AddEventLogAsync(LogMessages.EventLogLicensePlateListsUpdated(device.DeviceName), ct);
                logger.LogInformation("SyncLicensePlateListsOnDeviceAsync Updated license plate lists on device " + device.DeviceId);
            }
        }

        private async Task RemoveDuplicateLicensePlatesInDbAsync(DeviceEntity device, GroupEntity group)
        {
            // Duplicates are cleaned where the device's lists actually live: on the device row
            // when it is standalone, and otherwise on its group.
            if (group == null)
            {
                await UpdateDeviceLicensePlateListsIfDuplicatesAsync(device);
            }
            else
            {
                await UpdateGroupLicensePlateListsIfDuplicatesAsync(group);
            }
        }

        private async Task UpdateDeviceLicensePlateListsIfDuplicatesAsync(DeviceEntity device)
        {
            var deviceLicensePlateLists = device.GetLicensePlateLists();
            // The out argument overwrites the local variable. When there are no duplicates, the
            // lists come back unchanged and nothing is written.
            if (TryFilterLicensePlateListsByPriorityIfDuplicates(deviceLicensePlateLists, out deviceLicensePlateLists))
            {
                OverwriteDeviceEntityLists(device, deviceLicensePlateLists);
                await deviceRepository.UpdateDeviceAsync(device);
                logger.LogInformation("UpdateDeviceLicensePlateListsIfDuplicatesAsync Duplicate license plate found in multiple lists for device " + device.DeviceId + ", Updated db.");
            }
        }

        private async Task UpdateGroupLicensePlateListsIfDuplicatesAsync(GroupEntity group)
        {
            var groupLicensePlateLists = group.GetLicensePlateLists();
            // Every member device leads back to the same group. After the first cleanup finds
            // duplicates and rewrites the group, later members of that group find none.
            if (TryFilterLicensePlateListsByPriorityIfDuplicates(groupLicensePlateLists, out groupLicensePlateLists))
            {
                OverwriteGroupEntityLists(group, groupLicensePlateLists);
                await groupRepository.UpdateGroupAsync(group);
                logger.LogInformation("UpdateGroupLicensePlateListsIfDuplicatesAsync Duplicate license plate found in group on device " + group.Name + ", Updated db.");
            }
        }

        private async Task SyncLicensePlateListNamesOnDeviceAsync(DeviceEntity device, GroupEntity group, CancellationToken ct)
        {
            // A null result means the names could not be read, so the device is skipped with a
            // warning.
            var deviceLicensePlateListNames = await licensePlateListService.GetLicensePlateListNamesFromDeviceAsync(device.DeviceId, ct);
            if (deviceLicensePlateListNames == null)
            {
                logger.LogWarning("Failed to get device license plate list names from: " + device.DeviceId);
                return;
            }

            var groupLicensePlateListNames = group != null ? group.GetLicensePlateListNames() : device.GetLicensePlateListNames();

            // If any one of the three names differs, all three target names are pushed together.
            var licensePlateListNameChanged = deviceLicensePlateListNames.AllowListName != groupLicensePlateListNames.AllowListName ||
                deviceLicensePlateListNames.BlockListName != groupLicensePlateListNames.BlockListName ||
                deviceLicensePlateListNames.CustomListName != groupLicensePlateListNames.CustomListName;

            if (licensePlateListNameChanged)
            {
                await licensePlateListService.UpdateLicensePlateListNamesOnDevicesAsync([device.ToDeviceModel()], groupLicensePlateListNames, ct);
                await logService.AddEventLogAsync(LogMessages.EventLogLicensePlateListNamesUpdated(device.DeviceName), ct);
                logger.LogInformation("SyncLicensePlateListNamesOnDeviceAsync Updated license plate list names on device " + device.DeviceId);
            }
        }

        private static ImmutableHashSet<LicensePlateItemModel> RemoveDuplicatePlates(IEnumerable<LicensePlateItemModel> items)
        {
            HashSet<string> seen = [];
            // HashSet.Add returns false for a plate already seen, so the first item for each plate
            // string is kept in input order. The spread materialises the result at once, so seen
            // is filled only once.
            return [.. items.Where(item => seen.Add(item.LicensePlate))];
        }

        /// <summary>
        /// Filtering runs only when a duplicate exists. When it returns false, filtered is the same
        /// object as the input.
        /// </summary>
        private static bool TryFilterLicensePlateListsByPriorityIfDuplicates(LicensePlateLists lists, out LicensePlateLists filtered)
        {
            bool hasDuplicates = HasDuplicatesAcrossLists(lists);

            if (hasDuplicates)
            {
                filtered = FilterLicensePlateListsByPriority(lists);
                return true;
            }

            filtered = lists;
            return false;
        }

        private static bool HasDuplicatesAcrossLists(LicensePlateLists lists)
        {
            // Null lists count as empty, so a group or device with missing lists still gets
            // checked.
            var allPlates = Enumerable.Empty<LicensePlateItemModel>()
                .Concat(lists.AllowList ?? [])
                .Concat(lists.CustomList ?? [])
                .Concat(lists.BlockList ?? []);

            // A plate string that occurs twice counts as a duplicate, even within a single list.
            // An example is the allow list holding "AB1" with two descriptions.
            return allPlates
                .GroupBy(x => x.LicensePlate)
                .Any(g => g.Count() > 1);
        }

        private static bool LicensePlateSetEquals(ImmutableHashSet<LicensePlateItemModel> set1, ImmutableHashSet<LicensePlateItemModel> set2)
        {
            // Returns false when either side is null, even when both are. Callers therefore treat
            // a missing list as changed.
            if (set1 == null || set2 == null)
            {
                return false;
            }

            // Differing counts can never be equal, so the set comparison below is skipped.
            if (set1.Count != set2.Count)
            {
                return false;
            }

            HashSet<string> set1Plates = [.. set1.Select(i => i.LicensePlate)];
            HashSet<string> set2Plates = [.. set2.Select(i => i.LicensePlate)];

            // Only plate strings are compared, and descriptions are ignored: {AB1 "van"} equals
            // {AB1 "car"}.
            return set1Plates.SetEquals(set2Plates);
        }

        private async Task HandleDevicesAddedToGroupAsync(IEnumerable<DeviceModel> addedDevices, GroupEntity dbGroup, CancellationToken ct)
        {
            // The group's current names and lists are pushed to the added devices in full, not
            // only the differences.
            var groupLicensePlateLists = dbGroup.ToGroupModel();

            var licensePlateListsWithCamera = new DevicesLicensePlates
            {
                Devices = [.. addedDevices],
                AllowListName = groupLicensePlateLists.AllowListName,
                CustomListName = groupLicensePlateLists.CustomListName,
                BlockListName = groupLicensePlateLists.BlockListName,
                AllowList = groupLicensePlateLists.AllowList,
                CustomList = groupLicensePlateLists.CustomList,
                BlockList = groupLicensePlateLists.BlockList,
            };

            await licensePlateListService.UpdateLicensePlateListsAndNamesOnDevicesAsync(licensePlateListsWithCamera, ct);

            // The added devices' standalone rows are deleted and then re-added below as new rows
            // linked to this group.
            var deviceEntities = await deviceRepository.GetAllAsync(ct);
            var devicesToDelete = deviceEntities.Where(c =>
                addedDevices.Select(x => x.DeviceId).Contains(c.DeviceId));
            await deviceRepository.DeleteRangeAsync(devicesToDelete);

            // List names are left null on the new rows, because grouped devices take their names
            // from the group during sync.
            var updatedGroupDevices = addedDevices.Select(c => new DeviceEntity(c.DeviceId, c.DeviceName, c.MacAddress)
            {
                GroupId = dbGroup.Id,
                AllowListName = null,
                BlockListName = null,
                CustomListName = null
            });

            await deviceRepository.AddRangeAsync(updatedGroupDevices);
        }

        private async Task HandleDevicesRemovedFromGroupAsync(IEnumerable<DeviceEntity> removedDevices, GroupEntity dbGroup)
        {
            // This Select is deferred. The spread below runs it once per device, so each device
            // gets its own new plate entities rather than sharing instances with the group or with
            // other devices.
            var newLicensePlates = dbGroup.LicensePlates.Select(l => new LicensePlateEntity(l.LicensePlate, l.Description, l.ListType));

            foreach (var device in removedDevices)
            {
                // Both the navigation and the foreign key are cleared, so the device is stored as
                // standalone.
                device.Group = null;
                device.GroupId = null;
                device.LicensePlates = [.. newLicensePlates];
                device.AllowListName = dbGroup.AllowListName;
                device.BlockListName = dbGroup.BlockListName;
                device.CustomListName = dbGroup.CustomListName;
            }

            // The changed devices are saved in one call after every one has been updated.
            await deviceRepository.UpdateRangeAsync(removedDevices);
        }

        private async Task<DevicesLicensePlates> GetMergedLicensePlateListsAsync(ImmutableList<DeviceModel> devices, CancellationToken ct)
        {
            var dbDevices = await deviceRepository.GetAllAsync(ct);

            var combinedAllowListItems = new List<LicensePlateItemModel>();
            var combinedBlockListItems = new List<LicensePlateItemModel>();
            var combinedCustomListItems = new List<LicensePlateItemModel>();
            HashSet<string> distinctAllowListNames = [];
            HashSet<string> distinctBlockListNames = [];
            HashSet<string> distinctCustomListNames = [];
            foreach (var device in devices)
            {
                var deviceDb = dbDevices.FirstOrDefault(d => d.DeviceId == device.DeviceId);
                // The stored device row is preferred. The device itself is queried only for
                // devices without a row.
                var deviceLicensePlateLists = deviceDb != null ? deviceDb.GetLicensePlateLists() : await licensePlateListService.GetLicensePlateListsFromDeviceAsync(device.DeviceId, ct);

                // A device whose lists cannot be read adds no plates to the merge.
                if (deviceLicensePlateLists != null)
                {
                    combinedAllowListItems.AddRange(deviceLicensePlateLists.AllowList);
                    combinedBlockListItems.AddRange(deviceLicensePlateLists.BlockList);
                    combinedCustomListItems.AddRange(deviceLicensePlateLists.CustomList);
                }

                var deviceLicensePlateListNames = deviceDb != null ? deviceDb.GetLicensePlateListNames() : await licensePlateListService.GetLicensePlateListNamesFromDeviceAsync(device.DeviceId, ct);
                // A device whose names cannot be read adds no names. A null name that is read
                // counts as its own distinct value.
                if (deviceLicensePlateListNames != null)
                {
                    distinctAllowListNames.Add(deviceLicensePlateListNames.AllowListName);
                    distinctBlockListNames.Add(deviceLicensePlateListNames.BlockListName);
                    distinctCustomListNames.Add(deviceLicensePlateListNames.CustomListName);
                }
            }

            LicensePlateLists combinedLicensePlateLists = new()
            {
                AllowList = [.. combinedAllowListItems],
                BlockList = [.. combinedBlockListItems],
                CustomList = [.. combinedCustomListItems],
            };

            // The lists are concatenated first and then filtered, so a plate found on several
            // devices or in several lists survives once, in its highest-priority list.
            LicensePlateLists filteredLicensePlateLists = FilterLicensePlateListsByPriority(combinedLicensePlateLists);

            return new DevicesLicensePlates
            {
                Devices = devices,
                AllowListName = distinctAllowListNames.Take(2).Count() == 1 ? distinctAllowListNames.First() : StringConstants.DefaultAllowListName,
                BlockListName = distinctBlockListNames.Take(2).Count() == 1 ? distinctBlockListNames.First() : StringConstants.DefaultBlockListName,
                CustomListName = distinctCustomListNames.Take(2).Count() == 1 ? distinctCustomListNames.First() : StringConstants.DefaultCustomListName,
                AllowList = filteredLicensePlateLists.AllowList,
                BlockList = filteredLicensePlateLists.BlockList,
                CustomList = filteredLicensePlateLists.CustomList,
            };
        }
    }
}
