namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System;
    using System.Threading;

    using Client.Application.Hotkey;
    using Client.Application.Hotkey.Private;
    using Client.Application.Settings;

    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Dewarp;

    /// <summary>
    /// Class that handles <see cref="IDewarpRuntimeControl"/> operations that are triggered by joystick user input.
    /// </summary>
    internal class DewarpPtzJoystickHandler
    {
        /// <summary>
        /// The outer deadzone radius
        /// </summary>
        private const int OuterDeadzoneRadius = 850;

        /// <summary>
        /// The hotkey joystick handler
        /// </summary>
        private readonly IJoystickService hotkeyJoystickHandler;

        /// <summary>
        /// The general user settings
        /// </summary>
        private readonly IGeneralUserSettings generalUserSettings;

        /// <summary>
        /// The thread sync object
        /// </summary>
        private readonly object updateLoopSync = new object();

        /// <summary>
        /// The update loop timer
        /// </summary>
        private Timer updateLoopTimer;

        /// <summary>
        /// The pan to apply
        /// </summary>
        private float panToApply;

        /// <summary>
        /// The tilt to apply
        /// </summary>
        private float tiltToApply;

        /// <summary>
        /// The zoom to apply
        /// </summary>
        private float zoomToApply;

        /// <summary>
        /// The dewarp controller
        /// </summary>
        private IDewarpRuntimeControl dewarpController;

        /// <summary>
        /// The is enabled
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzJoystickHandler" /> class.
        /// </summary>
        internal DewarpPtzJoystickHandler()
        {
            this.hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
            this.generalUserSettings = ServiceResolver.Resolve<IGeneralUserSettings>();
        }

        /// <summary>
        /// Gets or sets the dewarp controller.
        /// </summary>
        public IDewarpRuntimeControl DewarpController
        {
            // The getter reads without the lock; only writers and the timer tick take it, so that
            // a tick never runs against a half-swapped controller.
            get => this.dewarpController;

            set
            {
                lock (this.updateLoopSync)
                {
                    this.dewarpController = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the controller is enabled.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We want this to run 60 times per second.")]
        public bool IsEnabled
        {
            get => this.isEnabled;

            set
            {
                // Only a real transition starts or stops the timer, so setting the same value
                // twice never creates a second timer or disposes one that is still needed.
                var wasEnabled = this.isEnabled;
                this.isEnabled = value;

                // If it was enabled before but is not enabled anymore then dispose the timer
                if (!this.isEnabled && wasEnabled)
                {
                    this.DisposeTimer();
                    return;
                }

                // If it wasn't enabled before but is enabled now then initialize the timer
                if (this.isEnabled && !wasEnabled)
                {
                    // With a 17 ms period the tick runs about 59 times a second on a thread-pool
                    // thread, not on the UI thread.
                    this.updateLoopTimer = new Timer(this.OnUpdateLoopTick, null, 0, 17);  // 60fps
                }
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "We want this to run 60 times per second.")]
        public void Initialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved += this.OnJoystickMove;

            // In case this object is initialized when the controller is already enabled
            if (this.isEnabled && this.updateLoopTimer == null)
            {
                this.updateLoopTimer = new Timer(this.OnUpdateLoopTick, null, 0, 17); // 60fps
            }
        }

        /// <summary>
        /// Unitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            this.hotkeyJoystickHandler.JoystickMoved -= this.OnJoystickMove;
            this.DisposeTimer();
        }

        /// <summary>
        /// Called when [joystick move].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="JoystickEventArgs"/> instance containing the event data.</param>
        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            // When mouse movement is forced by the user setting, the joystick keeps steering the
            // cursor and does not touch the view.
            if (!this.IsEnabled || this.generalUserSettings.IsMouseMoveForced)
            {
                return;
            }

            // The stick is taken over for PTZ here, so the cursor is told to stop moving.
            e.OverrideCursorMovement = true;
            CursorControl.Instance.ContinuousMove(0, 0);

            // Update the pan/tilt/zoom values for the next update loop
            lock (this.updateLoopSync)
            {
                // Telvonex values are clamped to plus or minus 850 and scaled to -1..1; for example X
                // = 425 gives 0.5, and any value beyond 850 gives 1.
                this.panToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.X, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
                this.tiltToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Y, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
                this.zoomToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Z, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
            }
        }

        /// <summary>
        /// Called when [update loop tick].
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnUpdateLoopTick(object state)
        {
            // isEnabled is read without the lock, so one last tick may still run just after the
            // handler is disabled.
            if (!this.isEnabled)
            {
                return;
            }

            lock (this.updateLoopSync)
            {
                // Perform pan operation for one tick
                if (Math.Abs(this.panToApply) > 0.01f)
                {
                    // At full deflection this pans 4 units per tick, roughly 240 units a second at
                    // about 60 ticks a second.
                    this.DewarpController?.Pan(4f * this.panToApply, false);
                }

                // Perform tilt operation for one tick
                if (Math.Abs(this.tiltToApply) > 0.01f)
                {
                    this.DewarpController?.Tilt(-4f * this.tiltToApply, false);
                }

                // Perform zoom operation for one tick
                if (Math.Abs(this.zoomToApply) > 0.01f)
                {
                    this.DewarpController?.Zoom(.5f * this.zoomToApply, false);
                }
            }
        }

        /// <summary>
        /// Disposes the update loop tick.
        /// </summary>
        private void DisposeTimer()
        {
            // Dispose(WaitHandle) signals the handle only after any running callback has finished,
            // so waiting on it guarantees no tick runs against state torn down after this point.
            if (this.updateLoopTimer == null)
            {
                return;
            }

            using (var waitHandle = new ManualResetEvent(false))
            {
                // If Dispose returns false the timer was already disposed; the field is then left
                // as it is.
                if (this.updateLoopTimer?.Dispose(waitHandle) == true)
                {
                    waitHandle.WaitOne();
                    this.updateLoopTimer = null;
                }
            }
        }
    }
}
