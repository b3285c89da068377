/*
 * Sends manual pan, tilt and zoom commands for one camera through the PTZ command service while
 * the user works on its presets. Each mechanical control event maps to a fixed direction move or
 * to a zoom of plus or minus ZoomSteps. Joystick hotkey moves reach the camera only between Loaded
 * and Unloaded, when the handler is subscribed. The camera is held in a dependency property so the
 * window's bindings can read it.
 */
namespace Client.Configuration.Cameras.PtzSettings
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI;

    using Client.Application.Hotkeys;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Ptz;

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using IPtzCommandService = Client.LiveView.Ptz.Private.IPtzCommandService;

    public partial class PtzPresetDialog
    {
        /// <summary>
        /// Step count sent per zoom click: +1000 zooms in and -1000 zooms out.
        /// </summary>
        private const int ZoomSteps = 1000;

        private readonly IPtzCommandService ptzCommandService;
        private readonly IHotkeyJoystickHandler joystickHandler;
        public static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(CameraDO), typeof(PtzPresetDialog));

        public PtzPresetDialog(CameraDO cameraInfo)
        {
            // The camera is set before InitializeComponent, so bindings see it as soon as the
            // window content is created.
            this.Camera = cameraInfo;

            this.ptzCommandService = ServiceLocator.Get<IPtzCommandService>();
            this.joystickHandler = ServiceLocator.Get<IHotkeyJoystickHandler>();

            this.InitializeComponent();
        }

        public CameraDO Camera
        {
            get { return (CameraDO)this.GetValue(CameraProperty); }
            set { this.SetValue(CameraProperty, value); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Joystick input is only handled while the window is loaded.
            this.joystickHandler.HotkeyJoystickMove += this.JoystickMove;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the joystick subscription so the handler no longer holds this window or
            // moves its camera after it closes.
            this.joystickHandler.HotkeyJoystickMove -= this.JoystickMove;
        }

        private void JoystickMove(object sender, JoystickEventArgs e)
        {
            // Forwards the raw joystick state together with this dialog's camera.
            JoystickControl.HandleMovement(e.State, this.Camera);
        }

        private void MechanicalPtzControl_ZoomIn(object sender, EventArgs e)
        {
            this.Zoom(ZoomSteps);
        }

        private void MechanicalPtzControl_ZoomOut(object sender, EventArgs e)
        {
            this.Zoom(-ZoomSteps);
        }

        private void MechanicalPtzControl_MoveLeft(object sender, EventArgs e)
        {
            this.Move(WindowsClientApi.Video.Ptz.Direction.Left);
        }

        private void MechanicalPtzControl_MoveUp(object sender, EventArgs e)
        {
            this.Move(WindowsClientApi.Video.Ptz.Direction.Up);
        }

        private void MechanicalPtzControl_MoveRight(object sender, EventArgs e)
        {
            this.Move(WindowsClientApi.Video.Ptz.Direction.Right);
        }

        private void MechanicalPtzControl_MoveDown(object sender, EventArgs e)
        {
            this.Move(WindowsClientApi.Video.Ptz.Direction.Down);
        }

        /// <summary>
        /// Every zoom and move targets the camera passed to the constructor.
        /// </summary>
        private void Zoom(int steps)
        {
            this.ptzCommandService.Zoom(this.Camera, steps);
        }

        private void Move(WindowsClientApi.Video.Ptz.Direction direction)
        {
            this.ptzCommandService.Move(this.Camera, direction);
        }
    }
}
