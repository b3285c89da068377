/*
 * Keeps a live list of discovered devices for one server. It subscribes to the server's discovery
 * result stream, starts network and demo-camera searches, and turns each streamed result into an
 * added, updated or ignored entry in Devices. SubscribeAsync has to run first: it sets ServerId,
 * which every search and cache call casts to the server DTO, and it creates the subscription token
 * whose cancellation also cancels any ongoing searches. The search methods only ask the server to
 * discover; the results arrive through OnDeviceDiscovered, which filters them on search state,
 * demo settings and the error handler before changing Devices. Three token sources, the
 * isRunningSearch flag and the owner view model are shared between the caller's thread, Task.Run
 * work and the result callback.
 */
using Client.Application.Hyperlink.Private;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Net;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Remoting;
using CA.Core.Text;
using Client.Application.Hyperlink;
using Client.Application.Settings;
using Client.Configuration.Discovery.Private.AddDevices.ErrorHandling;
using Client.Tabs;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using ApiModeDto = WindowsClientApi.DeviceHandling.Devices.ApiModeDto;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    using Telvonex.UI.Mvvm;

    [SingleInstance]
    internal class DeviceDiscoveryService : IDeviceDiscoveryService
    {
        private readonly ILog log = Telvonex.Core.Logging.Log.Create("DeviceDiscovery");
        private readonly IDeviceDiscoveryFacade discoveryFacade;
        private readonly ICredentialsService credentialsService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IServerInformationService serverInformationService;
        private readonly IErrorHandlerFactory errorHandlerFactory;
        private readonly IOpenWebBrowserService openWebBrowserService;
        private readonly IOpenTabService openTabService;
        private readonly IGeneralUserSettings generalUserSettings;
        /// <summary>
        /// Builds a device view model from its parameters. AddDevice treats an
        /// ObjectDisposedException from this factory as a reason to skip the device.
        /// </summary>
        private readonly Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider;

        /// <summary>
        /// Cancelled by Unsubscribe, or when this server is among those being removed. The callback
        /// registered in SubscribeAsync then cancels both searches as well.
        /// </summary>
        private CancellationTokenSource subscriptionCancellationTokenSource;
        /// <summary>
        /// Replaced at the start of each ExecuteSearchAsync run and null until the first one. While
        /// it is cancelled, non-demo fresh results are dropped.
        /// </summary>
        private CancellationTokenSource searchCancellationTokenSource;
        /// <summary>
        /// Replaced at the start of each demo search. It is cancelled by ExcludeDemoCamerasAsync
        /// and CancelOngoingSearch, and demo results are dropped once it is cancelled.
        /// </summary>
        private CancellationTokenSource demoCamerasSearchCancellationTokenSource;
        private ViewModelBase ownerViewModel;
        /// <summary>
        /// True from the start of ExecuteSearchAsync until its task finishes. While it is false,
        /// OnDeviceDiscovered ignores non-demo fresh results.
        /// </summary>
        private bool isRunningSearch;
        /// <summary>
        /// Makes the check for an existing device and the add a single step, so two results for the
        /// same device cannot both add an entry.
        /// </summary>
        private readonly object addDeviceLock = new object();

        public DeviceDiscoveryService(
            IDeviceDiscoveryFacade discoveryFacade,
            ICredentialsService credentialsService,
            ITiltOrientationService tiltOrientationService,
            IServerInformationService serverInformationService,
            IErrorHandlerFactory errorHandlerFactory,
            IOpenWebBrowserService openWebBrowserService,
            IOpenTabService openTabService,
            IGeneralUserSettings generalUserSettings,
            Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider)
        {
            this.discoveryFacade = discoveryFacade;
            this.credentialsService = credentialsService;
            this.tiltOrientationService = tiltOrientationService;
            this.serverInformationService = serverInformationService;
            this.errorHandlerFactory = errorHandlerFactory;
            this.openWebBrowserService = openWebBrowserService;
            this.openTabService = openTabService;
            this.generalUserSettings = generalUserSettings;
            this.deviceViewModelProvider = deviceViewModelProvider;
            // Created once and never replaced, so bindings to Devices remain valid across
            // subscriptions.
            Devices = new ConcurrentObservableCollection<IDiscoveredDeviceViewModel>();
        }

        public IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices { get; }

        public ServerId ServerId { get; private set; }

        public async Task SubscribeAsync(ServerId id)
        {
            // With an empty id nothing is hooked or created. A later Unsubscribe is still
            // harmless, because removing a handler that was never added does nothing and
            // CancelToken skips a null source.
            if (id == ServerId.Empty)
            {
                //// This controller has not selected a server yet
                return;
            }

            serverInformationService.ServerRemoving += ServerInformationService_ServerRemoving;
            ServerId = id;
            subscriptionCancellationTokenSource = new CancellationTokenSource();
            var ct = subscriptionCancellationTokenSource.Token;
            // Ties the searches to the subscription, so one cancel ends the result stream and both
            // searches.
            ct.Register(CancelOngoingSearch);

            try
            {
                // Each result the server pushes through this listener is handled by
                // OnDeviceDiscovered.
                var discovertListener = new RemoteResults<DiscoveredDeviceResultDto>(OnDeviceDiscovered);
                this.log.Debug("Subscribing to device discovery on server: {0}", id);
                // Stays awaited until the stream ends or ct is cancelled. Cancellation surfaces as
                // OperationCanceledException and is logged at info level instead of as a warning.
                await this.discoveryFacade.SubscribeAsync((ServerIdDto)id, discovertListener, ct);
            }
            catch (OperationCanceledException)
            {
                this.log.Info("Discovered cameras subscription canceled.");
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                this.log.Warn(x);
            }
        }

        public void Unsubscribe()
        {
            serverInformationService.ServerRemoving -= ServerInformationService_ServerRemoving;
            // Cancelling here also fires the registration made in SubscribeAsync, which stops both
            // searches.
            CancelSubscription();
        }

        public Task ExcludeDemoCamerasAsync()
        {
            this.log.Debug("Remove demo cameras from the device discovery");
            // Cancelled before the removal so that demo results still arriving are dropped by
            // OnDeviceDiscovered and do not add entries back.
            CancelToken(demoCamerasSearchCancellationTokenSource);
            return Task.Run(() =>
                {
                    // Runs on a thread-pool thread and removes every entry whose product type is
                    // the WebRTC demo type.
                    foreach (var device in Devices
                        .Where(device => device.Device.ProductType == ProductType.WebRtcDemo))
                    {
                        Devices.Remove(device);
                    }
                });
        }

        public async Task<bool> HasDemoCamerasAsync()
        {
            var hasDemoCameras = false;
            try
            {
                // A non-fatal failure is logged and leaves the result false, so an unreachable
                // server reads as having no demo cameras.
                hasDemoCameras = await this.discoveryFacade.HasDemoDevicesAsync((ServerIdDto)ServerId);
            }
            catch (Exception x) when (x.IsNotFatal())
            {
                this.log.Warn(x);
            }

            return hasDemoCameras;
        }

        public Task ExecuteDemoCamerasSearchAsync()
        {
            return Task.Run(async () =>
                {
                    this.log.Info("Start discovery of demo cameras");
                    try
                    {
                        // Each run creates a fresh source, so a cancel from an earlier exclusion
                        // does not block this search.
                        demoCamerasSearchCancellationTokenSource = new CancellationTokenSource();
                        var ct = demoCamerasSearchCancellationTokenSource.Token;
                        // Found demo devices arrive through OnDeviceDiscovered, not through this
                        // call's result.
                        await discoveryFacade.DiscoverDemoDevicesAsync((ServerIdDto)ServerId, ct);
                        this.log.Info("Finished discovery of demo cameras");
                    }
                    catch (OperationCanceledException)
                    {
                        //// Empty catch is intended
                    }
                    catch (Exception x) when (x.IsNotFatal())
                    {
                        this.log.Warn(x);
                    }
                });
        }

        public Task ExecuteSearchAsync(bool invalidateCache)
        {
            // Set before the task starts, so results that arrive at once are not dropped as coming
            // from no running search.
            isRunningSearch = true;

            if (generalUserSettings.IncludeDemoCamerasInDeviceDiscovery)
            {
                // Not awaited. The demo search has its own try/catch for cancellation and
                // non-fatal errors and runs alongside the network search.
                ExecuteDemoCamerasSearchAsync().CrashOnFaulted();
            }
            return Task.Run(async () =>
                {
                    this.log.Info("Start discovery of network devices");
                    try
                    {
                        searchCancellationTokenSource = new CancellationTokenSource();
                        var ct = searchCancellationTokenSource.Token;
                        // Without invalidation, the server's cached devices are shown first and
                        // discovery then runs with the cache kept. With invalidation, the list is
                        // filled only by streamed results.
                        if (!invalidateCache)
                        {
                            await AddCachedCamerasAsync(ct);
                        }

                        await discoveryFacade.DiscoverDevicesAsync((ServerIdDto)ServerId, invalidateCache, ct);
                    }
                    catch (OperationCanceledException)
                    {
                        //// Empty catch is intended
                    }
                    catch (Exception x) when (x.IsNotFatal())
                    {
                        this.log.Warn(x);
                    }
                    finally
                    {
                        // Reset however the search ends (completed, cancelled or failed). Fresh
                        // non-demo results that arrive later are ignored.
                        isRunningSearch = false;
                    }
                });
        }

        public void StopSearch()
        {
            // Cancels both the network and demo searches. isRunningSearch stays true until the
            // task ends, but IsSearchCanceled already gates results in that interval.
            CancelOngoingSearch();
        }

        public void SetOwnerViewModel(ViewModelBase viewModel)
        {
            // Passed into every new device's parameters. When it is an AddDeviceViewModel it is
            // also told about cache sync state and device updates.
            this.ownerViewModel = viewModel;
        }

        /// <summary>
        /// In sync means the same count and every server device present in Devices. Example: the
        /// server has 3 cached devices and Devices holds 3, one of which differs, so the check
        /// returns false.
        /// </summary>
        public async Task<bool> IsDeviceCacheInSyncWithServerAsync(CancellationToken ct)
        {
            var fromServer = await this.discoveryFacade.GetCachedDevicesOnServerAsync((ServerIdDto)ServerId, ct);

            if (fromServer.Count != Devices.Count())
            {
                //// If the count isn't the same it's obviously not in sync yet
                return false;
            }

            foreach (var newDeviceDto in fromServer)
            {
                ct.ThrowIfCancellationRequested();
                // Wraps the DTO so it can be compared with the Device held by each view model.
                var discoveredDevice = new DiscoveredDevice(newDeviceDto);

                if (!Devices.Contains(d => d.Device.Equals(discoveredDevice)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the server's cached devices into Devices, skipping any already listed. It goes
        /// through the same AddDevice path as streamed results.
        /// </summary>
        private async Task AddCachedCamerasAsync(CancellationToken ct)
        {
            var fromServer = await discoveryFacade.GetCachedDevicesOnServerAsync((ServerIdDto)ServerId, ct);

            var cachedDevices = fromServer.Select(newDeviceDto => new DiscoveredDevice(newDeviceDto));

            foreach (var discoveredCamera in cachedDevices)
            {
                if (!Devices.Contains(camera => camera.Device.Equals(discoveredCamera)))
                {
                    AddDevice(discoveredCamera);
                }
            }
        }

        private void CancelSubscription()
        {
            this.log.Debug("Cancelling subscription");
            CancelToken(subscriptionCancellationTokenSource);
        }

        private void CancelOngoingSearch()
        {
            this.log.Debug("Cancelling search");
            CancelToken(searchCancellationTokenSource);
            CancelToken(demoCamerasSearchCancellationTokenSource);
        }

        /// <summary>
        /// A null source, meaning that work never started, and an already cancelled source are both
        /// left alone.
        /// </summary>
        private static void CancelToken(CancellationTokenSource ct)
        {
            if (ct != null && !ct.IsCancellationRequested)
            {
                ct.Cancel();
            }
        }

        /// <summary>
        /// Applies a fixed order of gates: stale fresh results, demo rules, subscription state,
        /// error handling. Then it either updates an existing entry or adds a new one.
        /// </summary>
        private void OnDeviceDiscovered(DiscoveredDeviceResultDto result)
        {
            var discoveredDevice = new DiscoveredDevice(result.DiscoveredDeviceDto);

            this.log.Debug($"Received discovery result from server: {result.DiscoveryTypeDto} {result.ResultTypeDto} {result.DiscoveredDeviceDto.DeviceConnection}"
                           + Environment.NewLine + CreateDeviceLogText(discoveredDevice));

            // A non-demo fresh result that arrives when no search is running, or after the search
            // was cancelled, is ignored. Example: after a search finished, a FreshDevice result of
            // type CachedDevicesFound only marks the add-device view's cache as not in sync.
            if (discoveredDevice.ApiMode != ApiMode.Demo &&
                (!isRunningSearch || IsSearchCanceled()) &&
                result.DiscoveryTypeDto == DiscoveryTypeDto.FreshDevice)
            {
                if (result.ResultTypeDto == DiscoveryResultTypeDto.CachedDevicesFound &&
                    ownerViewModel is AddDeviceViewModel addDeviceViewModel)
                {
                    addDeviceViewModel.SetIsDeviceCacheInSync(false);
                }

                return;
            }

            // Demo results skip the search-running check. They depend only on the demo search not
            // being cancelled and on the user setting that includes demo cameras.
            if (discoveredDevice.ApiMode == ApiMode.Demo)
            {
                if (IsDemoCamerasSearchCanceled() ||
                    !generalUserSettings.IncludeDemoCamerasInDeviceDiscovery)
                {
                    return;
                }
            }

            // Once the subscription is cancelled, no result changes Devices.
            if (subscriptionCancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            // The handler is chosen by discovery type. A true result means it has dealt with this
            // result, and the list is left unchanged here.
            var errorHandled = errorHandlerFactory.GetErrorHandler(result.DiscoveryTypeDto).DisplayErrorMessage(Devices, discoveredDevice, result.ResultTypeDto);

            if (errorHandled)
            {
                return;
            }

            // Results for devices already added only refresh an existing entry. If none is listed,
            // nothing is added.
            if (result.IsAlreadyAdded)
            {
                this.log.Debug("Device found in cache - {0}", CreateDeviceLogText(discoveredDevice));
                var existingDevice = Devices.FirstOrDefault(device => device.Device.Equals(discoveredDevice));

                if (existingDevice != null)
                {
                    ApplyStatusChangesToOtherViewsIfApplicable(discoveredDevice, existingDevice);
                    existingDevice.Update(discoveredDevice);
                }
            }
            else
            {
                this.log.Debug("Add or update device - {0}", CreateDeviceLogText(discoveredDevice));
                // Only the check and the add are inside the lock. The update path below runs
                // outside it.
                lock (addDeviceLock)
                {
                    if (!Devices.Contains(device => device.Device.Equals(discoveredDevice)))
                    {
                        AddDevice(discoveredDevice);
                        return;
                    }
                }

                this.log.Debug("device exists, updating - {0}", CreateDeviceLogText(discoveredDevice));
                // Looked up again outside the lock. The null check covers an entry removed in
                // between, for example by ExcludeDemoCamerasAsync.
                var existingDevice = Devices.FirstOrDefault(device => device.Device.Equals(discoveredDevice));

                if (existingDevice == null)
                {
                    return;
                }

                // Status propagation runs before Update, as in the already-added branch above,
                // because the comparison needs the old status still held by the existing view model.
                ApplyStatusChangesToOtherViewsIfApplicable(discoveredDevice, existingDevice);
                existingDevice.Update(discoveredDevice);
                // The owner is notified only on this update path, not when a device is newly
                // added.
                if (ownerViewModel is AddDeviceViewModel addDeviceViewModel)
                {
                    addDeviceViewModel.RegisterDeviceUpdated();
                }

                // An authentication-required result marks the entry as verifying or setting
                // credentials, depending on discovery type. Other discovery types leave both flags
                // unchanged.
                if (result.ResultTypeDto == DiscoveryResultTypeDto.AuthenticationRequired)
                {
                    switch (result.DiscoveryTypeDto)
                    {
                        case DiscoveryTypeDto.VerifyCredentials:
                            existingDevice.IsVerifyingCredentials = true;
                            break;
                        case DiscoveryTypeDto.SetCredentials:
                            existingDevice.IsSettingCredentials = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a changed error status to the other entries that share this device's MAC address,
        /// so every view of one device shows the same problem.
        /// </summary>
        private void ApplyStatusChangesToOtherViewsIfApplicable(DiscoveredDevice discoveredDevice, IDiscoveredDeviceViewModel existingDevice)
        {
            if (HasStatusChangeApplicableToOtherViews(discoveredDevice, existingDevice))
            {
                var otherViews = GetOtherVideoViews(discoveredDevice.MacAddress, discoveredDevice.VideoViewToken);
                foreach (var videoView in otherViews)
                {
                    videoView.Update(discoveredDevice.ErrorStatusDto);
                }
            }
        }

        /// <summary>
        /// Compares four status flags. Example: existing HasInvalidCredentials false and new true
        /// gives true, so the other views are updated.
        /// </summary>
        private static bool HasStatusChangeApplicableToOtherViews(DiscoveredDevice discoveredDevice, IDiscoveredDeviceViewModel existingDevice)
        {
            var existingStatus = existingDevice.Device.ErrorStatusDto;
            var newStatus = discoveredDevice.ErrorStatusDto;
            return existingStatus.HasInvalidCredentials != newStatus.HasInvalidCredentials ||
                   existingStatus.IsCommunicationError != newStatus.IsCommunicationError ||
                   existingStatus.IsTiltOrientationNotSet != newStatus.IsTiltOrientationNotSet ||
                   existingStatus.IsFaultyDevice != newStatus.IsFaultyDevice;
        }

        private IEnumerable<IDiscoveredDeviceViewModel> GetOtherVideoViews(string macAddress, string videoViewToken)
        {
            // Same MAC address but a different video view token selects the other views of the
            // same physical device. The query is evaluated lazily when the caller enumerates it.
            var otherViews = Devices.Where(camera => camera.MacAddress == macAddress && camera.Device.VideoViewToken != videoViewToken);
            return otherViews;
        }

        private bool IsDemoCamerasSearchCanceled()
        {
            // A null source means the demo search never started, which counts as not cancelled.
            return demoCamerasSearchCancellationTokenSource != null && demoCamerasSearchCancellationTokenSource.IsCancellationRequested;
        }

        private bool IsSearchCanceled()
        {
            // A null source means no search has started yet, which counts as not cancelled.
            return searchCancellationTokenSource != null && searchCancellationTokenSource.IsCancellationRequested;
        }

        private void AddDevice(DiscoveredDevice discoveredDevice)
        {
            log.Trace($"Enter {discoveredDevice.DeviceConnection}");
            // Captures discoveredDevice, so the tab opened later uses this device's connection
            // details even if the entry was updated afterwards.
            Action<ServerId, string, string, bool> openUrlOfTab = (serverId, name, discoveryId, useIp) =>
                {
                    string addressString;

                    // O3c connections use the main address. Otherwise the hostname is used unless
                    // it is empty or useIp is set, for example an empty hostname falls back to the
                    // IP address.
                    if (discoveredDevice.DeviceConnection.IsO3c())
                    {
                        addressString = discoveredDevice.DeviceConnection.MainAddress;
                    }
                    else
                    {
                        addressString = string.IsNullOrEmpty(discoveredDevice.DeviceConnection.Hostname) || useIp
                            ? discoveredDevice.DeviceConnection.IpAddress
                            : discoveredDevice.DeviceConnection.Hostname;
                    }

                    var address =
                        HyperlinkHelper.ToHyperlink(discoveredDevice.ApiMode, addressString, discoveredDevice.DeviceConnection.MainPort, discoveredDevice.DeviceConnection.SecurityMode.IsHttps());

                    // An empty tab name falls back to the address string that was chosen.
                    if (string.IsNullOrEmpty(name))
                    {
                        name = addressString;
                    }

                    Uri uri;
                    // An address that does not form a valid Uri is logged, and no tab is opened.
                    try
                    {
                        uri = new Uri(address);
                    }
                    catch (UriFormatException ex)
                    {
                        log.Debug($"Could not create Uri from string. {ex}");
                        return;
                    }

                    openTabService.OpenDeviceWebPage(serverId, name, default(int?), uri, discoveredDevice.Model, ToApiModeDto(discoveredDevice.ApiMode), discoveryId, default(Guid));
                };

            var parameters = new DiscoveredDeviceParameters(discoveredDevice,
                                                            credentialsService.EditCredentials,
                                                            credentialsService.SetCredentialsAsync,
                                                            tiltOrientationService.SetTiltOrientation,
                                                            openUrlOfTab,
                                                            ownerViewModel);
            IDiscoveredDeviceViewModel viewModelAdd;

            try
            {
                // A disposed container or scope makes the provider throw. The device is then left
                // out of the list instead of failing the result callback.
                viewModelAdd = this.deviceViewModelProvider(parameters);
            }
            catch (ObjectDisposedException e)
            {
                log.Warn($"Could not add camera to devices list: {e}");
                return;
            }

            this.log.Debug($"Add to list of discovered devices: {CreateDeviceLogText(viewModelAdd.Device)}");
            // The display name is set from the discovered name before the entry becomes visible in
            // Devices.
            viewModelAdd.DisplayName = (CameraDisplayName)discoveredDevice.Name;
            Devices.Add(viewModelAdd);
        }

        private static string CreateDeviceLogText(DiscoveredDevice device)
        {
            return Format.Text("Mac address: {0}, Address: {1}:{2}, Model: {3}, Server: {4}",
                device.MacAddress,
                device.DeviceConnection.MainAddress, device.DeviceConnection.MainPort, device.Model,
                device.ServerId);
        }

        private void ServerInformationService_ServerRemoving(object sender, ServersChangedEventArgs e)
        {
            // Reacts only when the server being removed is this one. Cancelling here also cancels
            // the searches through the registration made in SubscribeAsync.
            if (e.ServerIds.Contains(ServerId))
            {
                subscriptionCancellationTokenSource?.Cancel();
            }
        }

        private static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            // Each ApiMode maps to the ApiModeDto of the same name, and any value not listed maps
            // to Unknown.
            switch (apiMode)
            {
                case ApiMode.Unknown:
                    return ApiModeDto.Unknown;
                case ApiMode.Telvonex:
                    return ApiModeDto.Telvonex;
                case ApiMode.Onvif:
                    return ApiModeDto.Onvif;
                case ApiMode.Mixed:
                    return ApiModeDto.Mixed;
                case ApiMode.Shelter:
                    return ApiModeDto.Shelter;
                case ApiMode.Demo:
                    return ApiModeDto.Demo;
                default:
                    return ApiModeDto.Unknown;
            }
        }
    }
}
