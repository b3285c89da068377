namespace Client.Views.Cameras.Private.Modules.Behaviors
{
    using System.Windows;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Controls;
    using Client.Common.UI.Controls.Streaming;
    using Client.Views.Cameras.Private.Modules.Helpers;

    /// <summary>
    /// The dewarp ptz input behavior.
    /// </summary>
    internal class DewarpPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        // ReSharper disable StaticMemberInGenericType

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        protected static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(DewarpPtzInputBehavior), new PropertyMetadata(null, StreamControllerChanged));

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DewarpPtzInputBehavior), new PropertyMetadata(true, IsEnabledChanged));

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        private static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(DewarpPtzInputBehavior), new PropertyMetadata(true, IsSelectedChanged));

        // ReSharper restore StaticMemberInGenericType

        /// <summary>
        /// The zoom notification service.
        /// </summary>
        private IZoomNotificationService zoomNotificationService;

        /// <summary>
        /// The dewarp ptz mouse handler.
        /// </summary>
        private DewarpPtzMouseHandler dewarpPtzMouseHandler;

        /// <summary>
        /// The dewarp ptz touch handler.
        /// </summary>
        private DewarpPtzTouchHandler dewarpPtzTouchHandler;

        /// <summary>
        /// The dewarp ptz hotkey handler.
        /// </summary>
        private DewarpPtzHotkeyHandler dewarpPtzHotkeyHandler;

        /// <summary>
        /// The dewarp ptz joystick handler.
        /// </summary>
        private DewarpPtzJoystickHandler dewarpPtzJoystickHandler;

        /// <summary>
        /// Indicates whether this instance has been initialized.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzInputBehavior"/> class.
        /// </summary>
        internal DewarpPtzInputBehavior()
        {
            // Resolved once per behaviour and used to report dewarp zoom changes to the zoom
            // display.
            this.zoomNotificationService = ServiceResolver.Resolve<IZoomNotificationService>();
        }

        /// <summary>
        /// Gets or sets the stream controller.
        /// </summary>
        public IStreamController StreamController
        {
            get { return (IStreamController)this.GetValue(StreamControllerProperty); }
            set { this.SetValue(StreamControllerProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Mouse and touch handlers subscribe to the element in their constructors; hotkey and
            // joystick handlers subscribe in Initialize.
            this.dewarpPtzMouseHandler = new DewarpPtzMouseHandler(this.AssociatedObject);
            this.dewarpPtzTouchHandler = new DewarpPtzTouchHandler(this.AssociatedObject);
            this.dewarpPtzHotkeyHandler = new DewarpPtzHotkeyHandler();
            this.dewarpPtzJoystickHandler = new DewarpPtzJoystickHandler();

            this.dewarpPtzHotkeyHandler.Initialize();
            this.dewarpPtzJoystickHandler.Initialize();

            // Set before OnStreamControllerChanged so it wires the controllers and applies enabled
            // state.
            this.isInitialized = true;
            this.OnStreamControllerChanged();
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        protected override void Uninitialize()
        {
            this.isInitialized = false;
            this.dewarpPtzMouseHandler.Uninitialize();
            this.dewarpPtzTouchHandler.Uninitialize();
            this.dewarpPtzHotkeyHandler.Uninitialize();
            this.dewarpPtzJoystickHandler.Uninitialize();

            // Detaches from the current controller so it stops calling into a detached behaviour.
            if (this.StreamController?.DewarpController != null)
            {
                this.StreamController.DewarpController.ZoomStateChanged -= this.OnZoomedInChanged;
            }
        }

        /// <summary>
        /// Handles <see cref="IsEnabled"/> changes.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DewarpPtzInputBehavior)d).OnIsEnabledChanged();
        }

        /// <summary>
        /// Called when IsSelectedChanged is true.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DewarpPtzInputBehavior)d).OnIsSelectedChanged();
        }

        /// <summary>
        /// Handles <see cref="IsEnabled"/> changes.
        /// </summary>
        private void OnIsEnabledChanged()
        {
            // Callbacks can arrive before Initialize when the handlers are still null.
            if (!this.isInitialized)
            {
                return;
            }

            // Unlike the digital PTZ behaviour, manipulation is turned both on and off here.
            this.AssociatedObject.IsManipulationEnabled = this.IsEnabled;

            this.dewarpPtzMouseHandler.IsEnabled = this.IsEnabled;
            this.dewarpPtzTouchHandler.IsEnabled = this.IsEnabled;
            this.dewarpPtzHotkeyHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            this.dewarpPtzJoystickHandler.IsEnabled = this.IsEnabled && this.IsSelected;
        }

        /// <summary>
        /// Called when the property Is selected has changed.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            // Null checks cover selection changes that arrive before Initialize.
            if (this.dewarpPtzHotkeyHandler != null)
            {
                this.dewarpPtzHotkeyHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            }

            if (this.dewarpPtzJoystickHandler != null)
            {
                this.dewarpPtzJoystickHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            }
        }

        /// <summary>
        /// Handles <see cref="StreamController"/> changes.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DewarpPtzInputBehavior)d;
            var oldController = e.OldValue as IStreamController;
            // The old controller is detached here because OnStreamControllerChanged only attaches
            // to the new one.
            if (oldController?.DewarpController != null)
            {
                oldController.DewarpController.ZoomStateChanged -= behavior.OnZoomedInChanged;
            }

            behavior.OnStreamControllerChanged();
        }

        /// <summary>
        /// Handles <see cref="StreamController"/> changes.
        /// </summary>
        private void OnStreamControllerChanged()
        {
            // Before Initialize the bound controller is kept only in the property; Initialize
            // applies it later.
            if (!this.isInitialized)
            {
                return;
            }

            this.dewarpPtzMouseHandler.StreamController = this.StreamController;
            this.dewarpPtzMouseHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzTouchHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzHotkeyHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzJoystickHandler.DewarpController = this.StreamController?.DewarpController;

            // Subscribing on each change relies on the old-value unsubscribe above to avoid
            // duplicate handlers.
            if (this.StreamController?.DewarpController != null)
            {
                this.StreamController.DewarpController.ZoomStateChanged += this.OnZoomedInChanged;
            }

            this.OnIsEnabledChanged();
        }

        /// <summary>
        /// Handles <see cref="IDewarpRuntimeControl.ZoomStateChanged"/> changes.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnZoomedInChanged(object sender, DewarpZoomEventArgs e)
        {
            // Events raised off the UI thread are dropped rather than marshalled.
            if (!this.Dispatcher.CheckAccess())
            {
                return;
            }

            double zoomFactor = e.ZoomFactor;

            // We map this adaptively to the current zoom factor to maximize the tick mark movements visible to the end user
            this.zoomNotificationService?.Notify(this.StreamController?.SurfaceId, (zoomFactor * 0.1) + 0.5);
        }
    }
}
