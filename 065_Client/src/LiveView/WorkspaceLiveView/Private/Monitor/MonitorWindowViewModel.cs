/*
 * Drives the view page shown in one monitor window on a given screen. Navigation, history and
 * hotspot calls are handed to the view page container view model. Its SelectedViewFrameChanged
 * subscriptions are attached to it directly, and its ViewPageNavigated event is re-raised from
 * this object between OnLoaded and OnUnloaded. The server of the view frame currently shown
 * selects which view and camera caches the next and previous steps read, and camera steps wrap
 * round at either end of the camera list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public class MonitorWindowViewModel : DialogViewModelBase, IMonitorWindowViewModel
    {
        private readonly Screen screen;
        private readonly IViewPageContainerControlViewModel viewPageContainerControlViewModel;
        private readonly ICacheService cacheService;
        private readonly IViewFrameService viewFrameService;

        public MonitorWindowViewModel(Screen screen, IViewPageContainerControlViewModel viewPageContainerControlViewModel, ICacheService cacheService, IViewFrameService viewFrameService)
        {
            Parameter.RequiresNotNull(viewPageContainerControlViewModel);
            Parameter.RequiresNotNull(cacheService);

            this.screen = screen;
            this.viewPageContainerControlViewModel = viewPageContainerControlViewModel;
            this.cacheService = cacheService;
            this.viewFrameService = viewFrameService;
        }

        /// <summary>
        /// Handlers are attached to the container itself, so the sender they receive is the
        /// container, not this view model.
        /// </summary>
        public event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged
        {
            add { viewPageContainerControlViewModel.SelectedViewFrameChanged += value; }
            remove { viewPageContainerControlViewModel.SelectedViewFrameChanged -= value; }
        }

        public event EventHandler<ViewNavigatedEventArgs> ViewPageNavigated;

        public string DeviceName
        {
            get { return screen.DeviceName; }
        }

        public IViewPageContainerControlViewModel ViewPageContainerControlViewModel
        {
            get { return viewPageContainerControlViewModel; }
        }

        public bool CanGoForward
        {
            get { return ViewPageContainerControlViewModel.CanGoForward; }
        }

        public bool CanGoBack
        {
            get { return ViewPageContainerControlViewModel.CanGoBack; }
        }

        public IViewPageViewModel CurrentViewPageViewModel
        {
            get { return ViewPageContainerControlViewModel.CurrentViewPageViewModel; }
        }

        /// <summary>
        /// An empty string while the current page has no view frame view model or no view frame.
        /// </summary>
        public string Name
        {
            get
            {
                if (CurrentViewPageViewModel.ViewFrameViewModel != null && 
                    CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame != null)
                {
                    return CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame.Name;
                }
                
                return string.Empty;
            }
        }

        public Screen Screen
        {
            get { return screen; }
        }

        /// <summary>
        /// ServerId.Empty under the same condition as Name; the caches used below are chosen by
        /// this value.
        /// </summary>
        public ServerId ServerId
        {
            get
            {
                if (CurrentViewPageViewModel.ViewFrameViewModel != null &&
                    CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame != null)
                {
                    return CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame.ServerId;
                }

                return ServerId.Empty;
            }
        }

        /// <summary>
        /// Always false: monitor windows offer no playback.
        /// </summary>
        public bool CanShowPlayback
        {
            get { return false; }
        }

        /// <summary>
        /// Looked up on every access, so after navigating to a view of another server the next view
        /// step uses that server's cache.
        /// </summary>
        private IViewCache ViewCache
        {
            get { return cacheService.GetCache<IViewCache>(ServerId); }
        }

        public void GoForward()
        {
            ViewPageContainerControlViewModel.GoForward();
        }

        public void GoBack()
        {
            ViewPageContainerControlViewModel.GoBack();
        }

        public void Refresh()
        {
            CurrentViewPageViewModel.Refresh();
        }

        /// <summary>
        /// Steps through the view group items of the current server's root view frame, starting
        /// from the layout item shown now. Nothing happens when the cache has no root view frame or
        /// no group items. An id with no matching layout item is only logged.
        /// </summary>
        public void NavigateToNextView()
        {
            var rootViewFrame = ViewCache.RootViewFrame; 
            if (rootViewFrame != null && rootViewFrame.GetAllViewGroupItems().Count > 0)
            {
                var currentLayoutItem = CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem;
                var nextViewId = currentLayoutItem.GetNextViewId(rootViewFrame.GetAllViewGroupItems());
                var nextLayoutItem = rootViewFrame.FindLayoutItemById(nextViewId);

                if (nextLayoutItem != null)
                {
                    Navigate(nextLayoutItem);
                }
                else
                { 
                    Log.Info("ControlEvent - NavigateToNextView failed, could not find layoutItem");
                } 
            }
        }

        /// <summary>
        /// Mirrors NavigateToNextView, using the previous view id.
        /// </summary>
        public void NavigateToPreviousView()
        {
            var rootViewFrame = ViewCache.RootViewFrame; 
            if (rootViewFrame != null && rootViewFrame.GetAllViewGroupItems().Count > 0)
            {
                var currentLayoutItem = CurrentViewPageViewModel.ViewFrameViewModel.LayoutItem;
                int previousViewId = currentLayoutItem.GetPreviousViewId(rootViewFrame.GetAllViewGroupItems());
                var nextLayoutItem = rootViewFrame.FindLayoutItemById(previousViewId);

                if (nextLayoutItem != null)
                {
                    Navigate(nextLayoutItem);
                }
                else
                {
                    Log.Info("ControlEvent - NavigateToPreviousView failed, could not find layoutItem");
                } 
            }
        }

        public void NavigateToNextCamera()
        {
            ViewFrame viewFrame = CurrentViewPageViewModel.ViewFrameViewModel != null ? CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame : null;
            if (viewFrame == null)
            {
                // Nothing shown yet: ServerId is empty, which has no camera cache to step through.
                return;
            }

            var cameraCache = cacheService.GetCache<ICameraCache>(ServerId);

            if (viewFrame != null)
            {
                var cameraViewFrame = viewFrame as CameraViewFrame;
                if (cameraViewFrame != null)
                {
                    // IndexOf gives -1 for a camera not in the list, so index + 1 is 0 and the
                    // first camera is chosen. With three cameras and index 2, 3 is not below the
                    // count, and the code falls through to the first camera as well.
                    var index = cameraCache.List.IndexOf(cameraViewFrame.Camera);

                    if (index + 1 < cameraCache.List.Count)
                    {
                        var nextCamera = cameraCache.List.ElementAt(index + 1);
                        // The next camera is shown as a single-camera layout item requested from
                        // the view frame service for the current server.
                        var layoutItem = viewFrameService.CreateLayoutItem(ServerId, new[] { new CameraId(nextCamera) });
                        Navigate(layoutItem);
                        return;
                    }
                }
            }

            // Reached when the current frame is not a camera frame or the last camera was shown,
            // so stepping forward wraps to the start; an empty camera list leaves the page
            // unchanged.
            var firstCamera = cameraCache.List.FirstOrDefault();
            if (firstCamera != null)
            {
                var layoutItem = viewFrameService.CreateLayoutItem(ServerId, new[] { new CameraId(firstCamera) });
                Navigate(layoutItem);
            }
        }

        public void NavigateToPreviousCamera()
        {
            ViewFrame viewFrame = CurrentViewPageViewModel.ViewFrameViewModel != null ? CurrentViewPageViewModel.ViewFrameViewModel.ViewFrame : null;
            if (viewFrame == null)
            {
                // Nothing shown yet: ServerId is empty, which has no camera cache to step through.
                return;
            }

            var cameraCache = cacheService.GetCache<ICameraCache>(ServerId);

            if (viewFrame != null)
            {
                var cameraViewFrame = viewFrame as CameraViewFrame;
                if (cameraViewFrame != null)
                {
                    var index = cameraCache.List.IndexOf(cameraViewFrame.Camera);

                    // At index 0, or -1 for a camera not in the list, index - 1 is negative, so
                    // the code falls through and wraps to the last camera.
                    if (index - 1 >= 0)
                    {
                        var nextCamera = cameraCache.List.ElementAt(index - 1);
                        var layoutItem = viewFrameService.CreateLayoutItem(ServerId, new[] { new CameraId(nextCamera) });
                        Navigate(layoutItem);
                        return;
                    }
                }                
            }

            // An empty camera list leaves the page unchanged.
            var lastCamera = cameraCache.List.LastOrDefault();
            if (lastCamera != null)
            {
                var layoutItem = viewFrameService.CreateLayoutItem(ServerId, new[] { new CameraId(lastCamera) });
                Navigate(layoutItem);
            }
        }

        public void Navigate(LayoutItem layoutItem)
        {
            ViewPageContainerControlViewModel.Navigate(layoutItem);
        }

        /// <summary>
        /// Navigates to the layout item the given frame view model holds, not to the frame instance
        /// itself.
        /// </summary>
        public void Navigate(IViewFrameViewModel viewFrame)
        {
            Navigate(viewFrame.LayoutItem);
        }

        public bool SetToHotspot(LayoutItem layoutItem)
        {
            return ViewPageContainerControlViewModel.SetToHotspot(layoutItem);
        }

        /// <summary>
        /// The subscription is tied to load state, so ViewPageNavigated is only re-raised while the
        /// window is loaded.
        /// </summary>
        public override void OnLoaded()
        {
            ViewPageContainerControlViewModel.ViewPageNavigated += OnViewPageNavigated;
        }

        public override void OnUnloaded()
        {
            ViewPageContainerControlViewModel.ViewPageNavigated -= OnViewPageNavigated;
        }

        public bool HasSameViewFrame(ViewFrame viewFrame)
        {
            return CurrentViewPageViewModel.HasSameViewFrame(viewFrame);
        }

        /// <summary>
        /// Name depends on the view frame just navigated to, so bindings are told to re-read it
        /// before listeners get the event with this view model as sender.
        /// </summary>
        private void OnViewPageNavigated(object sender, ViewNavigatedEventArgs e)
        {
            OnPropertiesChanged(() => Name);

            if (ViewPageNavigated != null)
            {
                ViewPageNavigated(this, e);
            }
        }
    }
}
