/*
 * Backs the legacy motion-detection configuration dialog: it converts the camera's configuration
 * DTO into an editable object, shows live video, and lets the user add, remove and tune detection
 * windows drawn on a MotionDetectionControl. After loading, an ActivityStreamThread for the camera
 * runs, and a 250 ms DispatcherTimer samples its activity value into the activity graph, while
 * UpdateActivityGraph pushes the selected window's geometry and settings to that thread. The view
 * assigns MotionDetectionView, ActivityGraph and PathActivityBar when the data context is set, and
 * most commands and the timer depend on them. OK converts the edited object back and sends it; a
 * lost server connection closes the dialog.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd1;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using MotionDetectionActivityGraph = Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private.MotionDetectionActivityGraph;
using ActivityStreamThread = Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private.ActivityStreamThread;
using DtoDOConverter = Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private.DtoDOConverter;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using System.Text.RegularExpressions;
using Client.Common.Telemetering;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    public class Vmd1ConfigurationDialogViewModel : WindowViewModelBase, IVmd1ConfigurationDialogViewModel
    {
        private readonly IServerInformationService _serverInformationService;
        private readonly ICacheService _cacheService;
        private readonly IViewService _viewService;

        /// <summary>
        /// Working copy of the camera's configuration; MotionDetectionView works on it after
        /// OnLoaded hands it over, and OkClickAsync converts it back for sending.
        /// </summary>
        private readonly Vmd1ConfigurationDO _vmd1Configuration;
        private readonly GeneralLiveModule _generalLiveModule;

        /// <summary>
        /// Null until the deferred part of OnLoaded runs, which is why the can-execute check, the
        /// tick handler and OnUnloaded test it.
        /// </summary>
        private ActivityStreamThread _activityStreamThread;
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Set once the connection-lost message is shown, so repeated state changes cannot show it
        /// again or close the dialog twice.
        /// </summary>
        private bool _isClosing;

        public Vmd1ConfigurationDialogViewModel(
            IServerInformationService serverInformationService,
            ICacheService cacheService,
            IViewService viewService,
            Vmd1Parameters vmd1Parameters,
            GeneralLiveModule generalLiveModule)
        {
            _serverInformationService = serverInformationService;
            _cacheService = cacheService;
            _viewService = viewService;
            _generalLiveModule = generalLiveModule;

            // Audio and video transformations are switched off on the live module before OnLoaded
            // starts the stream with it.
            _generalLiveModule.LiveVideoFrameConfiguration.AllowAudio = false;
            _generalLiveModule.LiveVideoFrameConfiguration.AllowVideoTransformations = false;

            // The DTO is converted once here; later edits go to this object, not to the DTO in the
            // parameters.
            _vmd1Configuration = DtoDOConverter.ConvertToDO(vmd1Parameters.Vmd1ConfigurationDto);

            ServerId = vmd1Parameters.ServerId;
            SelectedCamera = vmd1Parameters.SelectedCamera;

            AddWindowCommand = new RelayCommand(AddWindow, CanExecuteAddWindow);

            // The include and exclude radio buttons set the mode on the control directly; the
            // IsSelectedWindowExclude property of this class is not written by them.
            RadioButtonIncludeCheckedCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - IncludeChecked");
                MotionDetectionView.IsSelectedWindowExclude = false;
            });

            RadioButtonExcludeCheckedCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - ExcludeChecked");
                MotionDetectionView.IsSelectedWindowExclude = true;
            });

            SetPredefinedValueVeryHighCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - SetPredefinedValueVeryHigh");
                MotionDetectionView.SetPredefinedValueVeryHigh();
            });

            SetPredefinedValueHighCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - SetPredefinedValueHigh");
                MotionDetectionView.SetPredefinedValueHigh();
            });

            SetPredefinedValueModerateCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - SetPredefinedValueModerate");
                MotionDetectionView.SetPredefinedValueModerate();
            });

            SetPredefinedValueLowCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - SetPredefinedValueLow");
                MotionDetectionView.SetPredefinedValueLow();
            });

            RemoveWindowCommand = new RelayCommand(RemoveWindow, CanRemoveWindow);

            OkCommand = new RelayCommandAsync(OkClickAsync);

            UpdateActivityGraphCommand = new RelayCommand(UpdateActivityGraph, CanUpdateActivityGraph);
        }

        public MotionDetectionControl MotionDetectionView { get; set; }

        public Path PathActivityBar { get; set; }

        public MotionDetectionActivityGraph ActivityGraph { get; set; }

        public ServerId ServerId { get; set; }

        public CameraModel SelectedCamera { get; set; }

        public ICommand AddWindowCommand { get; }

        public ICommand RadioButtonIncludeCheckedCommand { get; }

        public ICommand RadioButtonExcludeCheckedCommand { get; }

        public ICommand RemoveWindowCommand { get; }

        public ICommand SetPredefinedValueVeryHighCommand { get; }

        public ICommand SetPredefinedValueHighCommand { get; }

        public ICommand SetPredefinedValueModerateCommand { get; }

        public ICommand SetPredefinedValueLowCommand { get; }

        public ICommand OkCommand { get; }

        public ICommand UpdateActivityGraphCommand { get; }

        public bool IsSelectedWindowExclude
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICameraStreamViewModel StreamViewModel
        {
            get { return Get<ICameraStreamViewModel>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            // The live stream starts at once at medium quality; Guid.Empty and the final true are
            // passed as they are to LiveStreamUtility.
            StreamViewModel = LiveStreamUtility.StartStream(SelectedCamera, Guid.Empty, QualityLevel.Medium,
                _generalLiveModule, true);

            // The rest is queued at ContextIdle, below layout, render and input priority, so it
            // runs after pending higher-priority dispatcher work; base.OnLoaded is deferred along
            // with it.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (MotionDetectionView != null)
                {
                    // Hands the working configuration to the control and draws its windows;
                    // skipped if the view has not supplied the control.
                    MotionDetectionView.MotionDetectionConfiguration = _vmd1Configuration;
                    MotionDetectionView.DrawAllWindows();
                }

                // SelectedCamera.Id.Value is read here, so the camera must have an id by this
                // point.
                _activityStreamThread = new ActivityStreamThread(ServerId) {CameraID = SelectedCamera.Id.Value};

                _activityStreamThread.Start();

                // An interval of 250 ms gives four activity samples per second.
                _dispatcherTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(250)};
                _dispatcherTimer.Tick += TickEventHandler;
                _dispatcherTimer.Start();

                _serverInformationService.ServerConnectionStateChanged += ServerConnectionStateChanged;

                base.OnLoaded();
            }), DispatcherPriority.ContextIdle, null);
        }

        public override void OnUnloaded()
        {
            // Teardown tolerates a load that never reached the deferred setup: the stream, timer
            // and thread are each null-checked, and removing a handler that was never added does
            // nothing for a C# event.
            StreamViewModel?.OnNavigatedFrom(false);
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
                _dispatcherTimer.Tick -= TickEventHandler;
            }
            _activityStreamThread?.Stop();
            _serverInformationService.ServerConnectionStateChanged -= ServerConnectionStateChanged;

            base.OnUnloaded();
        }

        /// <summary>
        /// Copies the selected window's position, size, object size, history and sensitivity to the
        /// stream thread, then sets Dirty after all of them are written. It runs behind
        /// CanUpdateActivityGraph, which needs a selected window and a connected thread.
        /// </summary>
        private void UpdateActivityGraph()
        {
            _activityStreamThread.X = MotionDetectionView.SelectedWindow.X;
            _activityStreamThread.Y = MotionDetectionView.SelectedWindow.Y;

            Log.Debug("X= " + MotionDetectionView.SelectedWindow.X + " Y=" + MotionDetectionView.SelectedWindow.Y);

            _activityStreamThread.WindowWidth = MotionDetectionView.SelectedWindow.WindowWidth;
            _activityStreamThread.WindowHeight = MotionDetectionView.SelectedWindow.WindowHeight;

            Log.Debug("Width= " + MotionDetectionView.SelectedWindow.WindowWidth + " Height=" + MotionDetectionView.SelectedWindow.WindowHeight);

            _activityStreamThread.ObjectSize = MotionDetectionView.SelectedWindow.ObjectSize;
            _activityStreamThread.History = MotionDetectionView.SelectedWindow.History;
            _activityStreamThread.Sensitivity = MotionDetectionView.SelectedWindow.Sensitivity;
            _activityStreamThread.Dirty = true;
        }

        /// <summary>
        /// Deleting the last window needs confirmation: with exactly one window a Yes/No warning
        /// appears and only No cancels; with more windows removal happens at once.
        /// </summary>
        private void RemoveWindow()
        {
            Log.Info("ControlEvent - RemoveWindow");

            if (_vmd1Configuration.MotionDetectionWindows.Count == 1)
            {
                var window = (Vmd1ConfigurationDialog)View.Element;
                var messageBoxResult = _viewService.ShowMessageBoxWithTelemetry(this,
                    Resources.MD_Last_Window_Delete_Confirm, window?.Title, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveLastMotionDetectionWindow);
                
                if (messageBoxResult == MessageBoxResult.No)
                {
                    Log.Info("ControlEvent - RemoveWindow - MessageBoxResult.No");
                    return;
                }
            }

            MotionDetectionView?.RemoveWindow();
        }

        /// <summary>
        /// True only when the configuration has a window list and the control has a selected
        /// window; a null control gives false.
        /// </summary>
        private bool CanRemoveWindow()
        {
            if (_vmd1Configuration?.MotionDetectionWindows != null) return MotionDetectionView?.SelectedWindow != null;
            return false;
        }

        private bool CanUpdateActivityGraph()
        {
            // All three must hold: a selected window, a created thread and a live connection.
            if (MotionDetectionView?.SelectedWindow != null && _activityStreamThread != null && _activityStreamThread.Connected)
                return true;
            Log.Debug("Is Connected = " + _activityStreamThread?.Connected);
            return false;
        }

        /// <summary>
        /// Reacts only to this dialog's server; events for other servers return at once.
        /// </summary>
        private void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.ServerId != ServerId) return;

            // Closes only on a change away from Connected while the dialog is visible and not
            // already closing; _isClosing is set before the modal message box, so events raised
            // while it is open are ignored.
            if (View.Element is Vmd1ConfigurationDialog window && !_isClosing && e.NewConnectionState != ServerConnectionState.Connected && window.IsVisible)
            {
                _isClosing = true;
                _viewService.ShowMessageBoxWithTelemetry(this,
                    Resources.MotionDetectionConfiguration_ConnectionLost, window.Title,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.ConnectionToServerLost);
                CloseCommand.Execute(null);
            }
        }

        /// <summary>
        /// Runs on each timer tick on the UI thread, with three cases: no selected window feeds 0
        /// to the graph; a connected thread feeds its current ActivityValue; a disconnected thread
        /// marks the graph as lost, hides the activity bar and stops the timer, so no further
        /// samples are taken. In the first two cases Pulse follows each sample.
        /// </summary>
        private void TickEventHandler(object sender, EventArgs e)
        {
            // The graph comes from the view; until it is set, ticks do nothing.
            if (ActivityGraph == null)
                return;

            // If MotionDetectionView is null this case is skipped and the connection checks below
            // decide.
            if (MotionDetectionView != null && MotionDetectionView.SelectedWindow == null)
            {
                ActivityGraph.AddSample(0);
                _activityStreamThread.Pulse();
            }
            else if (_activityStreamThread != null && _activityStreamThread.Connected)
            {
                var activityValue = _activityStreamThread.ActivityValue;
                ActivityGraph.AddSample(activityValue);
                _activityStreamThread.Pulse();
            }
            else if (_activityStreamThread != null && !_activityStreamThread.Connected)
            {
                ActivityGraph.SetConnectionLost();
                PathActivityBar.Visibility = Visibility.Hidden;
                _dispatcherTimer.Stop();
            }
        }

        /// <summary>
        /// Saving needs camera-management permission from the server's user permission cache;
        /// without it an error box appears and the dialog stays open.
        /// </summary>
        private async System.Threading.Tasks.Task OkClickAsync()
        {
            Log.Info("ControlEvent - ButtonOK_Click");

            if (_cacheService.GetCache<IUserPermissionCache>(ServerId).Permissions.CanManageCameras)
            {
                // Windows are sorted by group before conversion, so the sent DTO carries them in
                // group order.
                _vmd1Configuration.SortWindowsByGroup();

                var vmdService = ServiceLocator.Get<IVmd1Service>();
                var currentWindow = (Window) View.Element;
                var configurationToSend = DtoDOConverter.ConvertToDto(_vmd1Configuration);
                // The dialog window is the owner for the set call; the dialog closes only after
                // the await completes, so an exception thrown there leaves it open.
                await
                    vmdService.SetConfigurationAsync(currentWindow, SelectedCamera.Id, ServerId, configurationToSend);

                CloseCommand.Execute(null);
            }
            else
                _viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.MotionDetection_Failed_Update), Resources.MotionDetection, MessageBoxButton.OK, 
                    MessageBoxImage.Error, UserInteractionTelemetryResources.FailedToUpdateMotionDetection);
        }

        private void AddWindow()
        {
            Log.Info("ControlEvent - AddWindow");
            MotionDetectionView?.AddWindow();
        }

        /// <summary>
        /// Adding is allowed only while the control is visible; a null control compares null with
        /// Visible and yields false.
        /// </summary>
        private bool CanExecuteAddWindow()
        {
            return MotionDetectionView?.Visibility == Visibility.Visible;
        }
    }
}
