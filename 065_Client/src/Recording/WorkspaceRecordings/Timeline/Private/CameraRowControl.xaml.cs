/*
 * Shows one camera's recordings as a timeline row and keeps the camera's displayed name in step
 * with its server's camera cache. On Loaded, if the camera's server is connected, the row fetches
 * that server's camera cache, subscribes to its change event and refreshes the name; Unloaded
 * drops the subscription. Releasing the right mouse button over a recording clones its view model
 * and sets the clone's snapshot time from the clicked x position. The export menu item later
 * raises ExportRecordingClicked with that clone, so the right-click must come first.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ScheduledExport.Data;
using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;
using DateTimeIntervalDO = Client.Configuration.Cameras.ScheduledExport.Data.DateTimeIntervalDO;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// Interaction logic for CameraRowControl.xaml
    /// </summary>
    public partial class CameraRowControl : UserControl
    {
        public static readonly DependencyProperty RecordingsProperty = DependencyProperty.Register(
            "Recordings", typeof(ObservableCollection<RecordingViewModel>), typeof(CameraRowControl));

        public static readonly DependencyProperty CameraProperty = DependencyProperty.Register(
            "Camera", typeof(MinimalCameraViewModel), typeof(CameraRowControl));

        private readonly ICacheService cacheService;
        private RecordingControl recording;
        private ICameraCache cameraCache;
        private IServerInformationService serverInformationService;
        /// <summary>
        /// Copy of the right-clicked recording, shared between the right-button handler that fills
        /// it and the export menu handler that reads it.
        /// </summary>
        private RecordingViewModel contextMenuRecordingViewModel;

        public CameraRowControl()
        {
            InitializeComponent();
            cacheService = ServiceLocator.Get<ICacheService>();
            serverInformationService = ServiceLocator.Get<IServerInformationService>();

            // No-op subscribers let these events be raised without a null check, as
            // OnExportMenuItemClicked does.
            RecordingDoubleClicked += delegate { };
            ExportRecordingClicked += delegate { };
        }

        public event EventHandler<RecordingEventArgs> RecordingDoubleClicked;

        public event EventHandler<RecordingEventArgs> PlayRecordingClicked;

        public event EventHandler<RecordingEventArgs> ExportRecordingClicked;

        /// <summary>
        /// Gets or sets the recordings.
        /// </summary>
        /// <value>
        /// The recordings.
        /// </value>
        public ObservableCollection<RecordingViewModel> Recordings
        {
            get
            {
                return (ObservableCollection<RecordingViewModel>)GetValue(RecordingsProperty);
            }

            set
            {
                SetValue(RecordingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the camera.
        /// </summary>
        /// <value>
        /// The camera.
        /// </value>
        public MinimalCameraViewModel Camera
        {
            get
            {
                return (MinimalCameraViewModel)GetValue(CameraProperty);
            }

            set
            {
                SetValue(CameraProperty, value);
            }
        }
        
        public void OnExportMenuItemClicked(object sender, RoutedEventArgs e)
        {
            // Uses the clone and snapshot time stored by the last right-click; if no right-click
            // has happened yet, the field is still null here.
            RecordingEventArgs args = new RecordingEventArgs(contextMenuRecordingViewModel, contextMenuRecordingViewModel.SnapshotTime);
            ExportRecordingClicked(this, args);
        }

        private void CameraCacheCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            // Matches on Id only, since the cache was taken for Camera.ServerId; the loop stops at
            // the first match.
            foreach (CameraModel camera in e.Cameras)
            {
                if (Camera.Id == camera.Id)
                {
                    Camera.Name = camera.Name;
                    return;
                }
            }
        }

        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Log.Info("ControlEvent - Right mouse up - menu.");
            DateTime eventPosition = CalculateMouseDateTime(e);
            // this is kind of ugly but hard to handle otherwise (since recordings do not have parent or reactto datacontext change on parent)
            this.recording = sender as RecordingControl;
            // Cloning keeps the snapshot time set below off the view model that the row itself
            // displays.
            this.contextMenuRecordingViewModel = (RecordingViewModel)((this.recording.DataContext as RecordingViewModel).Clone());
            // The bounds are inclusive, so a click exactly on the start or end still counts; a
            // click outside them leaves the clone with the snapshot time it was cloned with.
            if (eventPosition >= this.contextMenuRecordingViewModel.StartTime && eventPosition <= this.contextMenuRecordingViewModel.EndTime)
            {
                this.contextMenuRecordingViewModel.SnapshotTime = eventPosition;
            }
            else
            {
                this.contextMenuRecordingViewModel.SnapshotTime = this.contextMenuRecordingViewModel.SnapshotTime;
            }
        }

        private DateTime CalculateMouseDateTime(MouseEventArgs e)
        {
            // Measured against ItemsControl so that the x value and the ActualWidth passed to
            // PointToDateTime refer to the same element; the DataContext must be a
            // CameraRecordingsDO.
            var position = e.GetPosition(this.ItemsControl);
            DateTimeIntervalDO displayedInterval = (DataContext as CameraRecordingsDO).DisplayedTimeInterval;
            return displayedInterval.PointToDateTime(position.X, ItemsControl.ActualWidth);
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            Log.Debug("Loaded");
            // While the server is disconnected, cameraCache stays null, so UpdateCameraName and
            // ControlUnloaded do nothing for this row.
            if (serverInformationService.IsConnected(Camera.ServerId))
            {
                cameraCache = cacheService.GetCache<ICameraCache>(Camera.ServerId);
                cameraCache.CamerasChanged += CameraCacheCamerasChanged;
                UpdateCameraName();
            }
        }

        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            Log.Debug("Unloaded");
            if (cameraCache != null)
            {
                cameraCache.CamerasChanged -= CameraCacheCamerasChanged;
                // Cleared so a repeated Unloaded skips the removal and a later Loaded subscribes
                // afresh.
                cameraCache = null;
            }
        }

        private void UpdateCameraName()
        {
            if (cameraCache == null || Camera == null)
            {
                return;
            }
            // The cache is looked up by camera id and server id together; an unknown camera leaves
            // the current name unchanged.
            CameraId cameraId = new CameraId(Camera.Id, Camera.ServerId);
            CameraModel camera = cameraCache.FindById(cameraId);
            if (camera != null)
            {
                Camera.Name = camera.Name;
            }
        }
    }
}
