/*
 * Runs a tab that shows live license plate reads for the camera chosen in the navigation tree.
 * Choosing a camera view clears the list and, while the tab is loaded, moves the event
 * subscription to that camera's device. Loading, unloading, navigation and a server reconnect all
 * start or stop that subscription through one cancellation source. Incoming reads become result
 * rows, capped at 3000. The go-to command switches to playback and moves the timeline to a read's
 * time, and the tab name follows the camera name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Remoting;
using CA.Core.Telemetering;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Management.Common.Devices;
using Client.Properties;
using Client.Themes.Svg;
using Client.Views;
using Client.Views.Cameras;
using Client.Views.Tab;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;
using Client.Tabs.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Video.LicensePlate;

namespace Client.LicensePlate
{
    public sealed class LicensePlateTabViewModel : NavigationTabViewModelBase
    {
        /// <summary>
        /// Factory applied to every incoming read in OnNewLicensePlate.
        /// </summary>
        private readonly Func<LicensePlateDto, LicensePlateResultModel> resultProvider;
        private readonly ICameraCacheService cameraCache;
        private readonly ILicensePlateFacade licensePlateFacade;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Camera from the last camera view navigated to; its Device is what gets subscribed.
        /// </summary>
        private CameraModel cameraModel;
        /// <summary>
        /// True between OnLoaded and OnUnloaded. Navigation subscribes only while this is set, and
        /// OnLoaded covers a camera that was chosen earlier.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Every path cancels, disposes and clears this source before creating another, so at most
        /// one subscription token is live.
        /// </summary>
        private CancellationTokenSource cts;

        public ConcurrentObservableCollection<LicensePlateResultModel> LicensePlatesResultItems { get; } =
            new ConcurrentObservableCollection<LicensePlateResultModel>();

        /// <summary>
        /// Selection used by GoToCommand when no row is passed as the parameter.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();


        public LicensePlateTabViewModel(
            ICameraNavigationGroupPlugin cameraNavigationGroupPlugin,
            Func<LicensePlateDto, LicensePlateResultModel> resultProvider,
            INavigationHotkeyService navigationHotkeyService,
            IAggregatedTimelineViewModel aggregatedTimelineViewModel,
            IDispatcherService dispatcherService,
            IUserPermissionsCacheService permissionsCache,
            ICameraCacheService cameraCache,
            IServerInformationService serverInformationService,
            INavigationViewModel navigationViewModel,
            IViewModelService viewModelService,
            IBreadcrumbBarViewModel breadcrumbBarViewModel,
            IGeneralUserSettings generalUserSettings,
            ILicensePlateFacade licensePlateFacade,
            ITelemetryConfigurationService telemetryConfigurationService,
            Client.Common.UI.Customization.ICustomizationClientSettings clientSettings) :
            base(
                navigationHotkeyService,
                aggregatedTimelineViewModel,
                dispatcherService,
                permissionsCache,
                viewModelService,
                breadcrumbBarViewModel,
                generalUserSettings,
                navigationViewModel,
                telemetryConfigurationService,
                clientSettings)
        {
            this.resultProvider = resultProvider;
            this.cameraCache = cameraCache;
            this.licensePlateFacade = licensePlateFacade;
            this.serverInformationService = serverInformationService;
            IconTemplateKey = IconKeys.LicensePlateIconTemplate;
            // Only camera navigation is used; view and hotspot navigation are turned off.
            NavigationConfiguration.IsViewNavigationEnabled = false;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            // The camera tree lists only cameras whose capabilities support license plates.
            cameraNavigationGroupPlugin.CameraFilter = c => c.Capabilities.SupportsLicencePlate;
            // Enabled when a row is passed directly, or when exactly one row is selected; with two
            // rows selected and no parameter, it is disabled.
            GoToCommand = new RelayCommand(GoToRecording, o => o != null || SelectedItems.Count == 1);
            cameraNavigationGroupPlugin.ForceServerRoot = true;
            SetNavigationPlugins(new[] { cameraNavigationGroupPlugin });
        }

        public override TabIdentifier Identifier => TabIdentifier.LicensePlate;

        public override string TelemetryName => UserInteractionTelemetryResources.LicensePlate;

        public override string AutomationId => "license_plate";

        public ICommand GoToCommand { get; }

        public override ViewBase NavigatedView
        {
            get => base.NavigatedView;
            set
            {
                // Setting the same view again keeps the current rows and subscription.
                if (NavigatedView == value)
                {
                    return;
                }

                // The previous view's subscription stops even when the new view is not a camera.
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
                if (value is CameraViewModel cameraViewModel)
                {
                    // Null when the view has no frame or no camera; RegisterLicensePlateEvent then
                    // only cancels.
                    cameraModel = cameraViewModel.ViewFrame?.Camera;
                    // Before the tab loads, the camera is only remembered, and OnLoaded subscribes
                    // later.
                    if (isLoaded)
                    {
                        RegisterLicensePlateEvent(cameraModel?.Device);
                    }

                    // Reads from the previous camera are dropped, and every binding, including
                    // Name, is refreshed.
                    LicensePlatesResultItems.Clear();
                    NotifyAllPropertiesChanged();
                }

                base.NavigatedView = value;
            }
        }

        public override string HelpTopic => string.Empty;

        /// <summary>
        /// Computed on each read; tab-added and cache-flush handlers raise the change notification
        /// for it.
        /// </summary>
        public string Name => GetTabName();

        public override void OnTabAdded()
        {
            base.OnTabAdded();
            // Removed again in OnTabRemoved, so the cache keeps no handler for a removed tab.
            cameraCache.FlushPerformed += UpdateViewTabName;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            cameraCache.FlushPerformed -= UpdateViewTabName;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            isLoaded = true;

            //In case LPR is the first tab, which means it will be default selected when user
            //log on for the first time. We need to set true, because by default it is set false.
            UpdateTreeViewMode(false, true);

            // Subscribes for a camera chosen before load, and listens for reconnects only while
            // the tab is loaded.
            RegisterLicensePlateEvent(cameraModel?.Device);
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
            isLoaded = false;
            // Stops the live subscription; a later OnLoaded starts a new one.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        /// <summary>
        /// Always cancels the previous subscription first, so a null device leaves nothing running.
        /// </summary>
        private void RegisterLicensePlateEvent(DeviceModel device)
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
            if (device == null)
            {
                return;
            }

            cts = new CancellationTokenSource();
            var ct = cts.Token;
            //fire and forget
            SubscribeToLicensePlateEventAsync(device, ct).FailOnFaulted();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a change into Connected from any other state resubscribes. Connected to
            // Connected, or Connected to any other state, returns here.
            if (e.PreviousConnectionState == ServerConnectionState.Connected ||
                e.NewConnectionState != ServerConnectionState.Connected)
            {
                return;
            }

            RegisterLicensePlateEvent(cameraModel?.Device);
        }

        private async Task SubscribeToLicensePlateEventAsync(DeviceModel device, CancellationToken ct)
        {
            // A device without an id gets no subscription.
            if (device.Id == null)
            {
                return;
            }

            try
            {
                // Each read delivered through the remote results calls OnNewLicensePlate.
                await licensePlateFacade.SubscribeToLicensePlateEventAsync(new IdDto((Guid)device.ServerId, device.Id.Value),
                    new RemoteResults<LicensePlateDto>(OnNewLicensePlate), ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal failures are logged as warnings and not rethrown.
                Log.Warn(e.Message);
            }
        }

        private string GetTabName()
        {
            // Name priority: the navigated view's frame name, then the initial camera's cached
            // name, then the default tab text.
            if (NavigatedView != null)
            {
                return NavigatedView.LayoutItem?.ViewFrame?.Name ??
                       Resources.NewTabItem_LicensePlate;
            }

            if (NavigationConfiguration.InitialCameraId != null)
            {
                return cameraCache.FindCamera(NavigationConfiguration.InitialCameraId)?.Name ??
                       Resources.NewTabItem_LicensePlate;
            }

            return Resources.NewTabItem_LicensePlate;
        }

        private void GoToRecording(object o)
        {
            var licensePlateResult = o as LicensePlateResultModel ??
                                     SelectedItems.FirstOrDefault() as LicensePlateResultModel;

            if (licensePlateResult == null)
            {
                return;
            }

            // Switches to playback when needed, then jumps the timeline to the read's timestamp.
            if (!IsPlaybackMode)
            {
                IsPlaybackMode = true;
            }

            AggregatedTimelineViewModel.GoToPosition(licensePlateResult.Timestamp);
        }

        private void OnNewLicensePlate(LicensePlateDto dto)
        {
            LicensePlatesResultItems.Add(resultProvider(dto));
            // Up to 3000 rows nothing is removed; the 3001st add removes one row, bringing the
            // count back to 3000.
            if (LicensePlatesResultItems.Count <= 3000)
            {
                return;
            }

            //To prevent memory leak, only keep a few thousand license plates in cache
            var oldestItem = LicensePlatesResultItems.OrderBy(r => r.Timestamp).First();
            LicensePlatesResultItems.Remove(oldestItem);
        }

        private void UpdateViewTabName(object sender, FlushPerformedEventArgs e)
        {
            // Raised after each camera cache flush, so a renamed camera updates the tab name.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }
    }
}
