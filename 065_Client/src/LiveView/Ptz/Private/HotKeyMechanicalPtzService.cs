/*
 * Drives a mechanical PTZ camera from hotkeys by sending continuous zoom and pan/tilt speed
 * commands for one camera through the PTZ command service. Each movement method subscribes to
 * key-up on the main window, the monitor service and the joystick, keypad and jog-shuttle
 * handlers, then starts the motion. The camera keeps moving until a key-up arrives. That key-up
 * sends zero speeds for both zoom and pan/tilt and detaches the handlers.
 */
namespace Client.LiveView.Ptz.Private
{
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Logging.Private;
    using Client.Application.Hotkeys;
    using Client.Common.Cameras.Data;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    internal class HotKeyMechanicalPtzService : IHotKeyMechanicalPtzService
    {
        /// <summary>
        /// Speeds passed to the command service, where the sign selects the direction: -ZoomSpeed
        /// zooms out, and -PanTiltSpeed pans left or tilts down.
        /// </summary>
        private const int ZoomSpeed = 100;
        private const int PanTiltSpeed = 50;
        private readonly IPtzCommandService ptzCommandService;
        private readonly IMonitorService monitorService;
        private readonly IHotkeyJoystickHandler hotkeyJoystickHandler;
        private readonly IHotkeyKeypadHandler hotkeyKeypadHandler;
        private readonly IHotkeyJogShuttleHandler hotkeyJogShuttleHandler;
        private readonly CameraModel camera;

        public HotKeyMechanicalPtzService(
            IPtzCommandService ptzCommandService, 
            IMonitorService monitorService, 
            IHotkeyJoystickHandler hotkeyJoystickHandler, 
            IHotkeyKeypadHandler hotkeyKeypadHandler, 
            IHotkeyJogShuttleHandler hotkeyJogShuttleHandler, 
            CameraModel camera)
        {
            this.ptzCommandService = ptzCommandService;
            this.monitorService = monitorService;
            this.hotkeyJoystickHandler = hotkeyJoystickHandler;
            this.hotkeyKeypadHandler = hotkeyKeypadHandler;
            this.hotkeyJogShuttleHandler = hotkeyJogShuttleHandler;
            this.camera = camera;
        }

        public void ZoomOut()
        {
            this.SubscribeToKeyUp();
            this.ptzCommandService.ContinuousZoom(this.camera, -ZoomSpeed);
        }

        /// <summary>
        /// Starts a full-speed continuous zoom out, the same command ZoomOut sends, but subscribes
        /// no key-up handlers.
        /// </summary>
        public void RestoreZoom()
        {
            this.ptzCommandService.ContinuousZoom(this.camera, -ZoomSpeed);
        }

        public void ZoomIn()
        {
            this.SubscribeToKeyUp();
            this.ptzCommandService.ContinuousZoom(this.camera, ZoomSpeed);
        }

        public void TiltUp()
        {
            this.SubscribeToKeyUp();
            // Tilt is the third argument, and a positive value tilts up.
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, 0, PanTiltSpeed);
        }

        public void TiltDown()
        {
            this.SubscribeToKeyUp();
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, 0, -PanTiltSpeed);
        }

        public void PanRight()
        {
            this.SubscribeToKeyUp();
            // Pan is the second argument, and a positive value pans right.
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, PanTiltSpeed, 0);
        }

        public void PanLeft()
        {
            this.SubscribeToKeyUp();
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, -PanTiltSpeed, 0);
        }

        /// <summary>
        /// Stops both zoom and pan/tilt whichever movement was started, since the handler does not
        /// track which one is active. e is null when forwarded from the device handlers.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            this.ptzCommandService.ContinuousZoom(this.camera, 0);
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, 0, 0);

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyUp -= this.OnKeyUp;
            }

            this.monitorService.KeyUp -= this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp -= this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp -= this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp -= this.OnJogShuttleKeyUp;
        }

        /// <summary>
        /// Adapters that forward device key-ups to the shared stop path.
        /// </summary>
        private void OnJoystickKeyUp(object sender, JoystickEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        private void OnKeypadKeyUp(object sender, KeypadEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        private void OnJogShuttleKeyUp(object sender, JogShuttleEventArgs e)
        {
            this.OnKeyUp(sender, null);
        }

        /// <summary>
        /// Handlers are attached per press and removed in OnKeyUp, so they are attached while a
        /// movement runs. A missing main window skips only that one source.
        /// </summary>
        private void SubscribeToKeyUp()
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyUp += this.OnKeyUp;
            }

            this.monitorService.KeyUp += this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp += this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp += this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp += this.OnJogShuttleKeyUp;
        }
    }
}
