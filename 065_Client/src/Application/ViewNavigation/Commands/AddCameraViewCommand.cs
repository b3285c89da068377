/*
 * Adds a camera view frame, either through a camera-picker dialog or directly from a given camera.
 * Execute picks the path by the parameter's type: a CameraModel skips the dialog, and anything
 * else opens it with the selected server's accessible cameras. Both paths build a CameraViewFrame
 * named after the camera and marked accessible and editable. They then hand it to the base class's
 * AddViewFrameAsync and return keyboard focus to Owner. CanExecute enables the command only when
 * the selected server has a camera cache with at least one entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;

using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView;

namespace Client.Application.ViewNavigation.Commands
{
    /// <summary>
    /// A command that adds a new camera view to client configuration.
    /// </summary>
    public class AddCameraViewCommand : AddViewCommandBase
    {
        private readonly IViewService viewService;
        private readonly ITreeViewControlService treeViewControlService;
        /// <summary>
        /// Factory that builds the dialog view model from the list of cameras the user may choose
        /// from.
        /// </summary>
        private readonly Func<ObservableCollection<CameraModel>, AddCameraViewFrameDialogViewModel> viewModelProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraViewCommand"/> class
        /// </summary>
        public AddCameraViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            IViewNavigationService viewNavigationService,
            ITreeViewControlService treeViewControlService,
            Func<ObservableCollection<CameraModel>, AddCameraViewFrameDialogViewModel> viewModelProvider)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)
        {
            this.viewService = viewService;
            this.treeViewControlService = treeViewControlService;
            this.viewModelProvider = viewModelProvider;
        }

        /// <summary>
        /// Determines if Add Camera View Command can be executed.
        /// </summary>
        /// <param name="parameter">Not used</param>
        /// <returns>A value indicating if the command can execute</returns>
        public override bool CanExecute(object parameter)
        {
            // Validate server cache
            ICameraCache cameraCache;

            // GetCache throws CacheNotFoundException when the selected server has no camera cache;
            // that case disables the command instead of letting the exception escape.
            try
            {
                cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
            }
            catch (CacheNotFoundException e)
            {
                Log.Debug($"Failed to get cache: {e.Message}");
                return false;
            }

            // Even with a cache present, an empty camera list keeps the command disabled, since
            // there is nothing to pick.
            return base.CanExecute(parameter) && cameraCache.List.Count > 0;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">A camera or null if we should execute from the view tab</param>
        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // Any other parameter, including null, falls through to the dialog path below.
            if (parameter is CameraModel camera)
            {
                ExecuteAsync(camera).FailOnFaulted();
                return;
            }

            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Add camera view");
            // The cache list is copied with ToList before filtering; null entries and cameras
            // whose UserPrivileges deny access are left out of the picker.
            var cameras = new ObservableCollection<CameraModel>(
                CacheService.GetCache<ICameraCache>(SelectedServerId).List.ToList()
                .Where(camera => camera != null && camera.UserPrivileges.HasAccess));

            var viewModel = viewModelProvider.Invoke(cameras);
            var result = viewService.ShowDialog<AddCameraViewFrameDialog>(Owner, viewModel);

            // Only a true result adds the frame; any other result goes straight to restoring
            // focus.
            if (result == true)
            {
                var newCameraView = new CameraViewFrame()
                {
                    Camera = viewModel.SelectedCamera,
                    Name = viewModel.SelectedCamera.Name,
                    HasAccess = true,
                    HasEditAccess = true
                };

                await AddViewFrameAsync(newCameraView);
            }
            Keyboard.Focus(Owner);
            Owner.Focus();
        }

        /// <summary>
        /// Direct path with no dialog and no privilege filtering: the given camera is used as is,
        /// and after the frame is added the tree switches to the view tab through
        /// treeViewControlService.
        /// </summary>
        private async Task ExecuteAsync(CameraModel camera)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Add camera view from camera tab");
            var newCameraView = new CameraViewFrame()
            {
                Camera = camera,
                Name = camera.Name,
                HasAccess = true,
                HasEditAccess = true
            };

            await AddViewFrameAsync(newCameraView);
            treeViewControlService.SelectViewTab();
            Keyboard.Focus(Owner);
            Owner.Focus();
        }
    }
}
