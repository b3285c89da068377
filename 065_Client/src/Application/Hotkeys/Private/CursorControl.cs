/*
 * Moves the mouse cursor by a fixed offset, either once or repeatedly while a direction is held,
 * and injects mouse button events at the current cursor position. The first non-zero call to
 * ContinuousMove moves the cursor at once and starts a 50 ms timer. Each tick then applies
 * whatever deltas were stored by the latest call. A call with both deltas zero stops the timer and
 * disposes it, so the next non-zero call starts a fresh cycle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Timers;
using Timer = System.Timers.Timer;
using Client.Application.Hotkeys.Private.Adapters;
using Client.Application.Hotkeys.Private.Data;
using Telvonex.Core.Logging;
using Cursor = System.Windows.Forms.Cursor;

namespace Client.Application.Hotkeys.Private
{
  public class CursorControl : IDisposable
  {
    private const int TimeBetweenMove = 50; //ms
    private Timer timerContinuousMove;
    private int deltaX;
    private int deltaY;
    /// <summary>
    /// Instance returns this shared object, so all callers that use it share one timer and one pair
    /// of deltas.
    /// </summary>
    private static CursorControl defaultCursorControl = new CursorControl();

    public static CursorControl Instance
    {
      get
      {
        return defaultCursorControl;
      }
      private set
      {
        defaultCursorControl = value; 
      }
    }

    public static void MouseButtonCommand(MouseButtonTypes mouseButtonType)
    {
      NativeMethods.mouse_event((int)mouseButtonType, Cursor.Position.X, Cursor.Position.Y, 0, IntPtr.Zero);
    }

    [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "The mouse move should prevent power state changes anyway.")]
    public void ContinuousMove(int deltaX, int deltaY)
    {
      Log.Info("ContinuousMove {0}, {1}", deltaX, deltaY);
      // Zero on both axes means stop; if no timer is running there is nothing to stop.
      if(deltaX == 0 && deltaY == 0)
      {
        if(timerContinuousMove == null)
          return;
        timerContinuousMove.Stop();
        // Dispose(true) unsubscribes, disposes and nulls the timer, which is what lets the next
        // non-zero call build a new one.
        Dispose(true);
        return;
      }

      // Later calls only overwrite the deltas that the next tick reads; for example,
      // ContinuousMove(5,0) then ContinuousMove(0,5) moves right once, then down 5 pixels every 50
      // ms.
      if(timerContinuousMove == null)
      {
        timerContinuousMove = new Timer { Interval = TimeBetweenMove };
        timerContinuousMove.Elapsed += TimerContinuousMove_Elapsed;
        // Moving before the timer starts makes the cursor react without waiting for the first
        // tick.
        Move(deltaX, deltaY);
        timerContinuousMove.Start();
      }
      this.deltaX = deltaX;
      this.deltaY = deltaY;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if(!disposing)
        return;

      if(timerContinuousMove == null)
        return;

      timerContinuousMove.Elapsed -= TimerContinuousMove_Elapsed;
      timerContinuousMove.Dispose();
      timerContinuousMove = null;
    }

    private static void Move(int deltaX, int deltaY) 
    {
      Point newPoint = Cursor.Position;
      newPoint.X = Cursor.Position.X + deltaX;
      newPoint.Y = Cursor.Position.Y + deltaY;
      Cursor.Position = newPoint;
    }

    void TimerContinuousMove_Elapsed(object sender, ElapsedEventArgs e)
    {
      Move(deltaX, deltaY); 
    }
  }
}
