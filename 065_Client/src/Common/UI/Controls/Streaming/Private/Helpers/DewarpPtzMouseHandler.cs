/*
 * Translates left-button presses, drags and wheel turns on a WPF element into dewarp view
 * commands. A press captures the mouse and enters drag state, moves while dragging call Drag, a
 * release ends the drag, and the wheel zooms around the pointer. Every position passes through
 * PointToPixel before it reaches the controller taken from the current StreamController. Each call
 * is skipped when that controller is null or the handler is disabled. The constructor attaches the
 * handlers, so Uninitialize must be called to detach them.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Helpers
{
  using System.Windows;
  using System.Windows.Input;
  using Telvonex.Core.Contracts;
  using Telvonex.DependencyInjection;
  using Telvonex.MediaEngine.Dewarp;
  using Telvonex.MediaEngine.Streaming;

  internal class DewarpPtzMouseHandler
  {
    private readonly IZoomNotificationService zoomNotificationService;
    private readonly FrameworkElement associatedObject;
    /// <summary>
    /// Set by an accepted left press and cleared by an accepted release; OnMouseMove forwards drags
    /// only while it is true.
    /// </summary>
    private bool isDragging;

    internal DewarpPtzMouseHandler(FrameworkElement associatedObject)
    {
      Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));

      this.zoomNotificationService = ServiceResolver.Resolve<IZoomNotificationService>();
      this.associatedObject = associatedObject;
      this.associatedObject.MouseLeftButtonDown += this.OnMouseLeftDown;
      this.associatedObject.MouseLeftButtonUp += this.OnMouseLeftUp;
      this.associatedObject.MouseMove += this.OnMouseMove;
      this.associatedObject.MouseWheel += this.OnMouseWheel;
    }

    public bool IsEnabled { get; set; }

    public IStreamController? StreamController { get; set; }

    /// <summary>
    /// Read anew on each event, so replacing StreamController takes effect at once, and a null
    /// stream or controller turns every call into a no-op.
    /// </summary>
    private IDewarpController? DewarpController => this.StreamController?.DewarpController;

    public void Uninitialize()
    {
      this.associatedObject.MouseLeftButtonDown -= this.OnMouseLeftDown;
      this.associatedObject.MouseLeftButtonUp -= this.OnMouseLeftUp;
      this.associatedObject.MouseMove -= this.OnMouseMove;
      this.associatedObject.MouseWheel -= this.OnMouseWheel;
    }

    private void OnMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (!this.IsEnabled)
      {
        return;
      }

      var mousePosition = e.GetPosition(this.associatedObject);
      // The raw wheel delta is passed unchanged, so its sign picks the zoom direction and its size
      // the step.
      this.DewarpController?.Zoom(e.Delta, this.associatedObject.PointToPixel(mousePosition));
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
      if (!this.IsEnabled || !this.isDragging || e.StylusDevice is not null)
      {
        return;
      }

      var mousePosition = e.GetPosition(this.associatedObject);
      this.DewarpController?.Drag(this.associatedObject.PointToPixel(mousePosition));
    }

    private void OnMouseLeftUp(object sender, MouseButtonEventArgs e)
    {
      // Double-click releases and events promoted from a stylus are ignored, matching the filter
      // in OnMouseLeftDown.
      if (!this.IsEnabled || e.ClickCount > 1 || e.StylusDevice is not null)
      {
        return;
      }

      this.isDragging = false;
      if (this.associatedObject.IsMouseCaptured)
      {
        // Releases the capture taken in OnMouseLeftDown.
        Mouse.Capture(null);
      }

      var mousePosition = e.GetPosition(this.associatedObject);
      this.DewarpController?.ExitDragState(this.associatedObject.PointToPixel(mousePosition));
    }

    private void OnMouseLeftDown(object sender, MouseButtonEventArgs e)
    {
      if (!this.IsEnabled || e.ClickCount > 1 || e.StylusDevice is not null)
      {
        return;
      }

      // Capturing keeps MouseMove and the button-up arriving here even when the pointer leaves the
      // element mid-drag.
      Mouse.Capture(this.associatedObject);

      this.isDragging = true;
      // Marking the press handled stops it from routing further.
      e.Handled = true;

      var mousePosition = e.GetPosition(this.associatedObject);
      this.DewarpController?.EnterDragState(this.associatedObject.PointToPixel(mousePosition));
    }
  }
}
