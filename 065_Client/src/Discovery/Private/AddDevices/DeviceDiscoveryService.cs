/*
 * Keeps a live, thread-safe collection of discovered-device view models for one server.
 * SubscribeAsync binds to the server's stream of discovery results, which the facade pushes into
 * OnDeviceDiscovered. ExecuteSearchAsync clears the list, optionally adds cached devices, and
 * starts a discovery pass whose results come back through that subscription. OnDeviceDiscovered
 * filters each result and then either adds a new entry or updates the matching one, with the error
 * status copied to sibling video views. SubscribeAsync must run before searching: it sets
 * ServerId, the default-name service and the subscription token source that the search and add
 * paths rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using CA.Core.Remoting;
using CA.Core.Text;
using Client.Common.Cameras;
using Client.Discovery.Private.AddDevices.ErrorHandling;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using Client.Configuration.Discovery.Private;
using Client.Configuration.Discovery.Private.AddDevices;

namespace Client.Discovery.Private.AddDevices
{
    internal class DeviceDiscoveryService : IDeviceDiscoveryService
    {
        private readonly ILog log = Log.Create("DeviceDiscovery");

        private readonly IDeviceDiscoveryFacade discoveryFacade;
        private readonly ICredentialsService credentialsService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IServerInformationService serverInformationService;
        private readonly IErrorHandlerFactory errorHandlerFactory;
        private readonly Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider;
        private readonly Func<ServerId, IDeviceDefaultNameService> deviceDefaultNameServiceProvider;
        /// <summary>
        /// Makes the exists-check and the add one atomic step, so two results for the same device
        /// arriving at once cannot both be added.
        /// </summary>
        private readonly object addDeviceLock = new object();
        private IDeviceDefaultNameService deviceDefaultNameService;
        /// <summary>
        /// Covers the server subscription; cancelling it also cancels the search through the
        /// registration in SubscribeAsync.
        /// </summary>
        private CancellationTokenSource subscriptionCancellationTokenSource;
        /// <summary>
        /// Replaced by each ExecuteSearchAsync run; StopSearch and subscription cancellation cancel
        /// whichever source is current.
        /// </summary>
        private CancellationTokenSource searchCancellationTokenSource;
        /// <summary>
        /// Handed to every view model created afterwards; devices added before SetOwnerViewModel
        /// receive null.
        /// </summary>
        private ViewModelBase ownerViewModel;

        public DeviceDiscoveryService(

            IDeviceDiscoveryFacade discoveryFacade,
            ICredentialsService credentialsService,
            ITiltOrientationService tiltOrientationService,
            IServerInformationService serverInformationService,
            IErrorHandlerFactory errorHandlerFactory,
            Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider,
            Func<ServerId, IDeviceDefaultNameService> deviceDefaultNameServiceProvider)
        {
            this.discoveryFacade = discoveryFacade;
            this.credentialsService = credentialsService;
            this.tiltOrientationService = tiltOrientationService;
            this.serverInformationService = serverInformationService;
            this.errorHandlerFactory = errorHandlerFactory;
            this.deviceViewModelProvider = deviceViewModelProvider;
            this.deviceDefaultNameServiceProvider = deviceDefaultNameServiceProvider;
            Devices = new ConcurrentObservableCollection<IDiscoveredDeviceViewModel>();
        }

        public IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices { get; }

        public ServerId ServerId { get; private set; }

        public async Task SubscribeAsync(ServerId id)
        {
            // An empty id leaves the service unsubscribed, with ServerId and the name service
            // unset.
            if (id == ServerId.Empty)
            {
                return;
            }

            serverInformationService.ServerRemoving += ServerInformationService_ServerRemoving;

            ServerId = id;
            deviceDefaultNameService = deviceDefaultNameServiceProvider(id);

            subscriptionCancellationTokenSource = new CancellationTokenSource();
            CancellationToken ct = subscriptionCancellationTokenSource.Token;
            // Stopping the subscription, whether by Unsubscribe or server removal, also stops any
            // running search.
            ct.Register(CancelOngoingSearch);

            try
            {
                // The remote result collection calls OnDeviceDiscovered once for each result the
                // server pushes.
                var httpDiscoveryResultCollection =
                    new RemoteResults<DiscoveredDeviceResultDto>(OnDeviceDiscovered);
                // Awaits until the subscription ends; cancellation is logged as info and other
                // non-fatal errors as warnings, so none of them reach the caller.
                await discoveryFacade.SubscribeAsync(id, httpDiscoveryResultCollection,
                    subscriptionCancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Discovered cameras subscription canceled.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }

        public void Unsubscribe()
        {
            serverInformationService.ServerRemoving -= ServerInformationService_ServerRemoving;
            CancelSubscription();
        }

        /// <summary>
        /// Runs on the thread pool, so the caller is not blocked while the list is cleared and the
        /// cache is loaded.
        /// </summary>
        public Task ExecuteSearchAsync(bool invalidateCache)
        {
            return Task.Run(async () =>
            {
                Log.Info("Start camera discovery");
                Devices.Clear();
                try
                {
                    searchCancellationTokenSource = new CancellationTokenSource();

                    // A cache-invalidating search skips the cached devices and passes the flag on
                    // to the facade.
                    if (!invalidateCache)
                    {
                        await AddCachedCamerasAsync();
                    }

                    await discoveryFacade.DiscoverDevicesAsync(ServerId, invalidateCache,
                        searchCancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    //SearchForCameras was canceled, do nothing
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn(e);
                }
            });
        }

        public void StopSearch()
        {
            CancelOngoingSearch();
        }

        public void SetOwnerViewModel(ViewModelBase viewModel)
        {
            ownerViewModel = viewModel;
        }

        /// <summary>
        /// Reads the cache using the subscription token, not the search token, so StopSearch does
        /// not interrupt this step.
        /// </summary>
        private async Task AddCachedCamerasAsync()
        {
            IList<NewDeviceDto> cachedCameras =
                await discoveryFacade.GetCachedDevicesOnServerAsync(ServerId, subscriptionCancellationTokenSource.Token);
            foreach (NewDeviceDto cameraInfo in cachedCameras)
            {
                var discoveredCamera = new DiscoveredDevice(cameraInfo);
                // Skips cached entries that IsSameDevice matches to a listed device, so cache and
                // live results do not duplicate.
                if (!Devices.Contains(camera => camera.Device.IsSameDevice(discoveredCamera)))
                {
                    AddDevice(discoveredCamera);
                }
            }
        }

        private void CancelSubscription()
        {
            Log.Debug("Cancelling subscription");
            CancelToken(subscriptionCancellationTokenSource);
        }

        private void CancelOngoingSearch()
        {
            Log.Debug("Cancelling search");
            CancelToken(searchCancellationTokenSource);
        }

        /// <summary>
        /// Safe for a null or already-cancelled source, so Cancel runs at most once per source.
        /// </summary>
        private static void CancelToken(CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }

        private void OnDeviceDiscovered(DiscoveredDeviceResultDto result)
        {
            // After StopSearch, plain discovery results are dropped, but results of other
            // discovery types, such as credential verification, are still handled.
            if (IsSearchCanceled() && result.DiscoveryTypeDto == DiscoveryTypeDto.Discovery)
            {
                return;
            }

            var discoveredDevice = new DiscoveredDevice(result.DiscoveredDeviceDto);

            if (subscriptionCancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            IErrorHandler errorHandler = errorHandlerFactory.GetErrorHandler(result.DiscoveryTypeDto);
            // The handler chosen for the discovery type may consume the result by showing an
            // error; in that case the list is not touched.
            if (errorHandler.DisplayErrorMessage(Devices, discoveredDevice, result.ResultTypeDto))
            {
                return;
            }

            // Results flagged IsAlreadyAdded are only logged, never added or updated.
            if (result.IsAlreadyAdded)
            {
                Log.Debug("Device found in cache - {0}", CreateDeviceLogText(discoveredDevice));
                return;
            }

            Log.Debug("Add or update device - {0}", CreateDeviceLogText(discoveredDevice));
            // Only the check and the add are locked; the update path below runs outside the lock.
            lock (addDeviceLock)
            {
                bool deviceExists = Devices.Contains(device => device.Device.IsSameDevice(discoveredDevice));
                if (!deviceExists)
                {
                    AddDevice(discoveredDevice);
                    return;
                }
            }

            Log.Debug("device exists, updating - {0}", CreateDeviceLogText(discoveredDevice));
            // The default name is recomputed so an update carries the current naming for this
            // device.
            discoveredDevice.Name = deviceDefaultNameService.GetDefaultName(discoveredDevice);
            IDiscoveredDeviceViewModel existingDevice =
                Devices.FirstOrDefault(device => device.Device.IsSameDevice(discoveredDevice));
            // The entry can disappear between the check and this lookup, for example when a new
            // search clears Devices, so a missing entry ends the update quietly.
            if (existingDevice == null)
            {
                return;
            }

            // Only the four error flags compared below are copied to other views that share the
            // MAC address; other changes affect only the matching entry.
            var statusChangeApplicableToOtherViews = HasStatusChangeApplicableToOtherViews(discoveredDevice, existingDevice);
            if (statusChangeApplicableToOtherViews)
            {
                var otherViews = GetOtherVideoViews(discoveredDevice.MacAddress, discoveredDevice.VideoViewToken);
                foreach (IDiscoveredDeviceViewModel otherView in otherViews)
                {
                    otherView.Update(discoveredDevice.ErrorStatusDto);
                }
            }

            existingDevice.Update(discoveredDevice);

            // The flag is only ever set here, never cleared, and only for a verified-credentials
            // result of a credential-verification request.
            bool isVerifyingCredentials = result.DiscoveryTypeDto == DiscoveryTypeDto.VerifyCredentials &&
                                          result.ResultTypeDto == DiscoveryResultTypeDto.CredentialsVerified;
            if (isVerifyingCredentials)
            {
                existingDevice.IsVerifyingCredentials = true;
            }
        }

        private static bool HasStatusChangeApplicableToOtherViews(DiscoveredDevice discoveredDevice,
            IDiscoveredDeviceViewModel existingDevice)
        {
            ErrorStatusDto old = existingDevice.Device.ErrorStatusDto;
            ErrorStatusDto newStatus = discoveredDevice.ErrorStatusDto;

            return old.HasInvalidCredentials != newStatus.HasInvalidCredentials
                || old.IsCommunicationError != newStatus.IsCommunicationError
                || old.IsTiltOrientationNotSet != newStatus.IsTiltOrientationNotSet
                || old.IsFaultyDevice != newStatus.IsFaultyDevice;
        }

        /// <summary>
        /// Picks every listed view with the same MAC address but a different video view token, that
        /// is, the sibling streams of the same physical device.
        /// </summary>
        private IEnumerable<IDiscoveredDeviceViewModel> GetOtherVideoViews(string macAddress, string videoViewToken)
        {
            return Devices.Where(camera => camera.MacAddress == macAddress
                && camera.Device.VideoViewToken != videoViewToken);
        }
        private bool IsSearchCanceled()
        {
            return searchCancellationTokenSource != null && searchCancellationTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Each view model gets the credentials and tilt-orientation editors as callbacks, plus the
        /// owner view model, and starts with the server's default name.
        /// </summary>
        private void AddDevice(DiscoveredDevice discoveredDevice)
        {
            log.Trace("Enter {0} useDigest={1}", discoveredDevice.CommunicationAddress, discoveredDevice.SupportsDigest);
            Log.Debug("Camera does not exists - {0}", CreateDeviceLogText(discoveredDevice));

            var parameters = new DiscoveredDeviceParameters(
                discoveredDevice,
                credentialsService.EditCredentials,
                tiltOrientationService.SetTiltOrientation,
                ownerViewModel);

            IDiscoveredDeviceViewModel viewModel = deviceViewModelProvider(parameters);

            viewModel.DisplayName = deviceDefaultNameService.GetDefaultName(discoveredDevice);
            Devices.Add(viewModel);
        }

        private static string CreateDeviceLogText(DiscoveredDevice device)
        {
            return Format.Text("Mac address: {0}, Address: {1}:{2}, Model: {3}, Server: {4}", device.MacAddress,
                device.CommunicationAddress, device.HttpPort, device.Model, device.ServerId);
        }

        /// <summary>
        /// Only removal of this service's own server cancels the subscription, which in turn
        /// cancels the search.
        /// </summary>
        private void ServerInformationService_ServerRemoving(object sender, ServersChangedEventArgs e)
        {
            if (e.ServerIds.Contains(ServerId))
            {
                subscriptionCancellationTokenSource?.Cancel();
            }
        }
    }
}
