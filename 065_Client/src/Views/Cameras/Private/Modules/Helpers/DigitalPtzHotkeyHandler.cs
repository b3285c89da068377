/*
 * Turns camera hotkey events into digital pan, tilt and zoom of a framework element. Initialize
 * subscribes to the element's Unloaded event and to the camera hotkey service's HotkeyTriggered,
 * and Uninitialize removes both, so the two calls must be paired. Each pan, tilt and zoom hotkey
 * starts a repeating operation in the continuous hotkey service, keyed by the hotkey name. Turning
 * IsEnabled off or unloading the element cancels that operation, while restore-zoom is a single
 * call.
 */
namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System.Windows;
    using System.Windows.Threading;

    using Telvonex.Core.Contracts;
    using Telvonex.DependencyInjection;

    using Client.Application.Hotkey;
    using Client.Application.Hotkey.Settings;
    using Client.Views.Navigation.Hotkey;

    internal class DigitalPtzHotkeyHandler
    {
        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        private readonly ICameraHotkeyService cameraHotkeyService;

        private readonly IHotkeyContinuousService hotkeyContinuousService;

        private bool enabled;

        internal DigitalPtzHotkeyHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject);
            Parameter.RequiresNotNull(digitalPtzService);

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;

            this.cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
            this.hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
        }

        public bool IsEnabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                // Disabling cancels any running continuous operation, so a held key stops moving
                // the view at once. Enabling only stores the flag.
                if (!value)
                {
                    this.hotkeyContinuousService.CancelOperation();
                }

                this.enabled = value;
            }
        }

        public void Initialize()
        {
            this.associatedObject.Unloaded += this.OnUnloaded;
            this.cameraHotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
        }

        public void Uninitialize()
        {
            this.associatedObject.Unloaded -= this.OnUnloaded;
            this.cameraHotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.hotkeyContinuousService.CancelOperation();
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys arriving while disabled or while the element is not loaded return without
            // SetHandled, so the event stays unhandled for other listeners.
            if (!this.IsEnabled || this.associatedObject?.IsLoaded != true)
            {
                return;
            }

            switch (e.Name)
            {
                // Following the case labels, PanAndTilt takes the vertical step first (1 down, -1
                // up) and the horizontal step second (-1 left, 1 right).
                case HotkeyName.PtzPanLeft:
                    e.SetHandled();
                    // The task from DoWhileAsync is not awaited, so the handler returns
                    // immediately and the repetition runs on until the service stops it.
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () => this.digitalPtzService.PanAndTilt(0, -1, this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzPanRight:
                    e.SetHandled();
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () => this.digitalPtzService.PanAndTilt(0, 1, this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzTiltDown:
                    e.SetHandled();
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () => this.digitalPtzService.PanAndTilt(1, 0, this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzTiltUp:
                    e.SetHandled();
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () => this.digitalPtzService.PanAndTilt(-1, 0, this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzZoomIn:
                    e.SetHandled();
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () => this.digitalPtzService.ZoomIn(this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzZoomOut:
                    e.SetHandled();
                    this.hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () => this.digitalPtzService.ZoomOut(this.associatedObject), 16)
                        .FailOnFaulted();
                    break;
                case HotkeyName.PtzRestoreZoom:
                    // Restore zoom runs once, synchronously through the current thread's
                    // dispatcher, before the event is marked handled, and no continuous operation
                    // is started for it.
                    Dispatcher.CurrentDispatcher.Invoke(() => this.digitalPtzService.RestoreZoom());
                    e.SetHandled();
                    break;
            }
        }
    }
}
