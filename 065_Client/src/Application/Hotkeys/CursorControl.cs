namespace Client.Application.Hotkeys
{
    using System;
    using System.Timers;
    using System.Windows.Forms;

    using Client.Application.Hotkeys.Private.Adapters;
    using Client.Application.Hotkeys.Private.Data;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Handles the moving of the mouse cursor and press the mouse button on the jog dial.
    /// </summary>
    public class CursorControl : IDisposable
    {
        /// <summary>
        /// Milliseconds between repeated cursor steps, so a delta of 5 moves the cursor about 100
        /// pixels per second.
        /// </summary>
        private const int TimeBetweenMove = 50;
        
        /// <summary>
        /// A default instance to the CursorControl.
        /// </summary>
        private static CursorControl defaultCursorControl = new CursorControl();

        private System.Timers.Timer timerContinuousMove;
        
        private int deltaX;

        private int deltaY;

        /// <summary>
        /// Gets or sets the instance of the cursor control.
        /// Assumes that there can't be multiple instances running.
        /// </summary>
        public static CursorControl Instance
        {
            get { return defaultCursorControl; }

            private set { defaultCursorControl = value; }
        }

        /// <summary>
        /// Called when a mouse button is pressed or released.
        /// </summary>
        /// <param name="mouseButtonType">The type of mouse button event.</param>
        public static void MouseButtonCommand(MouseButtonTypes mouseButtonType)
        {
            // The event is sent at the current cursor position, so the click lands wherever the
            // cursor is.
            NativeMethods.mouse_event((int)mouseButtonType, Cursor.Position.X, Cursor.Position.Y, 0, IntPtr.Zero);
        }

        /// <summary>
        /// Handles mouse move with additional delta.
        /// </summary>
        /// <param name="newDeltaX">New delta change in x direction.</param>
        /// <param name="newDeltaY">New delta change in y direction.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Mobility",
            "CA1601:DoNotUseTimersThatPreventPowerStateChanges",
            Justification = "The mouse move should prevent power state changes anyway.")]
        public void ContinuousMove(int newDeltaX, int newDeltaY)
        {
            Log.Info("ContinuousMove {0}, {1}", newDeltaX, newDeltaY);

            // A zero delta on both axes means stop: the timer is stopped and released, and a later
            // non-zero call starts a new one.
            if (newDeltaX == 0 && newDeltaY == 0)
            {
                if (timerContinuousMove == null)
                {
                    return;
                }

                timerContinuousMove.Stop();
                // Dispose(true) only releases the timer, so the instance can still be used
                // afterwards.
                Dispose(true);
                return;
            }

            // On the first non-zero call the cursor moves once right away, so a short nudge moves
            // it before the first timer tick.
            if (timerContinuousMove == null)
            {
                timerContinuousMove = new System.Timers.Timer { Interval = TimeBetweenMove };
                timerContinuousMove.Elapsed += TimerContinuousMove_Elapsed;
                Move(newDeltaX, newDeltaY);
                timerContinuousMove.Start();
            }

            // Later calls only replace the delta, so the running timer picks up the new speed on
            // its next tick.
            deltaX = newDeltaX;
            deltaY = newDeltaY;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes of the object and its resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Safe to call repeatedly; a second call finds no timer and returns.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (timerContinuousMove == null)
            {
                return;
            }

            // Unhooking before disposing stops a pending tick from moving the cursor after the
            // timer has been released.
            timerContinuousMove.Elapsed -= TimerContinuousMove_Elapsed;
            timerContinuousMove.Dispose();
            timerContinuousMove = null;
        }

        /// <summary>
        /// Cursor.Position is clamped to the screen by Windows, so large deltas stop at the screen
        /// edge.
        /// </summary>
        private static void Move(int deltaX, int deltaY)
        {
            Cursor.Position = new System.Drawing.Point(Cursor.Position.X + deltaX, Cursor.Position.Y + deltaY);
        }

        private void TimerContinuousMove_Elapsed(object sender, ElapsedEventArgs e)
        {
            Move(deltaX, deltaY);
        }
    }
}
