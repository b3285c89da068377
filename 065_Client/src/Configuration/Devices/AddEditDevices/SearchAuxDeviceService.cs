/*
 * Keeps an observable list of auxiliary devices found for one server, filled from that server's
 * cache and from a live discovery subscription. SubscribeAsync must run first: it stores the
 * server id, opens the subscription and creates the subscription token source that
 * OnDeviceDiscovered reads. StartSearchAsync then clears the list, replays cached devices and
 * starts a new discovery. Each result, cached or live, goes through OnDeviceDiscovered, which
 * merges it by serial number. Cancelling the subscription, through Unsubscribe or removal of the
 * server, also cancels any running search, because the subscription token is wired to
 * CancelOngoingSearch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices
{
    [SingleInstance]
    internal class SearchAuxDeviceService : ISearchAuxDeviceService
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade;
        /// <summary>
        /// Set by SubscribeAsync and used for every cache, discovery and server-removal check that
        /// follows.
        /// </summary>
        private ServerId serverId;
        private CancellationTokenSource subscriptionCancellationTokenSource;
        /// <summary>
        /// Null from the start of StartSearchAsync until DiscoverNewAuxDevicesAsync runs, so
        /// results in that window are never treated as cancelled.
        /// </summary>
        private CancellationTokenSource searchCancellationTokenSource;

        public SearchAuxDeviceService(IServerInformationService serverInformationService, IAcsDeviceDiscoveryFacade acsDeviceDiscoveryFacade)
        {
            this.serverInformationService = serverInformationService;
            this.acsDeviceDiscoveryFacade = acsDeviceDiscoveryFacade;

            Devices = new ObservableCollection<DiscoveredAuxiliaryDeviceDto>();
        }

        public ObservableCollection<DiscoveredAuxiliaryDeviceDto> Devices { get; private set; }

        public async Task SubscribeAsync(ServerId selectedServerId)
        {
            Log.Info("Subscribing to aux device changes");
            serverInformationService.ServerRemoving += OnServerRemoved;

            serverId = selectedServerId;

            subscriptionCancellationTokenSource = new CancellationTokenSource();
            // Ties the search lifetime to the subscription: when the subscription is cancelled,
            // any search in progress is cancelled too.
            subscriptionCancellationTokenSource.Token.Register(CancelOngoingSearch);

            var remoteResults = new RemoteResults<DiscoveredAuxiliaryDeviceDto>(result => OnDeviceDiscovered(result));

            try
            {
                await acsDeviceDiscoveryFacade.SubscribeDiscoveredAuxDevicesAsync(serverId, remoteResults, subscriptionCancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Discovered cameras subscription cancelled.");
            }
        }

        public void Unsubscribe()
        {
            serverInformationService.ServerRemoving -= OnServerRemoved;

            // This also cancels the search, through the callback registered on the subscription
            // token.
            CancelSubscription();
        }

        public async Task StartSearchAsync(CancellationToken ct)
        {
            Devices.Clear();
            // Dropping the old source keeps a search cancelled earlier from making
            // IsSearchCancelled reject the cached devices that are about to be replayed.
            searchCancellationTokenSource = null;

            await GetCachedAuxDevicesAsync(ct);
            await DiscoverNewAuxDevicesAsync(ct);
        }

        public async Task VerifyCredentialsAsync(IList<ConnectionInfoDto> connectionInfos, CancellationToken ct)
        {
            Parameter.RequiresNotNull(connectionInfos);

            await acsDeviceDiscoveryFacade.VerifyAuxDeviceCredentialsAsync(connectionInfos, ct);
        }

        private async Task GetCachedAuxDevicesAsync(CancellationToken ct)
        {
            var cachedAuxDevices = await acsDeviceDiscoveryFacade.GetCachedAuxDevicesAsync(serverId, ct);

            foreach (var auxDevice in cachedAuxDevices)
            {
                OnDeviceDiscovered(auxDevice);
            }
        }

        private async Task DiscoverNewAuxDevicesAsync(CancellationToken ct)
        {
            searchCancellationTokenSource = new CancellationTokenSource();
            // The facade gets only the internal token, so the search can be ended either by the
            // caller's token or by the subscription being cancelled.
            ct.Register(CancelOngoingSearch);

            await acsDeviceDiscoveryFacade.DiscoverNewAuxiliaryDevicesAsync(serverId, searchCancellationTokenSource.Token);
        }

        private void OnDeviceDiscovered(DiscoveredAuxiliaryDeviceDto dto)
        {
            Log.Info("Discovered a device: {0}", dto);

            // Results that arrive after either the search or the subscription is cancelled are
            // ignored and never reach Devices.
            if (IsSearchCancelled())
            {
                return;
            }

            if (subscriptionCancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            Log.Debug("Add or update device - {0}", dto);

            // Devices are matched by serial number alone: if a cached device and a live result
            // share a serial, the list keeps one entry and only its error status is refreshed.
            var existingDevice = Devices.FirstOrDefault(d => IsSameDevice(d, dto));

            if (existingDevice == null)
            {
                AddDevice(dto);
                return;
            }

            Log.Debug("Device exists, updating - {0}", dto);
            UpdateDevice(existingDevice, dto);
        }

        private static void UpdateDevice(DiscoveredAuxiliaryDeviceDto existingDevice, DiscoveredAuxiliaryDeviceDto dto)
        {
            existingDevice.ErrorStatusDto = dto.ErrorStatusDto;
        }

        private static bool IsSameDevice(DiscoveredAuxiliaryDeviceDto existingDevice, DiscoveredAuxiliaryDeviceDto dto)
        {
            return existingDevice.SerialNumber == dto.SerialNumber;
        }

        private void AddDevice(DiscoveredAuxiliaryDeviceDto dto)
        {
            Devices.Add(dto);
        }

        private bool IsSearchCancelled()
        {
            return searchCancellationTokenSource != null && searchCancellationTokenSource.IsCancellationRequested;
        }

        private void CancelOngoingSearch()
        {
            Log.Debug("Canceling search");

            CancelToken(searchCancellationTokenSource);
        }

        private void CancelSubscription()
        {
            Log.Debug("Canceling subscription");

            CancelToken(subscriptionCancellationTokenSource);
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Removal of any other server is ignored; the null check covers removals that happen
            // before SubscribeAsync has created the source.
            if (e.ServerIds.Contains(serverId) && subscriptionCancellationTokenSource != null)
            {
                subscriptionCancellationTokenSource.Cancel();
            }
        }

        private static void CancelToken(CancellationTokenSource cancellationTokenSource)
        {
            // Skips a null source and one already cancelled, so the cancel paths can call this
            // more than once.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }
    }
}
