
/*
 * Maps mouse input on a WPF element to digital pan and zoom. A left press captures the mouse and
 * records its position. Moves past ZoomDeadZoneSize turn into a drag that shifts the view by each
 * move's displacement. A release without a drag recentres on the click point with a bell-curve
 * translation, and the wheel zooms around the pointer. Initialize and Uninitialize attach and
 * detach the handlers and must be paired.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{
  using System;
  using System.Windows;
  using System.Windows.Input;
  using Telvonex.Core.Contracts;

  internal class DigitalPtzMouseHandler
  {
    private const double   ZoomDeadZoneSize = 5.0;
    private readonly FrameworkElement associatedObject;
    private readonly IDigitalPtzService digitalPtzService;
    /// <summary>
    /// Holds the press position until a drag starts, then the position of the previous move, so
    /// displacement during a drag is incremental.
    /// </summary>
    private Point lastDragPosition;
    private bool isDragging;
    /// <summary>
    /// Set by an accepted left press; it gates both moves and OnMouseUp, so a right-button release
    /// acts only while a left press is being tracked.
    /// </summary>
    private bool isLeftMouseDown;
    
    internal DigitalPtzMouseHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
    {
      Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));
      Parameter.RequiresNotNull(digitalPtzService, nameof(digitalPtzService));
      this.associatedObject  = associatedObject;
      this.digitalPtzService = digitalPtzService;
    }

    public bool IsEnabled { get; set; }

    public void Initialize()
    {
      this.associatedObject.MouseLeftButtonUp   += this.OnMouseUp;
      // The right-button release shares OnMouseUp, so it completes a tracked left drag or click
      // just as the left release would.
      this.associatedObject.MouseRightButtonUp  += this.OnMouseUp;
      this.associatedObject.MouseLeftButtonDown += this.OnMouseDown;
      this.associatedObject.MouseMove           += this.OnMouseMove;
      this.associatedObject.MouseWheel          += this.OnMouseWheel;
    }

    public void Uninitialize()
    {
      this.associatedObject.MouseLeftButtonUp   -= this.OnMouseUp;
      this.associatedObject.MouseRightButtonUp  -= this.OnMouseUp;
      this.associatedObject.MouseLeftButtonDown -= this.OnMouseDown;
      this.associatedObject.MouseMove           -= this.OnMouseMove;
      this.associatedObject.MouseWheel          -= this.OnMouseWheel;
    }

    private void OnMouseUp(Object sender, MouseButtonEventArgs e)
    {
      if (!this.IsEnabled || !this.isLeftMouseDown|| e.StylusDevice is not null)
      {
        return;
      }

      this.isLeftMouseDown = false;
      var mousePosition = e.GetPosition(this.associatedObject);

      if (this.associatedObject.IsMouseCaptured)
      {
        this.associatedObject.ReleaseMouseCapture();
      }

      if (this.isDragging)
      {
        this.isDragging = false;
        // After a drag the zoom is clamped; a click without a drag calls MoveTo instead.
        digitalPtzService.ClampZoom(associatedObject);
      }
      else if (this.IsEnabled)
      {
        digitalPtzService.MoveTo(associatedObject, mousePosition, ZoomTranslation.BellCurve, false);
      }
    }

    private void OnMouseDown(Object sender, MouseButtonEventArgs e)
    {
      if (!this.IsEnabled || e.ClickCount > 1 || e.StylusDevice is not null)
      {
        return;
      }

      this.isLeftMouseDown =  true;
      this.lastDragPosition = e.GetPosition(this.associatedObject);
      this.associatedObject.CaptureMouse();
      e.Handled = true;
    }

    private void OnMouseMove(Object sender, MouseEventArgs e)
    {
      if (!this.IsEnabled || !this.isLeftMouseDown || e.StylusDevice is not null)
      {
        return;
      }

      var currentMousePosition = e.GetPosition(this.associatedObject);
      // The vector points from the current position back to the previous one, opposite to the
      // mouse motion. A press at (100,100) then a move to (104,104) gives (-4,-4), length about
      // 5.66, which passes the threshold of 5 and starts the drag.
      var displacementVec      = new Vector(this.lastDragPosition.X - currentMousePosition.X, this.lastDragPosition.Y - currentMousePosition.Y);

      if (displacementVec.Length > DigitalPtzMouseHandler.ZoomDeadZoneSize)
      {
        this.isDragging = true;
      }

      if (!this.isDragging)
      {
        return;
      }

      // Until the threshold is crossed, lastDragPosition stays at the press point, so small moves
      // add up.
      this.lastDragPosition = currentMousePosition;
      digitalPtzService.Move(displacementVec, associatedObject);
    }

    private void OnMouseWheel(Object sender, MouseWheelEventArgs e)
    {
      var mousePosition = e.GetPosition(this.associatedObject);

      if (!this.IsEnabled)
      {
        return;
      }

      // A wheel delta of 120 gives a zoom amount of 6 and -120 gives -6; ClampZoom follows only
      // when zooming out.
      if (e.Delta < 0)
      {
        digitalPtzService.Zoom(associatedObject, mousePosition, e.Delta * 0.05f);
        digitalPtzService.ClampZoom(associatedObject);
      }
      else
      {
        digitalPtzService.Zoom(associatedObject, mousePosition, e.Delta * 0.05f);
      }
      // Reached only when enabled, so a disabled handler leaves wheel events unhandled.
      e.Handled = true;
    }
  }
}
