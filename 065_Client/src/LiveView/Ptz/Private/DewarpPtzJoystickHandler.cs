using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp;

using Client.Application.Hotkey;
using Client.Application.Hotkeys;
using JoystickEventArgs = Client.Application.Hotkey.JoystickEventArgs;

namespace Client.LiveView.Ptz.Private
{
    /// <summary>
    /// This is the dewarp specific part of the PTZ hotkey handling.
    /// It handles movement from the joystick.
    /// It also controls the mouse cursor so it does not interfere.
    /// </summary>
    /// <seealso cref="Client.Application.Hotkey.IHotkeyService"/>
    /// <seealso cref="Client.Application.Hotkey.IJoystickService"/>
    class DewarpPtzJoystickHandler
    {
        /// <summary>
        /// Telvonex values are clamped to plus or minus this and divided by it, so full deflection is
        /// reached at 850; for example X = 425 gives 0.5 and X = 1000 gives 1.0.
        /// </summary>
        private const int OuterDeadzoneRadius = 850;
        /// <summary>
        /// 17 ms is about 60 ticks per second.
        /// </summary>
        private const int UpdateLoopIntervalMs = 17;

        private readonly IJoystickService hotkeyJoystickHandler;

        /// <summary>
        /// Guards the controller and the three pending telvonex values, which are written by joystick
        /// events and read on timer threads.
        /// </summary>
        private readonly object updateLoopSync = new object();

        private Timer updateLoopTimer;

        private float panToApply;
        private float tiltToApply;
        private float zoomToApply;

        private IDewarpController dewarpController;

        private bool isEnabled;

        internal DewarpPtzJoystickHandler()
        {
            hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
        }

        /// <summary>
        /// Specifies the controller for the dewarped feed this hotkey handler is targeted to control.
        /// </summary>
        public IDewarpController DewarpController
        {
            get
            {
                return this.dewarpController;
            }

            set
            {
                lock (updateLoopSync)
                {
                    dewarpController = value;
                }
            }
        }

        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We want this to run 60 times per second.")]
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // Only a transition starts or stops the timer, so setting the same value twice
                // never creates a second timer.
                var wasEnabled = this.isEnabled;
                this.isEnabled = value;
                if (!this.isEnabled && wasEnabled)
                {
                    // Blocks until running ticks finish; must not be called from inside a tick
                    // callback or it waits forever.
                    DisposeTimer();
                }
                else if (this.isEnabled && !wasEnabled)
                {
                    this.updateLoopTimer = new Timer(this.OnUpdateLoopTick, null, 0, UpdateLoopIntervalMs);
                }
            }
        }

        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We want this to run 60 times per second.")]
        public void Initialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved += this.OnJoystickMove;
            // Enabled before Initialize: the setter already started the timer.
            if (this.isEnabled && this.updateLoopTimer == null)
            {
                this.updateLoopTimer = new Timer(this.OnUpdateLoopTick, null, 0, UpdateLoopIntervalMs);
            }
        }

        public void Uninitialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved -= this.OnJoystickMove;

            this.DisposeTimer();
        }

        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            // Takes the stick away from the mouse pointer while the dewarped view is being
            // steered, and stops any pointer motion already in progress.
            e.OverrideCursorMovement = true;
            CursorControl.Instance.ContinuousMove(0, 0);

            lock (this.updateLoopSync)
            {
                this.panToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.X, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
                this.tiltToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Y, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
                this.zoomToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Z, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private void OnUpdateLoopTick(object state)
        {
            if (!IsEnabled)
            {
                return;
            }

            lock (updateLoopSync)
            {
                // Values within 0.01 of zero are treated as centered so a resting stick causes no
                // drift.
                if (Math.Abs(panToApply) > 0.01f)
                {
                    DewarpController?.Pan(panToApply * 4f);
                }

                if (Math.Abs(tiltToApply) > 0.01f)
                {
                    // Inverted because stick Y and dewarp tilt run in opposite directions.
                    DewarpController?.Tilt(tiltToApply * 4f * -1d);
                }

                if (Math.Abs(zoomToApply) > 0.01f)
                {
                    // Zoom is scaled much lower than pan and tilt; full deflection adds 0.5 per
                    // tick against 4 for pan.
                    DewarpController?.Zoom(zoomToApply * 0.5f);
                }
            }
        }

        private void DisposeTimer()
        {
            if (this.updateLoopTimer != null)
            {
                using (var manualResetEvent = new ManualResetEvent(false))
                {
                    // Dispose returns false if the timer was already disposed, in which case the
                    // event is never signaled and waiting would hang.
                    if (this.updateLoopTimer?.Dispose(manualResetEvent) == true)
                    {
                        // Block until all callbacks are done to be sure not to dispose of any stream controller that the callbacks are touching.
                        manualResetEvent.WaitOne(Timeout.Infinite);

                        this.updateLoopTimer = null;
                    }
                }
            }
        }
    }
}
