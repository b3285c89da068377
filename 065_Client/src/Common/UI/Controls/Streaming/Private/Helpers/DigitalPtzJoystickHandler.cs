/*
 * Drives digital pan and zoom from joystick input by storing the latest stick state in fields and
 * applying it on a DispatcherTimer tick. OnJoystickMove scales X/Y and Z, zeroes values inside the
 * dead zones, and starts or stops the timer. Each tick applies zoom and then movement, and stops
 * the timer once both are idle. Input is ignored while playback control owns the joystick. The
 * timer also stops when the handler is disabled, forced mouse movement is set, or the view is not
 * zoomed in and no zoom input is detected.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers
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
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IJoystickService hotkeyJoystickHandler;
    /// <summary>
    /// Ticks every joystickUpdateTimerInterval milliseconds; started by Initialize and started
    /// again by each move that falls outside the dead zones.
    /// </summary>
    private readonly DispatcherTimer joystickUpdateTimer = new DispatcherTimer();
    private Vector joystickMovementVector;
    private float  joystickDeltaZoomValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="DigitalPtzJoystickHandler"/> class.
    /// </summary>
    /// <param name="associatedObject">Element to interact with.</param>
    /// <param name="digitalPtzService">Zoom and pan service</param>
    internal DigitalPtzJoystickHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
    {
      Parameter.RequiresNotNull(associatedObject,  nameof(associatedObject));
      Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));

      this.associatedObject  = associatedObject;
      this.digitalPtzService = digitalPtzService;
      this.hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
      this.generalUserSettings = ServiceResolver.Resolve<IGeneralUserSettings>();
      this.joystickUpdateTimer.Interval = TimeSpan.FromMilliseconds(DigitalPtzJoystickHandler.joystickUpdateTimerInterval);
    }

    public bool IsEnabled { get; set; }

    public void Initialize()
    {
      this.hotkeyJoystickHandler.JoystickMoved += this.OnJoystickMove;
      this.joystickUpdateTimer.Tick            += this.JoystickUpdateTimerTick;
      this.joystickUpdateTimer.Start();
    }

    public void Uninitialize()
    {
      this.hotkeyJoystickHandler.JoystickMoved -= this.OnJoystickMove;
      this.joystickUpdateTimer.Stop();
      this.joystickUpdateTimer.Tick -= this.JoystickUpdateTimerTick;
    }

    private void OnJoystickMove(Object sender, JoystickEventArgs e)
    {
      if (this.hotkeyJoystickHandler.IsUsingJoystickPlaybackControl)
      {
        return;
      }

      if (!IsEnabled || this.generalUserSettings.IsMouseMoveForced || (!digitalPtzService.IsZoomedIn && !e.State.IsZoomDetected))
      {
        joystickUpdateTimer.Stop();
        return;
      }

      // Set only on the path where this handler takes the input.
      e.OverrideCursorMovement   = true;
      this.joystickDeltaZoomValue = e.State.Z * DigitalPtzJoystickHandler.zoomSensitivity;

      // Example: X=15, Y=0 scales to (1.5,0) with length 1.5 and is kept; X=5 gives 0.5, below
      // deadZoneMovement of 1.0, and is zeroed.
      this.joystickMovementVector = new Vector(e.State.X, e.State.Y) * DigitalPtzJoystickHandler.movementSensitivity;

      /* Filter out deviation from 0 when joystick is idle. */
      if (this.joystickMovementVector.Length < DigitalPtzJoystickHandler.deadZoneMovement)
      {
        this.joystickMovementVector.X = 0;
        this.joystickMovementVector.Y = 0;
      }

      // Example: Z=200 gives about 1.0 and is kept; Z=50 gives about 0.25, below deadZoomMovement
      // of 0.5, and is zeroed.
      if (Math.Abs(this.joystickDeltaZoomValue) < DigitalPtzJoystickHandler.deadZoomMovement)
      {
        this.joystickDeltaZoomValue = 0;
      }

      if (this.joystickMovementVector.Length < DigitalPtzJoystickHandler.deadZoneMovement && Math.Abs(this.joystickDeltaZoomValue) < DigitalPtzJoystickHandler.deadZoomMovement)
      {
        joystickUpdateTimer.Stop();
        return;
      }

      // Each tick uses whatever values the latest move stored.
      joystickUpdateTimer.Start();
    }

    private void JoystickUpdateTimerTick(Object sender, EventArgs e)
    {
      if (!IsEnabled)
      {
        joystickUpdateTimer.Stop();
          return;
      }

      // Both values are applied on every tick, so holding the stick keeps panning and zooming one
      // step per interval.
      digitalPtzService.ZoomCenter(associatedObject, this.joystickDeltaZoomValue);
      digitalPtzService.Move(this.joystickMovementVector, associatedObject);

      // The loop ends once the stored values are idle, and ClampZoom is skipped on that final
      // tick.
      if (this.joystickMovementVector.Length < DigitalPtzJoystickHandler.deadZoneMovement && Math.Abs(this.joystickDeltaZoomValue) < DigitalPtzJoystickHandler.deadZoomMovement)
      {
        joystickUpdateTimer.Stop();
          return;
      }
      digitalPtzService.ClampZoom(associatedObject);
    }

    private const Single zoomSensitivity = 0.005f;
    /// <summary>
    /// Milliseconds between ticks.
    /// </summary>
    private const Int32 joystickUpdateTimerInterval = 16;
    private const Single movementSensitivity = 0.1f;
    private const Double deadZoneMovement    = 1.0;
    private const Double deadZoomMovement    = 0.5;
  }
}
