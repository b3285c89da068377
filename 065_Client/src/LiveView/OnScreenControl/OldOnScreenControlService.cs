/*
 * Turns a device's on-screen control feature tree into a menu of commands, filtered by user
 * permissions, and sends the chosen feature to the device's server. A host must be set first,
 * either a camera view frame or a map item. That step stores the device, subscribes to its
 * property changes and builds the menu. Building runs on a worker task that refills menuItems
 * under its lock and then raises MenuItemsUpdated; GetMenuItems hands out copies. Commands either
 * open the input window for user values or send a preset option directly, and temporary string
 * responses are passed on through ResponseRetrieved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.OnScreenControl.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.MapItems;
using Client.LiveView.Views.UI;
using Client.Management.Common.Devices;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.OnScreenControl;
using ParameterType = Client.Views.OnScreenControl.ParameterType;

namespace Client.LiveView.OnScreenControl
{
    public class OldOnScreenControlService : IOldOnScreenControlService
    {
        /// <summary>
        /// Held for the whole recursive build. Recursive calls take it again, which Monitor allows,
        /// and because the build runs while the menuItems lock is held, GetMenuItems callers also
        /// wait for it.
        /// </summary>
        private readonly object featuresLock = new object();
        private readonly IOnScreenControlsFacade onScreenControlsFacade;
        private readonly IViewService viewService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Fetched for the device's server on each rebuild; HasPermission reads it, so it must be
        /// set before any build.
        /// </summary>
        private IUserPermissionCache userPermissionCache;
        /// <summary>
        /// The device whose features form the menu; replaced by each Set call and read again by
        /// triggers when an entry is clicked.
        /// </summary>
        private DeviceModel device;
        private IViewModelBase hostViewModel;
        private OnScreenControlWindowViewModel onScreenControlWindowViewModel;

        public OldOnScreenControlService(IOnScreenControlsFacade onScreenControlsFacade, IViewService viewService,
            ICacheService cacheService)
        {
            this.onScreenControlsFacade = onScreenControlsFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
            menuItems = new List<MenuItemViewModelBase>();
        }

        /// <summary>
        /// Only assigned here as a List and afterwards only cleared and refilled, which the List
        /// cast in CreateMenuItemsAsync depends on.
        /// </summary>
        private IList<MenuItemViewModelBase> menuItems;

        public event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;
        public event EventHandler<EventArgs> MenuItemsUpdated;

        /// <summary>
        /// Returns a copy made under the lock, so callers can enumerate it while a rebuild runs. A
        /// missing or disconnected device yields an empty list even if built items remain.
        /// </summary>
        public IList<MenuItemViewModelBase> GetMenuItems()
        {
            if (device == null || device.NetworkStatus != NetworkStatus.Connected)
                return new List<MenuItemViewModelBase>();

            lock (menuItems)
            {
                return menuItems.ToList();
            }
        }

        /// <summary>
        /// Remembers the frame as host for the input window, takes the device from its camera,
        /// subscribes to its changes and builds the menu at once.
        /// </summary>
        public void SetCameraViewModel(CameraViewFrameViewModel newCameraViewFrameViewModel)
        {
            hostViewModel = newCameraViewFrameViewModel;
            onScreenControlWindowViewModel = newCameraViewFrameViewModel.OnScreenControlWindowViewModel;
            device = newCameraViewFrameViewModel.Camera.Device;
            device.PropertyChanged += OnPropertyChanged;

            CreateMenuItems();
        }

        /// <summary>
        /// Only aux-device and camera map items are accepted; any other item type returns before
        /// any state is changed.
        /// </summary>
        public void SetMapItemViewModel(MapViewFrameViewModel mapViewModel, MapItemViewModelBase mapItemViewModel)
        {
            var auxDeviceMapItemViewModel = mapItemViewModel as AuxDeviceMapItemViewModel;
            var cameraMapItemViewModel = mapItemViewModel as CameraMapItemViewModel;
            if (cameraMapItemViewModel == null && auxDeviceMapItemViewModel == null)
                return;

            hostViewModel = mapViewModel;
            onScreenControlWindowViewModel = mapViewModel.OnScreenControlWindowViewModel;
            if (auxDeviceMapItemViewModel != null)
                device = auxDeviceMapItemViewModel.ViewFrame.Device;
            if (cameraMapItemViewModel != null)
                device = cameraMapItemViewModel.ViewFrame.Camera.Device;

            device.PropertyChanged += OnPropertyChanged;

            CreateMenuItems();
        }

        /// <summary>
        /// Stops rebuilds driven by the current device; the device reference and the built items
        /// are kept.
        /// </summary>
        public void UnsetDevice()
        {
            if (device != null)
                device.PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>
        /// Runs on the thread pool so the caller does not wait. The event is raised after the lock
        /// is released and carries null event args.
        /// </summary>
        private Task CreateMenuItemsAsync(DeviceFeatureGroup featureRoot)
        {
            return Task.Run(() =>
                {
                    lock (menuItems)
                    {
                        menuItems.Clear();
                        ((List<MenuItemViewModelBase>)menuItems).AddRange(GetFeatureGroupAsMenuItem(featureRoot));
                    }

                    MenuItemsUpdated?.Invoke(this, null);
                }
            );
        }

        /// <summary>
        /// Walks the group depth-first: its own features first, in list order, then one submenu per
        /// child group. Example: a group with feature F and child group G holding feature H yields
        /// [F, G with child H]. A child group whose features are all filtered out adds nothing.
        /// </summary>
        private IList<MenuItemViewModelBase> GetFeatureGroupAsMenuItem(DeviceFeatureGroup featureGroup)
        {
            lock (featuresLock)
            {
                var list = new List<MenuItemViewModelBase>();
                foreach (var cameraFeature in featureGroup.Features)
                {
                    // A feature is listed only if the user's role permission matches and its VMS
                    // requirement is empty.
                    if (!HasPermission(cameraFeature.Users) || !ValidRequirements(cameraFeature.VmsRequirement)) continue;

                    // Exactly one user-editable parameter, with the first parameter of the whole
                    // list being a multi-option, turns the feature into a submenu with one entry
                    // per option, so no input window is needed.
                    if (cameraFeature.Parameters.Count(IsUserConfigurable) == 1 &&
                        cameraFeature.Parameters.First().ParameterType == ParameterType.MultiOption)
                    {
                        var subMenu = CreateDirectDeviceFeatureMenuItems(cameraFeature);

                        var sub =
                            new CameraMenuItemViewModel(cameraFeature.NiceName, null, null, false, null, null, subMenu)
                            {
                                ToolTip = cameraFeature.Info
                            };
                        list.Add(sub);
                    }
                    else
                    {
                        // Every other feature gets one entry whose command may open the input
                        // window. Its input view models are created once per build and reused on
                        // each click.
                        ICommand command =
                            new RelayCommandAsync(TriggerOnScreenControlAsync);

                        var parameter =
                            new OnScreenControlCommandParameter(CreateOnScreenControlInputs(cameraFeature), cameraFeature);


                        var menuItem = new CameraMenuItemViewModel(cameraFeature.NiceName, command, parameter)
                        {
                            ToolTip = cameraFeature.Info
                        };
                        list.Add(menuItem);
                    }
                }

                foreach (var cameraFeatureGroup in featureGroup.FeatureGroups)
                {
                    var subMenuItems = GetFeatureGroupAsMenuItem(cameraFeatureGroup);
                    // Child groups with no visible items are left out, so no empty submenu is
                    // shown.
                    if (subMenuItems.Any())
                    {
                        var subMenu = new CameraMenuItemViewModel(cameraFeatureGroup.NiceName, null, null, false, null,
                            null, subMenuItems);

                        list.Add(subMenu);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// If Operator is listed, CanEditViews alone decides, even when Admin is also listed.
        /// Otherwise Admin must be listed and CanManageSystem held; a feature listing neither role
        /// is hidden.
        /// </summary>
        private bool HasPermission(IList<UserTypeDto> users)
        {
            if (users.Contains(UserTypeDto.Operator))
                return userPermissionCache.Permissions.CanEditViews;
            return users.Contains(UserTypeDto.Admin) && userPermissionCache.Permissions.CanManageSystem;
        }

        /// <summary>
        /// Only a null or empty requirement passes, so any feature that states a requirement is
        /// hidden.
        /// </summary>
        private static bool ValidRequirements(string requirement)
        {
            return string.IsNullOrEmpty(requirement);
        }

        /// <summary>
        /// Builds one menu entry per option value. Each entry holds its own feature copy with the
        /// feature's JSON parameters and a cloned choice parameter preset to that value.
        /// </summary>
        private IList<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(DeviceFeature feature)
        {
            var retval = new List<MenuItemViewModel>();
            // The caller has already checked that the first parameter is a multi-option, so First
            // finds one here.
            var option = feature.Parameters.First(p => p.ParameterType == ParameterType.MultiOption) as MultiOptionParameter;

            foreach (var val in option.Values)
            {
                // Each option gets its own command object, and all of them call the direct
                // trigger.
                ICommand command =
                    new RelayCommandAsync(TriggerOnScreenControlDirectAsync);
                var jsonParameters = new List<ParameterBase>();
                // Only JSON fixed, context and key-only parameters are carried over; other
                // non-option types are dropped. Example: [JsonFixed A, Range R, MultiOption M with
                // values x and y] gives entries x and y, each holding [A, M with x or y selected].
                foreach (var p in feature.Parameters.Where(p => p.ParameterType != ParameterType.MultiOption))
                {
                    switch (p.ParameterType)
                    {
                        case ParameterType.JsonFixed:
                            jsonParameters.Add(p);
                            break;
                        case ParameterType.JsonContext:
                            jsonParameters.Add(p);
                            break;
                        case ParameterType.JsonKeyOnly:
                            jsonParameters.Add(p);
                            break;
                    }
                }

                // Copy multioption parameter and add value
                var parameter = option.Clone() as MultiOptionParameter;
                // The value's Name is what gets sent; its NiceName labels the menu entry.
                parameter.SelectedValue = val.Name;
                jsonParameters.Add(parameter);

                // Passes no input view models because nothing is asked. A new DeviceFeature
                // carries the reduced parameter list, leaving the source feature's list unchanged.
                var cmdParameter = new OnScreenControlCommandParameter(null,
                    new DeviceFeature(feature.Users,
                        feature.Name,
                        feature.NiceName,
                        feature.Info,
                        feature.RequestType,
                        feature.RequestPayload,
                        feature.JsonTemplate,
                        feature.VmsHint,
                        feature.VmsRequirement,
                        feature.Response,
                        feature.RequestUrl,
                        jsonParameters));

                retval.Add(new CameraMenuItemViewModel(val.NiceName, command, cmdParameter));
            }

            return retval;
        }

        /// <summary>
        /// Maps each editable parameter type to its input view model. JSON types, and any type not
        /// listed, get none, so a feature with only JSON parameters opens no window. The
        /// coordinate, line, box and polygon inputs all take a ShapeParameter.
        /// </summary>
        private static IList<OnScreenControlParameterViewModelBase> CreateOnScreenControlInputs(DeviceFeature feature)
        {
            IList<OnScreenControlParameterViewModelBase> list = new List<OnScreenControlParameterViewModelBase>();

            foreach (var parameter in feature.Parameters)
                switch (parameter.ParameterType)
                {
                    case ParameterType.Range:
                        list.Add(new RangeParameterViewModel(parameter as RangeParameter));
                        break;
                    case ParameterType.MultiOption:
                        list.Add(new MultiOptionParameterViewModel(parameter as MultiOptionParameter));
                        break;
                    case ParameterType.String:
                        list.Add(new StringParameterViewModel(parameter as StringParameter));
                        break;
                    case ParameterType.Coordinate:
                        list.Add(new CoordinateParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Line:
                        list.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        list.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        list.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                }

            return list;
        }

        /// <summary>
        /// Only changes to the feature tree or to the connection state rebuild the menu; other
        /// device property changes are ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "OnScreenControls" && e.PropertyName != "NetworkStatus")
                return;

            CreateMenuItems();
        }

        /// <summary>
        /// Builds only for a connected device on a known server that has at least one feature or
        /// group. Every other case clears the menu and notifies listeners.
        /// </summary>
        private void CreateMenuItems()
        {
            var features = device?.OnScreenControls;

            if (device != null &&
                device.ServerId != ServerId.Empty &&
                features != null &&
                (features.FeatureGroups?.Any() == true || features.Features?.Any() == true) &&
                device.NetworkStatus == NetworkStatus.Connected)
            {
                try
                {
                    // The permission cache is per server. If it is missing, the menu is cleared
                    // rather than built without permission data.
                    userPermissionCache = cacheService.GetCache<IUserPermissionCache>(device.ServerId);
                }
                catch (CacheNotFoundException ex)
                {
                    Log.Warn("No features created, {0}", ex);
                    ClearMenuItems();
                    return;
                }

                // The device holds the newer Views.OnScreenControl model; this service builds on its own
                // generation, so the features go through their contract form.
                CreateMenuItemsAsync(DtoDoConverter.ConvertToDeviceFeatureGroup(global::Client.Views.OnScreenControl.DtoDoConverter.ConvertToFeatureGroupDto(features))).FailOnFaulted();
            }
            else
            {
                ClearMenuItems();
            }
        }

        /// <summary>
        /// Raises MenuItemsUpdated even when the list was already empty.
        /// </summary>
        private void ClearMenuItems()
        {
            lock (menuItems)
            {
                menuItems.Clear();
            }
            MenuItemsUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Sends the feature with the device's server id and device id and no cancellation.
        /// Non-fatal errors are logged rather than thrown, so a failed click leaves the command
        /// usable.
        /// </summary>
        private async Task TriggerAsync(DeviceFeature feature)
        {
            if (!device.Id.HasValue)
            {
                Log.Info("No id on device");
                return;
            }

            try
            {
                if (device == null || device.NetworkStatus != NetworkStatus.Connected)
                    return;

                var featureDto = DtoDoConverter.ConvertToFeatureDto(feature);
                var response =
                    await
                        onScreenControlsFacade.TriggerOnScreenControlAsync((ServerIdDto)device.ServerId, device.Id.Value, featureDto, System.Threading.CancellationToken.None);

                // Only a response flagged as a temporary on-screen string is shown; all other
                // responses are discarded.
                if (response.IsResponse && response.VmsHint == ResponseVmsHintDto.OnScreenTemporary &&
                    response.Type == ResponseValueTypeDto.String)
                    ResponseRetrieved?.Invoke(this,
                        new OnScreenControlResponseEventArgs(new OnScreenControlResponse(response.Value,
                            feature.NiceName)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to get response {0}", ex);
            }
        }

        /// <summary>
        /// Used by option entries, whose feature already carries the selected option, so it is sent
        /// unchanged.
        /// </summary>
        private async Task TriggerOnScreenControlDirectAsync(object parameter)
        {
            var directParameter = (OnScreenControlCommandParameter)parameter;
            var feature = directParameter.Feature;
            await TriggerAsync(feature);
        }

        /// <summary>
        /// When the entry has input view models, it shows the input window and waits for the
        /// values; cancelling ends the trigger. The returned values replace the feature's
        /// parameters and the saved JSON parameters are appended after them. The feature is the
        /// instance stored in the menu entry, so its list is changed in place.
        /// </summary>
        private async Task TriggerOnScreenControlAsync(object parameter)
        {
            var onScreenControlParameter = (OnScreenControlCommandParameter)parameter;
            var feature = onScreenControlParameter.Feature;

            // Captured before the list is replaced, so the fixed JSON parameters are still sent.
            var nonUserConfigurableParameters = feature.Parameters.Where(p => !IsUserConfigurable(p)).ToList();

            IList<ParameterBase> inputParameters = new List<ParameterBase>();

            if (onScreenControlParameter.Parameters.Any())
            {
                // The shared window view model is loaded with this entry's inputs and host before
                // the window is shown.
                onScreenControlWindowViewModel.InputViewModels = onScreenControlParameter.Parameters.ToList();
                onScreenControlWindowViewModel.HostViewModel = hostViewModel;

                viewService.Show<OnScreenControlInputWindow>(hostViewModel, onScreenControlWindowViewModel);
                try
                {
                    inputParameters = await onScreenControlWindowViewModel.OpenAsync();
                }
                catch (OperationCanceledException ex)
                {
                    Log.Warn("Triggering of on screen control canceled {0}", ex);
                    return;
                }
            }

            feature.Parameters = inputParameters;
            foreach (var inputParameter in nonUserConfigurableParameters)
            {
                feature.Parameters.Add(inputParameter);
            }
            await TriggerAsync(feature);
        }

        /// <summary>
        /// JSON fixed, context and key-only parameters are filled by the system; every other type
        /// counts as editable by the user.
        /// </summary>
        private static bool IsUserConfigurable(ParameterBase parameter)
        {
            return parameter.ParameterType != ParameterType.JsonContext &&
                   parameter.ParameterType != ParameterType.JsonFixed &&
                   parameter.ParameterType != ParameterType.JsonKeyOnly;
        }
    }
}
