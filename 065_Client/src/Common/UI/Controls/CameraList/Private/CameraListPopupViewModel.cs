/*
 * Backs the camera list popup in either the main window or a monitor window. OnLoaded decides
 * which kind of window owns the view. Only a main-window instance listens for open requests from
 * ICameraListPopupService, while a monitor-window instance hands its window to
 * IMonitorCameraListPopupService. Opening the popup rebuilds the camera list from every camera
 * cache, clears the search text, and sorts the list, grouping it by server when there is more than
 * one. Every open or close is reported back through UpdateCameraListPopupState, and picking a
 * camera navigates through the service for that window and then closes the popup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.UIHelpers;

namespace Client.Common.UI.Controls.CameraList.Private
{
    internal class CameraListPopupViewModel : ViewModelBase
    {
        private readonly ICameraListPopupService cameraListPopupService;
        private readonly IMonitorCameraListPopupService monitorCameraListPopupService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// This is false until OnLoaded runs. After that it decides which service Navigate uses and
        /// whether open requests are subscribed.
        /// </summary>
        private bool isMonitorWindow;

        public CameraListPopupViewModel(ICameraListPopupService cameraListPopupService,
            IMonitorCameraListPopupService monitorCameraListPopupService,
            ISelectedWorkspaceService selectedWorkspaceService,
            ICacheService cacheService,
            IServerInformationService serverInformationService)
        {
            this.cameraListPopupService = cameraListPopupService;
            this.monitorCameraListPopupService = monitorCameraListPopupService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.cacheService = cacheService;
            this.serverInformationService = serverInformationService;

            NavigateCommand = new RelayCommand(Navigate);
            ClearFilterCommand = new RelayCommand(ClearFilterOrClosePopup);
        }

        public ICommand ClearFilterCommand
        {
            get;
            private set;
        }

        public ICommand NavigateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Set must come before TogglePopup, because TogglePopup reads the new value to decide
        /// whether to rebuild the list. The state is broadcast on both opening and closing,
        /// including the closes done by Navigate and ClearFilterOrClosePopup.
        /// </summary>
        public bool IsPopupOpen
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
                TogglePopup();
                cameraListPopupService.UpdateCameraListPopupState(OwnerWindow, value);
            }
        }

        public ObservableCameraCollection CameraCollection
        {
            get
            {
                return Get<ObservableCameraCollection>();
            }
            private set
            {
                Set(value);
            }
        }

        public string SearchControlFilterText
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// This is read from the view's element on each access, so OnOpenCameraListRequested sees
        /// the current visibility.
        /// </summary>
        public bool IsViewVisible
        {
            get
            {
                return View.Element.IsVisible;
            }
        }

        public Window OwnerWindow
        {
            get
            {
                return Get<Window>();
            }
            set
            {
                Set(value);
            }
        }

        private bool IsLiveViewOrRecordingWorkspace
        {
            get
            {
                WorkspaceIdentifier workspaceType = selectedWorkspaceService.SelectedWorkspace.Identifier;
                return (workspaceType == WorkspaceIdentifier.LiveView ||
                        workspaceType == WorkspaceIdentifier.Recordings);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // A view whose window is not the application's main window counts as a monitor window.
            // For example, a popup hosted in a second window takes the monitor branch below.
            OwnerWindow = Window.GetWindow(View.FindOwner());
            isMonitorWindow = !Equals(OwnerWindow, System.Windows.Application.Current.MainWindow);

            if (isMonitorWindow)
            {
                monitorCameraListPopupService.Owner = OwnerWindow;
            }
            else
            {
                cameraListPopupService.OpenCameraListPopupRequested += OnOpenCameraListRequested;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // This unsubscribes only in the case where OnLoaded subscribed, mirroring its branch.
            if (!isMonitorWindow)
            {
                cameraListPopupService.OpenCameraListPopupRequested -= OnOpenCameraListRequested;
            }
        }

        private void OnOpenCameraListRequested(object sender, EventArgs e)
        {
            // Each request flips the popup, so a second request closes it. Hidden instances, and
            // instances in any workspace other than LiveView or Recordings, ignore the request.
            if (IsLiveViewOrRecordingWorkspace && IsViewVisible)
            {
                IsPopupOpen = !IsPopupOpen;
            }
        }

        /// <summary>
        /// Builds a fresh collection and appends each cache's List in the order GetAllCaches
        /// returns them. With no caches the collection stays empty.
        /// </summary>
        private ObservableCameraCollection GetAggregatedCameras()
        {
            CameraCollection = new ObservableCameraCollection();
            IEnumerable<ICameraCache> cameraCaches = cacheService.GetAllCaches<ICameraCache>();

            cameraCaches.ToList().ForEach(cache => { CameraCollection.AddRange(cache.List); });

            return CameraCollection;
        }

        /// <summary>
        /// This does work only when the popup opens. Closing leaves the last list and filter in
        /// place.
        /// </summary>
        private void TogglePopup()
        {
            if (!IsPopupOpen)
            {
                return;
            }

            CameraCollection = GetAggregatedCameras();
            ClearFilter();
            ApplyGrouping();
        }

        /// <summary>
        /// Works on the default view of the current collection, which is a new one on each open.
        /// With more than one server, cameras are grouped by ServerId and sorted by ServerIdString
        /// first, then by Name. With a single server only the Name sort applies, so cameras B and A
        /// show as A, B.
        /// </summary>
        private void ApplyGrouping()
        {
            CollectionView collectionView = (CollectionView) CollectionViewSource.GetDefaultView(CameraCollection);

            if (serverInformationService.HasMoreThanOneServer)
            {
                var groupDescription = new PropertyGroupDescription("ServerId");

                collectionView.GroupDescriptions.Add(groupDescription);
                collectionView.SortDescriptions.Add(new SortDescription("ServerIdString", ListSortDirection.Ascending));
            }

            collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        /// <summary>
        /// A call made while there is filter text only clears the text. A call made when the text
        /// is already null or empty closes the popup.
        /// </summary>
        private void ClearFilterOrClosePopup()
        {
            if (string.IsNullOrEmpty(SearchControlFilterText))
            {
                IsPopupOpen = false;
                return;
            }

            ClearFilter();
        }

        private void ClearFilter()
        {
            SearchControlFilterText = string.Empty;
        }

        /// <summary>
        /// Parameters other than a CameraModel, null included, are ignored and leave the popup
        /// open. Otherwise the camera goes to the monitor or the main navigation service according
        /// to isMonitorWindow. The popup then closes, which also broadcasts the closed state.
        /// </summary>
        private void Navigate(object parameter)
        {
            var camera = parameter as CameraModel;
            if (camera == null)
            {
                return;
            }

            if (isMonitorWindow)
            {
                monitorCameraListPopupService.Navigate(camera);
            }
            else
            {
                cameraListPopupService.Navigate(camera);
            }

            IsPopupOpen = false;
        }
    }
}
