using System.Runtime.CompilerServices;

using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp;

using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Views.Cameras;
using Client.Views.Navigation.Hotkey;

namespace Client.LiveView.Ptz.Private
{
    /// <summary>
    /// This is the dewarp specific part of the PTZ hotkey handling.
    /// It handles hotkeys related to pan, tilt and zoom.
    /// </summary>
    /// <remarks>
    /// When pan, tilt and zoom are moved, the state will be kept until the key is released.
    /// </remarks>
    /// <seealso cref="Client.Application.Hotkey.IHotkeyService"/>
    /// <seealso cref="Client.Views.Cameras.ICameraHotkeyService"/>
    class DewarpPtzHotkeyHandler
    {
        /// <summary>
        /// Degrees-like step applied per repeat while a pan or tilt key is held; the sign chooses
        /// direction (negative pans left and tilts down).
        /// </summary>
        private const double HotkeyPanTiltAmount = 2.5d;
        /// <summary>
        /// Zoom step per repeat while a zoom key is held, smaller than the pan/tilt step; negative
        /// zooms out.
        /// </summary>
        private const double HotkeyZoomAmount = 0.5d;

        /// <summary>
        /// Specifies the service that handles the hotkeys that have a camera targeted in their settings.
        /// </summary>
        private readonly ICameraHotkeyService cameraHotkeyService;

        private readonly IHotkeyContinuousService hotkeyContinuouService;

        internal DewarpPtzHotkeyHandler()
        {
            cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
            hotkeyContinuouService = ServiceResolver.Resolve<IHotkeyContinuousService>();
        }

        /// <summary>
        /// Specifies the controller for the dewarped feed this hotkey handler is targeted to control.
        /// </summary>
        public IDewarpController DewarpController { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Must be paired with Uninitialize, otherwise the camera hotkey service keeps this handler
        /// alive and keeps invoking it.
        /// </summary>
        public void Initialize()
        {
            cameraHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        public void Uninitialize()
        {
            cameraHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Disabled handlers leave the event unhandled so another handler can take the hotkey.
            if (!IsEnabled)
            {
                return;
            }

            switch (e.Name)
            {
                case HotkeyName.PtzPanLeft:
                    // Repeats every 50 ms until the same hotkey is released; the controller is
                    // read on each repeat, so replacing or clearing it mid-press takes effect at
                    // once.
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanLeft, () => DewarpController?.Pan(-HotkeyPanTiltAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzPanRight:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanRight, () => DewarpController?.Pan(HotkeyPanTiltAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzTiltUp:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltUp, () => DewarpController?.Tilt(HotkeyPanTiltAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzTiltDown:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltDown, () => DewarpController?.Tilt(-HotkeyPanTiltAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzZoomIn:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomIn, () => DewarpController?.Zoom(HotkeyZoomAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzZoomOut:
                    hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomOut, () => DewarpController?.Zoom(-HotkeyZoomAmount), 50).FailOnFaulted();
                    e.SetHandled();
                    break;

                case HotkeyName.PtzRestoreZoom:
                    // Restore is a one-shot action, not repeated while the key is held.
                    DewarpController?.ResetZoom();
                    e.SetHandled();
                    break;
            }
        }
    }
}
