/*
 * Drives digital pan and zoom from joystick input. OnJoystickMove scales the joystick state into a
 * movement vector and a zoom delta, stores them in fields, and starts or stops a timer. Each timer
 * tick applies the stored values, so a held stick keeps moving the view between events. Initialize
 * subscribes and starts the timer, and Uninitialize unsubscribes and stops it.
 */
namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Threading;

    using Telvonex.Core.Contracts;
    using Telvonex.DependencyInjection;

    using Client.Application.Hotkey;
    using Client.Application.Settings;

    internal class DigitalPtzJoystickHandler
    {
        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        private readonly DispatcherTimer joystickUpdateTimer = new DispatcherTimer();

        private readonly IGeneralUserSettings generalUserSettings;

        private readonly IJoystickService hotkeyJoystickHandler;

        private Vector joystickMovementVector;

        private float joystickDeltaZoomValue;

        internal DigitalPtzJoystickHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject);
            Parameter.RequiresNotNull(digitalPtzService);

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;

            this.hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
            this.generalUserSettings = ServiceResolver.Resolve<IGeneralUserSettings>();

            // TimeSpan(days, hours, minutes, seconds, milliseconds): the stored values are applied
            // every 16 ms while the timer runs.
            this.joystickUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 16);
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved += this.OnJoystickMove;
            this.joystickUpdateTimer.Tick += this.JoystickUpdateTimerTick;
            this.joystickUpdateTimer.Start();
        }

        public void Uninitialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved -= this.OnJoystickMove;
            this.joystickUpdateTimer.Stop();
            this.joystickUpdateTimer.Tick -= this.JoystickUpdateTimerTick;
        }

        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            // The handler leaves early when disabled, when mouse movement is forced by settings,
            // or when the view is neither zoomed in nor a zoom input is detected. In that case
            // OverrideCursorMovement is not set.
            if (!this.IsEnabled || this.generalUserSettings.IsMouseMoveForced || !(this.digitalPtzService.IsZoomedIn || e.State.IsZoomDetected))
            {
                this.joystickUpdateTimer.Stop();
                return;
            }
            
            e.OverrideCursorMovement = true;
            // Worked scaling: Z=100 gives 0.5 and is kept, Z=99 gives 0.495 and is zeroed below.
            // X=8, Y=6 gives (0.8, 0.6), length 1.0, which is kept, while X=5, Y=5 gives length
            // about 0.71 and is zeroed.
            this.joystickDeltaZoomValue = e.State.Z * 0.005f;
            this.joystickMovementVector = new Vector(e.State.X, e.State.Y) * 0.1f;

            if (this.joystickMovementVector.Length < 1)
            {
                this.joystickMovementVector.X = 0;
                this.joystickMovementVector.Y = 0;
            }

            if (Math.Abs(this.joystickDeltaZoomValue) < 0.5)
            {
                this.joystickDeltaZoomValue = 0;
            }

            // The timer runs only while a movement or zoom value survives the dead zones above.
            if (this.joystickMovementVector.Length < 1 && Math.Abs(this.joystickDeltaZoomValue) < 0.5)
            {
                this.joystickUpdateTimer.Stop();
            }
            else
            {
                this.joystickUpdateTimer.Start();
            }
        }

        private void JoystickUpdateTimerTick(object sender, EventArgs e)
        {
            if (!this.IsEnabled)
            {
                this.joystickUpdateTimer.Stop();
                return;
            }
            
            // Zoom is applied before the move on every tick. ClampZoom runs only while input is
            // still active, and the tick that finds both values zero stops the timer instead.
            this.digitalPtzService.ZoomCenter(this.associatedObject, this.joystickDeltaZoomValue);
            this.digitalPtzService.Move(this.joystickMovementVector, this.associatedObject);
            if (this.joystickMovementVector.Length < 1 && Math.Abs(this.joystickDeltaZoomValue) < 0.5f)
            {
                this.joystickUpdateTimer.Stop();
            }
            else
            {
                this.digitalPtzService.ClampZoom(this.associatedObject);
            }
        }
    }
}
