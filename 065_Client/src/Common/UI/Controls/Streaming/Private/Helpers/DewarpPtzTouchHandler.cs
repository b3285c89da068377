
/*
 * Turns one- and two-finger touch on a WPF element into dewarp view commands. One finger that
 * moves more than ZoomDeadZoneSize from where it landed drags the view. Two fingers pinch-zoom
 * around their midpoint, which is captured when the second finger lands. A quick release with
 * neither gesture becomes a tap, sent as EnterDragState followed by ExitDragState at the lift
 * point. Gesture state lives in activeTouchDevices and the isDragging and isZooming flags, and it
 * resets only when the last tracked finger lifts.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using Telvonex.Core.Contracts;
  using Telvonex.MediaEngine.Dewarp;
  using Telvonex.MediaEngine.Streaming;

  internal class DewarpPtzTouchHandler
  {
    /// <summary>
    /// Distance a single finger must travel from its landing point before dragging begins; pinch
    /// zoom uses its own dead zone in OnTouchMove.
    /// </summary>
    private const double   ZoomDeadZoneSize = 5.0;
    private readonly FrameworkElement associatedObject;
    /// <summary>
    /// Keyed by touch device id; holds at most two devices, because OnTouchDown refuses a third.
    /// </summary>
    private readonly Dictionary<int, TouchDevice> activeTouchDevices = new ();
    /// <summary>
    /// Midpoint of the two fingers when the second one landed, already passed through PointToPixel;
    /// it stays fixed for the whole pinch.
    /// </summary>
    private Point zoomCenterPoint;
    /// <summary>
    /// Finger separation at the last zoom step; OnTouchMove compares against it and updates it only
    /// when a step fires.
    /// </summary>
    private double touchPointDisplacementLength;
    private bool isDragging;
    private bool isZooming;
    private Point initialTouchPosition;
    /// <summary>
    /// Refreshed on every accepted touch down, so the 500 ms tap window counts from the last finger
    /// to land.
    /// </summary>
    private DateTime touchDownTime;

    internal DewarpPtzTouchHandler(FrameworkElement associatedObject)
    {
      Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));

      this.associatedObject = associatedObject;
      this.associatedObject.TouchDown += this.OnTouchDown;
      this.associatedObject.TouchUp += this.OnTouchUp;
      this.associatedObject.TouchMove += this.OnTouchMove;
    }

    public bool IsEnabled { get; set; }

    public IStreamController? StreamController { get; set; }

    private IDewarpController? DewarpController => this.StreamController?.DewarpController;

    public void Uninitialize()
    {
      this.associatedObject.TouchDown -= this.OnTouchDown;
      this.associatedObject.TouchUp -= this.OnTouchUp;
      this.associatedObject.TouchMove -= this.OnTouchMove;
    }

    private void OnTouchDown(object? sender, TouchEventArgs e)
    {
      if (!this.IsEnabled)
      {
        return;
      }

      //Allow only 1 or 2 active touch
      if (this.activeTouchDevices.Count > 1)
      {
        return;
      }

      this.touchDownTime = DateTime.Now;
      this.activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
      // Capture keeps this finger's move and up events coming here even after it slides off the
      // element.
      this.associatedObject.CaptureTouch(e.TouchDevice);


      if (this.activeTouchDevices.Count == 1)
      {
        this.initialTouchPosition = e.GetTouchPoint(this.associatedObject).Position;
        return;
      }

      var touchSet = this.activeTouchDevices.ToList();

      var touchPoint1 = touchSet[0].Value.GetTouchPoint(this.associatedObject).Position;
      var touchPoint2 = touchSet[1].Value.GetTouchPoint(this.associatedObject).Position;

      var displacementVec = new Vector(touchPoint2.X - touchPoint1.X, touchPoint2.Y - touchPoint1.Y);
      // The midpoint is touchPoint1 plus half the vector to touchPoint2: fingers at (0,0) and
      // (100,50) give (50,25) and a separation of about 111.8.
      this.zoomCenterPoint = this.associatedObject.PointToPixel(Vector.Add(Vector.Multiply(0.5, displacementVec), touchPoint1));
      this.touchPointDisplacementLength = displacementVec.Length;
    }

    private void OnTouchMove(object? sender, TouchEventArgs e)
    {
      if (!this.IsEnabled)
      {
        return;
      }

      //Only handle active touch points
      if (!this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
      {
        return;
      }

      // Once a pinch has begun, isZooming stays set until every finger lifts, so lifting one
      // finger does not fall back into dragging.
      if (this.activeTouchDevices.Count == 1 && !this.isZooming)
      {
        var touchPoint = e.GetTouchPoint(this.associatedObject).Position;

        //Should we start dragging?
        if (!this.isDragging)
        {
          var displacementVec = new Vector(this.initialTouchPosition.X - touchPoint.X, this.initialTouchPosition.Y - touchPoint.Y);
          // Example: landing at (100,100) and moving to (103,104) is exactly 5 and starts no drag;
          // (104,104), at about 5.66, does.
          if (displacementVec.Length > DewarpPtzTouchHandler.ZoomDeadZoneSize && !this.isDragging)
          {
            this.isDragging = true;
            this.DewarpController?.EnterDragState(this.associatedObject.PointToPixel(touchPoint));
          }
        }

        //Handle dragging
        if (this.isDragging)
        {
          this.DewarpController?.Drag(this.associatedObject.PointToPixel(touchPoint));
        }
      }
      else if (this.activeTouchDevices.Count > 1)
      {
        this.isZooming = true;

        var touchSet = this.activeTouchDevices.ToList();

        //Stop dragging as soon as zooming starts
        if (this.isDragging)
        {
          // The drag is closed at the first tracked finger's current position before any zoom step
          // is sent.
          var point = touchSet[0].Value.GetTouchPoint(this.associatedObject).Position;
          this.DewarpController?.ExitDragState(this.associatedObject.PointToPixel(point));
          this.isDragging = false;
        }

        var touchPoint1 = this.associatedObject.PointToPixel(touchSet[0].Value.GetTouchPoint(this.associatedObject).Position);
        var touchPoint2 = this.associatedObject.PointToPixel(touchSet[1].Value.GetTouchPoint(this.associatedObject).Position);

        var displacementVec    = new Vector(touchPoint2.X - touchPoint1.X, touchPoint2.Y - touchPoint1.Y);
        var newDisplacementLen = displacementVec.Length;
        var deltaLength        = newDisplacementLen - this.touchPointDisplacementLength;

        //Large dead zone to improve quality of zoom
        var zoomDeadZoneLength  = 0.005;
        var zoomMultiplierSpeed = 12; //give finer control for touch manipulations

        // Each move event fires at most one fixed step of 12, however far the fingers moved.
        // Changes inside the dead zone leave the stored length untouched, so small moves can add
        // up to a step.
        if (deltaLength > zoomDeadZoneLength) //Zooming in
        {
          this.DewarpController?.Zoom(zoomMultiplierSpeed, this.zoomCenterPoint);
          this.touchPointDisplacementLength = newDisplacementLen;
        }
        else if (deltaLength < -zoomDeadZoneLength) //Zooming out
        {
          this.DewarpController?.Zoom(-zoomMultiplierSpeed, this.zoomCenterPoint);
          this.touchPointDisplacementLength = newDisplacementLen;
        }
        e.Handled = true;
      }
    }

    private void OnTouchUp(object? sender, TouchEventArgs e)
    {
      var touchDeviceId = e.TouchDevice.Id;

      // Checked before IsEnabled, so fingers captured while enabled are still removed and released
      // after the handler is disabled.
      if (!this.activeTouchDevices.ContainsKey(touchDeviceId))
      {
        return;
      }

      var touchPoint = e.GetTouchPoint(this.associatedObject).Position;

      this.activeTouchDevices.Remove(touchDeviceId);
      this.associatedObject.ReleaseTouchCapture(e.TouchDevice);

      //If all touch point has been released then exit state
      if (this.activeTouchDevices.Count > 0)
      {
        return;
      }

      if (!this.IsEnabled)
      {
        // When disabled, gesture state is dropped without sending anything to the controller.
        this.isDragging = false;
        this.isZooming  = false;
        return;
      }

      var touchUpTime = DateTime.Now;
      //At the final touch up of the tap action
      if (!this.isDragging && !this.isZooming && touchUpTime - this.touchDownTime < TimeSpan.FromMilliseconds(500.0))
      {
        // A tap enters drag state at the lift point, and the ExitDragState below then closes it at
        // the same point.
        this.DewarpController?.EnterDragState(this.associatedObject.PointToPixel(touchPoint));
      }

      this.isDragging = false;
      this.isZooming  = false;
      // Sent on every final lift while enabled, whether the gesture was a drag, a tap or a pinch.
      this.DewarpController?.ExitDragState(this.associatedObject.PointToPixel(touchPoint));
    }
  }
}
