/*
 * Hosts a WPF dialog for editing a camera's VMD1 motion detection windows while showing that
 * camera's live activity. On load it looks up the camera for the video control and starts an
 * ActivityStreamThread for it. It then gives Vmd1Configuration to MotionDetectionView and starts a
 * 250 ms timer that feeds the thread's activity value into ActivityGraph. Slider edits copy the
 * selected window's settings onto the thread. OK checks the cached CanManageCameras permission,
 * then sorts, converts and sends the configuration through IVmd1Service. Callers must set
 * Vmd1Configuration, SelectedCamera and VmdVersionConfiguration before the window loads, because
 * Window_Loaded and OK read them without null checks.
 */
using System;
using DtoDOConverter = Client.Configuration.Cameras.MotionDetection.Vmd1.Private.DtoDOConverter;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Video.MotionDetection;
using System.Text.RegularExpressions;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    /// <summary>
    /// Interaction logic for MotionDetectionConfigurationDialog.xaml
    /// </summary>
    public partial class MotionDetectionConfigurationDialog : Window
    {
        /// <summary>
        /// Backs Vmd1Configuration; the value is handed to MotionDetectionView on load, counted by
        /// ExecuteRemoveWindow and converted to a DTO on OK.
        /// </summary>
        public static readonly DependencyProperty MotionDetectionProperty = DependencyProperty.Register("DefaultMotionDetectionConfiguration", typeof( Vmd1ConfigurationDO ), typeof( MotionDetectionConfigurationDialog ));

        private readonly IServerInformationService serverInformationService;
        private readonly ServerId serverId;
        private readonly ICacheService cacheService;
        private readonly Telvonex.UI.Mvvm.IViewService viewService;

        /// <summary>
        /// Null until Window_Loaded creates it, which is why the update and tick paths test it
        /// before use.
        /// </summary>
        private ActivityStreamThread activityStreamThread;

        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Latches after the connection-lost message is shown, so later state-change events for the
        /// same server do nothing.
        /// </summary>
        private bool isClosing;

        public MotionDetectionConfigurationDialog(ServerId serverId)
        {
            this.serverId = serverId;

            InitializeComponent();

            // Services are resolved once and held for the dialog's lifetime; the server event
            // subscription made in Window_Loaded relies on serverInformationService.
            this.serverInformationService = ServiceLocator.Get< IServerInformationService >();
            this.cacheService = ServiceLocator.Get< ICacheService >();
            this.viewService = ServiceLocator.Get<IViewService>();
        }

        public Vmd1ConfigurationDO Vmd1Configuration
        {
            get { return (Vmd1ConfigurationDO)GetValue(MotionDetectionProperty); }
            set { SetValue(MotionDetectionProperty, value); }
        }

        public VmdVersionConfigurationDto VmdVersionConfiguration { get; set; }

        public CameraDO SelectedCamera { get; set; }

        /// <summary>
        /// Syncs the two radio buttons to the selected window's IsExclude and does nothing without
        /// a selection. Setting IsChecked can raise the Checked handlers, which write the same
        /// IsExclude back and call this again; the second pass changes no button, so the loop
        /// stops.
        /// </summary>
        public void UpdateRadioButtons()
        {
            if (MotionDetectionView.SelectedWindow != null)
            {
                if (MotionDetectionView.SelectedWindow.IsExclude)
                {
                    RadioButtonExclude.IsChecked = true;
                    RadioButtonInclude.IsChecked = false;
                }
                else
                {
                    RadioButtonExclude.IsChecked = false;
                    RadioButtonInclude.IsChecked = true;
                }
            }
        }


        /// <summary>
        /// Copies the selected window's position, size, object size, history and sensitivity onto
        /// the stream thread and sets Dirty, but only when a window is selected and the thread
        /// exists and is connected.
        /// </summary>
        public void UpdateActivityGraph()
        {
            if (MotionDetectionView != null && 
                MotionDetectionView.SelectedWindow != null && 
                activityStreamThread != null && 
                activityStreamThread.Connected)
            {
                activityStreamThread.X = MotionDetectionView.SelectedWindow.X;
                activityStreamThread.Y = MotionDetectionView.SelectedWindow.Y;

                Log.Debug("X= " + MotionDetectionView.SelectedWindow.X + " Y=" + MotionDetectionView.SelectedWindow.Y);

                activityStreamThread.WindowWidth = MotionDetectionView.SelectedWindow.WindowWidth;
                activityStreamThread.WindowHeight = MotionDetectionView.SelectedWindow.WindowHeight;

                Log.Debug("Width= " + MotionDetectionView.SelectedWindow.WindowWidth + " Height=" + MotionDetectionView.SelectedWindow.WindowHeight);

                activityStreamThread.ObjectSize = MotionDetectionView.SelectedWindow.ObjectSize;
                activityStreamThread.History = MotionDetectionView.SelectedWindow.History;
                activityStreamThread.Sensitivity = MotionDetectionView.SelectedWindow.Sensitivity;

                activityStreamThread.Dirty = true;
            }
            else
            {
                Log.Debug("Is Connected = " + activityStreamThread.Connected);
            }
        }
  
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {           
            this.MotionDetectionView.ViewAllWindows = true;
            // The camera is found in the per-server camera cache by a CameraId built from
            // SelectedCamera.Id and this dialog's serverId.
            this.cameraVideoControl.Camera = cacheService.GetCache<ICameraCache>(serverId).FindById(new CameraId(this.SelectedCamera.Id, serverId));

            WindowHelper.SetupResizing(this);
            activityStreamThread = new ActivityStreamThread(this.serverId);

            // The camera id is assigned before Start so the thread runs against this camera.
            activityStreamThread.CameraID = this.SelectedCamera.Id.Value;
            activityStreamThread.Start();

            MotionDetectionView.MotionDetectionConfiguration = this.Vmd1Configuration;
            // Gives the view a reference back to this dialog.
            MotionDetectionView.ParentDialog = this;
            MotionDetectionView.IsUpdateActivityGraph = true;
            MotionDetectionView.IsUpdateRadioButtons = true;
            MotionDetectionView.DrawAllWindows();

            this.dispatcherTimer = new DispatcherTimer();
            // 250 ms gives the graph four samples per second.
            this.dispatcherTimer.Interval = TimeSpan.FromMilliseconds(250);
            this.dispatcherTimer.Tick += this.TickEventHandler;
            this.dispatcherTimer.Start();

            // Subscribed last; Window_Unloaded removes this handler so the service no longer holds
            // the dialog.
            serverInformationService.ServerConnectionStateChanged += ServerConnectionStateChanged;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Teardown mirrors Window_Loaded: the timer is stopped and its handler detached before
            // the thread is stopped.
            this.dispatcherTimer.Stop();
            this.dispatcherTimer.Tick -= this.TickEventHandler;
    
            activityStreamThread.Stop();

            serverInformationService.ServerConnectionStateChanged -= ServerConnectionStateChanged;
        }

        private void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Reacts only to this dialog's server, and only if the state is anything but
            // Connected, the dialog is visible and no close is already under way.
            if (e.ServerId == serverId && !isClosing && e.CurrentState != ServerConnectionState.Connected && IsVisible)
            {
                isClosing = true;
                viewService.ShowMessageBox(this, Client.Properties.Resources.MotionDetectionConfiguration_ConnectionLost, this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                // Setting DialogResult on a window shown with ShowDialog closes it with a false
                // result.
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Each tick does one of three things. With no selected window it graphs 0 and pulses the
        /// thread. With a connected thread it graphs the thread's current ActivityValue and pulses.
        /// With a disconnected thread it marks the graph lost, hides the bar and stops the timer.
        /// </summary>
        private void TickEventHandler(object sender, EventArgs e)
        {
            // Without a selection the graph shows a flat 0 but the thread is still pulsed every
            // tick.
            if (this.MotionDetectionView != null && this.MotionDetectionView.SelectedWindow == null)
            {
                this.ActivityGraph.AddSample(0);
                this.activityStreamThread.Pulse();
                return;
            }

            if (this.activityStreamThread != null && this.activityStreamThread.Connected)
            {
                int newActivityValue = this.activityStreamThread.ActivityValue;
                this.ActivityGraph.AddSample(newActivityValue);
                this.activityStreamThread.Pulse();
            }
            else if (this.activityStreamThread != null && (this.activityStreamThread.Connected == false))
            {
                this.ActivityGraph.SetConnectionLost();
                this.PathActivityBar.Visibility = Visibility.Hidden;
                // Nothing in this class restarts the timer, so once the connection is lost the
                // graph stays in that state for the rest of the dialog's life.
                this.dispatcherTimer.Stop();
            }
        }

        private void ExecuteAddWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteAddWindow");
            MotionDetectionView.AddWindow();
        }

        private void ExecuteRemoveWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteRemoveWindow");

            // Confirmation is asked only when exactly one window remains; answering No cancels.
            // With two or more windows the short-circuit skips the prompt and the window is
            // removed directly.
            if (Vmd1Configuration.MotionDetectionWindows.Count == 1 && viewService.ShowMessageBox(this, Client.Properties.Resources.MD_Last_Window_Delete_Confirm, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
            {
                Log.Info("ControlEvent - ExecuteRemoveWindow - MessageBoxResult.No");
                return;
            }

            MotionDetectionView.RemoveWindow();
        }

        /// <summary>
        /// Enables Remove only when the configuration, its window list and a selected window all
        /// exist; marking the event handled stops it routing further.
        /// </summary>
        private void CanExecuteRemoveWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Do not allow a window to be removed if there is nothing to remove. 
            if (Vmd1Configuration != null && 
                Vmd1Configuration.MotionDetectionWindows != null && 
                MotionDetectionView.SelectedWindow != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        private void RadioButtonViewAll_Checked(object sender, RoutedEventArgs e)
        {
            // Guards against Checked firing while the XAML is still initializing, before the named
            // view has been assigned.
            if (MotionDetectionView != null)
            {
                MotionDetectionView.ViewAllWindows = true;
                MotionDetectionView.UpdateWindowsVisibility();
            }
        }

        private void RadioButtonViewSelected_Checked(object sender, RoutedEventArgs e)
        {
            if (MotionDetectionView != null)
            {
                MotionDetectionView.ViewAllWindows = false;
                MotionDetectionView.UpdateWindowsVisibility();
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonOK_Click");
            // A click handler can't await, so the task from OKClickAsync is passed to
            // FailOnFaulted rather than awaited.
            OKClickAsync().FailOnFaulted();
        }

        private async Task OKClickAsync()
        {
            // Must see if we are permitted to configure motion detection.
            IUserPermissionCache cache = cacheService.GetCache<IUserPermissionCache>(serverId);
            // The permission comes from the per-server user permission cache, not from a fresh
            // server query.
            bool allowToConfigure = cache.Permissions.CanManageCameras;

            if (allowToConfigure)
            {
                // Windows are sorted by group before conversion, so the DTO sent to the service
                // carries them in that order.
                Vmd1Configuration.SortWindowsByGroup();

                // Call the VMD1 service instead of calling it on your own.
                var service = ServiceLocator.Get<IVmd1Service>();

                // If this call throws, DialogResult is never set and the dialog stays open.
                await service.SetConfigurationAsync(this, SelectedCamera.Id, serverId, VmdVersionConfiguration, DtoDOConverter.ConvertToDto(Vmd1Configuration));

                DialogResult = true;
            }
            else
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters before display.
                this.viewService.ShowMessageBox(this, Regex.Unescape(Client.Properties.Resources.MotionDetection_Failed_Update), Client.Properties.Resources.MotionDetection_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Handles RadioButtonInclude Checked event.
        /// Clears window's IsExclude property and updates radio buttons.
        /// </summary>
        private void RadioButtonInclude_Checked(object sender, RoutedEventArgs e)
        {
            if (MotionDetectionView.SelectedWindow != null)
            {
                MotionDetectionView.SelectedWindow.IsExclude = false;
                this.UpdateRadioButtons();
            }

        }

        /// <summary>
        /// Handles RadioButtonExclude Checked event.
        /// Sets window's IsExclude properties and update radio buttons.
        /// </summary>
        private void RadioButtonExclude_Checked(object sender, RoutedEventArgs e)
        {
            if (MotionDetectionView.SelectedWindow != null)
            {
                MotionDetectionView.SelectedWindow.IsExclude = true;
                this.UpdateRadioButtons();
            }
        }

        /// <summary>
        /// Handles KeyUp event of all sliders.
        /// Delegate to the UpdateActivityGraph function.
        /// </summary>
        private void NumericSliderControl_KeyUp(object sender, KeyEventArgs e)
        {
            Log.Debug("Slider value updated, retreiving new stream.");
            // Key presses on a slider push the window's current values to the activity thread
            // straight away.
            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Handles LostMouseCapture event of all sliders.
        /// Delegate to the UpdateActivityGraph function.
        /// </summary>
        private void NumericSliderControl_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Log.Debug("Slider value updated, retreiving new stream.");

            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Each of the four preset buttons only logs and forwards to the matching
        /// SetPredefinedValue method on the view.
        /// </summary>
        private void ButtonHigh_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonHigh_Click");
            MotionDetectionView.SetPredefinedValueHigh();
        }

        private void ButtonModerate_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonModerate_Click");
            MotionDetectionView.SetPredefinedValueModerate();
        }

        private void ButtonLow_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonLow_Click");
            MotionDetectionView.SetPredefinedValueLow();
        }

        private void ButtonVeryHigh_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ButtonVeryHigh_Click");
            MotionDetectionView.SetPredefinedValueVeryHigh();
        }
    }
}
