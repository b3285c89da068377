/*
 * Builds a camera's device-feature context menu and sends the chosen feature to the camera's
 * server. SetCamera stores the host view model, the feature input window view model and the
 * camera, then subscribes to camera updates. Each update fetches the server's permission cache and
 * rebuilds the menu on a background task, raising MenuItemsUpdated when GetMenuItems has the new
 * list. Each menu command sends its feature at once or after the user fills an input window.
 * String responses marked to be shown come back through ResponseRetrieved.
 */
namespace Client.Views.Cameras.Private.Modules.Live
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;
    using Client.Configuration.Server.UserPermission;
    using Client.LiveView.CameraFeatures;
    using Client.LiveView.CameraFeatures.UI;
    using Client.LiveView.Views.UI;

    using WindowsClientApi.Services.DeviceFeatureControl;
    using MenuItemViewModel = Client.Common.UI.MenuItemViewModel;
    // the Views service interface (Client.LiveView.CameraFeatures has the older one, for LiveView's own service)
    using ICameraFeatureService = Client.Views.Cameras.ICameraFeatureService;

    public class CameraFeatureService : ICameraFeatureService
    {
        private readonly IDeviceFeatureFacade deviceFeatureFacade;

        private readonly IViewService viewService;

        private readonly ICacheService cacheService;

        /// <summary>
        /// Replaced on each camera update with the cache for the camera's server; HasPermission
        /// reads it while the menu is built, and OnCameraUpdated sets it before starting that
        /// build.
        /// </summary>
        private IUserPermissionCache userPermissionCache;

        private CameraModel camera;

        private IViewModelBase hostViewModel;

        private CameraFeatureWindowViewModel cameraFeatureWindowViewModel;

        /// <summary>
        /// Stays null until the first background build finishes, then is replaced by a whole new
        /// list on each rebuild.
        /// </summary>
        private IList<MenuItemViewModel> menuItems;

        public CameraFeatureService(IDeviceFeatureFacade deviceFeatureFacade, IViewService viewService, ICacheService cacheService)
        {
            this.deviceFeatureFacade = deviceFeatureFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
        }

        public event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;

        public event EventHandler<EventArgs> MenuItemsUpdated;

        /// <summary>
        /// May return null if no build has finished yet, for example when the camera has no server
        /// or no features.
        /// </summary>
        public IList<MenuItemViewModel> GetMenuItems()
        {
            return this.menuItems;
        }

        /// <summary>
        /// The handler is called right after subscribing so the menu is built from the camera's
        /// current state without waiting for its first Updated event.
        /// </summary>
        public void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel)
        {
            hostViewModel = newCameraViewFrameViewModel;
            cameraFeatureWindowViewModel = newCameraViewFrameViewModel.CameraFeatureWindowViewModel;
            camera = newCameraViewFrameViewModel.Camera;
            camera.Updated += OnCameraUpdated;

            OnCameraUpdated(this, null);
        }

        /// <summary>
        /// Same binding as the frame overload, but the camera comes from the module's
        /// CameraViewFrame.
        /// </summary>
        public void SetCamera(ILiveModuleViewModel newLiveModuleViewModel)
        {
            hostViewModel = newLiveModuleViewModel;
            cameraFeatureWindowViewModel = newLiveModuleViewModel.CameraFeatureWindowViewModel;
            camera = newLiveModuleViewModel.CameraViewFrame.Camera;
            camera.Updated += OnCameraUpdated;

            OnCameraUpdated(this, null);
        }

        /// <summary>
        /// Needs a prior SetCamera call, since camera is null until then; only the most recently
        /// set camera is unsubscribed.
        /// </summary>
        public void UnsetCamera()
        {
            camera.Updated -= OnCameraUpdated;
        }

        /// <summary>
        /// The list is built on a thread-pool thread, so MenuItemsUpdated is raised there too, with
        /// null event args.
        /// </summary>
        private Task CreateMenuItemsAsync(CameraFeatureGroup featureRoot)
        {
            return Task.Run(
                () =>
                    {
                        this.menuItems = GetFeatureGroupAsMenuItem(featureRoot);
                        MenuItemsUpdated?.Invoke(this, null);
                    });
        }

        /// <summary>
        /// Recursive: a feature is kept only if the user may use it and it has no requirement. A
        /// feature with a single MultiOption parameter becomes a submenu with one entry per option;
        /// any other feature becomes one command entry. Nested groups become submenus, and empty
        /// ones are dropped, so a group whose features are all filtered out disappears. Example: a
        /// group whose only feature is Admin-only, for a user without CanManageSystem, yields no
        /// children and is omitted.
        /// </summary>
        private IList<MenuItemViewModel> GetFeatureGroupAsMenuItem(CameraFeatureGroup featureGroup)
        {
            IList<MenuItemViewModel> result = new List<MenuItemViewModel>();

            foreach (var feature in featureGroup.Features)
            {
                if (!this.HasPermission(feature.Users) || !ValidRequirements(feature.VmsRequirement))
                {
                    continue;
                }

                if (feature.Parameters.Count == 1 && feature.Parameters.First().ParameterType == ParameterType.MultiOption)
                {
                    var childItems = CreateDirectDeviceFeatureMenuItems(feature);
                    var groupMenuItem = new MenuItemViewModel(feature.NiceName, feature.Info, null, null, childItems);
                    result.Add(groupMenuItem);

                    continue;
                }

                // Each command entry carries the input view models made for its feature, so the
                // window can be shown when the entry is invoked.
                var command = new RelayCommandAsync(this.ExecuteDeviceFeatureRequestAsync);
                var cameraFeatureCommandParameter = new CameraFeatureCommandParameter(CreateDeviceFeatureInputs(feature), feature);
                result.Add(new MenuItemViewModel(feature.NiceName, feature.Info, command, cameraFeatureCommandParameter));
            }

            foreach (var group in featureGroup.FeatureGroups)
            {
                var childMenuItems = GetFeatureGroupAsMenuItem(group);
                // Skipping empty groups keeps menus free of submenus with nothing to click.
                if (!childMenuItems.Any())
                {
                    continue;
                }

                var groupMenuItem = new MenuItemViewModel(group.NiceName, null, null, null, childMenuItems);
                result.Add(groupMenuItem);
            }

            return result;
        }

        /// <summary>
        /// Operator takes priority: if it is listed, CanEditViews alone decides, even when Admin is
        /// listed too. Example: users {Operator, Admin} with CanEditViews false and CanManageSystem
        /// true gives false. An empty list gives false.
        /// </summary>
        private bool HasPermission(IList<UserTypeDto> users)
        {
            if (users.Contains(UserTypeDto.Operator))
            {
                return this.userPermissionCache.Permissions.CanEditViews; // Operator and administrator permission. Does not required administrator permission.
            }

            return users.Contains(UserTypeDto.Admin) && this.userPermissionCache.Permissions.CanManageSystem;
        }

        /// <summary>
        /// Any non-empty requirement string hides the feature; only null or empty passes.
        /// </summary>
        private static bool ValidRequirements(string requirement)
        {
            return string.IsNullOrEmpty(requirement);
        }
        private IList<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(CameraFeature feature)
        {
            IList<MenuItemViewModel> result = new List<MenuItemViewModel>();

            // The caller already checked that the single parameter is MultiOption, so this cast is
            // expected to succeed.
            MultiOptionParameter multiOptionParameter = feature.Parameters.First() as MultiOptionParameter;
            foreach (var item in multiOptionParameter.Values)
            {
                // These entries skip the input window: the option is chosen by which menu entry is
                // clicked.
                var command = new RelayCommandAsync(this.ExecuteDirectDeviceFeatureRequestAsync);

                // Each option gets its own copy of the feature whose single parameter has
                // SelectedValue preset to that option's name, and a null input list.
                CameraFeatureCommandParameter cameraFeatureCommandParameter = new CameraFeatureCommandParameter(
                    null,
                    new CameraFeature(
                        feature.Users,
                        feature.Name, 
                        feature.NiceName, 
                        feature.Info, 
                        feature.RequestType, 
                        feature.VmsHint,
                        feature.VmsRequirement,
                        feature.Response, 
                        feature.RequestUrl, 
                        new List<ParameterBase>
                        {
                            new MultiOptionParameter
                            {
                                ParameterName = multiOptionParameter.ParameterName, 
                                ParameterType = ParameterType.MultiOption, 
                                DefaultValue = multiOptionParameter.DefaultValue, 
                                NiceName = multiOptionParameter.NiceName, 
                                Values = multiOptionParameter.Values, 
                                SelectedValue = item.Name
                            }
                        }));
                
                result.Add(new MenuItemViewModel(item.NiceName, null, command, cameraFeatureCommandParameter));
            }

            return result;
        }

        /// <summary>
        /// Maps each parameter to the view model for its ParameterType; a type without a case gets
        /// no input. An empty result means the feature is sent without showing the window.
        /// </summary>
        private static IList<CameraFeatureParameterViewModelBase> CreateDeviceFeatureInputs(CameraFeature feature)
        {
            IList<CameraFeatureParameterViewModelBase> result = new List<CameraFeatureParameterViewModelBase>();

            foreach (var parameter in feature.Parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Range:
                        result.Add(new RangeParameterViewModel(parameter as RangeParameter));
                        break;
                    case ParameterType.MultiOption:
                        result.Add(new MultiOptionParameterViewModel(parameter as MultiOptionParameter));
                        break;
                    case ParameterType.String:
                        result.Add(new StringParameterViewModel(parameter as StringParameter));
                        break;
                    case ParameterType.Coordinate:
                        result.Add(new CoordinateParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Line:
                        result.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        result.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        result.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                }
            }

            return result;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            // Nothing is built until the camera belongs to a server, because both the permission
            // cache and requests are keyed by ServerId.
            if (this.camera == null || this.camera.ServerId == ServerId.Empty)
            {
                return;
            }

            var featureRoot = camera.CameraFeatures;
            // A root with neither features nor groups, null or empty, leaves the previous menu
            // unchanged.
            if (featureRoot == null || ((featureRoot.FeatureGroups == null || !featureRoot.FeatureGroups.Any()) && (featureRoot.Features == null || !featureRoot.Features.Any())))
            {
                return;
            }

            try
            {
                // If the server has no permission cache, a warning is logged and the earlier menu,
                // if any, is kept.
                this.userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(this.camera.ServerId);
            }
            catch (CacheNotFoundException ex)
            {
                Log.Warn("No features created, {0}", ex);
                return;
            }

            // Not awaited, so this handler returns before the menu is built.
            CreateMenuItemsAsync(featureRoot).FailOnFaulted();
        }

        /// <summary>
        /// Converts the feature to a DTO and triggers it on the camera's server without
        /// cancellation. Only a response marked Show with a String value is raised through
        /// ResponseRetrieved; other responses are ignored. Non-fatal exceptions are logged and
        /// swallowed, so the menu command does not fault.
        /// </summary>
        private async Task ExecuteRequestAsync(CameraFeature feature)
        {
            try
            {
                var featureDto = DtoDoConverter.ConvertToFeatureDto(feature);
                var responseFeature = await this.deviceFeatureFacade.TriggerDeviceFeatureAsync(this.camera.ServerId, this.camera.Id.Value, featureDto, System.Threading.CancellationToken.None);
                if (responseFeature.IsResponse && responseFeature.VmsHint == ResponseVmsHintDto.Show && responseFeature.Type == ResponseValueTypeDto.String)
                {
                    ResponseRetrieved?.Invoke(
                        this,
                        new CameraFeatureResponseEventArgs(
                            new CameraFeatureResponse(responseFeature.Value, feature.NiceName)));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to get response {0}", ex);
            }
        }

        /// <summary>
        /// The parameter is the per-option copy built in CreateDirectDeviceFeatureMenuItems, with
        /// its selected value already set.
        /// </summary>
        private async Task ExecuteDirectDeviceFeatureRequestAsync(object parameter)
        {
            var commandParameter = (CameraFeatureCommandParameter)parameter;
            var feature = commandParameter.Feature;

            await this.ExecuteRequestAsync(feature);
        }

        /// <summary>
        /// If the feature has inputs, the shared window view model is loaded with them and shown;
        /// the values it returns replace feature.Parameters on the object held by the menu entry
        /// before sending. Cancelling the window logs a warning and sends nothing.
        /// </summary>
        private async Task ExecuteDeviceFeatureRequestAsync(object parameter)
        {
            var commandParameter = (CameraFeatureCommandParameter)parameter;
            var feature = commandParameter.Feature;
            if (commandParameter.Parameters.Any())
            {
                // The window view model belongs to the host and is reused, so inputs and host must
                // be assigned before Show for each request.
                this.cameraFeatureWindowViewModel.InputViewModels = commandParameter.Parameters;
                this.cameraFeatureWindowViewModel.HostViewModel = this.hostViewModel;
                this.viewService.Show<CameraFeatureInputWindow>(this.hostViewModel, this.cameraFeatureWindowViewModel);
                try
                {
                    feature.Parameters = await this.cameraFeatureWindowViewModel.OpenAsync();
                }
                catch (OperationCanceledException ex)
                {
                    Log.Warn("CameraFeatureRequest canceled {0}", ex);
                    return;
                }
            }

            await this.ExecuteRequestAsync(feature);
        }
    }
}
