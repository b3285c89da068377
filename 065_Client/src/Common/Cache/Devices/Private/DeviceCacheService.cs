/*
 * Keeps a lock-guarded cache of device models for each server and raises added, changed and
 * deleted events as it changes. Three dictionaries share the lock on deviceDictionary: live
 * devices, placeholders handed out for ids not yet loaded, and devices set aside when their server
 * is removed so they can come back when it returns. Full reloads run FlushInternalAsync, then
 * FlushDevicesAsync, then Update, which reconciles one server's devices. Incremental changes come
 * from messenger events subscribed in Start and dropped in Stop. Events are raised after the lock
 * is released.
 */
using CA.Core.Localization;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using System.Windows.Media.Imaging;
using System.Diagnostics.CodeAnalysis;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using Client.Views.OnScreenControl;
using Client.Management.Common.Devices;
using Client.Common.PiaIcon;

namespace Client.Common.Cache.Devices.Private
{
    /// <summary>
    /// Device cache service
    /// </summary>
    [SingleInstance]
    internal class DeviceCacheService : AggregatedCacheServiceBase, IDeviceCacheService
    {
        private readonly IDeviceFacade deviceFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly IPiaIconService piaIconService;

        /// <summary>
        /// Clear sets this and OnServerAdded resets it. While it is true, OnServerRemoved drops
        /// devices instead of keeping them in removedDeviceDictionary.
        /// </summary>
        private bool isCleared;
        /// <summary>
        /// Live devices. This instance is also the lock object for all three dictionaries and for
        /// isCleared.
        /// </summary>
        private readonly Dictionary<DeviceId, DeviceModel> deviceDictionary = new Dictionary<DeviceId, DeviceModel>();
        /// <summary>
        /// Placeholders made by FindOrCreatePlaceholder. Update and CreateOrUpdateDevices fill them
        /// in and move them into deviceDictionary.
        /// </summary>
        private readonly Dictionary<DeviceId, DeviceModel> placeholderDictionary = new Dictionary<DeviceId, DeviceModel>();
        /// <summary>
        /// Devices taken out by OnServerRemoved. OnServerAdded puts them back, and
        /// FindOrCreatePlaceholder may return them meanwhile.
        /// </summary>
        private readonly Dictionary<DeviceId, DeviceModel> removedDeviceDictionary = new Dictionary<DeviceId, DeviceModel>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceCacheService(IDeviceFacade deviceFacade, IEventMessenger eventMessenger, IServerInformationService serverInformationService, IPreferredLanguageService preferredLanguageService, IPiaIconService piaIconService, Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
            this.deviceFacade = deviceFacade;
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.preferredLanguageService = preferredLanguageService;
            this.piaIconService = piaIconService;
        }

        /// <summary>
        /// List of devices with id and name.
        /// </summary>
        public IEnumerable<DeviceModel> DeviceList
        {
            get
            {
                lock (deviceDictionary)
                {
                    // A copy is returned, so callers can enumerate it without holding the lock
                    // while the cache changes.
                    return deviceDictionary.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Notifies when devices have been added.
        /// </summary>
        public event EventHandler<DevicesEventArgs>? DevicesAdded;

        /// <summary>
        /// Notifies when device has been changed.
        /// </summary>
        public event EventHandler<DevicesEventArgs>? DevicesChanged;

        /// <summary>
        /// Notifies when device has been deleted.
        /// </summary>
        public event EventHandler<DevicesEventArgs>? DevicesDeleted;

        #region IDeviceCacheService implementation

        /// <summary>
        /// Clears cache.
        /// </summary>
        public override void Clear()
        {
            // The base cache is cleared first, then all local state under the lock.
            base.Clear();
            lock (deviceDictionary)
            {
                isCleared = true;
                removedDeviceDictionary.Clear();
                placeholderDictionary.Clear();
                deviceDictionary.Clear();
            }
        }

        /// <summary>
        /// Start cache.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Stop unsubscribes the same method groups; delegates built from the same instance
            // method compare equal, so those calls match these.
            eventMessenger.Subscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            eventMessenger.Subscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        /// <summary>
        /// Stop cache.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            eventMessenger.Unsubscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            eventMessenger.Unsubscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        [return: MaybeNull]
        public DeviceModel FindById(DeviceId id)
        {
            lock (deviceDictionary)
            {
                // A null id returns null before the dictionary lookup, because
                // Dictionary.TryGetValue throws on a null key.
                if (id == null)
                {
                    return null;
                }
                else
                {
                    return (deviceDictionary.TryGetValue(id, out DeviceModel? deviceModel)) ? deviceModel : null;
                }
            }
        }

        /// <summary>
        /// Find or create placeholder device device by id
        /// </summary>
        /// <param name="id">Device id</param>
        /// <returns>Device by id</returns>
        public DeviceModel FindOrCreatePlaceholder(DeviceId id)
        {
            lock (deviceDictionary)
            {
                // Lookups go first to live devices, then placeholders, then parked devices. A
                // device of a removed server therefore comes back as the parked instance, still
                // marked IsPlaceholder.
                var device = FindDeviceInternal(id) ?? FindPlaceholderInternal(id);
                if (device != null)
                {
                    return device;
                }
                Log.Debug($"Setting placeholder for camera with id: {id.DatabaseId}. Device not found in cache.");

                // The placeholder has no version and an empty name list. It is stored, so repeated
                // calls for the same id return this same instance.
                device = new DeviceModel(id.DatabaseId, null, id.ServerId)
                {
                    Names = new List<string>(),
                    IsPlaceholder = true,
                };

                placeholderDictionary.Add(id, device);

                return device;
            }
        }

        #endregion

        /// <summary>
        /// Reconciles the complete device list fetched for one server. A live match is updated in
        /// place and reported as changed. A placeholder match is filled in and reported as added.
        /// Anything else is inserted as added. Live devices of that server missing from the list
        /// are removed and reported as deleted. Example: live A and B on server S, placeholder C,
        /// incoming A, C, D: A changes, C and D are added, B is deleted.
        /// </summary>
        internal void Update(IEnumerable<DeviceModel> newDeviceModels, ServerId serverId)
        {
            var modified = new List<DeviceModel>();
            var changed = new List<DeviceModel>();
            var removed = new List<DeviceModel>();

            lock (deviceDictionary)
            {
                // This list is a snapshot. Each matched device is taken out of it, so whatever is
                // left at the end is stale.
                var devicesForServer = deviceDictionary.Values.Where(c => c.ServerId == serverId).ToList();
                var placeholders = placeholderDictionary.Values.Where(c => c.ServerId == serverId).ToList();

                foreach (var newDeviceModel in newDeviceModels)
                {
                    var deviceId = new DeviceId(newDeviceModel);
                    var device = deviceDictionary.TryGetValue(deviceId, out var foundDevice) ? foundDevice : null;

                    if (device != null)
                    {
                        device.Update(newDeviceModel, null, true);
                        changed.Add(device);
                        devicesForServer.Remove(device);
                    }
                    else
                    {
                        // Placeholders are matched by converting both ids to DbId, not by DeviceId
                        // equality.
                        var fromCameraDictionaryWithPlaceholderStatus = placeholders.FirstOrDefault(c => ((DbId) new DeviceId(c)) == (DbId) deviceId);
                        if (fromCameraDictionaryWithPlaceholderStatus != null)
                        {
                            // The placeholder instance itself is updated and kept, so code already
                            // holding it sees the real data.
                            fromCameraDictionaryWithPlaceholderStatus.Update(newDeviceModel, null, true);
                            fromCameraDictionaryWithPlaceholderStatus.IsPlaceholder = false;
                            modified.Add(fromCameraDictionaryWithPlaceholderStatus);
                        }
                        else
                        {
                            modified.Add(newDeviceModel);
                        }
                    }
                }

                foreach (var device in modified)
                {
                    var deviceId = new DeviceId(device);
                    // Removing before adding lets the insert succeed whatever is already stored
                    // under the key. The placeholder entry is then dropped.
                    deviceDictionary.Remove(deviceId);
                    deviceDictionary.Add(deviceId, device);
                    placeholderDictionary.Remove(deviceId);
                }

                foreach (var device in devicesForServer)
                {
                    deviceDictionary.Remove(new DeviceId(device));
                    removed.Add(device);
                }
            }

            // The events fire outside the lock, in the order added, changed, deleted, and each
            // fires only when its list has entries.
            if (modified.Any())
            {
                DevicesAdded?.Invoke(this, new DevicesEventArgs(modified));
            }

            if (changed.Any())
            {
                DevicesChanged?.Invoke(this, new DevicesEventArgs(changed));
            }

            if (removed.Any())
            {
                DevicesDeleted?.Invoke(this, new DevicesEventArgs(removed));
            }
        }

        /// <summary>
        /// Every live device of the reconnecting server gets NetworkStatus.NoContactWithServer.
        /// DevicesChanged is raised even when that list is empty.
        /// </summary>
        protected override void OnServerReconnecting(ServerId serverId)
        {
            Log.Debug($"Server reconnecting, setting NoContactWithServer for all devices on: {serverId}");

            base.OnServerReconnecting(serverId);
            IList<DeviceModel> devicesOnReconnectingServer;
            lock (deviceDictionary)
            {
                // The devices are copied under the lock, and their status is written after the
                // lock is released.
                devicesOnReconnectingServer = deviceDictionary.Values.Where(p => serverId == p.ServerId).ToList();
            }

            var changedDevices = new List<DeviceModel>();
            foreach( var device in devicesOnReconnectingServer)
            {
                device.NetworkStatus = NetworkStatus.NoContactWithServer;
                changedDevices.Add(device);
            }

            DevicesChanged?.Invoke(this, new DevicesEventArgs(changedDevices));
        }
        /// <summary>
        /// Moves this server's parked devices back into the live dictionary as non-placeholders and
        /// raises DevicesAdded for them.
        /// </summary>
        protected override void OnServerAdded(ServerId serverId)
        {
            Log.Debug($"Server added/restored, resolving placeholders for: {serverId}");

            base.OnServerAdded(serverId);
            var restoredDevices = new List<KeyValuePair<DeviceId, DeviceModel>>();

            lock (deviceDictionary)
            {
                // Clearing the flag lets later server removals park devices again.
                isCleared = false;
                restoredDevices = removedDeviceDictionary.Where(p => p.Value.ServerId == serverId).ToList();
                foreach (var restored in restoredDevices)
                {
                    removedDeviceDictionary.Remove(restored.Key);
                    // If a live entry already exists for the key, it stays and the parked instance
                    // is simply dropped from the parked dictionary.
                    if (!deviceDictionary.ContainsKey(restored.Key))
                    {
                        restored.Value.IsPlaceholder = false;
                        deviceDictionary.Add(restored.Key, restored.Value);
                    }
                }
            }

            if (restoredDevices.Any())
            {
                DevicesAdded?.Invoke(this, new(restoredDevices.Select(p => p.Value).ToList()));
            }
        }

        /// <summary>
        /// Takes every live device of the server out of the cache, marks it as a placeholder and
        /// parks it unless the cache was cleared. The removed devices are then reported through
        /// DevicesDeleted.
        /// </summary>
        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);
            var removedDevices = new List<KeyValuePair<DeviceId, DeviceModel>>();

            lock (deviceDictionary)
            {
                removedDevices = deviceDictionary.Where(p => p.Value.ServerId == serverId).ToList();

                foreach (var removed in removedDevices)
                {
                    if (!isCleared)
                    {
                        removedDeviceDictionary.Add(removed.Key, removed.Value);
                    }

                    Log.Debug($"Server removed, marking device as placeholder: {removed.Value.Name}, {removed.Value.Id}");
                    removed.Value.IsPlaceholder = true;
                    deviceDictionary.Remove(removed.Key);
                }
            }

            // No event is raised when the server had no cached devices.
            if (!removedDevices.Any())
            {
                return;
            }

            DevicesDeleted?.Invoke(this, new DevicesEventArgs(removedDevices.Select(p => p.Value).ToList()));
        }

        protected override Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            // The retry count starts at 0.
            return FlushDevicesAsync(serverId, ct);
        }

        /// <summary>
        /// Parked devices count as placeholders here, so a device of a removed server is found
        /// through this lookup too.
        /// </summary>
        private DeviceModel? FindPlaceholderInternal(DeviceId id)
        {
            if (placeholderDictionary.TryGetValue(id, out DeviceModel? placeholder))
            {
                return placeholder;
            }

            if (removedDeviceDictionary.TryGetValue(id, out DeviceModel? removedDevice))
            {
                return removedDevice;
            }

            return null;
        }

        [return: MaybeNull]
        private DeviceModel? FindDeviceInternal(DeviceId id)
        {
            if (deviceDictionary.TryGetValue(id, out DeviceModel? device))
            {
                return device;
            }

            return null;
        }

        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            // Changes from servers that serverInformationService does not contain are ignored.
            if (!serverInformationService.Contains(e.ServerId))
            {
                return;
            }

            CreateOrUpdateDevices(e.Devices);
        }

        /// <summary>
        /// Ids not in the live cache are skipped, and DevicesDeleted is raised even if nothing was
        /// removed.
        /// </summary>
        private void HandleDeviceRemoved(DevicesRemovedEventArgs e)
        {
            var toBeRemoved = new List<DeviceModel>();

            lock (deviceDictionary)
            {
                foreach (var id in e.DeviceIds)
                {
                    var deviceId = new DeviceId(id.Id, id.ServerId);
                    if (deviceDictionary.TryGetValue(deviceId, out var deviceModel))
                    {
                        toBeRemoved.Add(deviceModel);
                        deviceDictionary.Remove(deviceId);
                    }
                }
            }

            DevicesDeleted?.Invoke(this, new DevicesEventArgs(toBeRemoved));
        }

        /// <summary>
        /// Fetches all manageable devices in the preferred language, which is null when no language
        /// service is present. It converts them, looks up icons and reconciles them through Update.
        /// On DatabaseObjectVersionInvalidException it recurses with retryCount + 1 and rethrows
        /// once retryCount exceeds 3, so there are at most five attempts, with counts 0 to 4. Other
        /// exceptions propagate unchanged.
        /// </summary>
        private async Task FlushDevicesAsync(ServerId serverId, CancellationToken ct, int retryCount = 0)
        {
            try
            {
                var preferredLanguage = preferredLanguageService?.TryGetPreferredLanguage();
                var manageableDevices = await deviceFacade.GetAllManageableDevicesAsync(serverId, ct, preferredLanguage);
                var deviceResults = new List<DeviceModel>();
                deviceResults.AddRange(DtoModelConverter.ToDeviceModels(manageableDevices));

                foreach (var device in deviceResults)
                {
                    // Models with no icon get null.
                    device.PiaIcon = piaIconService.TryGetIconBitmap(device.Model, out BitmapImage icon) ? icon : null;
                }

                Update(deviceResults, serverId);
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                // Database version invalid, probably not initialized on the server. Just try again
                if (retryCount > 3)
                {
                    throw;
                }

                lock (deviceDictionary)
                {
                    foreach (var device in deviceDictionary.Where(p => p.Value.ServerId == serverId))
                    {
                        // This runs under the lock, before the next attempt.
                        device.Value.Version = -1;
                    }
                }

                await FlushDevicesAsync(serverId, ct, retryCount + 1);
            }
        }

        /// <summary>
        /// Applies an incremental change list. Known devices are updated in place. Waiting
        /// placeholders are filled in and promoted. Unknown devices are inserted with an icon
        /// looked up by model.
        /// </summary>
        private void CreateOrUpdateDevices(IEnumerable<ManageableDeviceDto> manageableDevices)
        {
            var modifiedDevices = new List<DeviceModel>();
            var updatedDevices = new List<DeviceModel>();

            lock (deviceDictionary)
            {
                foreach (var manageableDevice in manageableDevices)
                {
                    var deviceId = new DeviceId(manageableDevice.Id, new ServerId(manageableDevice.ServerId));
                    var deviceExisted = deviceDictionary.TryGetValue(deviceId, out DeviceModel? device);
                    var deviceModel = manageableDevice.ToDeviceModel();
                    if (deviceExisted)
                    {
                        // The fresh model carries no icon, so the existing device's icon is copied
                        // in before the update.
                        deviceModel.PiaIcon = device!.PiaIcon;
                        device!.Update(deviceModel, null, true);
                        updatedDevices.Add(device);
                    }
                    else if (placeholderDictionary.TryGetValue(deviceId, out DeviceModel? placeholder))
                    {
                        // A placeholder handed out earlier is filled in place and promoted.
                        deviceModel.PiaIcon = piaIconService.TryGetIconBitmap(deviceModel.Model, out BitmapImage placeholderIcon) ? placeholderIcon : null;
                        placeholder.Update(deviceModel, null, true);
                        placeholder.IsPlaceholder = false;
                        placeholderDictionary.Remove(deviceId);
                        modifiedDevices.Add(placeholder);
                    }
                    else
                    {
                        deviceModel.PiaIcon = piaIconService.TryGetIconBitmap(deviceModel.Model, out BitmapImage icon) ? icon : null;
                        modifiedDevices.Add(deviceModel);
                    }
                }

                foreach (var deviceModel in modifiedDevices)
                {
                    // Only new and promoted devices are inserted, because updated ones are already
                    // stored under their key.
                    deviceDictionary.Add(new DeviceId(deviceModel), deviceModel);
                }
            }

            if (modifiedDevices.Any())
            {
                DevicesAdded?.Invoke(this, new DevicesEventArgs(modifiedDevices));
            }

            if (updatedDevices.Any())
            {
                DevicesChanged?.Invoke(this, new DevicesEventArgs(updatedDevices));
            }
        }

    }
}
