/*
 * Shows a salvo: a list of child view frames that the control steps through, showing each one for
 * its own dwell time before switching to the next. A System.Timers.Timer ticks every PollInterval
 * on a pool thread. Each tick is marshalled to the UI thread, counts timeToSwitch down unless
 * IsPaused is set, and at zero advances SalvoBuffer and reloads the dwell time. PlayState chooses
 * start, pause or stop, but only once the control is loaded, because Loaded builds SalvoBuffer
 * from the view model's children and resolves the monitor service. Minimizing the main window can
 * stop the cycle, and restoring the window resumes it.
 */
namespace Client.LiveView.Views.Private.UI
{
    #region Using Directives (14)

    using System;
    using System.Globalization;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Client.Common.UI.UIHelpers;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    #endregion

    public partial class SalvoViewFrameControl : IViewFrameControl, IDisposable
    {
        #region Fields (6)

        /// <summary>
        /// Dwell time of the current item, read in seconds from its SalvoLayoutItemDO.
        /// </summary>
        private TimeSpan dwellTime;
        private IMonitorService monitorService;
        /// <summary>
        /// IsPaused as it was at the last minimize; it is put back after the cycle restarts on
        /// restore.
        /// </summary>
        private bool wasPausedBeforeMinimize;
        /// <summary>
        /// Set when a minimize stopped a running cycle, so that only this case is restarted when
        /// the window comes back.
        /// </summary>
        private bool stoppedByMinimize;
        private SalvoViewFrameViewModel salvoViewFrameViewModel;

        /// <summary>
        /// Created by the first InitTimer call and reused after that. Dispose releases it and sets
        /// the field to null.
        /// </summary>
        private Timer timerSwitchViewFrame;
        /// <summary>
        /// Time left before the next switch. SetSwitchTimer resets it to dwellTime, and each
        /// unpaused tick lowers it by one PollInterval.
        /// </summary>
        private TimeSpan timeToSwitch;

        #endregion

        #region Constructors (1)

        public SalvoViewFrameControl()
        {
            InitializeComponent();

            ViewHashCode = LayoutItemControl.GetInstanceString(this);

            wasPausedBeforeMinimize = false;
        }

        #endregion

        #region Properties (11)

        /// <summary>
        /// Continue and Hold receive resource strings in Loaded.
        /// </summary>
        public string Continue
        {
            get { return (string)GetValue(ContinueProperty); }
            set { SetValue(ContinueProperty, value); }
        }

        public static readonly DependencyProperty ContinueProperty =
                                    DependencyProperty.Register("Continue", typeof(string), typeof(SalvoViewFrameControl));

        public string Hold
        {
            get { return (string)GetValue(HoldProperty); }
            set { SetValue(HoldProperty, value); }
        }

        public static readonly DependencyProperty HoldProperty =
                                    DependencyProperty.Register("Hold", typeof(string), typeof(SalvoViewFrameControl));

        public SalvoViewFrameDO SalvoViewFrame
        {
            get { return (SalvoViewFrameDO)GetValue(SalvoViewFrameProperty); }
            set { SetValue(SalvoViewFrameProperty, value); }
        }

        public static readonly DependencyProperty SalvoViewFrameProperty =
                                     DependencyProperty.Register("SalvoViewFrame", typeof(SalvoViewFrameDO), typeof(SalvoViewFrameControl));

        public ListCollectionView SalvoItemsCollectionView
        {
            get { return (ListCollectionView)GetValue(SalvoItemsCollectionViewProperty); }
            set { SetValue(SalvoItemsCollectionViewProperty, value); }
        }

        public static readonly DependencyProperty SalvoItemsCollectionViewProperty =
                                     DependencyProperty.Register("SalvoItemsCollectionView", typeof(ListCollectionView), typeof(SalvoViewFrameControl));

        public string ViewHashCode
        {
            get { return (string)GetValue(ViewHashCodeProperty); }
            set { SetValue(ViewHashCodeProperty, value); }
        }

        public static readonly DependencyProperty ViewHashCodeProperty =
                                    DependencyProperty.Register("ViewHashCode", typeof(string), typeof(SalvoViewFrameControl));

        public SalvoBuffer<IViewFrameViewModel> SalvoBuffer
        {
            get { return (SalvoBuffer<IViewFrameViewModel>)GetValue(SalvoBufferProperty); }
            set { SetValue(SalvoBufferProperty, value); }
        }

        public static readonly DependencyProperty SalvoBufferProperty =
                                    DependencyProperty.Register("SalvoBuffer", typeof(SalvoBuffer<IViewFrameViewModel>), typeof(SalvoViewFrameControl));

        /// <summary>
        /// When true, ticks still run and refresh the countdown text, but timeToSwitch does not
        /// decrease, so the current item is held. Only StopTimer stops the timer itself.
        /// </summary>
        public bool IsPaused
        {
            get { return (bool)GetValue(IsPausedProperty); }
            set { SetValue(IsPausedProperty, value); }
        }

        public static readonly DependencyProperty IsPausedProperty =
                                    DependencyProperty.Register("IsPaused", typeof(bool), typeof(SalvoViewFrameControl));

        public ViewFramePlayState PlayState
        {
            get { return (ViewFramePlayState)GetValue(PlayStateProperty); }
            set { SetValue(PlayStateProperty, value); }
        }

        /// <summary>
        /// Changes are ignored until the control is loaded. Loaded then applies whatever value is
        /// current at that point.
        /// </summary>
        public static readonly DependencyProperty PlayStateProperty =
                                    DependencyProperty.Register("PlayState", typeof(ViewFramePlayState), typeof(SalvoViewFrameControl), new PropertyMetadata(PlayStateChanged));

        /// <summary>
        /// True after StopTimer runs. Navigation uses it to decide whether to restart the timer.
        /// </summary>
        public bool IsStreamingPaused { get; set; }

        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                // Returns null before a collection view is set, or when no LayoutItemControl is
                // found for the selected item.
                if (SalvoItemsCollectionView == null)
                {
                    return null;
                }

                var viewModel = (ViewFrameViewModel)ListBoxSalvoItems.SelectedItem;
                var layoutItemControl = GetLayoutItemControl(viewModel);

                return layoutItemControl == null ? null : layoutItemControl.ChildViewFrameControl;
            }
        }

        private SalvoViewFrameViewModel ViewModel
        {
            get
            {
                return salvoViewFrameViewModel;
            }
        }

        #endregion

        #region Methods (26)

        public void PreviousCamera()
        {
            // Reuses the click handler with a null sender and null arguments, and only while the
            // button is enabled.
            if (prevButton.IsEnabled)
            {
                ButtonPrevious_Clicked(null, null);
            }
        }

        public void NextCamera()
        {
            if (nextButton.IsEnabled)
            {
                ButtonNext_Clicked(null, null);
            }
        }

        public void ToggleHold()
        {
            // Flips only IsPaused. The timer keeps running, so the countdown freezes and later
            // resumes from where it stopped.
            IsPaused = !IsPaused;
        }

        public void InitViewFrame()
        {
            // Initializes the LayoutItemControl of every child frame and then restarts the timer.
            // The navigation buttons call this to resume after StopTimer.
            foreach (ViewFrameViewModel viewModel in ListBoxSalvoItems.Items)
            {
                var layoutItemControl = GetLayoutItemControl(viewModel);
                layoutItemControl.InitViewFrame();
            }

            InitTimer();
            IsStreamingPaused = false;
            toggleButton.IsEnabled = true;
        }

        public void SwitchToSingleView()
        {
            if (ListBoxSalvoItems.SelectedItem == null)
            {
                return;
            }

            var viewModel = (ViewFrameViewModel)ListBoxSalvoItems.SelectedItem;
            viewModel.Navigate();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (timerSwitchViewFrame != null)
                {
                    // The handler is detached before the timer is stopped and disposed. Setting
                    // the field to null makes a later InitTimer create a new timer.
                    timerSwitchViewFrame.Elapsed -= TimerSwitchViewFrame_Elapsed;
                    timerSwitchViewFrame.Stop();
                    timerSwitchViewFrame.Dispose();
                    timerSwitchViewFrame = null;
                }
            }
        }

        private static void PlayStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var salvoViewFrameControl = (SalvoViewFrameControl)d;

            // Before Loaded, SalvoBuffer and the monitor service do not exist yet, and Loaded
            // calls NewPlayState itself.
            if (!salvoViewFrameControl.IsLoaded)
            {
                return;
            }

            salvoViewFrameControl.NewPlayState((ViewFramePlayState)e.NewValue);
        }

        /// <summary>
        /// Serves both as the timer interval and as the step subtracted per tick, so the countdown
        /// moves in whole seconds. Example: a dwell time of 5 s reaches zero on the fifth unpaused
        /// tick; the buffer then advances and timeToSwitch is set to the new item's dwell time.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(1000d);

        private void NewPlayState(ViewFramePlayState playState)
        {
            // Playing clears IsPaused and starts the timer. Paused sets IsPaused, stops the timer
            // and moves back to the first item. Stopped does the same as Paused but keeps the
            // current position. Any other value is ignored.
            switch (playState)
            {
                case ViewFramePlayState.Playing:
                    StartStreaming();
                    break;
                case ViewFramePlayState.Paused:
                    PauseStreaming();
                    break;
                case ViewFramePlayState.Stopped:
                    StopStreaming();
                    break;
            }
        }

        private void SetStatusText()
        {
            // The Viewbox is shown only when there is a current item whose ViewFrame is null; in
            // every other case it stays hidden.
            Viewbox.Visibility = Visibility.Hidden;

            if (this.SalvoBuffer != null)
            {
                // SalvoBuffer.CurrentItem can be null on an empty buffer.
                var viewModel = this.SalvoBuffer.CurrentItem;

                if (viewModel != null && viewModel.ViewFrame == null)
                {
                    Viewbox.Visibility = Visibility.Visible;
                }
            }
        }

        private void SetSwitchTimer()
        {
            // With no current item, dwellTime and timeToSwitch keep their previous values.
            var viewModel = this.SalvoBuffer.CurrentItem;

            if (viewModel != null)
            {
                // Each child's LayoutItem must be a SalvoLayoutItemDO for this cast to succeed.
                var salvoLayoutItem = (SalvoLayoutItemDO)viewModel.LayoutItem;
                this.dwellTime = TimeSpan.FromSeconds(salvoLayoutItem.DwellTime);
                this.timeToSwitch = this.dwellTime;
            }
        }

        private void InitTimer()
        {
            TextBlockCountDown.Text = string.Empty;

            // With an empty buffer the timer is neither created nor started, and IsStreamingPaused
            // and the toggle button keep their state.
            if (SalvoBuffer.HasItems)
            {
                if (timerSwitchViewFrame == null)
                {
                    timerSwitchViewFrame = new Timer();
                    timerSwitchViewFrame.Elapsed += TimerSwitchViewFrame_Elapsed;
                    timerSwitchViewFrame.Interval = PollInterval.TotalMilliseconds;
                }

                timerSwitchViewFrame.Start();
                IsStreamingPaused = false;
                toggleButton.IsEnabled = true;
            }
        }

        private void StopTimer()
        {
            if (timerSwitchViewFrame != null)
            {
                timerSwitchViewFrame.Stop();
            }

            // Set even when no timer exists yet. The navigation buttons check this flag and call
            // InitViewFrame before stepping.
            IsStreamingPaused = true;
            toggleButton.IsEnabled = false;
        }

        private void UpdateCountDownText()
        {
            // Called on every tick, so the text also refreshes while IsPaused holds the countdown.
            TextBlockCountDown.Text = string.Format(CultureInfo.CurrentCulture, Client.Properties.Resources.SalvoViewFrameControl_NextSwitch, timeToSwitch.TotalSeconds);
        }

        private LayoutItemControl GetLayoutItemControl(ViewFrameViewModel viewModel)
        {
            // ContainerFromItem returns null for an item whose container has not been generated.
            var listBoxItem = (ListBoxItem)ListBoxSalvoItems.ItemContainerGenerator.ContainerFromItem(viewModel);

            return DataBindingHelper.FindVisualChild<LayoutItemControl>(listBoxItem);
        }

        private void StartStreaming()
        {
            IsPaused = false;
            InitTimer();
        }

        private void StopStreaming()
        {
            IsPaused = true;
            StopTimer();
        }

        private void PauseStreaming()
        {
            IsPaused = true;
            StopTimer();
            this.SalvoBuffer.FirstItem();
        }

        private void SalvoViewFrameControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is some other type, salvoViewFrameViewModel stays null and Initialize
            // is skipped.
            this.salvoViewFrameViewModel = this.DataContext as SalvoViewFrameViewModel;

            if (this.salvoViewFrameViewModel != null)
            {
                this.salvoViewFrameViewModel.Initialize();
            }

            Hold = Client.Properties.Resources.SalvoViewFrameControl_Hold;
            Continue = Client.Properties.Resources.SalvoViewFrameControl_Continue;

            // The buffer reads ViewModel.Children directly. Its constructor raises
            // CurrentItemChanged before the handler below is attached, so ViewModel.CurrentItem is
            // first set on the first move.
            SalvoBuffer = new SalvoBuffer<IViewFrameViewModel>(ViewModel.Children);
            SalvoBuffer.CurrentItemChanged += SalvoBuffer_CurrentItemChanged;

            // Detached again in Unloaded.
            Application.Current.MainWindow.StateChanged += OnWindowStateChanged;

            // Used only by OnWindowStateChanged.
            monitorService = ServiceLocator.Get<IMonitorService>();

            // Loads the first item's dwell time before the play state can start the timer.
            SetSwitchTimer();

            // Applies the PlayState that PlayStateChanged skipped while the control was not
            // loaded.
            NewPlayState(PlayState);
        }

        private void SalvoViewFrameControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var salvoViewFrameVm = this.DataContext as SalvoViewFrameViewModel;

            if (salvoViewFrameVm != null)
            {
                // AuditLogStop runs with DoAuditLog set to true, and both audit flags are cleared
                // afterwards.
                salvoViewFrameVm.DoAuditLog = true;
                salvoViewFrameVm.AuditLogStop();
                salvoViewFrameVm.DoAuditLog = false;
                salvoViewFrameVm.IsAuditLogInitialized = false;
            }

            SalvoBuffer.CurrentItemChanged -= SalvoBuffer_CurrentItemChanged;

            Application.Current.MainWindow.StateChanged -= OnWindowStateChanged;

            // The timer is only stopped here, not disposed, and IsStreamingPaused is left
            // unchanged.
            if (timerSwitchViewFrame != null)
            {
                timerSwitchViewFrame.Stop();
            }
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                // Saved before stopping, because the Stopped state sets IsPaused to true.
                this.wasPausedBeforeMinimize = IsPaused;

                var allLayoutItems = monitorService.GetAllCurrentLayoutItems();

                // The cycle is stopped on minimize only when this frame's layout item is not among
                // the monitor's current layout items; otherwise it keeps running.
                if (!allLayoutItems.Contains(this.salvoViewFrameViewModel.LayoutItem))
                {
                    // Records whether the timer was running, so a cycle that was already stopped
                    // before the minimize is not restarted on restore.
                    this.stoppedByMinimize = !IsStreamingPaused;
                    NewPlayState(ViewFramePlayState.Stopped);
                    return;
                }
            }
            else if (this.stoppedByMinimize)
            {
                this.stoppedByMinimize = false;

                // Runs for any state other than Minimized. StartStreaming clears IsPaused, so the
                // saved value is put back afterwards: a held salvo stays held, but its timer runs
                // again.
                NewPlayState(ViewFramePlayState.Playing);

                IsPaused = this.wasPausedBeforeMinimize;
            }
        }

        private void TimerSwitchViewFrame_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread. Invoke runs the body on the control's
            // dispatcher thread, where the properties, the buffer and the text block are used.
            Dispatcher.Invoke(() =>
            {
                if (!IsPaused)
                {
                    timeToSwitch = timeToSwitch.Subtract(PollInterval);
                }

                // The zero check does not depend on IsPaused. Example: with a dwell time of 0 s,
                // timeToSwitch is 0 after every reset, so each tick moves to the next item.
                if (timeToSwitch <= TimeSpan.Zero && this.SalvoBuffer != null)
                {
                    this.SalvoBuffer.NextItem();
                    SetSwitchTimer();
                    SetStatusText();
                }

                UpdateCountDownText();
            });
        }

        private void ButtonPrevious_Clicked(object sender, RoutedEventArgs e)
        {
            // After StopTimer, the child frames and the timer are started again before stepping.
            if (IsStreamingPaused)
            {
                InitViewFrame();
            }

            this.SalvoBuffer.PreviousItem();
            SetSwitchTimer();
            SetStatusText();
        }

        private void ButtonNext_Clicked(object sender, RoutedEventArgs e)
        {
            if (IsStreamingPaused)
            {
                InitViewFrame();
            }

            this.SalvoBuffer.NextItem();
            SetSwitchTimer();
            SetStatusText();
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem listBoxItem = sender as ListBoxItem;
            var senderElement = (FrameworkElement)e.Source;
            var clickedElement = (FrameworkElement)e.OriginalSource;

            // Ignores clicks whose original target has a different DataContext than the event
            // source, such as nested elements bound to other data.
            if (senderElement.DataContext != clickedElement.DataContext)
            {
                return;
            }

            if (listBoxItem == null)
            {
                return;
            }

            var viewModel = listBoxItem.DataContext as ViewFrameViewModel;

            if (viewModel == null)
            {
                return;
            }

            // For a double click WPF raises this event first with ClickCount 1 and then with 2, so
            // the single-click actions have already run when Navigate is called.
            if (e.ClickCount == 1)
            {
                Log.Info("ControlEvent - Single Click on SalvoViewFrame");
                viewModel.SetToHotspot();
                viewModel.IsSelected = true;
                return;
            }

            if (e.ClickCount == 2)
            {
                Log.Info("ControlEvent - DoubleClick on SalvoViewFrame");
                viewModel.Navigate();
                // Only the double click is marked handled; a single click is left unhandled, so
                // the event keeps routing.
                e.Handled = true;
            }
        }

        private void SalvoBuffer_CurrentItemChanged(object sender, EventArgs e)
        {
            // Keeps the view model's CurrentItem in step with every cursor move, including the
            // FirstItem call from PauseStreaming.
            ViewModel.CurrentItem = this.SalvoBuffer.CurrentItem;
        }

        #endregion
    }
}
