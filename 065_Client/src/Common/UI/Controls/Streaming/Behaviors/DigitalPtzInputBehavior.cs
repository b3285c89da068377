/*
 * Connects digital (image-based) PTZ input to a shared digital PTZ service through mouse,
 * joystick, touch and hotkey handlers. Each handler is built around the attached element and the
 * service. The bound stream controller goes to the service, not to the handlers. Each handler's
 * enabled state combines IsViewEnabled, IsEnabled, IsSelected and IsActive. Turning input off
 * while the view is enabled and zoomed past 1 restores the zoom through the service.
 */
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.Streaming.Private.Helpers;
using Client.Common.UI.Customization;

namespace Client.Common.UI.Controls.Streaming.Behaviors
{
    internal class DigitalPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        protected static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(null, StreamControllerChanged));

        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(true, IsEnabledChanged));

        private static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(true, IsSelectedChanged));

        private static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(true, IsActiveChanged));

        /// <summary>
        /// This metadata passes no default, so IsViewEnabled starts as false. Every handler stays
        /// disabled until the property is set to true.
        /// </summary>
        private static readonly DependencyProperty IsViewEnabledProperty =
            DependencyProperty.Register(nameof(IsViewEnabled), typeof(bool), typeof(DigitalPtzInputBehavior),
                new PropertyMetadata(IsViewEnabledChanged));

        /// <summary>
        /// Shared by all four handlers. It is initialized and uninitialized together with this
        /// behavior.
        /// </summary>
        private readonly IDigitalPtzService digitalPtzService;
        private readonly ICustomizationClientSettings clientSettings;

        private DigitalPtzMouseHandler digitalPtzMouseHandler;
        private DigitalPtzJoystickHandler digitalPtzJoystickHandler;
        private DigitalPtzTouchHandler digitalPtzTouchHandler;
        private DigitalPtzHotkeyHandler digitalPtzHotkeyHandler;

        /// <summary>
        /// Guards against a second Initialize. It also stops the callbacks from using handlers
        /// before they exist.
        /// </summary>
        private bool isInitialized;

        public DigitalPtzInputBehavior()
        {
            digitalPtzService = ServiceResolver.Resolve<IDigitalPtzService>();
            clientSettings = ServiceResolver.Resolve<ICustomizationClientSettings>();
        }

        public IStreamController StreamController
        {
            get => (IStreamController)GetValue(StreamControllerProperty);
            set => SetValue(StreamControllerProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public bool IsViewEnabled
        {
            get => (bool)GetValue(IsViewEnabledProperty);
            set => SetValue(IsViewEnabledProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// Initializes handlers for such controls as mouse, joystick, hotkey
        /// </summary>
        protected override void Initialize()
        {
            // A repeated Initialize returns here, so handlers are not rebuilt and the service is
            // not initialized twice.
            if (isInitialized)
            {
                return;
            }

            digitalPtzMouseHandler = new DigitalPtzMouseHandler(AssociatedObject, digitalPtzService);
            digitalPtzJoystickHandler = new DigitalPtzJoystickHandler(AssociatedObject, digitalPtzService);
            digitalPtzTouchHandler = new DigitalPtzTouchHandler(AssociatedObject, digitalPtzService);
            digitalPtzHotkeyHandler = new DigitalPtzHotkeyHandler(AssociatedObject, digitalPtzService);

            // Set before OnStreamControllerChanged, which otherwise returns early. The controller
            // and enable states are therefore applied before the service and the handlers have
            // their Initialize called.
            isInitialized = true;
            OnStreamControllerChanged();

            digitalPtzService.Initialize();
            digitalPtzMouseHandler.Initialize();
            digitalPtzJoystickHandler.Initialize();
            digitalPtzTouchHandler.Initialize();
            digitalPtzHotkeyHandler.Initialize();
        }

        protected override void Uninitialize()
        {
            // Cleared first so property changes during teardown no longer reach the handlers. The
            // handler objects stay assigned, so the null-checked callbacks below still reach them.
            isInitialized = false;
            digitalPtzService.Uninitialize();

            digitalPtzMouseHandler.Uninitialize();
            digitalPtzJoystickHandler.Uninitialize();
            digitalPtzTouchHandler.Uninitialize();
            digitalPtzHotkeyHandler.Uninitialize();
        }


        /// <summary>
        /// IsViewEnabled and IsEnabled share one recomputation, because every handler depends on
        /// both flags.
        /// </summary>
        private static void IsViewEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((DigitalPtzInputBehavior)d).OnIsEnabledChanged();

        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((DigitalPtzInputBehavior)d).OnIsSelectedChanged();

        private static void IsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((DigitalPtzInputBehavior)d).OnIsActiveChanged();

        private void OnIsEnabledChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            // Mouse and touch handlers need the view enabled and input enabled. The hotkey handler
            // also needs the view selected. The joystick handler also needs the view active, or
            // the JoystickBackgroundControl setting turned on.
            digitalPtzMouseHandler.IsEnabled = IsViewEnabled && IsEnabled;
            digitalPtzTouchHandler.IsEnabled = IsViewEnabled && IsEnabled;
            digitalPtzHotkeyHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;
            digitalPtzJoystickHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);

            // Only a real switch-off while the view stays enabled resets zoom. For example, with
            // zoom level 2, setting IsEnabled to false calls RestoreZoom. With zoom level 1, or a
            // null controller (the comparison is then false), nothing happens.
            if (!IsEnabled && IsViewEnabled && digitalPtzService.StreamController?.ZoomLevel > 1)
            {
                digitalPtzService.RestoreZoom();
            }
        }

        private void OnIsSelectedChanged()
        {
            // Null checks instead of isInitialized let these run once handlers exist. They update
            // only the handlers whose rule involves the changed flag.
            if (digitalPtzHotkeyHandler != null)
            {
                digitalPtzHotkeyHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected;
            }

            if (digitalPtzJoystickHandler != null)
            {
                digitalPtzJoystickHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);
            }
        }

        private void OnIsActiveChanged()
        {
            if (digitalPtzJoystickHandler != null)
            {
                digitalPtzJoystickHandler.IsEnabled = IsViewEnabled && IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);
            }
        }

        private static void IsEnabledChanged(DependencyObject o, DependencyPropertyChangedEventArgs args) => ((DigitalPtzInputBehavior)o)?.OnIsEnabledChanged();

        /// <summary>
        /// Unlike the other change callbacks, this one does not cast with a null-conditional call.
        /// It defers to the instance method, which ignores changes made before Initialize.
        /// </summary>
        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((DigitalPtzInputBehavior)d).OnStreamControllerChanged();

        private void OnStreamControllerChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            // The service owns the controller, and the handlers act through the service. After
            // each change the enable rules are reapplied.
            digitalPtzService.SetStreamController(StreamController);
            OnIsEnabledChanged();
        }
    }
}
