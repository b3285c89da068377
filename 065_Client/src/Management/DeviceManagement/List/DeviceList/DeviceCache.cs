/*
 * Keeps one observable collection of device view models in line with the devices reported by each
 * connected server. `AddServerAsync` fetches a server's manageable devices, then on the UI thread
 * removes devices the server no longer reports and creates or updates the rest.
 * `RemoveServerAsync` and `NotifyServerReconnectingAsync` take the server out of
 * `connectedServers` before their UI work. After that, fetch results and change events for the
 * server are ignored until it is added again. `Initialize` must run before pushed change and
 * removal events are handled. Every change to the collection is made inside a UI-thread dispatch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;
using Client.Management.Common.AggregatedCache;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;
using CA.Core.Localization;
using CA.Core.Collections;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    [SingleInstance]
    internal class DeviceCache : IDeviceCache, IAggregatedCache
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IDeviceFacade deviceFacade;
        private readonly IServerCommunicationMonitor serverCommunicationMonitor;
        private readonly IPreferredLanguageService preferredLanguageService;

        /// <summary>
        /// Touched only from inside UI-thread dispatches, which keeps the bound view consistent.
        /// </summary>
        private readonly ObservableDeviceCollection devices = new ObservableDeviceCollection();

        /// <summary>
        /// Servers whose device data is still accepted. Results that arrive after a server was
        /// removed are checked against this set and dropped.
        /// </summary>
        private readonly ConcurrentSet<ServerId> connectedServers = new ConcurrentSet<ServerId>();

        public DeviceCache(IEventMessenger eventMessenger, IDispatcherService dispatcherService, IDeviceFacade deviceFacade, IServerCommunicationMonitor serverCommunicationMonitor, IPreferredLanguageService preferredLanguageService)
        {
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.deviceFacade = deviceFacade;
            this.serverCommunicationMonitor = serverCommunicationMonitor;
            this.preferredLanguageService = preferredLanguageService;
        }

        /// <summary>
        /// Subscriptions are forwarded straight to the monitor, so the cache keeps no handler list
        /// of its own.
        /// </summary>
        public event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged
        {
            add { serverCommunicationMonitor.IsCommunicatingWithAnyServerChanged += value; }
            remove { serverCommunicationMonitor.IsCommunicatingWithAnyServerChanged -= value; }
        }

        public ObservableDeviceCollection Devices => devices;
        public bool IsCommunicatingWithAnyServer => serverCommunicationMonitor.IsCommunicatingWithAnyServer;

        public void Initialize()
        {
            // Until this runs, pushed device changes and removals are not received.
            eventMessenger.Subscribe<DevicesChangedEventArgs>(HandleDeviceChanged);
            eventMessenger.Subscribe<DevicesRemovedEventArgs>(HandleDeviceRemoved);
        }

        public async Task AddServerAsync(ServerId serverId)
        {
            Log.Info("Added {0}", serverId);

            connectedServers.TryAdd(serverId);
            // The open-request count is raised here and lowered in the `finally`, so
            // `IsCommunicatingWithAnyServer` covers the whole fetch, failures included.
            serverCommunicationMonitor.IncrementOpenServerRequests();

            try
            {
                // The language service may be absent, and then a null preferred language is passed
                // on.
                var preferredLanguage = preferredLanguageService?.TryGetPreferredLanguage();
                var manageableDevices = await deviceFacade.GetAllManageableDevicesAsync((ServerIdDto)serverId, CancellationToken.None, preferredLanguage);
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    // This check is repeated on the UI thread because the server may have been
                    // removed or marked reconnecting while the fetch was awaited.
                    if (connectedServers.Contains(serverId))
                    {
                        // If the cache holds ids 1, 2 and 3 for this server and the fetch returns
                        // 2, 3 and 4, then 1 is deleted, 2 and 3 are updated, and 4 is created.
                        var deviceIdsToDelete = devices.GetDeviceViewModels(serverId).Where(device => !manageableDevices.Contains(newDevice => device.DeviceId.Id == newDevice.Id)).ToList();
                        DeleteDevices(deviceIdsToDelete);

                        CreateOrUpdateDevices(manageableDevices);
                    }
                });
            }
            catch (CommunicationException e)
            {
                // Communication failures are logged and swallowed. Other exceptions propagate
                // after the `finally` lowers the count.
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
                // Taken as a list first, because `DeleteDevices` changes the collection being
                // queried.
                var deviceIdsToDelete = devices.GetDeviceViewModels(serverId).ToList();
                DeleteDevices(deviceIdsToDelete);
            });
        }

        public async Task NotifyServerReconnectingAsync(ServerId serverId)
        {
            Log.Info("Reconnecting to {0}", serverId);

            // Device events for this server are ignored from here until `AddServerAsync` adds it
            // again.
            connectedServers.TryRemove(serverId);

            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Devices stay in the list but show as connecting. `Refresh` then makes the view
                // re-read the changed status.
                foreach (var device in devices.GetDeviceViewModels(serverId))
                {
                    device.NetworkStatus = NetworkStatus.Connecting;
                }

                devices.Refresh();
            });
        }

        /// <summary>
        /// Each connected server's devices are fetched again, as when the server was added.
        /// </summary>
        public Task UpdateAsync()
        {
            // A snapshot of the set is taken before the fetches start. The fetches run
            // concurrently, and the returned task faults if any of them throws something other
            // than a `CommunicationException`.
            return Task.WhenAll(connectedServers.ToList().Select(AddServerAsync));
        }

        public bool HasPermission(TotalUserPermissionsDto totalPermissions)
        {
            return totalPermissions.CanManageSystem;
        }

        /// <summary>
        /// Fire-and-forget. A faulted dispatch is escalated by `CrashOnFaulted` instead of being
        /// lost.
        /// </summary>
        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Changes from servers not in `connectedServers` are discarded.
                if (connectedServers.Contains((ServerId)e.ServerId))
                {
                    CreateOrUpdateDevices(e.Devices);
                }
            }).CrashOnFaulted();
        }

        private void HandleDeviceRemoved(DevicesRemovedEventArgs e)
        {
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Removals are applied by device id without checking whether the server is still
                // connected.
                DeleteDevices(e.DeviceIds);
            }).CrashOnFaulted();
        }

        private void CreateOrUpdateDevices(IEnumerable<ManageableDeviceDto> deviceDtos)
        {
            int deviceViewModelsCreated = 0;
            int deviceViewModelsUpdated = 0;

            foreach (var deviceDto in deviceDtos)
            {
                // Devices are matched by server id together with device id, so the same device id
                // on two servers gives two separate entries.
                var deviceViewModel = devices.GetDeviceViewModel((ServerId)deviceDto.ServerId, deviceDto.Id.Value);
                if (deviceViewModel is null)
                {
                    var newDeviceViewModel = new DeviceViewModel(deviceDto);
                    devices.Add(newDeviceViewModel);
                    deviceViewModelsCreated++;
                }
                else
                {
                    UpdateDevice(deviceViewModel, deviceDto);
                    deviceViewModelsUpdated++;
                }
            }

            Log.Info("Created: {0}, Updated: {1}", deviceViewModelsCreated, deviceViewModelsUpdated);
            // The refresh is queued behind the current UI work, so one refresh covers the whole
            // batch.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                devices.Refresh();
            });
        }

        private static void UpdateDevice(DeviceViewModel deviceViewModel, ManageableDeviceDto deviceDto)
        {
            // An older incoming version is ignored. For example, if the cached version is 5, a DTO
            // with version 4 is skipped and one with version 5 or 6 is applied.
            if (deviceViewModel.Device.Version <= deviceDto.Version)
            {
                deviceViewModel.Update(deviceDto);
            }
        }

        private void DeleteDevices(IEnumerable<IdDto> deviceIds)
        {
            // The list is built first so the removal loop doesn't enumerate the collection it
            // changes.
            IEnumerable<DeviceViewModel> devicesToDelete = devices.GetDeviceViewModels(deviceIds).ToList();
            DeleteDevices(devicesToDelete);
        }
        private void DeleteDevices(IEnumerable<DeviceViewModel> devicesToDelete)
        {
            foreach (var device in devicesToDelete)
            {
                devices.Remove(device);
            }
            // `Count()` enumerates the sequence again, which is cheap for the lists that callers
            // in this class pass in.
            Log.Info("Deleted: {0}", devicesToDelete.Count());
        }
    }
}
