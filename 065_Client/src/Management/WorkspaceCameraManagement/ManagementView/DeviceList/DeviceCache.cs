/*
 * Keeps one UI-bound collection of device view models in step with the devices reported by
 * connected servers. AddServerAsync records a server as connected, fetches its manageable devices
 * and reconciles that server's entries. RemoveServerAsync and NotifyServerReconnectingAsync take
 * the server out of the connected set, then delete its entries or mark them as reconnecting.
 * Initialize subscribes to change and removal messages. Every change to the collection is
 * dispatched onto the UI thread at background priority, and the dispatched code re-checks the
 * connected set so that late results for a server removed in the meantime are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.Collections;
using CA.Core.FeatureToggling;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Servers;
using CA.Core.Localization;
using Client.Management.Common.AggregatedCache;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    [SingleInstance]
    internal class DeviceCache : IDeviceCache, IAggregatedCache
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceFacade deviceFacade;
        private readonly IServerCommunicationMonitor serverCommunicationMonitor;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IServerInformationService serverInformationService;
        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly ObservableDeviceCollection devices = new ObservableDeviceCollection();
        /// <summary>
        /// Holds the servers added and not since removed or marked reconnecting; it is read inside
        /// UI-thread callbacks, not when the work was started.
        /// </summary>
        private readonly ConcurrentSet<ServerId> connectedServers = new ConcurrentSet<ServerId>();
        private IEnumerable<ManageableDeviceDto> oldDevices = new List<ManageableDeviceDto>();

        public DeviceCache(IEventMessenger eventMessenger, IDispatcherService dispatcherService, IDeviceFacade deviceFacade, IServerCommunicationMonitor serverCommunicationMonitor, IDevelopmentFeatures developmentFeatures,
            IServerInformationService serverInformationService, IPreferredLanguageService preferredLanguageService)
        {
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.deviceFacade = deviceFacade;
            this.serverCommunicationMonitor = serverCommunicationMonitor;
            this.developmentFeatures = developmentFeatures;
            this.serverInformationService = serverInformationService;
            this.preferredLanguageService = preferredLanguageService;
        }

        /// <summary>
        /// Subscriptions are forwarded straight to the communication monitor, so handlers are
        /// attached there rather than kept by this cache.
        /// </summary>
        public event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged
        {
            add { serverCommunicationMonitor.IsCommunicatingWithAnyServerChanged += value; }
            remove { serverCommunicationMonitor.IsCommunicatingWithAnyServerChanged -= value; }
        }

        public ObservableDeviceCollection Devices
        {
            get { return devices; }
        }
        public bool IsCommunicatingWithAnyServer
        {
            get { return serverCommunicationMonitor.IsCommunicatingWithAnyServer; }
        }

        public void Initialize()
        {
            eventMessenger.Subscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            eventMessenger.Subscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        public async Task UpdateAsync()
        {
            // With no connected server nothing is fetched and the collection is left as it is.
            if (connectedServers.Count == 0)
            {
                return;
            }

            string locale = preferredLanguageService?.TryGetPreferredLanguage();
            var currentDevices = await deviceFacade.GetAllManageableDevicesAllServersAsync(locale);
            // This snapshot is taken before the dispatch; on the UI thread every entry in it is
            // deleted first, so the fetched devices are then all created as new view models rather
            // than updated in place.
            var removeDevices = devices.ToList();

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                DeleteDevices(removeDevices);
                CreateOrUpdateDevices(currentDevices);
            }, DispatcherPriority.Background);

            oldDevices = currentDevices;
        }

        public async Task AddServerAsync(ServerId serverId)
        {
            Log.Info("Added {0}", serverId);
            connectedServers.TryAdd(serverId);
            // Incremented before the try so the decrement in finally always balances it, even when
            // the fetch throws.
            serverCommunicationMonitor.IncrementOpenServerRequests();

            try
            {
                string locale = preferredLanguageService?.TryGetPreferredLanguage();

                // With the SystemServer feature the devices of all servers are fetched, but the
                // deletions below still cover only this server's entries.
                var manageableDevices = developmentFeatures.SystemServer
                    ? await deviceFacade.GetAllManageableDevicesAllServersAsync(locale)
                    : await deviceFacade.GetAllManageableDevicesAsync(serverId, locale);
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    // The server may have been removed while the fetch was pending; its results
                    // are then discarded.
                    if (connectedServers.Contains(serverId))
                    {
                        // Deletes this server's entries whose id is missing from the fetch,
                        // matching on id alone; e.g. cached ids 1, 2, 3 and fetched ids 2, 3, 4
                        // delete 1, update 2 and 3 and create 4.
                        var removeDevices = devices.GetDeviceViewModels(serverId)
                            .Where(device => !manageableDevices.Contains(newDevice => device.DeviceId.Id == newDevice.Id))
                            .ToList();

                        DeleteDevices(removeDevices);
                        CreateOrUpdateDevices(manageableDevices);
                    }
                }, 
                    DispatcherPriority.Background);
            }
            catch (CommunicationException e)
            {
                // A communication failure is logged and swallowed, leaving the collection
                // unchanged; other exceptions propagate after the finally has run.
                Log.Warn(e);
            }
            finally
            {
                serverCommunicationMonitor.DecrementOpenServerRequests();
            }
        }

        public async Task RemoveServerAsync(ServerId serverId)
        {
            Log.Info("Removed {0}", serverId);
            connectedServers.TryRemove(serverId);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                var removeDevices = devices.GetDeviceViewModels(serverId).ToList();
                DeleteDevices(removeDevices);
            }, DispatcherPriority.Background);
        }


        public async Task NotifyServerReconnectingAsync(ServerId serverId)
        {
            Log.Info("Reconnecting to {0}", serverId);
            // Leaving the connected set means change messages and pending AddServerAsync results
            // for this server are ignored until it is added again, while its entries stay listed
            // as reconnecting.
            connectedServers.TryRemove(serverId);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                foreach (var device in devices.GetDeviceViewModels(serverId))
                {
                    device.NetworkStatus = NetworkStatus.Reconnecting;
                }

                Devices.Refresh();
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Access depends only on the system-management flag of the combined permissions.
        /// </summary>
        public bool HasPermission(TotalUserPermissionsDto totalPermissions)
        {
            return totalPermissions.CanManageSystem;
        }
        
        /// <summary>
        /// Devices are matched here by MAC address, not by id.
        /// </summary>
        private static bool Contains(IEnumerable<ManageableDeviceDto> currentDevices, ManageableDeviceDto oldDevice)
        {
            return currentDevices.Any(currentDevice => currentDevice.MacAddress == oldDevice.MacAddress);
        }

        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            // The dispatch is not awaited; the connected check runs when the UI thread executes
            // it, so changes for a server removed in between are dropped.
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                if (connectedServers.Contains(e.ServerId))
                {
                    CreateOrUpdateDevices(e.Devices);
                }
            }, DispatcherPriority.Background).FailOnFaulted();
        }

        private void HandleDeviceRemoved(DevicesRemovedEventArgs e)
        {
            // Removals are applied without consulting the connected set.
            dispatcherService.DispatchOnUIThreadAsync(() => DeleteDevices(e.DeviceIds), DispatcherPriority.Background).FailOnFaulted();
        }

        private void CreateOrUpdateDevices(IEnumerable<ManageableDeviceDto> deviceDtos)
        {
            int createdDevicesCount = 0;
            int updatedDevicesCount = 0;

            foreach (ManageableDeviceDto deviceDto in deviceDtos)
            {
                // A null result means the device is not yet cached for this server id and device
                // id pair.
                DeviceViewModel deviceViewModel = devices.GetDeviceViewModel(deviceDto.ServerId, deviceDto.Id.Value);
                if (deviceViewModel == null)
                {                
                    var deviceToAdd = new DeviceViewModel(deviceDto);

                    // The remote-access flag is set only when server information is available;
                    // otherwise the view model keeps what its constructor set.
                    var serverInformation = serverInformationService.TryGetServerInformation(deviceDto.ServerId);
                    if (serverInformation != null)
                    {
                        deviceToAdd.IsOnRemoteAccessServer = serverInformation.IsRemoteAccessServer;
                    }

                    devices.Add(deviceToAdd);
                    createdDevicesCount += 1;
                }
                else
                {
                    UpdateDevice(deviceViewModel, deviceDto);
                    updatedDevicesCount += 1;
                }
            }
            Log.Info("Created: {0}, Updated: {1}", createdDevicesCount, updatedDevicesCount);

            // The refresh is queued as a separate background operation instead of being called
            // inline.
            dispatcherService.BeginDispatchOnUIThread(Refresh, DispatcherPriority.Background);
        }

        private void Refresh()
        {
            Devices.Refresh();
        }

        private static void UpdateDevice(DeviceViewModel deviceViewModel, ManageableDeviceDto deviceDto)
        {
            // An update happens only when both versions are non-null and the incoming one is not
            // older; e.g. cached version 5 takes incoming 5 or 6 but ignores 4.
            if (deviceViewModel.Device.Version <= deviceDto.Version && deviceViewModel.Device.Version != null && deviceDto.Version != null)
            {
                deviceViewModel.Update(deviceDto);
            }
        }

        private void DeleteDevices(IEnumerable<IdDto> deviceIds)
        {
            // Materialized before removal so the lookup over the collection is not enumerated
            // while it is being changed.
            IEnumerable<DeviceViewModel> devicesToDelete = devices.GetDeviceViewModels(deviceIds).ToList();
            DeleteDevices(devicesToDelete);
        }

        private void DeleteDevices(IEnumerable<DeviceViewModel> devicesToDelete)
        {
            
            foreach (DeviceViewModel deviceViewModel in devicesToDelete)
            {
                devices.Remove(deviceViewModel);
            }
            Log.Info("Deleted: {0}", devicesToDelete.Count());
        }
    }
}
