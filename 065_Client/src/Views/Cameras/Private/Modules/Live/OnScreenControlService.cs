/*
 * Turns a device's on-screen-control feature tree into nested menu items and sends the chosen
 * feature to the server. One of the three Set methods binds a host view model, the input window
 * view model and the device, subscribes to the device's PropertyChanged and builds; later changes
 * to OnScreenControls or NetworkStatus rebuild. A build checks device state and loads the server's
 * permission cache on the caller's thread, then walks the tree on a thread-pool task, refills the
 * list under a lock and raises MenuItemsUpdated. A selected item either sends a fixed option value
 * directly or first collects input through OnScreenControlInputWindow, and both paths end in
 * TriggerAsync, which raises ResponseRetrieved for JPEG screenshot responses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.UI;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.OnScreenControl;
using Client.LiveView.OnScreenControl.UI;
using Client.Management.Common.Devices;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Cameras;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.OnScreenControl;
using ParameterType = Client.Views.OnScreenControl.ParameterType;
using DeviceFeature = Client.LiveView.OnScreenControl.DeviceFeature;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public class OnScreenControlService : IOnScreenControlService
    {
        private readonly IOnScreenControlsFacade onScreenControlsFacade;
        private readonly IViewService viewService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Serializes whole tree walks; the lock is re-entrant on one thread, so the recursive
        /// calls inside a walk do not block.
        /// </summary>
        private readonly object featuresLock = new object();
        /// <summary>
        /// Filled by CreateMenuItems before each walk; HasPermission reads it.
        /// </summary>
        private IUserPermissionCache userPermissionCache;
        private DeviceModel device;
        /// <summary>
        /// Either a live module or a map view model; used as owner of the input window.
        /// </summary>
        private IViewModelBase hostViewModel;
        private IList<MenuItemViewModel> menuItems;
        private OnScreenControlWindowViewModel onScreenControlWindowViewModel;

        public OnScreenControlService(IOnScreenControlsFacade onScreenControlsFacade, IViewService viewService, ICacheService cacheService)
        {
            this.onScreenControlsFacade = onScreenControlsFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
            this.menuItems = new List<MenuItemViewModel>();
        }

        public event EventHandler<OnScreenControlResponseEventArgs> ResponseRetrieved;

        public event EventHandler<EventArgs> MenuItemsUpdated;

        public IList<MenuItemViewModel> GetMenuItems()
        {
            // While no device is bound or it is offline, an empty list is returned even if earlier
            // items are still held.
            if (this.device == null || this.device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online)
            {
                return new List<MenuItemViewModel>();
            }

            lock (this.menuItems)
            {
                return this.menuItems.ToList();
            }
        }

        public void SetLiveModule(ILiveModuleViewModel newLiveModuleViewModel)
        {
            this.hostViewModel = newLiveModuleViewModel;
            this.onScreenControlWindowViewModel = newLiveModuleViewModel.OnScreenControlWindowViewModel;
            this.device = newLiveModuleViewModel.CameraViewFrame.Camera.Device;
            // UnsetDevice detaches only from the device bound last, so each Set call needs its own
            // UnsetDevice before the next Set to keep subscriptions balanced.
            this.device.PropertyChanged += this.OnPropertyChanged;
            this.CreateMenuItems();
        }

        public void SetCameraMapItem(MapViewModel mapViewModel, CameraMapItemViewModel cameraMapItemViewModel)
        {
            this.hostViewModel = mapViewModel;
            this.onScreenControlWindowViewModel = mapViewModel.OnScreenControlWindowViewModel;
            this.device = cameraMapItemViewModel.ViewFrame.Camera.Device;
            this.device.PropertyChanged += this.OnPropertyChanged;
            this.CreateMenuItems();
        }

        public void SetAuxDeviceMapItem(MapViewModel mapViewModel, AuxDeviceMapItemViewModel cameraMapItemViewModel)
        {
            this.hostViewModel = mapViewModel;
            this.onScreenControlWindowViewModel = mapViewModel.OnScreenControlWindowViewModel;
            this.device = cameraMapItemViewModel.ViewFrame.Device;
            this.device.PropertyChanged += this.OnPropertyChanged;
            this.CreateMenuItems();
        }

        public void UnsetDevice()
        {
            // Device, host and built items are kept; only change notifications stop.
            this.device.PropertyChanged -= this.OnPropertyChanged;
        }

        private Task CreateMenuItemsAsync(DeviceFeatureGroup featureRoot)
        {
            // The walk runs on a thread-pool thread, so MenuItemsUpdated is raised there and
            // handlers must marshal to the UI thread themselves.
            return Task.Run(
                () =>
                {
                    lock (this.menuItems)
                    {
                        this.menuItems.Clear();
                        ((List<MenuItemViewModel>)this.menuItems).AddRange(this.GetFeatureGroupAsMenuItem(featureRoot));
                    }

                    this.MenuItemsUpdated?.Invoke(this, null);
                });
        }

        /// <summary>
        /// Features come first, then child groups as submenus; a child group left with no visible
        /// items is dropped, so a group holding only admin features is hidden from a user without
        /// CanManageSystem.
        /// </summary>
        private IList<MenuItemViewModel> GetFeatureGroupAsMenuItem(DeviceFeatureGroup featureGroup)
        {
            lock (this.featuresLock)
            {
                var menuItems = new List<MenuItemViewModel>();

                foreach (var feature in featureGroup.Features)
                {
                    if (this.HasPermission(feature.Users) && ValidRequirements(feature.VmsRequirement))
                    {
                        // Example: parameters [MultiOption, JsonFixed] give one configurable
                        // parameter with MultiOption first, so the feature becomes a submenu with
                        // one entry per option value instead of an input window.
                        if (feature.Parameters.Count(IsUserConfigurable) == 1 && feature.Parameters.First().ParameterType == ParameterType.MultiOption)
                        {
                            var directMenus = this.CreateDirectDeviceFeatureMenuItems(feature);
                            var directMenu = new MenuItemViewModel(feature.NiceName, feature.Info, items: directMenus);
                            menuItems.Add(directMenu);
                        }
                        else
                        {
                            // Any other feature gets one item whose command opens the input window
                            // with one view model per parameter.
                            var command = new RelayCommandAsync(this.TriggerOnScreenControlAsync);
                            var parameter = new OnScreenControlCommandParameter(OnScreenControlsInputs(feature), feature);
                            menuItems.Add(new MenuItemViewModel(feature.NiceName, feature.Info, command, parameter));
                        }
                    }
                }

                foreach (var childGroup in featureGroup.FeatureGroups)
                {
                    var childFeatureGroupMenuItems = this.GetFeatureGroupAsMenuItem(childGroup);
                    if (childFeatureGroupMenuItems.Any())
                    {
                        var childGroupMenuItem = new MenuItemViewModel(childGroup.NiceName, items: childFeatureGroupMenuItems);
                        menuItems.Add(childGroupMenuItem);
                    }
                }

                return menuItems;
            }
        }

        /// <summary>
        /// Json parameter types are not shown to the user; they are carried along and sent with the
        /// user's input.
        /// </summary>
        private static bool IsUserConfigurable(ParameterBase parameter)
        {
            return parameter.ParameterType != ParameterType.JsonContext && parameter.ParameterType != ParameterType.JsonFixed && parameter.ParameterType != ParameterType.JsonKeyOnly;
        }

        private bool HasPermission(IList<UserTypeDto> users)
        {
            // An Operator listing decides on CanEditViews alone, even when Admin is also listed;
            // without it, Admin needs CanManageSystem, and a list with neither yields false.
            if (users.Contains(UserTypeDto.Operator))
            {
                return this.userPermissionCache.Permissions.CanEditViews;
            }

            return users.Contains(UserTypeDto.Admin) && this.userPermissionCache.Permissions.CanManageSystem;
        }

        private static bool ValidRequirements(string requirement)
        {
            // Only features with no VMS requirement are offered.
            return string.IsNullOrEmpty(requirement);
        }

        private IList<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(DeviceFeature feature)
        {
            IList<MenuItemViewModel> menuItems = new List<MenuItemViewModel>();

            var multiParameter = feature.Parameters.First(p => p.ParameterType == ParameterType.MultiOption) as MultiOptionParameter;

            // One menu entry per option value, each with its own feature copy.
            foreach (var value in multiParameter.Values)
            {
                var command = new RelayCommandAsync(this.TriggerOnScreenControlDirectAsync);
                var newParameters = new List<ParameterBase>();

                // Json parameters are replaced by new, empty instances of the same type;
                // parameters of any other type are not copied.
                foreach (var parameter in feature.Parameters.Where(p => p.ParameterType != ParameterType.MultiOption))
                {
                    switch (parameter.ParameterType)
                    {
                        case ParameterType.JsonFixed:
                            newParameters.Add(new JsonFixedParameter());
                            break;
                        case ParameterType.JsonContext:
                            newParameters.Add(new JsonContextParameter());
                            break;
                        case ParameterType.JsonKeyOnly:
                            newParameters.Add(new JsonKeyOnlyParameter());
                            break;
                    }
                }

                // Cloning gives each entry its own SelectedValue and leaves the feature's original
                // parameter unchanged.
                var multiOptionClone = multiParameter.Clone() as MultiOptionParameter;
                multiOptionClone.SelectedValue = value.Name;
                newParameters.Add(multiOptionClone);

                // The input list is null because the direct path never opens the input window; the
                // new feature copies every field except Parameters.
                var parameters = new OnScreenControlCommandParameter(
                    null, new DeviceFeature(
                        feature.Users,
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
                        newParameters));

                menuItems.Add(new MenuItemViewModel(value.NiceName, command: command, commandParameter: parameters));
            }

            return menuItems;
        }

        /// <summary>
        /// Maps each parameter to an input view model by type; Json types get none, so [Range,
        /// JsonFixed] yields a single RangeParameterViewModel.
        /// </summary>
        private static IList<OnScreenControlParameterViewModelBase> OnScreenControlsInputs(DeviceFeature feature)
        {
            IList<OnScreenControlParameterViewModelBase> inputWindows = new List<OnScreenControlParameterViewModelBase>();

            foreach (var parameter in feature.Parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Range:
                        inputWindows.Add(new RangeParameterViewModel(parameter as RangeParameter));
                        break;
                    case ParameterType.MultiOption:
                        inputWindows.Add(new MultiOptionParameterViewModel(parameter as MultiOptionParameter));
                        break;
                    case ParameterType.String:
                        inputWindows.Add(new StringParameterViewModel(parameter as StringParameter));
                        break;
                    case ParameterType.Coordinate:
                        inputWindows.Add(new CoordinateParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Line:
                        inputWindows.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        inputWindows.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        inputWindows.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                }
            }

            return inputWindows;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by property name string; every other change is ignored.
            if (e.PropertyName != "OnScreenControls" && e.PropertyName != "NetworkStatus")
            {
                return;
            }

            this.CreateMenuItems();
        }

        private void CreateMenuItems()
        {
            var featureRoot = this.device?.OnScreenControls;
            // && binds tighter than ||, so the last two tests form one condition: the menu is
            // cleared only when both FeatureGroups and Features are null or empty.
            if (this.device == null
                || this.device.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty
                || featureRoot == null
                || this.device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online
                || (!featureRoot.FeatureGroups?.Any() ?? true)
                && (!featureRoot.Features?.Any() ?? true))
            {
                this.ClearMenuItems();
                return;
            }

            try
            {
                // The permission cache is looked up per server; if none exists, a warning is
                // logged and the menu is cleared.
                this.userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(this.device.ServerId);
            }
            catch (CacheNotFoundException e)
            {
                Log.Warn("No features created, {0}", e);
                this.ClearMenuItems();
                return;
            }

            // Not awaited; the caller returns before the list is refilled.
            this.CreateMenuItemsAsync(featureRoot).FailOnFaulted();
        }

        private void ClearMenuItems()
        {
            lock (this.menuItems)
            {
                this.menuItems.Clear();
            }

            // Raised after the lock is released, on the caller's thread.
            this.MenuItemsUpdated?.Invoke(this, null);
        }

        private async Task TriggerAsync(DeviceFeature feature)
        {
            // The server call needs device.Id.Value, so a device without an id sends nothing.
            if (!this.device.Id.HasValue)
            {
                Log.Info("No id on device");
                return;
            }

            try
            {
                var featureDto = DtoDoConverter.ConvertToFeatureDto(feature);

                // Checked again because the device may have gone offline while the input window
                // was open.
                if (this.device == null || this.device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online)
                {
                    return;
                }

                var dto = await this.onScreenControlsFacade.TriggerOnScreenControlAsync((ServerIdDto)this.device.ServerId, this.device.Id.Value, featureDto, CancellationToken.None);
                // Only JPEG screenshot responses reach subscribers; any other response is dropped.
                if (dto.IsResponse && dto.VmsHint == ResponseVmsHintDto.Screenshot && dto.Type == ResponseValueTypeDto.Jpg)
                {
                    this.ResponseRetrieved?.Invoke(this, new OnScreenControlResponseEventArgs(new OnScreenControlResponse(dto.Value, feature.NiceName)));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to get response {0}", e);
            }
        }

        private async Task TriggerOnScreenControlDirectAsync(object parameter)
        {
            var commandParameter = (OnScreenControlCommandParameter)parameter;
            var feature = commandParameter.Feature;
            await this.TriggerAsync(feature);
        }

        private async Task TriggerOnScreenControlAsync(object parameter)
        {
            var commandParameter = (OnScreenControlCommandParameter)parameter;
            var feature = commandParameter.Feature;
            // Json parameters are set aside before the user's input replaces the list, then
            // appended after it.
            var jsonParameters = feature.Parameters.Where(p => !IsUserConfigurable(p)).ToList();

            IList<ParameterBase> inputParameters = new List<ParameterBase>();
            // With no input view models, inputParameters stays empty and only the Json parameters
            // are sent.
            if (commandParameter.Parameters.Any())
            {
                // The same window view model is reused for every trigger; OpenAsync yields the
                // entered parameters, and cancelling throws OperationCanceledException, which
                // stops the trigger.
                this.onScreenControlWindowViewModel.InputViewModels = commandParameter.Parameters;
                this.onScreenControlWindowViewModel.HostViewModel = this.hostViewModel;
                this.viewService.Show<OnScreenControlInputWindow>(this.hostViewModel, this.onScreenControlWindowViewModel);
                try
                {
                    inputParameters = await this.onScreenControlWindowViewModel.OpenAsync();
                }
                catch (OperationCanceledException e)
                {
                    Log.Warn("Triggering of on screen control canceled {0}", e);
                    return;
                }
            }

            // This replaces Parameters on the DeviceFeature held by the menu item's command
            // parameter, so the next trigger starts from the last inputs plus the Json parameters.
            feature.Parameters = inputParameters;
            foreach (var parameterBase in jsonParameters)
            {
                feature.Parameters.Add(parameterBase);
            }

            await this.TriggerAsync(feature);
        }
    }
}
