/*
 * Drives the add-devices page. It runs device discovery for the server chosen in the
 * server-selection control, shows the devices found and hands the installable ones to the add
 * wizard. OnLoaded attaches handlers, subscribes the discovery service to server events and may
 * start a search. OnUnloaded stops any search, unsubscribes and detaches the same handlers, so the
 * two must stay paired. The device list lives in the discovery service rather than here, and a
 * non-empty selection narrows what Install sends to the wizard. Server switches and reconnects
 * re-subscribe, and once the wizard closes, devices judged installed are removed from the list.
 */
namespace Client.Discovery.Private
{
    using CA.Core.Properties;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using CA.Core.FeatureToggling;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.Workspace;
    using Client.Discovery.Private.AddDevices;
    using Client.Discovery.Private.AddDevices.Wizard;
    using Client.Properties;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
    using Client.Configuration.Discovery.Private.AddDevices;
    using IAddDeviceManuallyService = Client.Discovery.Private.AddDevices.IAddDeviceManuallyService;
    using IDeviceDiscoveryService = Client.Discovery.Private.AddDevices.IDeviceDiscoveryService;
    using IDiscoveryViewModel = Client.Configuration.Discovery.IDiscoveryViewModel;
    using ConfigureItemSortOrder = Client.Configuration.Tab.ConfigureItemSortOrder;
    using ConfigureItemId = Client.Configuration.Tab.ConfigureItemId;
    using IStandardConfigurationItem = Client.Configuration.Tab.IStandardConfigurationItem;
    using ProductionStatus = WindowsClientApi.Common.ProductionStatus;
    using UserInteractionTelemetryResources = Client.Common.Telemetering.UserInteractionTelemetryResources;

    /// <summary>
    /// Single page instance shared across visits; the discovery service keeps its device list
    /// between loads, so OnLoaded decides whether a new search is needed. It is the add-devices page of both ACS
    /// starts: the configuration workspace's (Order) and the configuration tab's (NavigationId).
    /// </summary>
    [SingleInstance]
    [AcsOnly]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Design",
        "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "Don't dispose cancellation token sources.")]
    internal class AddDeviceViewModel : DeviceConfigurationItemBase, IDiscoveryViewModel, IStandardConfigurationItem
    {
        /// <summary>
        /// True from IndicateSearchInitialized until SearchAsync's finally block or StopSearch
        /// runs; while it is true, OnDeviceCollectionChanged leaves ShowNoCamerasText alone.
        /// </summary>
        public bool IsSearching
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Set true only when a search ends with an empty list, or on a collection change while no
        /// search runs; starting a search and adding manually both clear it.
        /// </summary>
        public bool ShowNoCamerasText
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Built by UpdateFoundOrSelectedDevicesText from either the selection count or the found
        /// count, together with the installable count.
        /// </summary>
        public string FoundOrSelectedDevicesText
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Starts as the plain add label and switches to the multiple-device label whenever at
        /// least one device is installable.
        /// </summary>
        public string InstallText
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ICommand StopSearchCommand { get; }

        /// <summary>
        /// Owns the device list and the ServerId it was found for, and both outlive each visit to
        /// the page, which is why OnLoaded compares that ServerId with the selected server.
        /// </summary>
        private readonly IDeviceDiscoveryService deviceDiscoveryService;
        private readonly IAddDeviceManuallyService addDeviceManuallyService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Builds the wizard view model from the WizardState that Install fills in.
        /// </summary>
        private readonly Func<WizardState, IAddWizardViewModel> addWizardProvider;
        private readonly IViewService viewService;

        public AddDeviceViewModel(
            IDeviceDiscoveryService deviceDiscoveryService,
            IAddDeviceManuallyService addDeviceManuallyService,
            IServerInformationService serverInformationService,
            Func<WizardState, IAddWizardViewModel> addWizardProvider,
            IViewService viewService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel)
        {
            this.deviceDiscoveryService = deviceDiscoveryService;
            this.addDeviceManuallyService = addDeviceManuallyService;
            this.serverInformationService = serverInformationService;
            this.addWizardProvider = addWizardProvider;
            this.viewService = viewService;

            ServerSelectionViewModel = serverSelectionControlViewModel;
            ServerSelectionViewModel.HasPermission = this.HasAccess;

            // The search button always bypasses the cache; searches started on load or on a server
            // change keep it.
            this.SearchCommand = new RelayCommandAsync(this.SearchAgainAsync);
            this.FindByIpCommand = new RelayCommandAsync(this.FindByIPAsync);
            this.SelectedItems = new ObservableCollection<object>();
            this.StopSearchCommand = new RelayCommand(this.StopSearch);
            // Can execute only while at least one device passes GetInstallableDevices;
            // OnDeviceCollectionChanged calls InvalidateRequerySuggested so this is checked again
            // as devices arrive or leave.
            this.InstallCommand = new RelayCommand(
                p => this.Install(),
                o => this.GetInstallableDevices().Any());
            this.InstallText = Resources.DiscoveryViewModel_Add;
        }

        public override string HelpIdentifier => "add_devices.html";

        public override string Title => Resources.Configuration_Title_AddDevices;

        public override string ToolTip => Resources.Configuration_AddDevices_ToolTip;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.DeviceDiscovery;

        public string HelpTopic => "add-devices";

        public string AutomationId => "add_devices_config_item";

        public string TelemetryName => UserInteractionTelemetryResources.AddDevice;

        public ProductionStatus ProductionStatus => ProductionStatus.Undefined;

        public string IconTemplateKey => this.IconTemplate;

        public ConfigureItemId NavigationId => ConfigureItemId.DeviceDiscovery;

        public int WebPageOrderId => 0;

        /// <summary>
        /// Set by OnNavigatedTo and cleared by OnNavigatedFrom; nothing else changes it.
        /// </summary>
        public bool IsNavigatedTo { get; private set; }

        public bool IsActive { get; set; }

        public Guid TabId { get; set; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => this.Get<IConfigServerSelectionControlViewModel>();
            private set => this.Set(value);
        }

        /// <summary>
        /// Returns the service's collection, so devices found on an earlier visit are still listed
        /// on the next load.
        /// </summary>
        public IConcurrentObservableCollection<IDiscoveredDeviceViewModel> Devices => this.deviceDiscoveryService.Devices;

        public ObservableCollection<object> SelectedItems
        {
            get => this.Get<ObservableCollection<object>>();
            set => this.Set(value);
        }

        public ICommand InstallCommand { get; }

        public ICommand FindByIpCommand { get; }

        public ICommand SearchCommand { get; }

        /// <summary>
        /// Every handler attached here is detached in OnUnloaded; the instance is reused, so
        /// skipping that would add another copy of each handler on every later load.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            this.Devices.CollectionChanged += this.OnDeviceCollectionChanged;
            this.SelectedItems.CollectionChanged += this.SelectedItemsOnCollectionChanged;
            this.UpdateFoundOrSelectedDevicesText();
            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnSelectedServerChanging;
            this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;
            this.deviceDiscoveryService.SetOwnerViewModel(this);

            // Execute initial search if the device collection is empty of the server id has changed
            var searchOnLoad = this.deviceDiscoveryService.ServerId != this.ServerSelectionViewModel.SelectedServerId ||
                          !this.deviceDiscoveryService.Devices.Any();

            // Subscribe to events sent by the server
            this.deviceDiscoveryService.SubscribeAsync(this.ServerSelectionViewModel.SelectedServerId).Catch()
                .Exception<System.ServiceModel.CommunicationException>(NotifySearchFailed).FailOnFaulted();

            this.UpdateFoundOrSelectedDevicesText();

            // searchOnLoad was decided before SubscribeAsync was started. Example: coming back
            // with the same server and five kept devices skips the search and shows them as they
            // are, while a different server or an empty list starts a search that keeps the cache.
            if (searchOnLoad)
            {
                // Start the discovery
                this.SearchAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Navigation only toggles IsNavigatedTo; the navigating-from and tab-removing callbacks
        /// always return true, so leaving or closing is never held up here.
        /// </summary>
        public void OnNavigatedTo(bool initial) => this.IsNavigatedTo = true;

        public Task<bool> OnNavigatingFromAsync(bool isForced = false) => Task.FromResult(true);

        public void OnNavigatedFrom(bool initial) => this.IsNavigatedTo = false;

        public Task<bool> OnTabRemovingAsync(bool isForced = false) => Task.FromResult(true);

        public void OnTabRemoved()
        {
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // StopSearch does nothing when no search is running, so it can be called
            // unconditionally before unsubscribing.
            this.StopSearch();
            this.deviceDiscoveryService?.Unsubscribe();

            if (this.Devices != null)
            {
                this.Devices.CollectionChanged -= this.OnDeviceCollectionChanged;
            }

            if (this.SelectedItems != null)
            {
                this.SelectedItems.CollectionChanged -= this.SelectedItemsOnCollectionChanged;
            }

            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnSelectedServerChanging;

            if (this.serverInformationService != null)
            {
                this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;
            }

            // The selection is emptied on leave, so the next visit starts with none and Install
            // falls back to every installable device.
            this.SelectedItems?.Clear();
        }

        private Task SearchAgainAsync()
        {
            return this.SearchAsync(true);
        }

        private void IndicateSearchInitialized()
        {
            this.ShowNoCamerasText = false;
            this.IsSearching = true;
        }

        /// <summary>
        /// A CommunicationException is only logged. Any other exception still propagates, but only
        /// after finally has reset IsSearching and set ShowNoCamerasText from whether the list
        /// ended up empty.
        /// </summary>
        private async Task SearchAsync(bool invalidateCache = false)
        {
            this.SelectedItems.Clear();
            this.IndicateSearchInitialized();
            Log.Info("Start camera discovery");
            try
            {
                await this.deviceDiscoveryService.ExecuteSearchAsync(invalidateCache);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                NotifySearchFailed(e);
            }
            finally
            {
                this.IsSearching = false;
                this.ShowNoCamerasText = !this.Devices.Any();
                Log.Info("End camera discovery");
            }
        }

        private async Task FindByIPAsync()
        {
            // Passes this view model and the selected server id to the manual-add service, then
            // hides the no-cameras text whatever that service did.
            await this.addDeviceManuallyService.ExecuteAddManuallyAsync(this, this.ServerSelectionViewModel.SelectedServerId);
            this.ShowNoCamerasText = false;
        }

        private void StopSearch()
        {
            if (this.IsSearching)
            {
                this.IsSearching = false;
                this.deviceDiscoveryService.StopSearch();
            }
        }

        /// <summary>
        /// Only logs a warning; it serves failed searches as well as failed subscribe and
        /// server-change calls.
        /// </summary>
        private static void NotifySearchFailed(Exception exception)
        {
            Log.Warn("Search failed {0}", exception);
        }

        private void UpdateFoundOrSelectedDevicesText()
        {
            if (!this.deviceDiscoveryService.Devices.Any())
            {
                this.FoundOrSelectedDevicesText = string.Empty;
            }

            // Example: 4 devices found, none selected, one with an error status: the found text is
            // formatted with (4, 3) and InstallText with 3; with 0 installable, InstallText falls
            // back to the plain add label.
            var installableDevicesCount = this.GetInstallableDevices().Count();

            if (this.SelectedItems.Any())
            {
                this.FoundOrSelectedDevicesText = Resources.SetupWizard_SelectedDevices.FormatUI(this.SelectedItems.Count, installableDevicesCount);
            }
            else
            {
                this.FoundOrSelectedDevicesText = Resources.SetupWizard_FoundDevices.FormatUI(this.deviceDiscoveryService.Devices.Count, installableDevicesCount);
            }
            this.InstallText = installableDevicesCount == 0
                ? Resources.DiscoveryViewModel_Add
                : Resources.DiscoveryViewModel_Add_Multiple.FormatUI(installableDevicesCount);
        }

        /// <summary>
        /// A non-empty selection takes priority over the full list, and either way devices whose
        /// status has an error or an unset tilt orientation are left out. The result is lazy and is
        /// evaluated again on each enumeration, and Cast throws on enumeration if the selection
        /// holds anything other than IDiscoveredDeviceViewModel.
        /// </summary>
        private IEnumerable<IDiscoveredDeviceViewModel> GetInstallableDevices()
        {
            if (this.SelectedItems.Any())
            {
                return this.SelectedItems.Cast<IDiscoveredDeviceViewModel>().Where(c => !c.Device.ErrorStatusDto.HasError && !c.Device.ErrorStatusDto.IsTiltOrientationNotSet);
            }

            return this.Devices.Where(c => !c.Device.ErrorStatusDto.HasError && !c.Device.ErrorStatusDto.IsTiltOrientationNotSet);
        }

        private void Install()
        {
            // Materialised once, so removing entries from Devices below can't change the set being
            // iterated, and the wizard and the cleanup both work on the same devices.
            var listOfDevicesToInstall = this.GetInstallableDevices().ToList();
            // Cameras and other devices go into separate lists on the wizard state, split by
            // IsCamera.
            var state = new WizardState(this.ServerSelectionViewModel.SelectedServerId)
            {
                Cameras = listOfDevicesToInstall.Where(d => d.IsCamera).ToList(),
                Devices = listOfDevicesToInstall.Where(d => !d.IsCamera).ToList()
            };

            var wizardViewModel = this.addWizardProvider(state);
            this.viewService.ShowDialog<AddWizardView>(this, wizardViewModel);
            // State is read straight after ShowDialog returns, so the wizard's outcome must
            // already be written into it by then.
            this.SelectedItems.Clear();

            // If installation started and was then canceled, every device sent to the wizard is
            // dropped from the list, installed or not; otherwise only the devices IsInstalled
            // confirms are removed.
            if (state.IsInstallationStartedAndCanceled)
            {
                foreach (var device in listOfDevicesToInstall)
                {
                    this.Devices.Remove(device);
                }

                return;
            }

            foreach (var device in listOfDevicesToInstall.Where(c => IsInstalled(c, state.Result)))
            {
                this.Devices.Remove(device);
            }
        }

        /// <summary>
        /// Order matters: the old subscription is dropped before subscribing to the new server,
        /// then the selection and counts are reset and a search runs that keeps the cache. Any
        /// non-fatal exception from subscribing or searching is logged, not rethrown.
        /// </summary>
        private async Task ChangeServerAsync(ServerId serverId)
        {
            try
            {
                this.deviceDiscoveryService.Unsubscribe();
                await this.deviceDiscoveryService.SubscribeAsync(serverId);

                this.SelectedItems.Clear();
                this.IndicateSearchInitialized();
                this.UpdateFoundOrSelectedDevicesText();
                await this.SearchAsync();
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                NotifySearchFailed(exception);
            }
        }

        /// <summary>
        /// A null result means nothing counts as installed. A non-camera counts only if
        /// DeviceResults has an entry with its MAC address whose result is DeviceAdded; a missing
        /// entry or missing list gives false. A camera counts only if at least one camera was added
        /// and its MAC is in none of the three failure lists; example: three cameras, two added,
        /// one listed in CamerasNotConfigured, so that one stays in the list.
        /// </summary>
        private static bool IsInstalled(IDiscoveredDeviceViewModel device, InstallationResult result)
        {
            if (result == null)
            {
                return false;
            }

            if (!device.IsCamera)
            {
                return result.DeviceResults?
                           .FirstOrDefault(d => d.MacAddress == device.MacAddress)
                           ?.Result == WindowsClientApi.DeviceHandling.Devices.DeviceOperationResult.DeviceAdded;
            }

            if (result.CamerasSuccessfullyAdded <= 0)
            {
                return false;
            }

            return !result.CamerasNotConnectedToDrive.Contains(f => f.MacAddress == device.MacAddress) &&
                   !result.CamerasNotAdded.Contains(f => f.MacAddress == device.MacAddress) &&
                   !result.CamerasNotConfigured.Contains(f => f.MacAddress == device.MacAddress);
        }

        private void OnDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // During a search the no-cameras text stays hidden, and SearchAsync's finally sets it
            // once the search ends.
            if (!this.IsSearching)
            {
                this.ShowNoCamerasText = !this.Devices.Any();
            }

            this.UpdateFoundOrSelectedDevicesText();
            CommandManager.InvalidateRequerySuggested();
        }

        private void SelectedItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this.UpdateFoundOrSelectedDevicesText();
        }

        private void OnSelectedServerChanging(object sender, ServerSelectionChangedEventArgs e)
        {
            // Takes the server id from the selection view model, not from the event arguments.
            this.ChangeServerAsync(this.ServerSelectionViewModel.SelectedServerId).FailOnFaulted();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Acts only on a change into Connected, so repeated Connected notices don't
            // re-subscribe; unsubscribing first keeps a single subscription, and no new search is
            // started.
            if (e.CurrentState == ServerConnectionState.Connected && e.PreviousState != ServerConnectionState.Connected)
            {
                // the connection has been reestablished, re-subscribe
                this.deviceDiscoveryService.Unsubscribe();
                this.deviceDiscoveryService.SubscribeAsync(this.ServerSelectionViewModel.SelectedServerId)
                    .FailOnFaulted();
            }
        }
    }
}
