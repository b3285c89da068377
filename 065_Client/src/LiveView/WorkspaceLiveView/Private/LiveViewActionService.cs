/*
 * Carries out a live view action by switching to the live view workspace and then showing a camera
 * or a view frame from the action's server. The camera or view frame is looked up in that server's
 * cache. Each target is first offered to the live view control as a hotspot, and only when that is
 * refused is it opened through the view navigation service. The navigation service and the control
 * view model are Lazy values, so they are resolved only on first use.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Application.Workspace;
using Client.Application.ViewNavigation;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using WindowsClientApi.Services.RuleHandling.Actions;


namespace Client.LiveView.WorkspaceLiveView.Private
{
    public class LiveViewActionService : ILiveViewActionService
    {
        private readonly ICacheService cacheService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly Lazy<IViewNavigationService> viewNavigationService;
        private readonly Lazy<ILiveViewControlViewModel> liveViewControlViewModel;

        public LiveViewActionService(
            ICacheService cacheService,
            ISelectedWorkspaceService selectedWorkspaceService,
            Lazy<IViewNavigationService> viewNavigationService,
            Lazy<ILiveViewControlViewModel> liveViewControlViewModel)
        {
            this.cacheService = cacheService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.viewNavigationService = viewNavigationService;
            this.liveViewControlViewModel = liveViewControlViewModel;
        }

        /// <summary>
        /// Requires a non-null action. Nothing is shown unless the workspace switch succeeds.
        /// </summary>
        public void Execute(LiveViewActionDto liveViewAction)
        {
            Parameter.RequiresNotNull(liveViewAction);

            bool switchedWorkspace = selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.LiveView);
            if (!switchedWorkspace)
            {
                Log.Info("Could not navigate to the live view workspace.");
                return;
            }

            // A camera id takes precedence; a view id is used only when no camera id is set.
            if (liveViewAction.CameraId != null) //Either camera id or view id
            {
                // The server id is cast and paired with the camera number to find the camera in
                // that server's cache.
                var cameraId = new CameraId(liveViewAction.CameraId.Value, (ServerId)liveViewAction.ServerId);
                NavigateToCamera(cameraId);
                return;
            }

            if (liveViewAction.ViewId != null) //Either camera id or view id
            {
                NavigateToViewFrame(liveViewAction.ViewId.Value, (ServerId)liveViewAction.ServerId);
                return;
            }

            Log.Info("No camera id or view id present in live view action event.");
        }

        private void NavigateToViewFrame(int viewFrameId, ServerId serverId)
        {
            Log.Info("Live view action event received for view frame {0}", viewFrameId);

            // The frame is looked up only in the cache of the action's server. A missing frame is
            // logged and ignored.
            IViewCache viewCache = cacheService.GetCache<IViewCache>(serverId);
            ViewFrame viewFrame = viewCache.GetViewFrameById(viewFrameId);
            if (viewFrame == null)
            {
                Log.Warn("ViewFrame {0} not found at server {1}", viewFrameId, serverId);
                return;
            }

            // Camera frames go to the hotspot first. Other frames, and refused hotspots, fall back
            // to navigating to the whole frame.
            if (!SetHotspot(viewFrame))
            {
                viewNavigationService.Value.Navigate(viewFrame);
            }
        }

        private void NavigateToCamera(CameraId cameraId)
        {
            Log.Info("Live view action event received for camera {0}", cameraId);

            ICameraCache cameraCache = cacheService.GetCache<ICameraCache>(cameraId.ServerId);
            CameraModel camera = cameraCache.FindById(cameraId);
            if (camera == null)
            {
                Log.Warn("Camera not found at server {0}.", cameraId.ServerId);
                return;
            }

            // Cameras without live access are dropped before any hotspot or navigation is
            // attempted.
            if (!camera.UserPrivileges.HasLiveAccess)
            {
                Log.Info("User does not have live access to camera.");
                return;
            }

            if (!SetHotspot(camera))
            {
                viewNavigationService.Value.Navigate(camera);
            }
        }

        private bool SetHotspot(CameraModel camera)
        {
            // Removed or disconnected cameras are not put in the hotspot. Returning false makes
            // the caller navigate instead.
            if (camera == null || camera.IsRemoved || camera.IsCameraServerDisconnected)
            {
                return false;
            }

            // Wraps the camera in a single-camera frame and a layout item, which is the argument
            // SetToHotspot receives.
            var viewFrame = new CameraViewFrame(camera.ServerId) { Camera = camera };
            var layoutItem = new ViewGroupLayoutItem(viewFrame, true, 0);
            return liveViewControlViewModel.Value.SetToHotspot(layoutItem);
        }

        private bool SetHotspot(ViewFrame viewFrame)
        {
            // Only a camera frame with a camera set can become a hotspot; the result then follows
            // the camera checks above.
            var cameraViewFrame = viewFrame as CameraViewFrame;
            if (cameraViewFrame == null || cameraViewFrame.Camera == null)
            {
                return false;
            }

            return SetHotspot(cameraViewFrame.Camera);
        }
    }
}
