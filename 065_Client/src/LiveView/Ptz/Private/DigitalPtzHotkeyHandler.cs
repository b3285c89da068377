/*
 * Turns camera hotkeys into repeated digital pan, tilt and zoom steps on one element. The
 * constructor stores the element and the PTZ service and resolves the hotkey and
 * continuous-operation services through ServiceResolver. Initialize subscribes to HotkeyTriggered
 * and to the element's Unloaded event, and Uninitialize removes both, so the two calls must come
 * in pairs. While the handler is enabled and the element is loaded, each pan, tilt or zoom hotkey
 * starts a repeating operation through the continuous service. Disabling the handler or unloading
 * the element cancels that operation, and restore-zoom runs once.
 */
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;

namespace Client.LiveView.Ptz.Private
{
    using Client.Application.Hotkey;
    using Client.Application.Hotkey.Settings;
    using Client.Views.Cameras;
    using Client.Views.Navigation.Hotkey;

    internal class DigitalPtzHotkeyHandler
    {
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once NotAccessedField.Local
        private readonly FrameworkElement associatedObject;

        private readonly ICameraHotkeyService cameraHotkeyService;

        private readonly IDigitalPtzService digitalPtzService;

        private readonly IHotkeyContinuousService hotkeyContinuousService;

        /// <summary>
        /// Backing field for IsEnabled; it starts false, so hotkeys are ignored until a caller
        /// turns the handler on.
        /// </summary>
        private bool enabled;

        internal DigitalPtzHotkeyHandler(
            FrameworkElement associatedObject,
            IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));
            Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;

            cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
            hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
        }

        public bool IsEnabled
        {
            get => enabled;
            set
            {
                if (!value)
                {
                    // Turning the handler off cancels any running repeat, so a held key stops
                    // moving the view at once. Turning it on restarts nothing.
                    hotkeyContinuousService.CancelOperation();
                }

                enabled = value;
            }
        }

        public void Initialize()
        {
            associatedObject.Unloaded += OnUnloaded;

            cameraHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        public void Uninitialize()
        {
            associatedObject.Unloaded -= OnUnloaded;

            cameraHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // An unloaded element can no longer be moved, so a repeat still running at that moment
            // is cancelled.
            hotkeyContinuousService.CancelOperation();
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys are ignored unless the handler is enabled and the element is in a loaded
            // tree. In that case the event stays unhandled and other listeners still see it.
            if (!IsEnabled || associatedObject?.IsLoaded != true)
            {
                return;
            }

            // Hotkey names not listed here fall through, and the event is left unhandled.
            switch (e.Name)
            {
                case HotkeyName.PtzPanLeft:
                    // The event is marked handled before the repeat starts, so no other listener
                    // acts on the same key.
                    e.SetHandled();
                    // The returned task is not awaited; FailOnFaulted is chained onto it instead.
                    // The hotkey name is passed as the operation's key and 16 as the last
                    // argument.
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () => { digitalPtzService.PanAndTilt(0, -1, associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzPanRight:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () => { digitalPtzService.PanAndTilt(0, 1, associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzTiltDown:
                    e.SetHandled();
                    // Across these four cases, the first PanAndTilt argument changes only for tilt
                    // and the second only for pan, with -1 for up and for left.
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () => { digitalPtzService.PanAndTilt(1, 0, associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzTiltUp:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () => { digitalPtzService.PanAndTilt(-1, 0, associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzZoomIn:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () => { digitalPtzService.ZoomIn(associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzZoomOut:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () => { digitalPtzService.ZoomOut(associatedObject); }, 16).FailOnFaulted();
                    break;
                case HotkeyName.PtzRestoreZoom:
                    // Dispatcher.CurrentDispatcher belongs to the calling thread, so Invoke runs
                    // the restore synchronously on that thread before the event is marked handled.
                    Dispatcher.CurrentDispatcher.Invoke(
                        () => digitalPtzService.RestoreZoom());
                    e.SetHandled();
                    break;
            }
        }
    }
}
