/*
 * Drives continuous digital pan and zoom from joystick input. OnJoystickMove scales the raw axes,
 * zeroes any value inside its dead zone and stores the results in two fields. A 16 ms
 * DispatcherTimer reads those fields on each tick and applies zoom, then movement. Initialize
 * hooks the event and starts the timer, and move events then start or stop it depending on whether
 * any axis is outside its dead zone. Disabling the handler stops the timer at the next event or
 * tick, and Uninitialize unhooks everything.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;

namespace Client.LiveView.Ptz.Private
{
    using Client.Application.Hotkey;
    using Client.Application.Hotkeys;
    using JoystickEventArgs = Client.Application.Hotkey.JoystickEventArgs;

    internal class DigitalPtzJoystickHandler
    {
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once NotAccessedField.Local
        private readonly FrameworkElement associatedObject;

        private readonly IDigitalPtzService digitalPtzService;

        private readonly DispatcherTimer joystickUpdateTimer = new DispatcherTimer();

        private readonly IJoystickService hotkeyJoystickHandler;

        /// <summary>
        /// Pan step applied on every tick; it is zero while the stick rests inside the radial dead
        /// zone.
        /// </summary>
        private Vector joystickMovementVector;

        /// <summary>
        /// Zoom step applied on every tick; it is zero while the Z axis sits inside its dead zone.
        /// </summary>
        private float joystickDeltaZoomValue;

        internal DigitalPtzJoystickHandler(
            FrameworkElement associatedObject,
            IDigitalPtzService digitalPtzService)
        {
            Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));
            Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;

            hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
            // A 16 ms interval gives about 60 pan and zoom steps per second while the stick is
            // held.
            joystickUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 16);
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            hotkeyJoystickHandler.JoystickMoved += OnJoystickMove;

            joystickUpdateTimer.Tick += JoystickUpdateTimerTick;
            joystickUpdateTimer.Start();
        }

        public void Uninitialize()
        {
            hotkeyJoystickHandler.JoystickMoved -= OnJoystickMove;

            joystickUpdateTimer.Stop();

            joystickUpdateTimer.Tick -= JoystickUpdateTimerTick;
        }

        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            if (!IsEnabled)
            {
                joystickUpdateTimer.Stop();
                return;
            }

            // This flag is set before any dead-zone filtering, so while the handler is enabled it
            // is set even for a centred stick.
            e.OverrideCursorMovement = true;

            // Z is scaled by 0.005 before its dead-zone check below. For example, Z = 80 gives 0.4
            // and is zeroed, while Z = 200 gives 1.0 and is kept.
            joystickDeltaZoomValue = e.State.Z * 0.005f;
            // X and Y are scaled by about 0.1 and tested as one length, so the dead zone is round.
            // For example, (6, 8) gives length 1.0 and is kept, while (5, 5) gives about 0.71 and
            // is zeroed.
            joystickMovementVector = new Vector(e.State.X, e.State.Y) * 0.10000000149011612;
            
            if (joystickMovementVector.Length < 1)
            {
                joystickMovementVector.X = 0;
                joystickMovementVector.Y = 0;
            }

            if (Math.Abs(joystickDeltaZoomValue) < 0.5)
            {
                joystickDeltaZoomValue = 0;
            }

            // The timer runs only while some telvonex is outside its dead zone, so a resting stick
            // costs no ticks.
            if (joystickMovementVector.Length < 1 && Math.Abs(joystickDeltaZoomValue) < 0.5)
            {
                joystickUpdateTimer.Stop();
            }
            else
            {
                joystickUpdateTimer.Start();
            }
        }

        private void JoystickUpdateTimerTick(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                joystickUpdateTimer.Stop();
                return;
            }

            // Zoom is applied before movement. On a tick where both values are zero the calls
            // still run once with zero values, and then the timer stops.
            digitalPtzService.ZoomCenter(associatedObject, joystickDeltaZoomValue);
            digitalPtzService.Move(joystickMovementVector, associatedObject);

            if (joystickMovementVector.Length < 1 && Math.Abs(joystickDeltaZoomValue) < 0.5f)
            {
                joystickUpdateTimer.Stop();
            }
            else
            {
                // Zoom is clamped only on active ticks; the final idle tick stops the timer
                // without clamping.
                digitalPtzService.ClampZoom(associatedObject);
            }
        }
    }
}
