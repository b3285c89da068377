/*
 * Drives a mechanical camera by continuous PTZ commands: each move or zoom method first attaches
 * key-up handlers and then starts motion at a fixed speed through the PTZ command service. Key-ups
 * from the main window, the monitor service, joystick, keypad or jog shuttle all end in OnKeyUp.
 * OnKeyUp sends zero-speed zoom and pan/tilt commands and detaches every handler. The camera keeps
 * moving from a start call until such a key-up arrives.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;

using Client.Application.Hotkeys;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.Ptz.Private
{
    class MechanicalPtzService : IMechanicalPtzService
    {
        /// <summary>
        /// Sent as +100 to zoom in and -100 to zoom out; OnKeyUp sends 0 to stop.
        /// </summary>
        private const int ZoomSpeed = 100;
        /// <summary>
        /// Pan is the first speed argument and tilt the second: +50 pans right or tilts up, -50
        /// pans left or tilts down, and 0 leaves that axis still.
        /// </summary>
        private const int PanTiltSpeed = 50;

        private readonly IPtzCommandService ptzCommandService;

        private readonly IMonitorService monitorService;
        private readonly IHotkeyJoystickHandler hotkeyJoystickHandler;
        private readonly IHotkeyKeypadHandler hotkeyKeypadHandler;
        private readonly IHotkeyJogShuttleHandler hotkeyJogShuttleHandler;

        /// <summary>
        /// The single camera that every command from this instance targets.
        /// </summary>
        private readonly CameraModel camera;

        public MechanicalPtzService(IPtzCommandService ptzCommandService, IMonitorService monitorService, IHotkeyJoystickHandler hotkeyJoystickHandler, IHotkeyKeypadHandler hotkeyKeypadHandler, IHotkeyJogShuttleHandler hotkeyJogShuttleHandler, CameraModel camera)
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
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, PanTiltSpeed, 0);
        }

        public void PanLeft()
        {
            this.SubscribeToKeyUp();
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, -PanTiltSpeed, 0);
        }


        /// <summary>
        /// Both axes are stopped whatever command started the motion, so one handler serves all
        /// movement methods. The handlers are then removed so that later key-ups send no stop
        /// commands until a new move subscribes again.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            this.ptzCommandService.ContinuousZoom(this.camera, 0);
            this.ptzCommandService.ContinuousPanAndTilt(this.camera, 0, 0);

            // The same null guard as in SubscribeToKeyUp, so the window handler is removed only
            // where it could have been added.
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.KeyUp -= this.OnKeyUp;
            }

            this.monitorService.KeyUp -= this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp -= this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp -= this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp -= this.OnJogShuttleKeyUp;
        }

        /// <summary>
        /// The device adapters pass null for the key arguments, which OnKeyUp never reads.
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


        private void SubscribeToKeyUp()
        {
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.KeyUp += this.OnKeyUp;
            }

            this.monitorService.KeyUp += this.OnKeyUp;
            this.hotkeyJoystickHandler.KeyUp += this.OnJoystickKeyUp;
            this.hotkeyKeypadHandler.KeyUp += this.OnKeypadKeyUp;
            this.hotkeyJogShuttleHandler.KeyUp += this.OnJogShuttleKeyUp;
        }
    }
}
