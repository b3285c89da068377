/*
 * Drives dewarp pan, tilt and zoom from joystick axes. OnJoystickMove clamps each axis to ±850,
 * scales it to -1..1 and stores it under a lock. A DispatcherTimer ticking every 17 ms reads the
 * stored values and applies each one above 0.01 as a step, so motion keeps going while the stick
 * stays off centre. The timer exists only while the handler is enabled: it is created when
 * IsEnabled changes from false to true and is disposed, with the stored axes zeroed, on the
 * reverse change, on Uninitialize or on a joystick error.
 */
using System;
using System.Windows.Threading;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Streaming;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Private;
using Client.Application.Settings;

namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{
  /// <summary>
  /// Class for handling dewarp PTZ related joystick input.
  /// </summary>
  internal class DewarpPtzJoystickHandler
  {
    /// <summary>
    /// Axis values beyond ±850 are clamped, so 850 already means full deflection. For example,
    /// X=425 gives 0.5 and X=1000 gives 1.0.
    /// </summary>
    private const int OuterDeadzoneRadius = 850;
    /// <summary>
    /// Tick period in milliseconds, which is about 59 ticks per second.
    /// </summary>
    private const int TickInterval = 17;
    private readonly IJoystickService hotkeyJoystickHandler;
    private readonly IGeneralUserSettings generalUserSettings;

    /// <summary>
    /// Guards the three axis fields, which are written by the move handler and read on each tick.
    /// </summary>
    private readonly object updateLoopSync = new();
    private DispatcherTimer updateLoopTimer;
    private float panToApply;
    private float tiltToApply;
    private float zoomToApply;
    private bool isEnabled;

    /// <summary>
    /// Initializes a new instance of the <see cref="DewarpPtzJoystickHandler" /> class.
    /// </summary>
    internal DewarpPtzJoystickHandler()
    {
      this.hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
      this.generalUserSettings = ServiceResolver.Resolve<IGeneralUserSettings>();
    }

    public bool IsEnabled
    {
      get => this.isEnabled;
      set
      {
        // Only a change of value acts: false to true creates a timer and true to false disposes
        // it. Setting the same value again does nothing, so timers are never duplicated.
        var currentIsEnabled = this.isEnabled;
        this.isEnabled = value;

        if (!this.isEnabled && currentIsEnabled)
        {
          this.DisposeTimer();
        }
        else if (this.isEnabled && !currentIsEnabled)
        {
          // A DispatcherTimer created this way ticks on the dispatcher of the creating thread, so
          // this setter is expected to run on the UI thread.
          this.updateLoopTimer =  new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(TickInterval) };
          this.updateLoopTimer.Tick += this.OnUpdateLoopTick;
          this.updateLoopTimer.Start();
        }
      }
    }

    public IStreamController StreamController { get; set; }

    private IDewarpController DewarpController => this.StreamController?.DewarpController;

    public void Initialize()
    {
      this.hotkeyJoystickHandler.JoystickMoved += this.OnJoystickMove;
      this.hotkeyJoystickHandler.JoystickError += this.OnJoystickError;

      // Recreates the timer when Uninitialize or a joystick error disposed it while IsEnabled
      // stayed true; setting IsEnabled to true again would not do this.
      if (this.isEnabled && this.updateLoopTimer == null)
      {
        this.updateLoopTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(TickInterval) };
        this.updateLoopTimer.Tick += this.OnUpdateLoopTick;
        this.updateLoopTimer.Start();
      }
    }

    public void Uninitialize()
    {
      this.hotkeyJoystickHandler.JoystickMoved -= this.OnJoystickMove;
      this.hotkeyJoystickHandler.JoystickError -= this.OnJoystickError;
      this.DisposeTimer();
    }

    private void OnJoystickMove(object sender, JoystickEventArgs e)
    {
      // In these cases the event is left untouched, so normal cursor movement proceeds.
      if (!this.IsEnabled ||
           this.generalUserSettings.IsMouseMoveForced ||
           this.hotkeyJoystickHandler.IsUsingJoystickPlaybackControl)
        return;

      // Takes the input over from the cursor by overriding cursor movement and setting the
      // cursor's continuous move to zero.
      e.OverrideCursorMovement = true;
      CursorControl.Instance.ContinuousMove(0, 0);

      lock (this.updateLoopSync)
      {
        // Only the latest value is kept, with no accumulation between events. For example, Y=-1200
        // clamps to -850 and stores -1.0.
        this.panToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.X, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
        this.tiltToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Y, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
        this.zoomToApply = Math.Max(-OuterDeadzoneRadius, Math.Min(e.State.Z, OuterDeadzoneRadius)) / (float)OuterDeadzoneRadius;
      }
    }

    /// <summary>
    /// IsEnabled stays true after an error; only the timer and the stored axes are cleared.
    /// </summary>
    private void OnJoystickError(object sender, EventArgs e)
    {
      this.DisposeTimer();
    }

    private void OnUpdateLoopTick(object sender, EventArgs e)
    {
      // Skips a tick that still arrives after the handler was disabled.
      if (!this.IsEnabled)
        return;

      lock (this.updateLoopSync)
      {
        // The 0.01 cutoff drops near-centre noise. For example, X=8 gives 0.0094 and is ignored,
        // while X=9 gives 0.0106 and pans.
        if (Math.Abs(this.panToApply) > 0.01f)
        {
          // Full deflection pans by 4 per tick, roughly 235 per second at 17 ms.
          this.DewarpController?.Pan(this.panToApply * 4);
        }

        if (Math.Abs(this.tiltToApply) > 0.01f)
        {
          // Tilt is inverted, so a positive Y axis tilts by a negative amount.
          this.DewarpController?.Tilt(this.tiltToApply * 4 * -1);
        }

        if (Math.Abs(this.zoomToApply) > 0.01f)
        {
          // Full deflection zooms by 0.5 per tick.
          this.DewarpController?.Zoom(this.zoomToApply * 0.5f);
        }
      }
    }

    private void DisposeTimer()
    {
      if (this.updateLoopTimer != null)
      {
        this.updateLoopTimer.Stop();
        this.updateLoopTimer.Tick -= this.OnUpdateLoopTick;
        this.updateLoopTimer = null;
      }

      // The axes are zeroed so that a timer created later does not replay an old deflection.
      this.panToApply = 0f;
      this.tiltToApply = 0f;
      this.zoomToApply = 0f;
    }
  }
}
