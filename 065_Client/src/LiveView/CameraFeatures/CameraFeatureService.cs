/*
 * Turns a camera's feature tree into menu items and runs the selected feature against the device.
 * SetCamera attaches to the camera's Updated event and builds at once; each rebuild loads the
 * server's permission cache, walks the tree on a thread-pool task, stores the result for
 * GetMenuItems and raises MenuItemsUpdated. Features with a single multi-option parameter become
 * submenus whose entries send one option directly; other features may first collect inputs in a
 * dialog. Requests go through the device feature facade, and text responses marked for display are
 * raised through ResponseRetrieved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.CameraFeatures.Private;
using Client.LiveView.CameraFeatures.UI;
using Client.LiveView.Views.UI;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.DeviceFeatureControl;

namespace Client.LiveView.CameraFeatures
{
    public class CameraFeatureService : ICameraFeatureService
    {
        private readonly IDeviceFeatureFacade deviceFeatureFacade;
        private readonly IViewService viewService;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Set on each rebuild from the camera's server; HasPermission reads it during the tree
        /// walk.
        /// </summary>
        private IUserPermissionCache userPermissionCache;
        private Common.Cameras.Data.CameraModel camera;
        private CameraViewFrameViewModel cameraViewFrameViewModel;
        /// <summary>
        /// Replaced whole by each rebuild on a worker thread; null until the first build finishes.
        /// </summary>
        private IList<MenuItemViewModelBase> menuItems;

        public CameraFeatureService(IDeviceFeatureFacade deviceFeatureFacade, IViewService viewService, ICacheService cacheService)
        {
            this.deviceFeatureFacade = deviceFeatureFacade;
            this.viewService = viewService;
            this.cacheService = cacheService;
        }

        public event EventHandler<CameraFeatureResponseEventArgs> ResponseRetrieved;

        public event EventHandler<EventArgs> MenuItemsUpdated;

        public IList<MenuItemViewModelBase> GetMenuItems()
        {
            return menuItems;
        }

        public void SetCamera(CameraViewFrameViewModel newCameraViewFrameViewModel)
        {
            cameraViewFrameViewModel = newCameraViewFrameViewModel;
            camera = cameraViewFrameViewModel.Camera;

            camera.Updated += OnCameraUpdated;
            // OnCameraUpdated ignores its arguments, so this runs the first build immediately
            // instead of waiting for an update.
            OnCameraUpdated(this, null);
        }

        public void UnsetCamera()
        {
            // Needs a prior SetCamera, since camera is null otherwise; the last built menu items
            // stay in place.
            camera.Updated -= OnCameraUpdated;
        }

        private Task CreateMenuItemsAsync(CameraFeatureGroup featureRoot)
        {
            // Runs off the UI thread, so MenuItemsUpdated is raised on a pool thread and handlers
            // that touch UI must dispatch.
            return Task.Run(() =>
            {
                menuItems = GetFeatureGroupAsMenuItem(featureRoot);
                MenuItemsUpdated?.Invoke(this, null);
            });
        }

        /// <summary>
        /// Recursive: this group's own features come first, then one submenu per child group. For
        /// example, a group holding feature Focus with one multi-option parameter of values Near
        /// and Far yields a Focus submenu with two entries; a child group whose features are all
        /// filtered out yields no entry at all.
        /// </summary>
        private IList<MenuItemViewModelBase> GetFeatureGroupAsMenuItem(CameraFeatureGroup featureGroup)
        {
            IList<MenuItemViewModelBase> menuItemsForAllFeatures = new List<MenuItemViewModelBase>();

            foreach (var feature in featureGroup.Features)
            {
                // Features the user's role may not use, or that state any VMS requirement, are
                // left out.
                if (HasPermission(feature.Users) == false ||
                    ValidRequirements(feature.VmsRequirement) == false)
                {
                    continue;
                }

                // A lone multi-option parameter is shown as pickable entries instead of an input
                // dialog.
                if (feature.Parameters.Count == 1 && feature.Parameters.First().ParameterType == ParameterType.MultiOption)
                {
                    var menuItemForDirectDeviceFeature = CreateDirectDeviceFeatureMenuItems(feature);
                    var newRadioMenu = new CameraMenuItemViewModel(
                        feature.NiceName,
                        null,
                        null,
                        false,
                        null,
                        null,
                        menuItemForDirectDeviceFeature);
                    menuItemsForAllFeatures.Add(newRadioMenu);
                }
                else
                {
                    // The command parameter carries input view models built from every parameter;
                    // the handler decides from them whether a dialog is needed.
                    ICommand executeFeature = new RelayCommandAsync(ExecuteDeviceFeatureRequestAsync);
                    var parameters = new CameraFeatureCommandParameter(
                        CreateDeviceFeatureInputs(feature),
                        feature);
                    var newMenu = new CameraMenuItemViewModel(
                        feature.NiceName,
                        executeFeature,
                        parameters,
                        false,
                        null,
                        null,
                        null);
                    menuItemsForAllFeatures.Add(newMenu);
                }
            }

            foreach (var featureGroup1 in featureGroup.FeatureGroups)
            {
                var menuItemForAllFeatureGroups = GetFeatureGroupAsMenuItem(featureGroup1);
                // Empty child groups are skipped so no submenu without entries appears.
                if (menuItemForAllFeatureGroups.Any())
                {
                    var menu = new CameraMenuItemViewModel(
                        featureGroup1.NiceName,
                        null,
                        null,
                        false,
                        null,
                        null,
                        menuItemForAllFeatureGroups);
                    menuItemsForAllFeatures.Add(menu);
                }
            }

            return menuItemsForAllFeatures;
        }

        private bool HasPermission(IList<UserTypeDto> users)
        {
            // Operator is checked first, so a list naming both Operator and Admin is decided by
            // CanEditViews alone; a list with neither, including an empty one, hides the feature.
            if (users.Contains(UserTypeDto.Operator))
            {
                return userPermissionCache.Permissions.CanEditViews;
            }
            if (users.Contains(UserTypeDto.Admin))
            {
                return userPermissionCache.Permissions.CanManageSystem;
            }
            return false;
        }

        private static bool ValidRequirements(string requirement)
        {
            // True only for a null or empty requirement; any stated requirement hides the feature.
            return string.IsNullOrEmpty(requirement);
        }

        private IEnumerable<MenuItemViewModel> CreateDirectDeviceFeatureMenuItems(CameraFeature feature)
        {
            var menuItemsList = new List<MenuItemViewModel>();

            // Relies on the caller having checked that the single parameter is multi-option.
            var parameter = feature.Parameters.First() as MultiOptionParameter;
            foreach (var value in parameter.Values)
            {
                ICommand executeFeature = new RelayCommandAsync(ExecuteDirectDeviceFeatureRequestAsync);
                // Each entry gets its own feature copy whose only parameter has SelectedValue
                // preset to that option's Name, while Values and the other fields are shared by
                // reference; the input list is null because nothing is asked.
                var parameters = new CameraFeatureCommandParameter(null, new CameraFeature(
                    feature.Users,
                    feature.Name,
                    feature.NiceName,
                    feature.Info,
                    feature.RequestType,
                    feature.VmsHint,
                    feature.VmsRequirement,
                    feature.Response,
                    feature.RequestUrl,
                    new List<ParameterBase> { new MultiOptionParameter
                    {
                        ParameterName = parameter.ParameterName,
                        ParameterType = ParameterType.MultiOption,
                        DefaultValue = parameter.DefaultValue,
                        NiceName = parameter.NiceName,
                        Values = parameter.Values,
                        SelectedValue = value.Name
                    }
                }));
                var newMenu = new CameraMenuItemViewModel(
                    value.NiceName,
                    executeFeature,
                    parameters,
                    false,
                    null,
                    null,
                    null);

                menuItemsList.Add(newMenu);
            }

            return menuItemsList;
        }

        private static IList<CameraFeatureParameterViewModelBase> CreateDeviceFeatureInputs(CameraFeature feature)
        {
            var newInputsList = new List<CameraFeatureParameterViewModelBase>();

            // Yields one input view model per parameter, in order; a parameter type not matched
            // below gets none, so the list can be shorter than Parameters.
            foreach (var parameter in feature.Parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Range:
                        newInputsList.Add(new RangeParameterViewModel(parameter as RangeParameter));
                        break;
                    case ParameterType.MultiOption:
                        newInputsList.Add(new MultiOptionParameterViewModel(parameter as MultiOptionParameter));
                        break;
                    case ParameterType.String:
                        newInputsList.Add(new StringParameterViewModel(parameter as StringParameter));
                        break;
                    // Coordinate, Line, Box and Polygon all read a ShapeParameter and differ only
                    // in view model.
                    case ParameterType.Coordinate:
                        newInputsList.Add(new CoordinateParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Line:
                        newInputsList.Add(new LineParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Box:
                        newInputsList.Add(new BoxParameterViewModel(parameter as ShapeParameter));
                        break;
                    case ParameterType.Polygon:
                        newInputsList.Add(new PolygonParameterViewModel(parameter as ShapeParameter));
                        break;
                }
            }

            return newInputsList;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            // Without a camera or an assigned server no permission cache can be looked up, so
            // nothing is built.
            if (camera == null || camera.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                return;
            }

            var root = camera.CameraFeatures;
            // With neither child groups nor features, the previous menu items, if any, are kept.
            if (root?.FeatureGroups?.Any() != true && root?.Features?.Any() != true)
            {
                return;
            }

            try
            {
                // Permissions are per server; a missing cache logs a warning and also keeps the
                // previous menu.
                userPermissionCache = cacheService.GetCache<IUserPermissionCache>(camera.ServerId);
            }
            catch (CacheNotFoundException ex)
            {
                Log.Warn("No features created, {0}", ex);
                return;
            }

            CreateMenuItemsAsync(root).FailOnFaulted();
        }

        private async Task ExecuteRequestAsync(CameraFeature feature)
        {
            try
            {
                // Converted at send time, so parameter values entered in the dialog are included.
                FeatureDto request = DtoDoConverter.ConvertToFeatureDto(feature); ;

                // Uses the camera of the frame set at execution time, not the one current when the
                // menu was built.
                var response = await deviceFeatureFacade.TriggerDeviceFeatureAsync((ServerIdDto)cameraViewFrameViewModel.Camera.ServerId,
                                                                            cameraViewFrameViewModel.Camera.Id.Value,
                                                                            request, System.Threading.CancellationToken.None);

                // Only a result flagged as a response, asking to be shown and carrying text
                // reaches subscribers; other results are dropped silently.
                if (response.IsResponse && response.VmsHint == ResponseVmsHintDto.Show && response.Type == ResponseValueTypeDto.Text)
                {
                    ResponseRetrieved?.Invoke(this,
                        new CameraFeatureResponseEventArgs(new CameraFeatureResponse(response.Value, feature.NiceName)));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Failures are logged and swallowed, so the command task completes normally.
                Log.Warn("Failed to get response {0}", e);
            }
        }

        private async Task ExecuteDirectDeviceFeatureRequestAsync(object parameter)
        {
            // Option entries pass a CameraFeatureCommandParameter whose input list is null; it is
            // never read here.
            var featureCommandParameter = (CameraFeatureCommandParameter)parameter;
            var featureToExecute = featureCommandParameter.Feature;
            await ExecuteRequestAsync(featureToExecute);
        }

        private async Task ExecuteDeviceFeatureRequestAsync(object parameter)
        {
            var featureCommandParameter = (CameraFeatureCommandParameter)parameter;
            var featureToExecute = featureCommandParameter.Feature;

            // This is the input view model list, not the feature's own parameters; when it is
            // empty the request is sent at once.
            if (featureCommandParameter.Parameters.Any())
            {
                // The frame owns one input window view model, reconfigured for each request.
                var window = cameraViewFrameViewModel.CameraFeatureWindowViewModel;
                window.InputViewModels = featureCommandParameter.Parameters;
                window.HostViewModel = cameraViewFrameViewModel;

                viewService.Show<CameraFeatureInputWindow>(cameraViewFrameViewModel, window);
                try
                {
                    // The dialog's result replaces the Parameters of the feature object the menu
                    // item holds, so the change outlives this request.
                    featureToExecute.Parameters = await window.OpenAsync();
                }
                catch (OperationCanceledException er)
                {
                    // Cancelling the dialog sends nothing.
                    Log.Warn("CameraFeatureRequest canceled {0}", er);
                    return;
                }
            }

            await ExecuteRequestAsync(featureToExecute);
        }
    }
}
