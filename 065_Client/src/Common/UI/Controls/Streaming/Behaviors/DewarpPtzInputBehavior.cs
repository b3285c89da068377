/*
 * Routes user input for dewarped (fisheye) video to four handlers: mouse, touch, hotkey and
 * joystick. It passes the bound stream controller to each handler and turns each one on or off
 * from the IsEnabled, IsSelected and IsActive flags. Handlers exist only between Initialize and
 * Uninitialize, and isInitialized makes the change callbacks wait until then. While attached, it
 * listens to the dewarp controller's zoom changes and forwards each zoom factor to the zoom
 * notification service.
 */
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.Streaming.Private;
using Client.Common.UI.Controls.Streaming.Private.Helpers;
using Client.Common.UI.Customization;

namespace Client.Common.UI.Controls.Streaming.Behaviors
{
    internal class DewarpPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Changing this moves the ZoomStateChanged subscription from the old controller to the new
        /// one and hands the new controller to all four handlers.
        /// </summary>
        protected static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(null, StreamControllerChanged));

        /// <summary>
        /// All three flags default to true, so every input path is live until a binding turns one
        /// off.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(true, IsEnabledChanged));

        private static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(true, IsSelectedChanged));

        private static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(DewarpPtzInputBehavior),
                new PropertyMetadata(true, IsActiveChanged));

        private readonly IZoomNotificationService zoomNotificationService;
        private readonly ICustomizationClientSettings clientSettings;

        private DewarpPtzMouseHandler dewarpPtzMouseHandler;
        private DewarpPtzTouchHandler dewarpPtzTouchHandler;
        private DewarpPtzHotkeyHandler dewarpPtzHotkeyHandler;
        private DewarpPtzJoystickHandler dewarpPtzJoystickHandler;
        /// <summary>
        /// Set at the end of Initialize and cleared first in Uninitialize. The callbacks check it
        /// because the handler fields are null before Initialize runs.
        /// </summary>
        private bool isInitialized;

        public DewarpPtzInputBehavior()
        {
            // Services are resolved once, when the behavior is constructed, and kept for its
            // lifetime.
            zoomNotificationService = ServiceResolver.Resolve<IZoomNotificationService>();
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

        protected override void Initialize()
        {
            // Mouse and touch handlers are given the attached element. Hotkey and joystick
            // handlers are not, and only those two get an Initialize call below.
            dewarpPtzMouseHandler = new DewarpPtzMouseHandler(AssociatedObject);
            dewarpPtzTouchHandler = new DewarpPtzTouchHandler(AssociatedObject);
            dewarpPtzHotkeyHandler = new DewarpPtzHotkeyHandler();
            dewarpPtzJoystickHandler = new DewarpPtzJoystickHandler();

            dewarpPtzHotkeyHandler.Initialize();
            dewarpPtzJoystickHandler.Initialize();

            // Must be set before OnStreamControllerChanged, which does nothing while the flag is
            // false. Otherwise a controller bound before attach would never reach the handlers.
            isInitialized = true;
            OnStreamControllerChanged();
        }

        protected override void Uninitialize()
        {
            // Cleared first so that property callbacks arriving during teardown stop touching the
            // handlers.
            isInitialized = false;
            dewarpPtzMouseHandler.Uninitialize();
            dewarpPtzTouchHandler.Uninitialize();
            dewarpPtzHotkeyHandler.Uninitialize();
            dewarpPtzJoystickHandler.Uninitialize();

            // Undoes the subscription made in OnStreamControllerChanged so the controller stops
            // calling back into a detached behavior.
            if (StreamController?.DewarpController != null)
            {
                StreamController.DewarpController.ZoomStateChanged -= OnZoomedInChanged;
            }
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DewarpPtzInputBehavior)d).OnIsEnabledChanged();

        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DewarpPtzInputBehavior)d).OnIsSelectedChanged();

        private static void IsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((DewarpPtzInputBehavior)d).OnIsActiveChanged();

        private void OnIsEnabledChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            dewarpPtzMouseHandler.IsEnabled = IsEnabled;
            dewarpPtzTouchHandler.IsEnabled = IsEnabled;
            // The hotkey handler also needs the view to be selected. The joystick handler
            // additionally needs the view to be active, unless the JoystickBackgroundControl
            // setting allows background control.
            dewarpPtzHotkeyHandler.IsEnabled = IsEnabled && IsSelected;
            dewarpPtzJoystickHandler.IsEnabled = IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);
        }

        private void OnIsSelectedChanged()
        {
            // These checks use null tests instead of isInitialized, so they take effect whenever
            // the handlers have been created.
            if (dewarpPtzHotkeyHandler != null)
            {
                dewarpPtzHotkeyHandler.IsEnabled = IsEnabled && IsSelected;
            }

            if (dewarpPtzJoystickHandler != null)
            {
                dewarpPtzJoystickHandler.IsEnabled = IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);
            }
        }

        private void OnIsActiveChanged()
        {
            if (dewarpPtzJoystickHandler != null)
            {
                dewarpPtzJoystickHandler.IsEnabled = IsEnabled && IsSelected && (IsActive || clientSettings.JoystickBackgroundControl);
            }
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DewarpPtzInputBehavior)d;
            // The old controller is only unsubscribed when initialized, because subscriptions are
            // only made while initialized.
            if (behavior.isInitialized && e.OldValue is IStreamController oldController && oldController.DewarpController != null)
            {
                oldController.DewarpController.ZoomStateChanged -= behavior.OnZoomedInChanged;
            }

            behavior.OnStreamControllerChanged();
        }

        private void OnStreamControllerChanged()
        {
            if (!isInitialized)
            {
                return;
            }

            dewarpPtzMouseHandler.StreamController = StreamController;
            dewarpPtzTouchHandler.StreamController = StreamController;
            dewarpPtzHotkeyHandler.StreamController = StreamController;
            dewarpPtzJoystickHandler.StreamController = StreamController;

            if (StreamController?.DewarpController != null)
            {
                // Each call to this method adds a new subscription. Its removal happens through
                // StreamControllerChanged or Uninitialize.
                StreamController.DewarpController.ZoomStateChanged += OnZoomedInChanged;

                // The new controller is sent Zoom(0) as soon as it is attached.
                StreamController?.DewarpController?.Zoom(0);
            }

            // Reapplies the enable rules, so the handlers that just received the controller also
            // get their current on/off state.
            OnIsEnabledChanged();
        }

        private void OnZoomedInChanged(object sender, DewarpZoomEventArgs e)
        {
            // Zoom events raised off the UI thread are dropped, not marshalled.
            if (!Dispatcher.CheckAccess())
            {
                return;
            }

            double zoomLevel = e.ZoomFactor;

            // Maps the factor linearly as factor × 0.1 + 0.5. For example, factor 0 gives 0.5 and
            // factor 5 gives 1.0. The result is sent with the controller's surface id, which is
            // null when no controller is bound.
            zoomNotificationService?.Notify(StreamController?.SurfaceId, zoomLevel * 0.1 + 0.5);
        }
    }
}
