/*
 * Routes mouse, touch, hotkey and joystick input from an attached element to the dewarp controller
 * of the bound stream. Initialize builds the four handlers and marks the behavior ready. Until
 * then, and after Uninitialize, the enabled and stream-controller callbacks do nothing. Each
 * stream controller change hands the same DewarpController to all four handlers, or null when no
 * stream is bound, and then reapplies the enabled flags. Mouse and touch follow IsEnabled alone,
 * while hotkey and joystick also need IsSelected.
 */
namespace Client.LiveView.Ptz
{
    using System.Windows;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.Ptz.Private;
    using Client.Views.Cameras.Private.Modules.Helpers;

    internal class DewarpPtzInputBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Protected so a derived behavior can override its metadata and add its own change
        /// callback.
        /// </summary>
        protected static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(
            "StreamController", typeof(IStreamController), typeof(DewarpPtzInputBehavior), new PropertyMetadata(null, StreamControllerChanged));

        /// <summary>
        /// Both flags default to true, so once a controller is bound the hotkey and joystick
        /// handlers start active along with mouse and touch.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled", typeof(bool), typeof(DewarpPtzInputBehavior), new PropertyMetadata(true, IsEnabledChanged));

        private static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(DewarpPtzInputBehavior), new PropertyMetadata(true, IsSelectedChanged));

        private DewarpPtzMouseHandler dewarpPtzMouseHandler;
        private DewarpPtzTouchHandler dewarpPtzTouchHandler;
        private DewarpPtzHotkeyHandler dewarpPtzHotkeyHandler;
        private DewarpPtzJoystickHandler dewarpPtzJoystickHandler;
        /// <summary>
        /// True only between Initialize and Uninitialize; it stops callbacks that fire before the
        /// handlers exist or after teardown from touching them.
        /// </summary>
        private bool isInitialized;

        public IStreamController StreamController
        {
            get
            {
                return (IStreamController)this.GetValue(StreamControllerProperty);
            }

            set
            {
                this.SetValue(StreamControllerProperty, value);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(IsSelectedProperty);
            }

            set
            {
                this.SetValue(IsSelectedProperty, value);
            }
        }

        protected override void Initialize()
        {
            this.dewarpPtzMouseHandler = new DewarpPtzMouseHandler(this.AssociatedObject);
            this.dewarpPtzTouchHandler = new DewarpPtzTouchHandler(this.AssociatedObject);
            this.dewarpPtzHotkeyHandler = new DewarpPtzHotkeyHandler();
            this.dewarpPtzJoystickHandler = new DewarpPtzJoystickHandler();

            // Only the hotkey and joystick handlers need an explicit Initialize; mouse and touch
            // receive the element in their constructors.
            this.dewarpPtzHotkeyHandler.Initialize();
            this.dewarpPtzJoystickHandler.Initialize();

            this.isInitialized = true;

            // Property values may have been set before attachment, while the callbacks were
            // skipped, so the current controller and enabled state are pushed now.
            this.OnStreamControllerChanged();
        }

        protected override void Uninitialize()
        {
            // Cleared first so property changes that arrive during or after teardown no longer
            // reach the handlers.
            this.isInitialized = false;

            this.dewarpPtzMouseHandler.Uninitialize();
            this.dewarpPtzTouchHandler.Uninitialize();
            this.dewarpPtzHotkeyHandler.Uninitialize();
            this.dewarpPtzJoystickHandler.Uninitialize();
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DewarpPtzInputBehavior)d).OnIsEnabledChanged();
        }

        private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DewarpPtzInputBehavior)d).OnIsSelectedChanged();
        }

        private void OnIsEnabledChanged()
        {
            if (!this.isInitialized)
            {
                return;
            }

            // Mirrors IsEnabled onto the element's IsManipulationEnabled, which WPF requires
            // before it raises manipulation events for touch.
            this.AssociatedObject.IsManipulationEnabled = this.IsEnabled;
            this.dewarpPtzMouseHandler.IsEnabled = this.IsEnabled;
            this.dewarpPtzTouchHandler.IsEnabled = this.IsEnabled;
            // Example: IsEnabled true and IsSelected false leaves mouse and touch working but
            // turns hotkeys and joystick off, so keyboard and joystick input reach only a behavior
            // whose IsSelected is true.
            this.dewarpPtzHotkeyHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            this.dewarpPtzJoystickHandler.IsEnabled = this.IsEnabled && this.IsSelected;
        }

        private void OnIsSelectedChanged()
        {
            // Checks the handlers for null instead of isInitialized; before Initialize they are
            // null and nothing is set.
            if (this.dewarpPtzHotkeyHandler != null)
            {
                this.dewarpPtzHotkeyHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            }

            if (this.dewarpPtzJoystickHandler != null)
            {
                this.dewarpPtzJoystickHandler.IsEnabled = this.IsEnabled && this.IsSelected;
            }
        }

        private static void StreamControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DewarpPtzInputBehavior)d).OnStreamControllerChanged();
        }

        private void OnStreamControllerChanged()
        {
            if (!this.isInitialized)
            {
                return;
            }

            this.dewarpPtzMouseHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzTouchHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzHotkeyHandler.DewarpController = this.StreamController?.DewarpController;
            this.dewarpPtzJoystickHandler.DewarpController = this.StreamController?.DewarpController;

            // Reapplied after the swap so the handlers' enabled state is set along with the new
            // controller.
            this.OnIsEnabledChanged();
        }
    }
}
