namespace Client.Views.Cameras.Private.Modules.Behaviors
{
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.UI.Mvvm;
    using Client.Views.Cameras.Private.Modules.Helpers;
    using System.Windows;

    /// <summary>
    /// The digital ptz input behavior.
    /// </summary>
    internal class DigitalPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        // ReSharper disable StaticMemberInGenericType

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        protected static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(DigitalPtzInputBehavior), new PropertyMetadata(null, StreamControllerChanged));

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(true/*Note: Both handlers are disabled (by default) until someone invokes Initialize*/, IsEnabledChanged));

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        private static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(true, IsSelectedChanged));

        /// <summary>
        /// The (dependency) property of this instance.
        /// </summary>
        private static readonly DependencyProperty IsViewEnabledProperty = DependencyProperty.Register(nameof(IsViewEnabled), typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(IsViewEnabledChanged));

        // ReSharper restore StaticMemberInGenericType

        /// <summary>
        /// The digital ptz service.
        /// </summary>
        private readonly IDigitalPtzService digitalPtzService;

        /// <summary>
        /// The digital ptz mouse handler.
        /// </summary>
        private DigitalPtzMouseHandler digitalPtzMouseHandler;

        /// <summary>
        /// The digital ptz joystick handler.
        /// </summary>
        private DigitalPtzJoystickHandler digitalPtzJoystickHandler;

        /// <summary>
        /// The digital ptz touch handler.
        /// </summary>
        private DigitalPtzTouchHandler digitalPtzTouchHandler;

        /// <summary>
        /// The digital ptz hotkey handler.
        /// </summary>
        private DigitalPtzHotkeyHandler digitalPtzHotkeyHandler;

        /// <summary>
        /// Indicates whether this instance has been initialized.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalPtzInputBehavior"/> class.
        /// </summary>
        internal DigitalPtzInputBehavior()
        {
            this.digitalPtzService = ServiceResolver.Resolve<IDigitalPtzService>();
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
        /// Gets or sets a value indicating whether this instance shall handle input related to Digital PtZ, e.g. mouse panning and hot keys.
        /// </summary>
        /// <remarks>
        /// Differs from <see cref="IsEnabled"/> that end it is only possible for the end user to enable/disable Digital PtZ within the view.
        /// Other controls, e.g. the Zoom Controls may only be displayed if Digital PtZ is actually enabled.
        /// </remarks>
        public bool IsViewEnabled
        {
            get { return (bool)this.GetValue(IsViewEnabledProperty); }
            set { this.SetValue(IsViewEnabledProperty, value); }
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
            // Guards against a second Initialize creating duplicate handlers that would all
            // subscribe to the same element.
            if (this.isInitialized)
            {
                return;
            }

            this.digitalPtzMouseHandler = new DigitalPtzMouseHandler(this.AssociatedObject, this.digitalPtzService);
            this.digitalPtzJoystickHandler = new DigitalPtzJoystickHandler(this.AssociatedObject, this.digitalPtzService);
            this.digitalPtzTouchHandler = new DigitalPtzTouchHandler(this.AssociatedObject, this.digitalPtzService);
            this.digitalPtzHotkeyHandler = new DigitalPtzHotkeyHandler(this.AssociatedObject, this.digitalPtzService);

            // Set before OnStreamControllerChanged, which returns early unless this flag is true.
            this.isInitialized = true;

            // Pushes any StreamController bound before attach into the service and sets handler
            // enabled state before handlers subscribe.
            this.OnStreamControllerChanged();

            // Initialize external services
            this.digitalPtzService.Initialize();

            // Initialize handlers, they will subscribe to events, but any pending events are suppressed by the above IsEnabled statement
            this.digitalPtzMouseHandler.Initialize();
            // Handlers subscribe only after their IsEnabled was already set above, so no event is
            // processed with a stale state.
            this.digitalPtzJoystickHandler.Initialize();
            this.digitalPtzTouchHandler.Initialize();
            this.digitalPtzHotkeyHandler.Initialize();
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        protected override void Uninitialize()
        {
            // Cleared first so property callbacks arriving during teardown no longer touch the
            // handlers.
            this.isInitialized = false;

            // Uninitialize external services
            this.digitalPtzService.Uninitialize();

            // Uninitialize handlers.
            this.digitalPtzMouseHandler.Uninitialize();
            this.digitalPtzJoystickHandler.Uninitialize();
            this.digitalPtzTouchHandler.Uninitialize();
            this.digitalPtzHotkeyHandler.Uninitialize();
        }

        /// <summary>
        /// When the is view enabled changed.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void IsViewEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DigitalPtzInputBehavior)d).OnIsEnabledChanged();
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
            ((DigitalPtzInputBehavior)d).OnIsSelectedChanged();
        }

        /// <summary>
        /// Occurs when [is enabled changed].
        /// </summary>
        private void OnIsEnabledChanged()
        {
            // Callbacks can fire before attach, when the handlers do not exist yet.
            if (!this.isInitialized)
            {
                return;
            }

            if (this.IsEnabled)
            {
                // Manipulation is only switched on here, never turned back off when IsEnabled
                // becomes false.
                this.AssociatedObject.IsManipulationEnabled = this.IsEnabled;
            }

            // Mouse and touch need only view and behaviour enabled; hotkeys and joystick also
            // require the view to be selected, so only the selected view reacts to them.
            this.digitalPtzMouseHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled;
            this.digitalPtzTouchHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled;
            this.digitalPtzHotkeyHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled && this.IsSelected;
            this.digitalPtzJoystickHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled && this.IsSelected;

            // When the behaviour is disabled while the view still allows digital PTZ, a zoomed-in
            // view is reset to its unzoomed state.
            if (!this.IsEnabled && this.IsViewEnabled)
            {
                // If this behavior is disabled, but the service (StreamController) is still enabled,
                // restore zoom.
                if (this.digitalPtzService.StreamController?.ZoomLevel > 1.0)
                {
                    this.digitalPtzService.RestoreZoom();
                }
            }
        }

        /// <summary>
        /// Called when the property Is selected has changed.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            // A selection change before Initialize is applied when Initialize reevaluates the
            // handler enables.
            if (!this.isInitialized)
            {
                return;
            }

            this.digitalPtzHotkeyHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled && this.IsSelected;
            this.digitalPtzJoystickHandler.IsEnabled = this.IsViewEnabled && this.IsEnabled && this.IsSelected;
        }

        /// <summary>
        /// Handles <see cref="IsEnabled"/> changes.
        /// </summary>
        /// <param name="o">
        /// The o.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private static void IsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            // Note: Accepting null in case of StreamControllerChanged being raised from a DataTrigger, empty binding to DataContext shall not make any modifications then.
            var behavior = (DigitalPtzInputBehavior)o;
            // The cast result is used through ?. so a null sender leaves nothing changed.
            behavior?.OnIsEnabledChanged();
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
            ((DigitalPtzInputBehavior)d).OnStreamControllerChanged();
        }

        /// <summary>
        /// Handles <see cref="StreamController"/> changes.
        /// </summary>
        private void OnStreamControllerChanged()
        {
            if (!this.isInitialized)
            {
                return;
            }

            // Service gets the controller before enabled state is recomputed, because that step
            // reads the service's zoom level.
            this.digitalPtzService.StreamController = this.StreamController;

            // Take the opportunity to update 'enabled' state of handlers.
            this.OnIsEnabledChanged();
        }
    }
}
