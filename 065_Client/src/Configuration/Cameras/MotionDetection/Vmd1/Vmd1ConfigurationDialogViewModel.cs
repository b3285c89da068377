/*
 * A view model for a dialog that edits one camera's VMD1 motion-detection windows and shows a live
 * activity graph for the selected window. The constructor converts the incoming configuration DTO
 * into an editable domain object and wires commands that forward to MotionDetectionView. OnLoaded
 * defers its setup: it hands the configuration to the view, starts an activity stream thread for
 * the camera, and starts a 250 ms timer that feeds the thread's activity value into ActivityGraph.
 * OnUnloaded undoes that setup. OK converts the edited object back to a DTO and sends it through
 * IVmd1Service, but only when the user may manage cameras. Losing the connection to this server
 * closes the dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.Vmd1;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    public class Vmd1ConfigurationDialogViewModel : WindowViewModelBase, IVmd1ConfigurationDialogViewModel
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;

        /// <summary>
        /// Not edited here; it is passed back unchanged to SetConfigurationAsync together with the
        /// edited configuration.
        /// </summary>
        private readonly VmdVersionConfigurationDto vmdVersionConfiguration;

        /// <summary>
        /// The object the user edits: OnLoaded gives it to MotionDetectionView, and OkClickAsync
        /// converts it back to a DTO.
        /// </summary>
        private readonly Vmd1ConfigurationDO vmd1Configuration;

        /// <summary>
        /// Stays null until the deferred work in OnLoaded runs, so readers must allow for null.
        /// </summary>
        private ActivityStreamThread activityStreamThread;

        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Set when a connection loss has been handled, so later state-change events do not show
        /// the message box or close the dialog a second time.
        /// </summary>
        private bool isClosing;

        public Vmd1ConfigurationDialogViewModel(IServerInformationService serverInformationService, ICacheService cacheService, IViewService viewService, Vmd1Parameters vmd1Parameters)
        {
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.viewService = viewService;

            // Converted once, up front, so all edits act on the domain object and not on the
            // caller's DTO.
            vmd1Configuration = Private.DtoDOConverter.ConvertToDO(vmd1Parameters.Vmd1ConfigurationDto);
            vmdVersionConfiguration = vmd1Parameters.VmdVersionConfigurationDto;
            ServerId = vmd1Parameters.ServerId;
            SelectedCamera = vmd1Parameters.SelectedCamera;

            AddWindowCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - AddWindow");
                MotionDetectionView.AddWindow();
            });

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

            // RemoveWindow and UpdateActivityGraph have can-execute checks because both need a
            // selected window, and the graph update also needs a connected stream.
            RemoveWindowCommand = new RelayCommand(RemoveWindow, CanRemoveWindow);
            OkCommand = new RelayCommandAsync(OkClickAsync);
            UpdateActivityGraphCommand = new RelayCommand(UpdateActivityGraph, CanUpdateActivityGraph);
        }

        public MotionDetectionControl MotionDetectionView { get; set; }

        public Path PathActivityBar { get; set; }

        public MotionDetectionActivityGraph ActivityGraph { get; set; }

        public ServerId ServerId { get; set; }

        public CameraDO SelectedCamera { get; set; }
        public ICommand AddWindowCommand { get; }

        public ICommand RadioButtonIncludeCheckedCommand { get; }

        public ICommand RadioButtonExcludeCheckedCommand { get; }

        public ICommand RemoveWindowCommand { get; } 
        
        public ICommand SetPredefinedValueVeryHighCommand  { get; }

        public ICommand SetPredefinedValueHighCommand { get; }

        public ICommand SetPredefinedValueModerateCommand { get; }

        public ICommand SetPredefinedValueLowCommand { get; }

        public ICommand OkCommand { get; }

        public ICommand UpdateActivityGraphCommand { get; }

        /// <summary>
        /// The include and exclude commands write MotionDetectionView.IsSelectedWindowExclude, not
        /// this property.
        /// </summary>
        public bool IsSelectedWindowExclude
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            // Queued at ContextIdle priority, so it runs after pending layout and render work.
            // Because it is queued, OnUnloaded can run before it, and base.OnLoaded runs only
            // inside the queued action.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (MotionDetectionView != null)
                {
                    MotionDetectionView.MotionDetectionConfiguration = vmd1Configuration;
                    MotionDetectionView.DrawAllWindows();
                }

                // Id is nullable, so .Value throws InvalidOperationException if the camera has no
                // id.
                this.activityStreamThread = new ActivityStreamThread(ServerId)
                {
                    CameraID = SelectedCamera.Id.Value
                };
                this.activityStreamThread.Start();

                // 250 ms gives four graph samples per second while the stream stays connected.
                dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
                dispatcherTimer.Tick += TickEventHandler;
                dispatcherTimer.Start();

                this.serverInformationService.ServerConnectionStateChanged += ServerConnectionStateChanged;

                base.OnLoaded();
            }), DispatcherPriority.ContextIdle);
        }

        public override void OnUnloaded()
        {
            // The deferred work in OnLoaded may not have created the timer and the stream thread
            // yet.
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
                dispatcherTimer.Tick -= TickEventHandler;
            }
            this.activityStreamThread?.Stop();


            this.serverInformationService.ServerConnectionStateChanged -= ServerConnectionStateChanged;
            base.OnUnloaded();
        }

        /// <summary>
        /// Copies the selected window's position, size, ObjectSize, History and Sensitivity into
        /// the stream thread. Dirty is set only after every value has been copied, which flags the
        /// full new set to the thread.
        /// </summary>
        private void UpdateActivityGraph()
        {
            this.activityStreamThread.X = MotionDetectionView.SelectedWindow.X;
            this.activityStreamThread.Y = MotionDetectionView.SelectedWindow.Y;
            Log.Debug("X= " + MotionDetectionView.SelectedWindow.X + " Y=" + MotionDetectionView.SelectedWindow.Y);

            this.activityStreamThread.WindowWidth = MotionDetectionView.SelectedWindow.WindowWidth;
            this.activityStreamThread.WindowHeight = MotionDetectionView.SelectedWindow.WindowHeight;
            Log.Debug("Width= " + MotionDetectionView.SelectedWindow.WindowWidth + " Height=" + MotionDetectionView.SelectedWindow.WindowHeight);

            this.activityStreamThread.ObjectSize = MotionDetectionView.SelectedWindow.ObjectSize;
            this.activityStreamThread.History = MotionDetectionView.SelectedWindow.History;
            this.activityStreamThread.Sensitivity = MotionDetectionView.SelectedWindow.Sensitivity;
            this.activityStreamThread.Dirty = true;
        }

        private void RemoveWindow()
        {
            Log.Info("ControlEvent - RemoveWindow");

            // The user is asked to confirm only when the last remaining window would be deleted.
            // With two or more windows, the selected one is removed without asking.
            if (vmd1Configuration.MotionDetectionWindows.Count == 1)
            {
                // A direct cast, so it throws if View.Element has another type. A null element
                // gives a null title instead.
                var currentView = (Vmd1ConfigurationDialog) View.Element;
                if (viewService.ShowMessageBox(this, Resources.MD_Last_Window_Delete_Confirm, currentView?.Title, MessageBoxButton.YesNo, MessageBoxImage.Warning)
                    == MessageBoxResult.No)
                {
                    Log.Info("ControlEvent - RemoveWindow - MessageBoxResult.No");
                    return;
                }
            }

            MotionDetectionView?.RemoveWindow();
        }

        private bool CanRemoveWindow()
        {
            return vmd1Configuration?.MotionDetectionWindows != null && MotionDetectionView?.SelectedWindow != null;
        }

        private bool CanUpdateActivityGraph()
        {
            // Both a selected window and a connected stream are needed. When the check fails, the
            // connection state is logged to help explain why the command is disabled.
            var canDraw = (MotionDetectionView?.SelectedWindow != null) && (activityStreamThread != null && activityStreamThread.Connected);
            if (!canDraw)
            {
                Log.Debug("Is Connected = " + this.activityStreamThread?.Connected);
            }

            return canDraw;
        }

        private void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Events for other servers are ignored.
            if (e.ServerId != ServerId)
            {
                return;
            }

            if (!(View.Element is Vmd1ConfigurationDialog window))
            {
                return;
            }

            if (isClosing)
            {
                return;
            }

            // Any state other than Connected while the window is visible shows one message and
            // closes the dialog. isClosing is set first so later events stop at the guard above.
            if (e.CurrentState != ServerConnectionState.Connected && window.IsVisible)
            {
                isClosing = true;
                viewService.ShowMessageBox(this, Resources.MotionDetectionConfiguration_ConnectionLost, window.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                CloseCommand.Execute(null);
            }
        }

        private void TickEventHandler(object sender, EventArgs e)
        {
            // Nothing is sampled until the view has provided ActivityGraph.
            if (ActivityGraph == null)
            {
                return;
            }

            //User hasn't selected any window
            if (MotionDetectionView != null && MotionDetectionView.SelectedWindow == null)
            {
                // Plots 0 rather than a stale value, and still pulses the thread.
                ActivityGraph.AddSample(0);
                this.activityStreamThread.Pulse();
                return;
            }

            // Connected: the thread's latest ActivityValue is plotted, then the thread is pulsed
            // for the next reading.
            if (this.activityStreamThread != null && this.activityStreamThread.Connected)
            {
                int value = this.activityStreamThread.ActivityValue;
                ActivityGraph.AddSample(value);
                this.activityStreamThread.Pulse();
            }
            else if (this.activityStreamThread != null && !this.activityStreamThread.Connected)
            {
                // Disconnected: the graph is marked as lost, the bar is hidden and the timer
                // stops. Nothing in this class starts the timer again.
                ActivityGraph.SetConnectionLost();
                PathActivityBar.Visibility = Visibility.Hidden;
                dispatcherTimer.Stop();
            }
        }

        private async Task OkClickAsync()
        {
            Log.Info("ControlEvent - ButtonOK_Click");

            var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(ServerId);

            // Without the CanManageCameras permission, nothing is sent and an error box is shown.
            if (userPermissionCache.Permissions.CanManageCameras)
            {
                // Windows are sorted by group before conversion, so the DTO sent carries them in
                // group order.
                vmd1Configuration.SortWindowsByGroup();

                var vmd1Service = ServiceLocator.Get<IVmd1Service>();
                // Awaited, so the dialog closes only after the call returns. If the call throws,
                // CloseCommand is skipped and the dialog stays open.
                await vmd1Service.SetConfigurationAsync((Window) View.Element, SelectedCamera.Id, ServerId, vmdVersionConfiguration,
                    Private.DtoDOConverter.ConvertToDto(vmd1Configuration));
                
                CloseCommand.Execute(null);
            }
            else
            {
                // Regex.Unescape turns escape sequences written in the resource text, such as \n,
                // into the real characters before display.
                viewService.ShowMessageBox(this, 
                    System.Text.RegularExpressions.Regex.Unescape(Resources.MotionDetection_Failed_Update),
                    Resources.MotionDetection_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
