/*
 * Builds and runs the on-screen-control menu for one camera or auxiliary device, from the feature
 * tree held in the device's OnScreenControls. A host binds a target through SetLiveModule,
 * SetCameraMapItem or SetAuxDeviceMapItem, which hook PropertyChanged, request a feature-state
 * refresh and build the menu. The menu is rebuilt on a pool thread whenever the controls, network
 * status or user privileges change, and MenuItemsUpdated reports each rebuild. Cache events fetch
 * fresh controls for the bound device. Running a menu command may open the input window for
 * user-configurable parameters, merges them with the fixed JSON parameters and sends the feature
 * through the facade.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Configuration.Server.UserPermission;
using Client.Management.Common.Devices;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Map;
using Client.Views.OnScreenControl.UI;
using Client.Views.OnScreenControl.UI.Parameters;
// UI and UI.Parameters hold two copies of the parameter view models; the behaviors use UI.Parameters
using RangeParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.RangeParameterViewModel;
using MultiOptionParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.MultiOptionParameterViewModel;
using CoordinateParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.CoordinateParameterViewModel;
using StringParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.StringParameterViewModel;
using LineParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.LineParameterViewModel;
using BoxParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.BoxParameterViewModel;
using PolygonParameterViewModel = Client.Views.OnScreenControl.UI.Parameters.PolygonParameterViewModel;
using CA.Core.Localization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.OnScreenControl;

namespace Client.Views.OnScreenControl
{
    public class OnScreenControlMenuItemService : IOnScreenControlMenuItemService
    {
        /// <summary>
        /// Feature name that, after a successful trigger, starts the input flow again for the same
        /// feature.
        /// </summary>
        private const string AddSpotTemperatureName = "addSpotTemperature";
        private readonly IOnScreenControlsFacade onScreenControlsFacade;
        private readonly IViewService viewService;
        private readonly ICacheService cacheService;
        private readonly IEventMessenger eventMessenger;
        private readonly IPreferredLanguageService preferredLanguageService;
        /// <summary>
        /// Used both as the menu store and as its lock; the list is cleared and refilled in place
        /// and never replaced, so readers locking on it always see one whole build.
        /// </summary>
        private readonly IList<MenuItemViewModel> menuItems;
        private readonly IImageConfigurationService imageConfigurationService;
        /// <summary>
        /// Serializes menu builds. The build recurses into subgroups while holding this lock, which
        /// works because Monitor locks are re-entrant on the same thread.
        /// </summary>
        private readonly object featuresLock = new object();
        /// <summary>
        /// Loaded for the device's server in CreateMenuItems before each build; HasPermission reads
        /// it during the build.
        /// </summary>
        private IUserPermissionCache userPermissionCache;
        private DeviceModel device;
        private CameraModel camera;
        private IViewModelBase hostViewModel;
        private OnScreenControlWindowViewModel onScreenControlWindowViewModel;
        /// <summary>
        /// When true, features with parameters that need a live image (shapes, coordinates) are
        /// left out of the menu.
        /// </summary>
        private bool isOnMap;

        public OnScreenControlMenuItemService(
            IOnScreenControlsFacade onScreenControlsFacade,
            IViewService viewService,
            ICacheService cacheService,
            IEventMessenger eventMessenger,
            IPreferredLanguageService preferredLanguageService,
            IImageConfigurationService imageConfigurationService)
        {
            this.onScreenControlsFacade = onScreenControlsFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
            this.eventMessenger = eventMessenger;
            this.preferredLanguageService = preferredLanguageService;
            this.imageConfigurationService = imageConfigurationService;
            menuItems = new List<MenuItemViewModel>();
        }

        public event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

        public event EventHandler<EventArgs> MenuItemsUpdated;

        /// <summary>
        /// The setter reads value.Device with no null check, so assigning null throws; device
        /// always follows the camera's device.
        /// </summary>
        public CameraModel Camera
        {
            get => camera;
            set
            {
                camera = value;
                device = value.Device;
            }
        }

        /// <summary>
        /// An offline or missing device yields an empty list even if a menu was built earlier;
        /// otherwise a copy is returned, so callers can enumerate it while a rebuild clears the
        /// stored list.
        /// </summary>
        public IList<MenuItemViewModel> GetMenuItems()
        {
            if (device == null || device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online)
            {
                return new List<MenuItemViewModel>();
            }

            lock (menuItems)
            {
                return menuItems.ToList();
            }
        }

        /// <summary>
        /// Camera is assigned before handlers are attached, because the handlers go on the device
        /// and camera it sets; the whole setup runs inside Log.Context.
        /// </summary>
        public void SetLiveModule(ILiveCameraViewModule model, IViewModelBase hostViewModel, CameraModel cameraModel)
        {
            Log.Context(() =>
            {
                this.hostViewModel = hostViewModel;
                onScreenControlWindowViewModel = model.OnScreenControlWindowViewModel;
                onScreenControlWindowViewModel.HostViewModel = hostViewModel;
                Camera = cameraModel;
                if (device != null)
                {
                    device.PropertyChanged += OnPropertyChanged;
                }

                camera.PropertyChanged += OnPropertyChanged;
                // Not awaited: the feature-state refresh runs alongside the menu build that
                // follows.
                _ = UpdateFeatureStatesAsync().CrashOnFaulted();
                CreateMenuItems();
                isOnMap = false;
            });
        }

        /// <summary>
        /// Same binding as the live path, but for a map, so features that need a live stream are
        /// filtered out.
        /// </summary>
        public void SetCameraMapItem(MapViewModel mapViewModel, CameraModel cameraModel)
        {

            hostViewModel = mapViewModel;
            onScreenControlWindowViewModel = mapViewModel.OnScreenControlWindowViewModel;
            Camera = cameraModel;
            if (device != null)
            {
                device.PropertyChanged += OnPropertyChanged;
            }

            camera.PropertyChanged += OnPropertyChanged;
            isOnMap = true;
            _ = UpdateFeatureStatesAsync().CrashOnFaulted();
            CreateMenuItems();
        }

        /// <summary>
        /// Binds a device with no camera. The channel filter then never applies, and Viewer-only
        /// features are denied because the PTZ-access check needs a camera.
        /// </summary>
        public void SetAuxDeviceMapItem(MapViewModel mapViewModel, DeviceModel deviceModel)
        {
            hostViewModel = mapViewModel;
            onScreenControlWindowViewModel = mapViewModel.OnScreenControlWindowViewModel;
            device = deviceModel;
            camera = null;
            if (device != null)
            {
                device.PropertyChanged += OnPropertyChanged;
            }

            isOnMap = true;
            _ = UpdateFeatureStatesAsync().CrashOnFaulted();
            CreateMenuItems();
        }

        /// <summary>
        /// Only detaches the handlers; device, camera and the current menu stay as they are.
        /// </summary>
        public void UnsetDevice()
        {
            if (device != null)
            {
                device.PropertyChanged -= OnPropertyChanged;
            }

            if (camera != null)
            {
                camera.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Does nothing when the device has no id or its feature tree has neither features nor
        /// groups.
        /// </summary>
        public async Task UpdateFeatureStatesAsync()
        {
            await Log.Context(async () =>
            {
                if (device?.Id == null || (device.OnScreenControls?.Features?.Any() != true && device.OnScreenControls?.FeatureGroups?.Any() != true))
                {
                    return;
                }

                try
                {
                    // The server id is cast to Guid and paired with the device id to address the
                    // device on the server.
                    await onScreenControlsFacade.UpdateFeatureStatesAsync(
                        new IdDto((Guid)device.ServerId, device.Id!.Value), CancellationToken.None);
                }
                catch (CommunicationException ex)
                {
                    Log.Warn($"Failed to update feature state on device {device?.Id}. {ex.Message}");
                    // A communication failure empties the menu and raises MenuItemsUpdated, so the
                    // host stops offering controls it cannot reach.
                    ClearMenuItems();
                }
            });
        }

        /// <summary>
        /// Pairs with UnsubscribeToOnScreenControlsCacheEvent; both pass the same method group, so
        /// the unsubscribe matches the earlier subscribe.
        /// </summary>
        public void SubscribeToOnScreenControlsCacheEvent()
        {
            eventMessenger.Subscribe<OnScreenControlsCacheEventArgs>(HandleUpdateEvent);
        }

        public void UnsubscribeToOnScreenControlsCacheEvent()
        {
            eventMessenger.Unsubscribe<OnScreenControlsCacheEventArgs>(HandleUpdateEvent);
        }

        private void HandleUpdateEvent(OnScreenControlsCacheEventArgs e)
        {
            // Bridges the synchronous messenger callback to the async handler without awaiting it.
            _ = HandleCacheUpdateEventAsync(e).CrashOnFaulted();
        }

        private async Task HandleCacheUpdateEventAsync(OnScreenControlsCacheEventArgs e)
        {
            // Skips events for other devices. A null DeviceIds makes the comparison null rather
            // than false, so such an event is treated as applying to every device: for device 7,
            // DeviceIds {3, 7} or null proceed, and {3} returns.
            if (device?.Id == null || e.DeviceIds?.Contains(device.Id.Value) == false)
            {
                return;
            }

            try
            {
                var language = preferredLanguageService.TryGetPreferredLanguage();
                var response = await onScreenControlsFacade.GetOnScreenControlsAsync(
                    new IdDto((Guid)device.ServerId, device.Id!.Value), language);
                // Replaces the device's feature tree with the converted response, in the user's
                // preferred language when one is found.
                device.OnScreenControls = DtoDoConverter.ConvertToDeviceFeatureGroup(response);
            }
            catch (CommunicationException ex)
            {
                Log.Warn($"Failed to handle cache update event for device {device?.Id}. {ex.Message}");
            }
        }

        /// <summary>
        /// The build runs on a pool thread under the menuItems lock; the event is raised after the
        /// lock is released, with null event args.
        /// </summary>
        private Task CreateMenuItemsAsync(DeviceFeatureGroup featureRoot)
        {
            return Task.Run(() =>
            {
                lock (menuItems)
                {
                    menuItems.Clear();
                    ((List<MenuItemViewModel>)menuItems).AddRange(GetFeatureGroupAsMenuItem(featureRoot, false));
                }

                MenuItemsUpdated?.Invoke(this, null);
            });
        }

        /// <summary>
        /// Turns one feature group into menu items, recursing into its subgroups; userInstalled is
        /// passed down unchanged and only changes the telemetry label.
        /// </summary>
        private IList<MenuItemViewModel> GetFeatureGroupAsMenuItem(DeviceFeatureGroup featureGroup, bool userInstalled)
        {
            lock (featuresLock)
            {
                var menuItems = new List<MenuItemViewModel>();
                foreach (var feature in featureGroup.Features)
                {
                    if (isOnMap)
                    {
                        if (feature.Parameters.Any(NeedsLiveStream))
                        {
                            continue;
                        }
                    }

                    // Channel filter: feature channels count from 1 and video tokens from 0. With
                    // token "1", a feature on channel 2 is kept and one on channel 1 is skipped. A
                    // missing or non-numeric token, or a feature with no channel, disables the
                    // filter.
                    if (feature.Channel != null &&
                        int.TryParse(camera?.VideoView?.Token, out var channelInt) &&
                        feature.Channel != channelInt + 1)
                    {
                        continue;
                    }

                    if (HasPermission(feature.Users) && ValidateRequirements(feature.VmsRequirements))
                    {
                        // A feature with exactly one user-configurable parameter becomes a submenu
                        // with one direct command per option. The test looks at the first
                        // parameter of the whole list, not the first configurable one, so the
                        // MultiOption must come first.
                        if (feature.Parameters.Count(IsUserConfigurable) == 1 &&
                            feature.Parameters.First().ParameterType is ParameterType.MultiOption)
                        {
                            var items = CreateDirectDeviceFeatureMenuItems(feature, userInstalled);
                            var groupMenuItem = new MenuItemViewModel(
                                feature.NiceName,
                                items,
                                feature.Info);

                            menuItems.Add(groupMenuItem);
                            continue;
                        }


                        // All other features get one command that may open the input window with
                        // the view models built from their parameters.
                        ICommand command = new RelayCommandAsync(TriggerOnScreenControlAsync);
                        var groupParameter = new OnScreenControlCommandParameter(OnScreenControlsInputs(feature), feature);
                        var menuItem = new MenuItemViewModel(
                            feature.NiceName,
                            userInstalled ? UserInteractionTelemetryResources.UserInstalledFeature : feature.Name,
                            command,
                            groupParameter,
                            feature.Info);
                        menuItems.Add(menuItem);
                    }
                }

                // Subgroups that end up empty after filtering are left out, so no empty submenus
                // appear.
                foreach (var subFeatureGroup in featureGroup.FeatureGroups)
                {
                    var subMenuItems = GetFeatureGroupAsMenuItem(subFeatureGroup, userInstalled);
                    if (!subMenuItems.Any())
                    {
                        continue;
                    }

                    var groupMenuItem = new MenuItemViewModel(
                        subFeatureGroup.NiceName,
                        subMenuItems,
                        null);

                    menuItems.Add(groupMenuItem);
                }

                return menuItems;
            }
        }

        /// <summary>
        /// The four JSON kinds are sent as they are and never shown to the user; every other kind
        /// counts as user-configurable.
        /// </summary>
        private static bool IsUserConfigurable(ParameterBase parameter)
        {
            return parameter.ParameterType != ParameterType.JsonContext &&
                   parameter.ParameterType != ParameterType.JsonFixed &&
                   parameter.ParameterType != ParameterType.JsonToggleState &&
                   parameter.ParameterType != ParameterType.JsonKeyOnly;
        }

        /// <summary>
        /// Shape and coordinate parameters are drawn on the live image, so a map has nowhere to
        /// enter them.
        /// </summary>
        private static bool NeedsLiveStream(ParameterBase parameter)
        {
            return parameter.ParameterType == ParameterType.Box ||
                   parameter.ParameterType == ParameterType.Coordinate ||
                   parameter.ParameterType == ParameterType.Line ||
                   parameter.ParameterType == ParameterType.Polygon ||
                   parameter.ParameterType == ParameterType.JsonCoordinate;
        }

        /// <summary>
        /// The first matching role decides: with users {Operator, Viewer}, only CanManageSystem
        /// counts and the camera's PTZ access is never checked. A list with none of the three roles
        /// gives false.
        /// </summary>
        private bool HasPermission(IList<UserTypeDto> users)
        {
            if (users.Contains(UserTypeDto.Admin))
            {
                return userPermissionCache.Permissions.CanEditViews;
            }

            if (users.Contains(UserTypeDto.Operator))
            {
                return userPermissionCache.Permissions.CanManageSystem;
            }

            if (users.Contains(UserTypeDto.Viewer))
            {
                return camera?.UserPrivileges.HasPtzAccess == true;
            }

            return false;
        }

        /// <summary>
        /// A null list, an empty list or a list of only null or empty strings passes; any non-empty
        /// requirement rejects the feature.
        /// </summary>
        private static bool ValidateRequirements(IEnumerable<string> requirements)
        {
            if (requirements == null)
            {
                return true;
            }

            return requirements.All(string.IsNullOrEmpty);
        }

        /// <summary>
        /// Makes one menu item per option value. Each item carries its own copy of the feature with
        /// that value preselected and no input view models, so triggering it goes straight to the
        /// device.
        /// </summary>
        private IList<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(DeviceFeature feature, bool userInstalled)
        {
            var items = new List<MenuItemViewModel>();

            var multiOption = feature.Parameters.First(p => p.ParameterType == ParameterType.MultiOption) as MultiOptionParameter;
            var parametersList = multiOption?.Values ?? new List<MultiOptionValue>();

            foreach (var value in parametersList)
            {
                ICommand command = new RelayCommandAsync(TriggerOnScreenControlDirectAsync);

                // Add all nonmultioption parameters
                var parameters = new List<ParameterBase>();
                // The caller only gets here when the MultiOption is the sole user-configurable
                // parameter, so every other parameter is one of the four JSON kinds below. Each is
                // sent as it is.
                foreach (var parameter in feature.Parameters.Where(p => p.ParameterType != ParameterType.MultiOption))
                {
                    switch (parameter.ParameterType)
                    {
                        case ParameterType.JsonFixed:
                            parameters.Add(parameter);
                            break;
                        case ParameterType.JsonContext:
                            parameters.Add(parameter);
                            break;
                        case ParameterType.JsonKeyOnly:
                            parameters.Add(parameter);
                            break;
                        case ParameterType.JsonToggleState:
                            parameters.Add(parameter);
                            break;
                    }
                }

                // Add specific multioption value
                if (multiOption?.Clone() is MultiOptionParameter multiValue)
                {
                    multiValue.SelectedValue = value.Name;
                    parameters.Add(multiValue);
                }

                // A new DeviceFeature gives each item its own parameter list; every other field is
                // taken from the original feature.
                var commandParameter = new OnScreenControlCommandParameter(null, new DeviceFeature(
                    feature.Users,
                    feature.Name,
                    feature.NiceName,
                    feature.Info,
                    feature.Channel,
                    feature.RequestType,
                    feature.RequestPayload,
                    feature.JsonTemplate,
                    feature.VmsHints,
                    feature.VmsRequirements,
                    feature.Response,
                    feature.RequestUrl,
                    parameters));

                var item = new MenuItemViewModel(
                    value.NiceName,
                    userInstalled ? "User installed feature" : feature.Name,
                    command,
                    commandParameter);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Builds one input view model for each user-facing parameter kind. JSON kinds and other
        /// kinds fall to the default branch and get no input.
        /// </summary>
        private static IList<OnScreenControlParameterViewModelBase> OnScreenControlsInputs(DeviceFeature feature)
        {
            var inputs = new List<OnScreenControlParameterViewModelBase>();
            foreach (var parameter in feature.Parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Range:
                        inputs.Add(new RangeParameterViewModel(parameter as RangeParameter));
                        break;
                    case ParameterType.MultiOption:
                        inputs.Add(new MultiOptionParameterViewModel(parameter as MultiOptionParameter));
                        break;
                    case ParameterType.String:
                        inputs.Add(new StringParameterViewModel(parameter as StringParameter));
                        break;
                    case ParameterType.Coordinate:
                        inputs.Add(new CoordinateParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.JsonCoordinate:
                        inputs.Add(new CoordinateParameterViewModel(parameter as JsonCoordinateParameter));
                        break;
                    case ParameterType.Line:
                        inputs.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        inputs.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        inputs.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                    default:
                        break;
                }
            }

            return inputs;
        }

        /// <summary>
        /// Shared by the device and camera subscriptions; only the three names that change what the
        /// menu shows trigger a rebuild.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(DeviceModel.OnScreenControls) &&
                e.PropertyName != nameof(DeviceModel.NetworkStatus) &&
                e.PropertyName != nameof(CameraModel.UserPrivileges))
            {
                return;
            }

            CreateMenuItems();
        }

        /// <summary>
        /// Clears instead of building when there is no device, the server id is empty, the tree is
        /// missing or empty, or the device is offline.
        /// </summary>
        private void CreateMenuItems()
        {
            DeviceFeatureGroup featureRoot = device?.OnScreenControls;
            if (device == null ||
                device.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty ||
                featureRoot == null ||
                device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online ||
                (featureRoot.FeatureGroups?.Any() != true &&
                 featureRoot.Features?.Any() != true))
            {
                ClearMenuItems();
                return;
            }

            try
            {
                // Permissions are looked up per server; if no cache exists for it, the menu is
                // cleared rather than built without permission data.
                userPermissionCache = cacheService.GetCache<IUserPermissionCache>(device.ServerId);
            }
            catch (CacheNotFoundException ex)
            {
                Log.Warn("Menu cache not found. {0}", ex.Message);
                ClearMenuItems();
                return;
            }

            _ = CreateMenuItemsAsync(featureRoot).CrashOnFaulted();
        }

        private void ClearMenuItems()
        {
            lock (menuItems)
            {
                menuItems.Clear();
            }

            MenuItemsUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Sends one feature to the device. Only a plaintext response with a Url hint is passed on
        /// through ResponseRetrieved; after any trigger the feature states are refreshed.
        /// </summary>
        private async Task TriggerAsync(DeviceFeature feature)
        {
            if (device?.Id == null)
            {
                Log.Info("No id on device");
                return;
            }

            try
            {
                // A device that went offline after the menu was built makes the trigger end
                // silently.
                if (device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online)
                {
                    return;
                }

                var featureDto = DtoDoConverter.ConvertToFeatureDto(feature);
                var result = await onScreenControlsFacade.TriggerOnScreenControlAsync(
                    new IdDto((Guid)device.ServerId, device.Id!.Value), featureDto, CancellationToken.None);
                if (result.IsResponse && result is { VmsHint: ResponseVmsHintDto.Url, Type: ResponseValueTypeDto.Plaintext })
                {
                    ResponseRetrieved?.Invoke(this, new OnScreenControlResponseEventArgs(new OnScreenControlResponse(result.Value, feature.NiceName)));
                }

                await UpdateFeatureStatesAsync();

                if (feature.Name == AddSpotTemperatureName)
                {
                    // The inputs are rebuilt from the feature's current Parameters, which
                    // TriggerOnScreenControlAsync has just set to the values entered before, so
                    // the window opens again for another entry.
                    var newParameter = new OnScreenControlCommandParameter(OnScreenControlsInputs(feature), feature);
                    await TriggerOnScreenControlAsync(newParameter);
                }
            }
            catch (Exception ex) when (ExceptionExtensions.IsNotFatal(ex))
            {
                Log.Warn("Failed to get response {0}", ex);
            }
        }

        private async Task TriggerOnScreenControlDirectAsync(object parameter)
        {
            var feature = ((OnScreenControlCommandParameter)parameter).Feature;
            await TriggerAsync(feature);
        }

        /// <summary>
        /// Ignored while the input window is already open, so a second click cannot start a
        /// parallel entry.
        /// </summary>
        private async Task TriggerOnScreenControlAsync(object parameter)
        {
            if (onScreenControlWindowViewModel?.IsOpen ?? false)
            {
                return;
            }

            var onScreenControlCommandParameter = (OnScreenControlCommandParameter)parameter;
            var feature = onScreenControlCommandParameter.Feature;
            // The JSON parameters are saved before Parameters is overwritten, since the user's
            // values replace the list.
            var jsonParameters = feature.Parameters.Where(p => !IsUserConfigurable(p)).ToList();
            IList<ParameterBase> parameters = new List<ParameterBase>();
            // Without a window or without input view models, parameters stays empty and only the
            // saved JSON parameters are sent.
            if (onScreenControlWindowViewModel != null && onScreenControlCommandParameter.Parameters.Any())
            {
                onScreenControlWindowViewModel.InputViewModels = onScreenControlCommandParameter.Parameters;
                onScreenControlWindowViewModel.HostViewModel = hostViewModel;
                if (feature.Parameters.Any(p => p.ParameterType == ParameterType.JsonCoordinate))
                {
                    // The rotation is set only for JsonCoordinate features, so the window can map
                    // clicks on the image to the device's orientation.
                    await SetImageRotationAsync();
                }

                viewService.Show<OnScreenControlInputWindow>(hostViewModel, onScreenControlWindowViewModel);
                try
                {
                    parameters = await onScreenControlWindowViewModel.OpenAsync();
                }
                catch (OperationCanceledException ex)
                {
                    Log.Warn("Triggering of on screen control canceled {0}", ex);
                    return;
                }
            }

            // This changes the feature held by the menu item's command parameter, so the next
            // trigger of the same item starts from these values.
            feature.Parameters = parameters;
            foreach (var param in jsonParameters)
            {
                feature.Parameters.Add(param);
            }

            await TriggerAsync(feature);
        }

        /// <summary>
        /// Copies the camera's rotation and mirroring into the input window; it does nothing
        /// without a camera id, a window or an image configuration.
        /// </summary>
        private async Task SetImageRotationAsync()
        {
            if (camera.Id == null || onScreenControlWindowViewModel == null)
            {
                return;
            }

            var imageConfig = await imageConfigurationService.GetImageConfigurationAsync(
                device.ServerId,
                (int)camera.Id,
                CancellationToken.None);

            if (imageConfig == null)
            {
                return;
            }

            // With auto rotation enabled the automatic angle is used, otherwise the fixed
            // ImageRotation value.
            onScreenControlWindowViewModel.ImageRotation = Convert.ToBoolean(
                imageConfig.Settings.IsAutoRotationEnabled, System.Globalization.CultureInfo.CurrentCulture) ? 
                    imageConfig.Settings.AutoRotation :
                    imageConfig.Settings.ImageRotation.Value;

            onScreenControlWindowViewModel.IsMirrored = imageConfig.Settings.IsMirrorImageEnabled;
        }
    }
}
