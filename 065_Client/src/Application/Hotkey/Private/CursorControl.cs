/*
 * Moves the mouse pointer and sends mouse button events through one shared instance. A nonzero
 * ContinuousMove moves the pointer once right away, then starts a 50 ms timer whose Elapsed
 * handler keeps adding the stored delta to the pointer position. Later nonzero calls only replace
 * that delta, so the direction can change without restarting the timer. A zero delta stops the
 * timer and releases it.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using Telvonex.Core.Logging;

namespace Client.Application.Hotkey.Private
{
    public class CursorControl : IDisposable
    {
        private const int TimeBetweenMove = 50;

        public static CursorControl Instance { get; } = new CursorControl();

        private System.Timers.Timer timerContinuousMove;
        private int deltaX;
        private int deltaY;

        public static void MouseButtonCommand(MouseButtonTypes mouseButtonType)
        {
            // Passes the enum's integer value as the event flags, together with the current
            // pointer coordinates.
            NativeMethods.mouse_event((int)mouseButtonType, Cursor.Position.X, Cursor.Position.Y, 0, 0);
        }

        public void ContinuousMove(int newDeltaX, int newDeltaY)
        {
            Log.Info("ContinuousMove {0}, {1}", newDeltaX, newDeltaY);

            if (newDeltaX == 0 && newDeltaY == 0)
            {
                if (timerContinuousMove == null)
                {
                    return;
                }
                timerContinuousMove.Stop();
                // Dispose(true) is called here instead of Dispose(), so the instance stays usable
                // and the next nonzero call builds a new timer.
                Dispose(disposing: true);
            }
            else
            {
                if (timerContinuousMove == null)
                {
                    timerContinuousMove = new System.Timers.Timer() { Interval = TimeBetweenMove };
                    timerContinuousMove.Elapsed += TimerContinuousMove_Elapsed;
                    // Example: ContinuousMove(5, 0) shifts the pointer 5 px right at once, then 5
                    // px every 50 ms, which is about 100 px per second.
                    Move(newDeltaX, newDeltaY);
                    timerContinuousMove.Start();
                }
                deltaX = newDeltaX;
                deltaY = newDeltaY;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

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

            timerContinuousMove.Elapsed -= TimerContinuousMove_Elapsed;
            timerContinuousMove.Dispose();
            // Clearing the field is what lets ContinuousMove tell that no movement is running.
            timerContinuousMove = null;
        }

        private static void Move(int deltaX, int deltaY)
        {
            Cursor.Position = new Point(Cursor.Position.X + deltaX, Cursor.Position.Y + deltaY);
        }

        private void TimerContinuousMove_Elapsed(object sender, ElapsedEventArgs e)
        {
            Move(deltaX, deltaY);
        }
    }
}
