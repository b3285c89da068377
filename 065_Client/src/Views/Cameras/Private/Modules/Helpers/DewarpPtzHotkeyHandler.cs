using System.Diagnostics.CodeAnalysis;

namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using Client.Application.Hotkey;
    using Client.Application.Hotkey.Settings;
    using Client.Views.Navigation.Hotkey;

    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Dewarp;

    /// <summary>
    /// Class that handler Pan, Tilt and Zoom operations that are triggered by certain hotkeys.
    /// </summary>
    internal class DewarpPtzHotkeyHandler
    {
        /// <summary>
        /// The hotkey pan and tilt amount
        /// </summary>
        private const double HotkeyPanTiltAmount = 2.5f;

        /// <summary>
        /// The hotkey zoom amount
        /// </summary>
        private const double HotkeyZoomAmount = 0.5f;

        /// <summary>
        /// Service of camera related hotkeys
        /// </summary>
        private readonly ICameraHotkeyService cameraHotkeyService;

        /// <summary>
        /// The hotkey continuou service
        /// </summary>
        private readonly IHotkeyContinuousService hotkeyContinuouService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzHotkeyHandler" /> class.
        /// </summary>
        internal DewarpPtzHotkeyHandler()
        {
            // Both services are resolved once here, so a handler keeps the instances it was built
            // with for its whole lifetime.
            this.cameraHotkeyService = ServiceResolver.Resolve<ICameraHotkeyService>();
            this.hotkeyContinuouService = ServiceResolver.Resolve<IHotkeyContinuousService>();
        }

        /// <summary>
        /// Gets or sets the dewarp controller.
        /// </summary>
        public IDewarpRuntimeControl DewarpController { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DewarpPtzHotkeyHandler"/> is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Initialize and Uninitialize must be called in pairs; calling Initialize twice
            // subscribes the handler twice and each hotkey would then start two repeat loops.
            this.cameraHotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
        }

        /// <summary>
        /// Unitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            this.cameraHotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
        }

        /// <summary>
        /// Called when [hotkey triggered].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="HotkeyEventArgs"/> instance containing the event data.</param>
        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // While disabled the event is left unhandled, so another handler in the chain can
            // still act on the same hotkey.
            if (!this.IsEnabled)
            {
                return;
            }

            switch (e.Name)
            {
                case HotkeyName.PtzPanLeft:
                    // The repeat runs every 50 ms while the key is held; the null-conditional is
                    // read on every tick, so clearing DewarpController mid-hold turns the
                    // remaining ticks into no-ops instead of throwing.
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanLeft, () => this.DewarpController?.Pan(-HotkeyPanTiltAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.PtzPanRight:
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzPanRight, () => this.DewarpController?.Pan(HotkeyPanTiltAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.PtzTiltUp:
                    // Tilt up is positive here, while the joystick handler negates its Y telvonex;
                    // keep both signs in step if either one changes.
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltUp, () => this.DewarpController?.Tilt(HotkeyPanTiltAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.PtzTiltDown:
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzTiltDown, () => this.DewarpController?.Tilt(-HotkeyPanTiltAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.PtzZoomIn:
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomIn, () => this.DewarpController?.Zoom(HotkeyZoomAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                case HotkeyName.PtzZoomOut:
                    this.hotkeyContinuouService.DoWhileAsync(HotkeyName.PtzZoomOut, () => this.DewarpController?.Zoom(-HotkeyZoomAmount, true), 50).FailOnFaulted();
                    e.SetHandled();
                    break;
                // Restore zoom is a one-shot action and is not repeated while the key is held.
                case HotkeyName.PtzRestoreZoom:
                    this.DewarpController?.ResetZoom();
                    e.SetHandled();
                    break;
            }
        }
    }
}
