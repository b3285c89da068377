/*
 * Builds a permission-filtered context menu from a camera's feature tree and sends the chosen
 * feature to the device. SetCamera stores the host view model, its input window view model and the
 * camera, subscribes to the camera's Updated event and builds once at once. Each update fetches
 * the permission cache for the camera's server, rebuilds menuItems on a worker thread and then
 * raises MenuItemsUpdated. Picking an item runs a RelayCommandAsync: a feature whose only
 * parameter is a multi-option one sends at once with the option already filled in, while any other
 * first collects values through CameraFeatureWindowViewModel. A plain string reply is raised as
 * ResponseRetrieved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.CameraFeatures.UI;
using Client.LiveView.Views.UI;
using WindowsClientApi.Services.DeviceFeatureControl;
using Client.Views.Cameras;
using Telvonex.UI;

namespace Client.LiveView.CameraFeatures
{
    public class OldCameraFeatureService : IOldCameraFeatureService
    {
        private readonly IDeviceFeatureFacade deviceFeatureFacade;
        private readonly IViewService viewService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Set on each OnCameraUpdated that gets past its early returns, and read by HasPermission
        /// while the menu is built.
        /// </summary>
        private IUserPermissionCache userPermissionCache;

        public event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;
        public event EventHandler<EventArgs> MenuItemsUpdated;

        private CameraModel camera;
        private IViewModelBase hostViewModel;

        private CameraFeatureWindowViewModel cameraFeatureWindowViewModel;

        /// <summary>
        /// Null until the first build finishes, so GetMenuItems can return null before then; each
        /// rebuild replaces the whole list.
        /// </summary>
        private IList<MenuItemViewModelBase> menuItems;

        public OldCameraFeatureService(IDeviceFeatureFacade deviceFeatureFacade, IViewService viewService, ICacheService cacheService)
        {
            this.deviceFeatureFacade = deviceFeatureFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
        }

        public IList<MenuItemViewModelBase> GetMenuItems()
        {
            return menuItems;
        }

        /// <summary>
        /// Takes the camera straight from the frame; the direct OnCameraUpdated call builds items
        /// for the camera's current state without waiting for an Updated event.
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
        /// Same steps as the frame overload, but the camera comes from the live module's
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
        /// Only detaches the handler; the camera, the host and the last built menu items stay in
        /// place.
        /// </summary>
        public void UnsetCamera()
        {
            camera.Updated -= OnCameraUpdated;
        }

        private Task CreateMenuItemsAsync(CameraFeatureGroup featureRoot)
        {
            // The build runs on the thread pool, and MenuItemsUpdated is raised on that thread
            // after menuItems is replaced, so a handler calling GetMenuItems gets the new list.
            return Task.Run(() =>
            {
                menuItems = GetFeatureGroupAsMenuItem(featureRoot);
                MenuItemsUpdated?.Invoke(this, null);
            });
        }

        /// <summary>
        /// Recursive: the features of a group come first, then one submenu for each non-empty
        /// subgroup, so a subgroup whose features are all filtered out leaves no entry.
        /// </summary>
        private IList<MenuItemViewModelBase> GetFeatureGroupAsMenuItem(CameraFeatureGroup featureGroup)
        {
            IList<MenuItemViewModelBase> featureMenuItems = new List<MenuItemViewModelBase>();

            foreach (var feature in featureGroup.Features)
            {
                // For example, a feature listing only Admin is dropped when the user lacks
                // CanManageSystem, and any feature with a VmsRequirement set is dropped.
                if (!(HasPermission(feature.Users) && ValidRequirements(feature.VmsRequirement)))
                {
                    continue;
                }

                // A single multi-option parameter becomes a submenu with one entry per option, and
                // the parent entry has no command of its own.
                if (feature.Parameters.Count == 1 && feature.Parameters.First().ParameterType == ParameterType.MultiOption)
                {
                    var deviceFeatureMenuItems = CreateDirectDeviceFeatureMenuItems(feature);
                    var menuItem = new CameraMenuItemViewModel(feature.NiceName, null, null, false, null, null, deviceFeatureMenuItems) { ToolTip = feature.Info };
                    featureMenuItems.Add(menuItem);
                    continue;
                }

                // Every other feature gets one entry whose command opens the input window with one
                // input view model per parameter; with no parameters it sends at once.
                var command = new RelayCommandAsync(ExecuteDeviceFeatureRequestAsync, null);
                var parameter = new CameraFeatureCommandParameter(CreateDeviceFeatureInputs(feature), feature);
                var deviceMenuItem = new CameraMenuItemViewModel(feature.NiceName, command, parameter, false, null, null, null) { ToolTip = feature.Info };
                featureMenuItems.Add(deviceMenuItem);
            }

            foreach (var featureSubGroup in featureGroup.FeatureGroups)
            {
                var featureSubGroupMenuItem = GetFeatureGroupAsMenuItem(featureSubGroup);
                // An empty result, for example every feature of the subgroup filtered out, adds no
                // submenu.
                if (!featureSubGroupMenuItem.Any())
                {
                    continue;
                }
                var groupMenuItem = new CameraMenuItemViewModel(featureSubGroup.NiceName, null, null, false, null, null,
                    featureSubGroupMenuItem);
                featureMenuItems.Add(groupMenuItem);
            }

            return featureMenuItems;
        }

        /// <summary>
        /// If Operator is listed, CanEditViews alone decides, even when Admin is also listed;
        /// otherwise Admin must be listed and CanManageSystem set. A list with neither role gives
        /// false.
        /// </summary>
        private bool HasPermission(IList<UserTypeDto> users)
        {
            if (users.Contains(UserTypeDto.Operator))
            {
                return userPermissionCache.Permissions.CanEditViews;
            }
            return users.Contains(UserTypeDto.Admin) && userPermissionCache.Permissions.CanManageSystem;
        }

        private static bool ValidRequirements(string requirement)
        {
            // Only a null or empty requirement passes; any text hides the feature.
            return string.IsNullOrEmpty(requirement);
        }

        /// <summary>
        /// Callers pass a feature whose first parameter is a MultiOptionParameter, which the loop
        /// then reads.
        /// </summary>
        private IList<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(CameraFeature feature)
        {
            IList<MenuItemViewModel> deviceFeatureMenuItems = new List<MenuItemViewModel>();

            var multiOptions = feature.Parameters.First() as MultiOptionParameter;
            foreach (var option in multiOptions.Values)
            {
                var command = new RelayCommandAsync(ExecuteDirectDeviceFeatureRequestAsync, null);
                // Each entry carries its own new CameraFeature with a new parameter whose
                // SelectedValue is that option's Name, so entries never share a selection. The
                // inputs list is null because the direct command does not read it.
                var parameter = new CameraFeatureCommandParameter(null,
                    new CameraFeature(feature.Users, feature.Name, feature.NiceName, feature.Info, feature.RequestType, feature.VmsHint, feature.VmsRequirement, feature.Response, feature.RequestUrl,
                        new List<ParameterBase> { new MultiOptionParameter { ParameterName = multiOptions.ParameterName, ParameterType = ParameterType.MultiOption, DefaultValue = multiOptions.DefaultValue, NiceName = multiOptions.NiceName, Values = multiOptions.Values, SelectedValue = option.Name } }));
                deviceFeatureMenuItems.Add(new CameraMenuItemViewModel(option.NiceName, command, parameter, false, null, null, null));
            }

            return deviceFeatureMenuItems;
        }

        private static IList<CameraFeatureParameterViewModelBase> CreateDeviceFeatureInputs(CameraFeature feature)
        {
            IList<CameraFeatureParameterViewModelBase> inputs = new List<CameraFeatureParameterViewModelBase>();

            foreach (var parameter in feature.Parameters)
            {
                // Parameter types outside these seven cases get no input view model, so the list
                // can be shorter than the feature's parameters.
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
                    case ParameterType.Line:
                        inputs.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        inputs.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        inputs.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                }
            }

            return inputs;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            // No server means no permission cache to look up, so nothing is built.
            if (camera == null || camera.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                return;
            }

            var cameraFeaturesRoot = camera.CameraFeatures;
            // Null groups or features count as none; the tree must hold at least one group or one
            // feature to build.
            if (cameraFeaturesRoot?.FeatureGroups?.Any() != true && cameraFeaturesRoot?.Features?.Any() != true)
            {
                return;
            }

            try
            {
                userPermissionCache = cacheService.GetCache<IUserPermissionCache>(camera.ServerId);
            }
            catch (CacheNotFoundException exception)
            {
                // A missing cache keeps the previous menuItems and raises no MenuItemsUpdated.
                Log.Warn("No features created, {0}", exception);
                return;
            }

            // The build is handed to FailOnFaulted and not awaited, so the update handler returns
            // before the menu is ready.
            CreateMenuItemsAsync(cameraFeaturesRoot).FailOnFaulted();
        }

        /// <summary>
        /// Shared by both command paths; the feature passed in must already carry its chosen
        /// parameter values.
        /// </summary>
        private async Task ExecuteRequestAsync(CameraFeature feature)
        {
            try
            {
                var featureDto = DtoDoConverter.ConvertToFeatureDto(feature);
                var responseDto = await deviceFeatureFacade.TriggerDeviceFeatureAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)camera.ServerId, camera.Id.Value, featureDto, System.Threading.CancellationToken.None);
                // Only a reply flagged as a response, with no VMS hint and of string type, reaches
                // the overlay; any other reply is dropped without a message.
                if (responseDto.IsResponse && responseDto.VmsHint == ResponseVmsHintDto.None && responseDto.Type == ResponseValueTypeDto.String)
                {
                    ResponseRetrieved?.Invoke(this, new CameraFeatureResponseEventArgs(new CameraFeatureResponse(responseDto.Value, feature.NiceName)));
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // Exceptions that pass IsNotFatal are logged, so a failed request raises no
                // ResponseRetrieved.
                Log.Warn("Failed to get response {0}", exception);
            }
        }

        private async Task ExecuteDirectDeviceFeatureRequestAsync(object parameter)
        {
            var commandParameters = (CameraFeatureCommandParameter)parameter;
            var feature = commandParameters.Feature;
            await ExecuteRequestAsync(feature);
        }

        private async Task ExecuteDeviceFeatureRequestAsync(object parameter)
        {
            var commandParameters = (CameraFeatureCommandParameter)parameter;
            var feature = commandParameters.Feature;
            // Parameters here is the list of input view models built by CreateDeviceFeatureInputs;
            // when empty, no window opens.
            if (commandParameters.Parameters.Any())
            {
                cameraFeatureWindowViewModel.InputViewModels = commandParameters.Parameters;
                cameraFeatureWindowViewModel.HostViewModel = hostViewModel;
                viewService.Show<CameraFeatureInputWindow>(hostViewModel, cameraFeatureWindowViewModel);

                try
                {
                    // The window returns the parameters in the order they were confirmed, and they
                    // replace the feature's own list on this shared feature object.
                    feature.Parameters = await cameraFeatureWindowViewModel.OpenAsync();
                }
                catch (OperationCanceledException exception)
                {
                    // Cancelling the window ends with OperationCanceledException (Task.Delay
                    // throws TaskCanceledException, which derives from it), so no request is sent.
                    Log.Warn("CameraFeatureRequest canceled {0}", exception);
                    return;
                }
            }

            await ExecuteRequestAsync(feature);
        }
    }
}
