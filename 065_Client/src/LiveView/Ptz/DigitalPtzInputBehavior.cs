namespace Client.LiveView.Ptz
{
    using System.Windows;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.Ptz.Private;

    /// <summary>
    /// Provides digital pan/tilt/zoom functionality on <see cref="IStreamController.SensorFocusedRegion"/>.
    /// This behavior supports mouse input, touch input and joystick input.
    /// </summary>
    internal class DigitalPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Used to identify the <see cref="StreamController"/> dependency property.
        /// </summary>
        protected static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(DigitalPtzInputBehavior), new PropertyMetadata(null, StreamControllerChanged));

        /// <summary>
        /// Used to identify the <see cref="IsEnabled"/> dependency property.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(true, IsEnabledChanged));

        /// <summary>
        /// Used to identify the <see cref="IsSelected"/> dependency property.
        /// </summary>
        private static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(true, IsSelectedChanged));

        /// <summary>
        /// Used to identify the <see cref="IsViewEnabled"/> dependency property.
        /// </summary>
        private static readonly DependencyProperty IsViewEnabledProperty =
            DependencyProperty.Register("IsViewEnabled", typeof(bool), typeof(DigitalPtzInputBehavior), new PropertyMetadata(IsViewEnabledChanged));

        /// <summary>
        /// The service is shared by all four handlers; it receives the stream controller here.
        /// </summary>
        private readonly IDigitalPtzService digitalPtzService;

        private DigitalPtzMouseHandler digitalPtzMouseHandler;
        private DigitalPtzJoystickHandler digitalPtzJoystickHandler;
        private DigitalPtzTouchHandler digitalPtzTouchHandler;
        private DigitalPtzHotkeyHandler digitalPtzHotkeyHandler;

        private bool isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalPtzInputBehavior"/> class.
        /// </summary>
        internal DigitalPtzInputBehavior()
        {
            // Resolved at construction, so a registration for IDigitalPtzService must already
            // exist before the behavior is created.
            digitalPtzService = ServiceResolver.Resolve<IDigitalPtzService>();
        }

        /// <summary>
        /// Gets or sets the stream controller that hosts the current stream.
        /// </summary>
        /// <value>A <see cref="IStreamController"/> instance.</value>
        public IStreamController StreamController
        {
            get
            {
                return (IStreamController)GetValue(StreamControllerProperty);
            }

            set
            {
                SetValue(StreamControllerProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the the current overlay is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                return (bool)GetValue(IsEnabledProperty);
            }

            set
            {
                SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is enabled.
        /// </summary>
        /// <remarks>
        /// This corresponds to a presence of PTZ control capability.
        /// </remarks>
        /// <value><c>true</c> if the enabled; otherwise, <c>false</c>.</value>
        public bool IsViewEnabled
        {
            get
            {
                return (bool)GetValue(IsViewEnabledProperty);
            }

            set
            {
                SetValue(IsViewEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }

            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        ///  Initializes the behavior.
        /// </summary>
        protected override void Initialize()
        {
            // This guard keeps a second attach from creating duplicate handlers.
            if (isInitialized)
            {
                return;
            }

            // The handlers are built before isInitialized is set, because OnIsEnabledChanged
            // dereferences them.
            digitalPtzMouseHandler = new DigitalPtzMouseHandler(AssociatedObject, digitalPtzService);
            digitalPtzJoystickHandler = new DigitalPtzJoystickHandler(AssociatedObject, digitalPtzService);
            digitalPtzTouchHandler = new DigitalPtzTouchHandler(AssociatedObject, digitalPtzService);
            digitalPtzHotkeyHandler = new DigitalPtzHotkeyHandler(AssociatedObject, digitalPtzService);
            
            isInitialized = true;
            
            // Stream controller and enabled values set before attaching were ignored, so they are
            // applied now.
            OnStreamControllerChanged();

            digitalPtzService.Initialize();
            digitalPtzMouseHandler.Initialize();
            digitalPtzJoystickHandler.Initialize();
            digitalPtzTouchHandler.Initialize();
            digitalPtzHotkeyHandler.Initialize();
        }

        /// <summary>
        /// Invoked when the behavior is removed from the associated object.
        /// Implementations should properly release any resources allocated during initialization.
        /// </summary>
        protected override void Uninitialize()
        {
            // This is cleared first so that property changes during teardown no longer reach the
            // handlers.
            isInitialized = false;

            digitalPtzService.Uninitialize();
            digitalPtzMouseHandler.Uninitialize();
            digitalPtzJoystickHandler.Uninitialize();
            digitalPtzTouchHandler.Uninitialize();
            digitalPtzHotkeyHandler.Uninitialize();
        }

        /// <summary>
        /// A change to IsViewEnabled reevaluates all the handler enables, not only the view flag.
        /// </summary>
        private static void IsViewEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DigitalPtzInputBehavior)d).OnIsEnabledChanged();
        }

        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DigitalPtzInputBehavior)d).OnIsSelectedChanged();
        }

        private void OnIsEnabledChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            // Manipulation is only ever turned on here, never off, so once touch manipulation is
            // on it stays on.
            if (IsEnabled)
            {
                AssociatedObject.IsManipulationEnabled = IsEnabled;
            }
               
            // Mouse and touch work on any enabled view; hotkeys and joystick also need the view to
            // be selected, so input goes to one view at a time.
            digitalPtzMouseHandler.IsEnabled = IsViewEnabled && IsEnabled;
            digitalPtzTouchHandler.IsEnabled = IsViewEnabled && IsEnabled;
            digitalPtzHotkeyHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;
            digitalPtzJoystickHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;

            // When the control is no longer enabled or when the view is no longer enabled make sure zoom out is smoothly completed.
            if (!IsEnabled && IsViewEnabled && digitalPtzService.StreamController?.ZoomLevel > 1.0f)
            {
                // This runs only when the zoom level is above 1.0, so an unzoomed stream is left
                // alone.
                digitalPtzService.RestoreZoom();
            }
        }

        /// <summary>
        /// This is guarded by isInitialized, so a change to IsSelected before Initialize
        /// is applied when Initialize reevaluates the handler enables.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            digitalPtzHotkeyHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;
            digitalPtzJoystickHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;
        }
    
        private static void IsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            DigitalPtzInputBehavior view = (DigitalPtzInputBehavior)o;
            view?.OnIsEnabledChanged();
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DigitalPtzInputBehavior)d).OnStreamControllerChanged();
        }

        private void OnStreamControllerChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            // The service must get the new controller before the enable logic reads its ZoomLevel.
            digitalPtzService.StreamController = StreamController;
            OnIsEnabledChanged();
        }
    }
}
