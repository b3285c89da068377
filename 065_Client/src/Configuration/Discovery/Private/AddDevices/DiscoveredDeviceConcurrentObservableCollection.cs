/*
 * Keeps an observable list of discovered-device view models for one server, fed by a remote
 * discovery subscription. SubscribeAsync records the server id, replaces the cancellation source
 * and gives the facade a results observer: entries whose cache type is CacheAfterDelete are
 * removed, and the rest go through the add-or-update path. RefreshFromCacheAsync feeds cached
 * devices through that same path. The serverId field and the subscription token are shared state,
 * and a result is dropped when the token is cancelled or its server id differs from serverId.
 * Searches go through a throttler, settings changes refresh visibility, and removing the current
 * server ends the subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Remoting;
using Client.Application.Settings;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal class DiscoveredDeviceConcurrentObservableCollection : ConcurrentObservableCollection<IDiscoveredDeviceViewModel>, IDiscoveredDeviceConcurrentObservableCollection
    {
        private readonly IDeviceDiscoveryFacade discoveryFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider;
        /// <summary>
        /// Built with a limit of 1; every SearchAsync call runs its search through this throttler.
        /// </summary>
        private readonly TaskThrottler searchThrottler = new TaskThrottler(1);
        /// <summary>
        /// Guards the existence check plus add, and the lookup plus remove, in the result handlers,
        /// so two results for the same device cannot both see it as absent; UpdateDevice runs
        /// outside this lock.
        /// </summary>
        private readonly object syncLock = new object();
        /// <summary>
        /// Replaced on each SubscribeAsync and cancelled, disposed and nulled by
        /// CancelSubscription; the observer checks the token captured from it, not this field.
        /// </summary>
        private CancellationTokenSource subscriptionCts;
        /// <summary>
        /// Empty means no subscription: RefreshFromCacheAsync then does nothing, and incoming
        /// results are filtered against this value.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        private bool isIgnoringAutoDiscoveryDevices;

        public DiscoveredDeviceConcurrentObservableCollection(
            IDeviceDiscoveryFacade discoveryFacade,
            IServerInformationService serverInformationService,
            IGeneralUserSettings generalUserSettings,
            Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider)
        {
            this.discoveryFacade = discoveryFacade;
            this.serverInformationService = serverInformationService;
            this.generalUserSettings = generalUserSettings;
            this.deviceViewModelProvider = deviceViewModelProvider;
        }

        public event EventHandler<EventArgs> DeviceUpdated;

        /// <summary>
        /// An empty id returns at once and leaves any existing subscription running.
        /// </summary>
        public async Task SubscribeAsync(ServerId id)
        {
            if (id == ServerId.Empty)
                return;

            serverId = id;
            CancelSubscription();
            subscriptionCts = new CancellationTokenSource();
            // Captured locally because CancelSubscription later sets the field to null; each
            // observer keeps checking the token of its own subscription.
            var subscribeCt = subscriptionCts.Token;

            // Detaching before attaching keeps the handlers attached once, however often
            // SubscribeAsync is called.
            serverInformationService.ServerRemoving -= ServerInformationService_ServerRemoving;
            generalUserSettings.PropertyChanged -= GeneralUserSettings_PropertyChanged;
            serverInformationService.ServerRemoving += ServerInformationService_ServerRemoving;
            generalUserSettings.PropertyChanged += GeneralUserSettings_PropertyChanged;

            try
            {
                var discoveredDevicesObserver = new RemoteResults<DiscoveredDeviceResultsDto>(dto =>
                {
                    // Deletions in a batch are applied before its additions and updates.
                    var toDelete = dto.DiscoveredDevices.Where(d => d.CacheType == DiscoveryCacheTypeDto.CacheAfterDelete).ToList();
                    if (toDelete.Any())
                    {
                        foreach (var device in toDelete)
                        {
                            RemoveDiscoveredDevice(device, subscribeCt);
                        }
                    }

                    foreach (var discoveredDevice in dto.DiscoveredDevices.Where(d => d.CacheType != DiscoveryCacheTypeDto.CacheAfterDelete))
                    {
                        AddOrUpdateDiscoveredDevice(discoveredDevice, subscribeCt);
                    }
                });

                Log.Info($"Subscribing to device discovery on server: {id}");
                // Cancellation surfaces here as OperationCanceledException and is only logged;
                // other non-fatal errors are logged as warnings and not rethrown.
                await discoveryFacade.SubscribeAsync(id, discoveredDevicesObserver, subscribeCt);
            }
            catch (OperationCanceledException)
            {
                Log.Info($"Discovered cameras subscription canceled on server: {id}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }

        /// <summary>
        /// Clearing serverId makes later results fail the server filter. This is also called from
        /// the ServerRemoving handler, which it detaches.
        /// </summary>
        public void Unsubscribe()
        {
            serverId = ServerId.Empty;
            CancelSubscription();
            serverInformationService.ServerRemoving -= ServerInformationService_ServerRemoving;
            generalUserSettings.PropertyChanged -= GeneralUserSettings_PropertyChanged;
        }

        /// <summary>
        /// Each cached device is wrapped as an Added result of type Discovery and passed to
        /// AddOrUpdateDiscoveredDevice with the caller's token; cancellation is swallowed silently.
        /// </summary>
        public async Task RefreshFromCacheAsync(CancellationToken ct)
        {
            try
            {
                if (serverId == ServerId.Empty)
                    return;

                var devices = await discoveryFacade.GetCachedDevicesOnServerAsync(serverId, ct);
                foreach (var device in devices)
                {
                    AddOrUpdateDiscoveredDevice(new DiscoveredDeviceResultDto(device, DiscoveryResultTypeDto.Added, DiscoveryTypeDto.Discovery, false), ct);
                }
            }
            catch (OperationCanceledException)
            { }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to update discovered devices from the server cache: {0}", e);
            }
        }

        public async Task SearchAsync(bool invalidateCache, CancellationToken ct)
        {
            // The lambda reads the serverId field when the throttler invokes it, so a subscription
            // change made before then decides which server is searched.
            await searchThrottler.Run(
                () => SearchInternalAsync(serverId, invalidateCache, ct),
                ct);
        }

        /// <summary>
        /// Setting true only stores the flag, which AddDevice copies into view models created
        /// later; existing entries keep their value. Setting false clears the flag on every current
        /// entry, refreshes its visibility and raises DeviceUpdated once.
        /// </summary>
        public void SetIsIgnoringAutoDiscoveryDevices(bool ignoreAutoDiscoveryDevices)
        {
            this.isIgnoringAutoDiscoveryDevices = ignoreAutoDiscoveryDevices;
            if (ignoreAutoDiscoveryDevices)
                return;

            // Iterates a snapshot, not the live collection.
            foreach (var device in this.ToList())
            {
                device.IsIgnoringAutoDiscoveryDevices = false;
                // ReSharper disable once MethodHasAsyncOverload
                device.RefreshIsVisible();
            }
            DeviceUpdated?.Invoke(this, EventArgs.Empty);
        }

        private async Task SearchInternalAsync(ServerId id, bool invalidateCache, CancellationToken ct)
        {
            Log.Info("Start discovery of network devices");
            try
            {
                // A token already cancelled skips the facade call and takes the cancelled log
                // path.
                ct.ThrowIfCancellationRequested();

                await discoveryFacade.DiscoverDevicesAsync(id, invalidateCache, ct);

                Log.Info("Finished discovery of network devices");
            }
            catch (OperationCanceledException)
            {
                Log.Info("Cancelled discovery of network devices");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }

        /// <summary>
        /// The factory receives this collection with the device. An ObjectDisposedException is
        /// logged and swallowed, and the device is then not added.
        /// </summary>
        private void AddDevice(DiscoveredDevice discoveredDevice, DiscoveredDeviceResultDto dto)
        {
            Log.Trace($"Enter {discoveredDevice.DeviceConnection}");
            try
            {
                var parameters = new DiscoveredDeviceParameters(discoveredDevice, this);
                var discoveredDeviceViewModel = deviceViewModelProvider(parameters);

                discoveredDeviceViewModel.IsLoading = dto.IsLoading;
                discoveredDeviceViewModel.IsIgnoringAutoDiscoveryDevices = isIgnoringAutoDiscoveryDevices;
                discoveredDeviceViewModel.IsAlreadyAdded = dto.IsAlreadyAdded;
                discoveredDeviceViewModel.DiscoveryType = dto.DiscoveryType;

                Log.Debug($"Add to list of discovered devices: {DiscoveryHelper.CreateDeviceLogText(discoveredDeviceViewModel.Device)}");
                Add(discoveredDeviceViewModel);
                Log.Debug($"Added to list of discovered devices: {DiscoveryHelper.CreateDeviceLogText(discoveredDeviceViewModel.Device)}");
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn($"Could not add camera to devices list: {e}");
            }
        }

        private void UpdateDevice(DiscoveredDevice discoveredDevice, DiscoveredDeviceResultDto dto)
        {
            // Matched with Device.Equals; a result for a device not in the list is traced and
            // ignored.
            var existingDevice = this.FirstOrDefault(device => device.Device.Equals(discoveredDevice));
            if (existingDevice is null)
            {
                Log.Trace("Tried to update device, but device not found - {0}", DiscoveryHelper.CreateDeviceLogText(discoveredDevice));
                return;
            }

            Log.Debug("Updating device - {0}", DiscoveryHelper.CreateDeviceLogText(discoveredDevice));
            // Runs before UpdateDiscoveredDeviceInformation, so the comparison uses the status the
            // existing view model holds before this update is applied.
            ApplyStatusChangesToOtherViewsIfApplicable(discoveredDevice, existingDevice, dto.IsLoading);

            existingDevice.IsAlreadyAdded = dto.IsAlreadyAdded;
            existingDevice.IsLoading = dto.IsLoading;
            existingDevice.UpdateDiscoveredDeviceInformation(discoveredDevice);
            existingDevice.RefreshIsVisible();
            DeviceUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// When one of the four error flags changed, copies the new error status and loading flag
        /// to the other entries with the same MAC address but a different VideoViewToken. For
        /// example, if views A and B of one camera exist and an update for A changes the
        /// credentials flag, B gets A's error status too.
        /// </summary>
        private void ApplyStatusChangesToOtherViewsIfApplicable(
            DiscoveredDevice discoveredDevice,
            IDiscoveredDeviceViewModel existingDevice,
            bool isLoading)
        {
            var statusHasChanged = DiscoveryHelper.HasStatusChangeApplicableToOtherViews(discoveredDevice, existingDevice);
            if (statusHasChanged)
            {
                var samePhysicalCameraDifferentViewTypes = this.Where(camera => camera.MacAddress == discoveredDevice.MacAddress && camera.Device.VideoViewToken != discoveredDevice.VideoViewToken);
                foreach (var camera in samePhysicalCameraDifferentViewTypes)
                {
                    camera.UpdateErrorStatus(discoveredDevice.ErrorStatusDto);
                    camera.IsLoading = isLoading;
                }
            }
        }

        private void CancelSubscription()
        {
            // Null-conditional calls let this run when no subscription exists.
            subscriptionCts?.Cancel();
            subscriptionCts?.Dispose();
            subscriptionCts = null;
        }

        private async Task SearchDemoCamerasInternalAsync(ServerId id, CancellationToken ct)
        {
            Log.Info("Start discovery of demo devices");
            try
            {
                ct.ThrowIfCancellationRequested();

                await discoveryFacade.DiscoverDemoDevicesAsync(id, ct);

                Log.Info("Finished discovery of demo devices");
            }
            catch (OperationCanceledException)
            {
                Log.Info("Cancelled discovery of demo devices");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }

        /// <summary>
        /// Only changes to IncludeDemoCamerasInDeviceDiscovery are handled; entries of type
        /// DiscoveryWorker get their visibility refreshed.
        /// </summary>
        private void GeneralUserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(generalUserSettings.IncludeDemoCamerasInDeviceDiscovery))
                return;

            // update isVisible if cameras visibility depends on demo camera settings
            var visibleDemoCameras = this.Where(device => device.DiscoveryType == DiscoveryTypeDto.DiscoveryWorker);
            foreach (var demoCam in visibleDemoCameras.ToList())
            {
                demoCam.RefreshIsVisible();
            }
            DeviceUpdated?.Invoke(this, EventArgs.Empty);

            if (generalUserSettings.IncludeDemoCamerasInDeviceDiscovery)
            {
                // Runs on the thread pool with no cancellation token and outside searchThrottler;
                // serverId is read when the task runs.
                Task.Run(() => SearchDemoCamerasInternalAsync(serverId, CancellationToken.None)).CrashOnFaulted();
            }
        }

        private void ServerInformationService_ServerRemoving(object sender, ServersChangedEventArgs e)
        {
            // To avoid the DiscoveryService to keep on requesting a camera on a removed server.
            if (!e.ServerIds.Contains(serverId))
                return;

            Unsubscribe();
        }

        private void RemoveDiscoveredDevice(DiscoveredDeviceResultDto dto, CancellationToken subscriptionCt)
        {
            // Don't mess around with things when cancelled or when the result belongs to another server
            if (subscriptionCt.IsCancellationRequested || dto.DiscoveredDeviceDto.ServerId != serverId)
                return;

            // Built only to compare with existing entries through Equals; if no entry matches,
            // nothing is removed.
            var device = new DiscoveredDevice(dto.DiscoveredDeviceDto);
            Log.Debug($"Received discovery result from server: {dto.CacheType} {dto.DiscoveredDeviceDto.DeviceConnection}{Environment.NewLine}{DiscoveryHelper.CreateDeviceLogText(device)}");
            lock (syncLock)
            {
                var existingDevice = this.FirstOrDefault(camera => camera.Device.Equals(device));
                if (existingDevice != null)
                {
                    Log.Debug("Removing device - {0}", DiscoveryHelper.CreateDeviceLogText(device));
                    Remove(existingDevice);
                }
            }
        }

        /// <summary>
        /// Only the existence check and the add run inside the lock; an update for an existing
        /// entry runs after the lock is released.
        /// </summary>
        private void AddOrUpdateDiscoveredDevice(DiscoveredDeviceResultDto dto, CancellationToken ct)
        {
            // Don't mess around with things when cancelled or when the result belongs to another server
            if (ct.IsCancellationRequested || dto.DiscoveredDeviceDto.ServerId != serverId)
                return;

            var device = new DiscoveredDevice(dto.DiscoveredDeviceDto);
            Log.Debug($"Received discovery result from server: {dto.CacheType} {dto.DiscoveredDeviceDto.DeviceConnection}{Environment.NewLine}{DiscoveryHelper.CreateDeviceLogText(device)}");
            lock (syncLock)
            {
                var existingDevice = this.Contains(camera => camera.Device.Equals(device));
                if (!existingDevice)
                {
                    Log.Debug("Adding device - {0}", DiscoveryHelper.CreateDeviceLogText(device));
                    AddDevice(device, dto);
                    return;
                }
            }
            UpdateDevice(device, dto);
        }
    }
}
