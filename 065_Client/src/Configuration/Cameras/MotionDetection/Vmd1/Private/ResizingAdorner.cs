/*
 * Eight invisible Thumb handles are laid around an adorned motion detection window so the user can
 * resize it by dragging. Each drag handler turns the thumb's drag change into a new pixel width or
 * height, clamped at the edges of ParentDialog, and passes it to UpdateWidth or UpdateHeight.
 * Those two store the size as a fraction of the dialog and move the window's fractional centre so
 * that the opposite edge stays put. Grabbing a thumb makes the adorned window the dialog's
 * selected window, and releasing it asks the dialog to refresh its activity graph. ParentDialog
 * must be set, and must have a selected window, before any thumb is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
  public class ResizingAdorner: Adorner
  {
    /// <summary>
    /// Tags each handle for BuildAdornerCorner: the four corner values give a 20-unit thumb and the
    /// four side values give a 10-unit one. Top starts at 1, so the other values run from 2 to 8.
    /// </summary>
    private enum AdornerPosition
    {
      Top = 0x1,
      Bottom,
      Right,
      Left,
      TopRight,
      TopLeft,
      BottomRight,
      BottomLeft
    }

    private readonly Thumb midRight;

    private readonly Thumb midBottom;

    private readonly Thumb bottomRight;

    private readonly Thumb midTop;

    private readonly Thumb midLeft;

    private readonly Thumb topLeft;

    private readonly Thumb topRight;

    private readonly Thumb bottomLeft;

    /// <summary>
    /// Holds the eight thumbs as this adorner's visual children. VisualChildrenCount and
    /// GetVisualChild read from it, which is how WPF finds the thumbs for rendering and hit
    /// testing.
    /// </summary>
    private readonly VisualCollection visualChildren;

    /// <summary>
    /// Every resize is applied to this dialog. Its ActualWidth and ActualHeight are the frame that
    /// the window fractions are measured against, and its SelectedWindow receives the new size and
    /// centre.
    /// </summary>
    private MotionDetectionControl parentDialog;

    public MotionDetectionControl ParentDialog
    {
      get
      {
        return this.parentDialog;
      }
      set
      {
        this.parentDialog = value;
      }
    }

    protected override int VisualChildrenCount
    {
      get
      {
        return this.visualChildren.Count;
      }
    }

    /// <summary>
    /// Creates the eight thumbs in visualChildren and wires each one to its own drag handler. Every
    /// thumb also gets the two shared capture handlers, so taking capture on any handle selects the
    /// window and losing capture on any handle refreshes the activity graph.
    /// </summary>
    public ResizingAdorner(UIElement adornedElement) : base(adornedElement)
    {
      this.visualChildren = new VisualCollection(this);
      this.BuildAdornerCorner(ref this.midTop, Cursors.SizeNS, ResizingAdorner.AdornerPosition.Top);
      this.BuildAdornerCorner(ref this.midBottom, Cursors.SizeNS, ResizingAdorner.AdornerPosition.Bottom);
      this.BuildAdornerCorner(ref this.midRight, Cursors.SizeWE, ResizingAdorner.AdornerPosition.Right);
      this.BuildAdornerCorner(ref this.midLeft, Cursors.SizeWE, ResizingAdorner.AdornerPosition.Left);
      this.BuildAdornerCorner(ref this.topLeft, Cursors.SizeNWSE, ResizingAdorner.AdornerPosition.TopLeft);
      this.BuildAdornerCorner(ref this.topRight, Cursors.SizeNESW, ResizingAdorner.AdornerPosition.TopLeft);
      this.BuildAdornerCorner(ref this.bottomLeft, Cursors.SizeNESW, ResizingAdorner.AdornerPosition.TopLeft);
      this.BuildAdornerCorner(ref this.bottomRight, Cursors.SizeNWSE, ResizingAdorner.AdornerPosition.BottomRight);
      this.midRight.DragDelta += this.HandleMidRight;
      this.midLeft.DragDelta += this.HandleMidLeft;
      this.midTop.DragDelta += this.HandleMidTop;
      this.midBottom.DragDelta += this.HandleMidBottom;
      this.bottomRight.DragDelta += this.HandleBottomRight;
      this.bottomLeft.DragDelta += this.HandleBottomLeft;
      this.topLeft.DragDelta += this.HandleTopLeft;
      this.topRight.DragDelta += this.HandleTopRight;
      this.midRight.GotMouseCapture += this.AdornersGotMouseCapture;
      this.midLeft.GotMouseCapture += this.AdornersGotMouseCapture;
      this.midTop.GotMouseCapture += this.AdornersGotMouseCapture;
      this.midBottom.GotMouseCapture += this.AdornersGotMouseCapture;
      this.bottomRight.GotMouseCapture += this.AdornersGotMouseCapture;
      this.bottomLeft.GotMouseCapture += this.AdornersGotMouseCapture;
      this.topLeft.GotMouseCapture += this.AdornersGotMouseCapture;
      this.topRight.GotMouseCapture += this.AdornersGotMouseCapture;
      this.midRight.LostMouseCapture += this.AdornersLostMouseCapture;
      this.midLeft.LostMouseCapture += this.AdornersLostMouseCapture;
      this.midTop.LostMouseCapture += this.AdornersLostMouseCapture;
      this.midBottom.LostMouseCapture += this.AdornersLostMouseCapture;
      this.bottomRight.LostMouseCapture += this.AdornersLostMouseCapture;
      this.bottomLeft.LostMouseCapture += this.AdornersLostMouseCapture;
      this.topLeft.LostMouseCapture += this.AdornersLostMouseCapture;
      this.topRight.LostMouseCapture += this.AdornersLostMouseCapture;
    }

    /// <summary>
    /// Detaches every drag and capture handler that the constructor attached, thumb by thumb, in
    /// the same grouping.
    /// </summary>
    ~ResizingAdorner()
    {
      this.midRight.DragDelta -= this.HandleMidRight;
      this.midLeft.DragDelta -= this.HandleMidLeft;
      this.midTop.DragDelta -= this.HandleMidTop;
      this.midBottom.DragDelta -= this.HandleMidBottom;
      this.bottomRight.DragDelta -= this.HandleBottomRight;
      this.bottomLeft.DragDelta -= this.HandleBottomLeft;
      this.topLeft.DragDelta -= this.HandleTopLeft;
      this.topRight.DragDelta -= this.HandleTopRight;
      this.midRight.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.midLeft.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.midTop.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.midBottom.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.bottomRight.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.bottomLeft.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.topLeft.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.topRight.GotMouseCapture -= this.AdornersGotMouseCapture;
      this.midRight.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.midLeft.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.midTop.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.midBottom.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.bottomRight.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.bottomLeft.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.topLeft.LostMouseCapture -= this.AdornersLostMouseCapture;
      this.topRight.LostMouseCapture -= this.AdornersLostMouseCapture;
    }

    /// <summary>
    /// Positions each thumb from the adorned element's desired size, shifted by half of the
    /// adorner's own desired size. The side thumbs are then stretched: the left and right ones take
    /// the element's height minus 20, and the top and bottom ones take its width minus 20, which is
    /// the size of a corner thumb. The size offered by layout is returned unchanged.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
      double width = this.AdornedElement.DesiredSize.Width;
      double height = this.AdornedElement.DesiredSize.Height;
      double adornerWidth = this.DesiredSize.Width;
      double adornerHeight = this.DesiredSize.Height;
      this.midRight.Arrange(new Rect(width - adornerWidth / 2.0, 0.0, adornerWidth, adornerHeight));
      this.midRight.Height = height - 20.0;
      this.midLeft.Arrange(new Rect(-(width - adornerWidth / 2.0), 0.0, adornerWidth, adornerHeight));
      this.midLeft.Height = height - 20.0;
      this.midTop.Arrange(new Rect(0.0, -(height - adornerHeight / 2.0), adornerWidth, adornerHeight));
      this.midTop.Width = width - 20.0;
      this.midBottom.Arrange(new Rect(0.0, height - adornerHeight / 2.0, adornerWidth, adornerHeight));
      this.midBottom.Width = width - 20.0;
      this.topLeft.Arrange(new Rect(-(width - adornerWidth / 2.0), -(height - adornerHeight / 2.0), adornerWidth, adornerHeight));
      this.topRight.Arrange(new Rect(width - adornerWidth / 2.0, -(height - adornerHeight / 2.0), adornerWidth, adornerHeight));
      this.bottomLeft.Arrange(new Rect(-(width - adornerWidth / 2.0), height - adornerHeight / 2.0, adornerWidth, adornerHeight));
      this.bottomRight.Arrange(new Rect(width - adornerWidth / 2.0, height - adornerHeight / 2.0, adornerWidth, adornerHeight));
      return finalSize;
    }

    protected override Visual GetVisualChild(int index)
    {
      return this.visualChildren[index];
    }

    /// <summary>
    /// Runs when a thumb gives up mouse capture at the end of a drag, so the activity graph is
    /// redrawn once per resize and not on every DragDelta.
    /// </summary>
    private void AdornersLostMouseCapture(object sender, MouseEventArgs e)
    {
      this.ParentDialog.UpdateActivityGraph();
    }

    /// <summary>
    /// Runs when a thumb takes mouse capture, before any DragDelta arrives. The adorned window is
    /// therefore the dialog's SelectedWindow by the time UpdateWidth and UpdateHeight write to it.
    /// </summary>
    private void AdornersGotMouseCapture(object sender, MouseEventArgs e)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      this.SetSelectedWindow(frameworkElement);
      Log.Debug("Got mouse capture, selected window were set.");
    }

    /// <summary>
    /// Resizes from the bottom right corner, so the left and top edges stay fixed and both update
    /// calls pass false. While the mouse is inside the dialog, the new size is the current size
    /// plus the drag change, never below the thumb's own size. Once the mouse passes the right or
    /// bottom edge, the size is cut so the window ends exactly at that edge. Example: a 400-wide
    /// dialog with centre X 0.5 and width 0.25 gives a left edge of 150, so a mouse beyond 400
    /// yields a width of 250.
    /// </summary>
    private void HandleBottomRight(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      // Gives the element an explicit Width and Height before they are used in the arithmetic
      // below.
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      double newHeight = 0.0;
      if (position.X < parentDialog.ActualWidth)
      {
        // Example: Width 100 and HorizontalChange 15 with a 20-unit thumb gives max(115, 20) =
        // 115.
        newWidth = Math.Max(frameworkElement.Width + args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        newWidth = parentDialog.ActualWidth - this.CanvasGetLeft();
      }
      if (position.Y < parentDialog.ActualHeight)
      {
        newHeight = Math.Max(args.VerticalChange + frameworkElement.Height, thumb.DesiredSize.Height);
      }
      else
      {
        newHeight = parentDialog.ActualHeight - this.CanvasGetTop();
      }
      this.UpdateWidth(newWidth, false);
      this.UpdateHeight(newHeight, false);
    }

    /// <summary>
    /// Resizes from the top left corner. The drag change is subtracted, so dragging left or up
    /// makes the window bigger, and both update calls pass true to keep the right and bottom edges
    /// fixed.
    /// </summary>
    private void HandleTopLeft(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      double newHeight = 0.0;
      // While the mouse is inside the dialog, the drag change applies. Once the mouse is left of
      // 0, the width is set to reach from the dialog's left edge to the window's right edge.
      if (position.X > 0.0)
      {
        newWidth = Math.Max(frameworkElement.Width - args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        // ActualWidth minus rightGap reduces to left edge plus width. Example: a left edge of 150
        // and a width of 100 in a 400 dialog give rightGap 150, so newWidth is 250 and the
        // window's left edge lands on 0.
        double rightGap = parentDialog.ActualWidth - (this.CanvasGetLeft() + frameworkElement.Width);
        newWidth = parentDialog.ActualWidth - rightGap;
      }
      if (position.Y > 0.0)
      {
        newHeight = Math.Max(frameworkElement.Height - args.VerticalChange, thumb.DesiredSize.Height);
      }
      else
      {
        double bottomGap = parentDialog.ActualHeight - (this.CanvasGetTop() + frameworkElement.Height);
        newHeight = parentDialog.ActualHeight - bottomGap;
      }
      this.UpdateWidth(newWidth, true);
      this.UpdateHeight(newHeight, true);
    }

    /// <summary>
    /// Combines the two rules: width follows the bottom right logic with the left edge fixed, and
    /// height follows the top left logic with the bottom edge fixed.
    /// </summary>
    private void HandleTopRight(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      double newHeight = 0.0;
      if (position.X < parentDialog.ActualWidth)
      {
        newWidth = Math.Max(frameworkElement.Width + args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        newWidth = parentDialog.ActualWidth - this.CanvasGetLeft();
      }
      if (position.Y > 0.0)
      {
        newHeight = Math.Max(frameworkElement.Height - args.VerticalChange, thumb.DesiredSize.Height);
      }
      else
      {
        double bottomGap = parentDialog.ActualHeight - (this.CanvasGetTop() + frameworkElement.Height);
        newHeight = parentDialog.ActualHeight - bottomGap;
      }
      this.UpdateWidth(newWidth, false);
      this.UpdateHeight(newHeight, true);
    }

    /// <summary>
    /// Width-only form of the bottom right handler; the height is left alone.
    /// </summary>
    private void HandleMidRight(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      if (position.X < parentDialog.ActualWidth)
      {
        newWidth = Math.Max(frameworkElement.Width + args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        newWidth = parentDialog.ActualWidth - this.CanvasGetLeft();
      }
      this.UpdateWidth(newWidth, false);
    }

    /// <summary>
    /// Width-only form of the top left handler, keeping the right edge fixed.
    /// </summary>
    private void HandleMidLeft(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      if (position.X > 0.0)
      {
        newWidth = Math.Max(frameworkElement.Width - args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        double rightGap = parentDialog.ActualWidth - (this.CanvasGetLeft() + frameworkElement.Width);
        newWidth = parentDialog.ActualWidth - rightGap;
      }
      this.UpdateWidth(newWidth, true);
    }

    /// <summary>
    /// Height-only form of the top left handler, keeping the bottom edge fixed.
    /// </summary>
    private void HandleMidTop(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newHeight = 0.0;
      if (position.Y > 0.0)
      {
        newHeight = Math.Max(frameworkElement.Height - args.VerticalChange, thumb.DesiredSize.Height);
      }
      else
      {
        double bottomGap = parentDialog.ActualHeight - (this.CanvasGetTop() + frameworkElement.Height);
        newHeight = parentDialog.ActualHeight - bottomGap;
      }
      this.UpdateHeight(newHeight, true);
    }

    /// <summary>
    /// Width follows the left edge rule with the right edge fixed, and height follows the bottom
    /// edge rule with the top edge fixed.
    /// </summary>
    private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newWidth = 0.0;
      double newHeight = 0.0;
      if (position.X > 0.0)
      {
        newWidth = Math.Max(frameworkElement.Width - args.HorizontalChange, thumb.DesiredSize.Width);
      }
      else
      {
        double rightGap = parentDialog.ActualWidth - (this.CanvasGetLeft() + frameworkElement.Width);
        newWidth = parentDialog.ActualWidth - rightGap;
      }
      if (position.Y < parentDialog.ActualHeight)
      {
        newHeight = Math.Max(frameworkElement.Height + args.VerticalChange, thumb.DesiredSize.Height);
      }
      else
      {
        newHeight = parentDialog.ActualHeight - this.CanvasGetTop();
      }
      this.UpdateWidth(newWidth, true);
      this.UpdateHeight(newHeight, false);
    }

    /// <summary>
    /// Height-only form of the bottom right handler; the top edge stays fixed.
    /// </summary>
    private void HandleMidBottom(object sender, DragDeltaEventArgs args)
    {
      FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
      Thumb thumb = sender as Thumb;
      if (frameworkElement == null || thumb == null)
      {
        return;
      }
      ResizingAdorner.EnforceSize(frameworkElement);
      MotionDetectionControl parentDialog = this.ParentDialog;
      Point position = Mouse.GetPosition(parentDialog);
      double newHeight = 0.0;
      if (position.Y < parentDialog.ActualHeight)
      {
        newHeight = Math.Max(frameworkElement.Height + args.VerticalChange, thumb.DesiredSize.Height);
      }
      else
      {
        newHeight = parentDialog.ActualHeight - this.CanvasGetTop();
      }
      this.UpdateHeight(newHeight, false);
    }

    /// <summary>
    /// An Auto-sized element has a Width or Height of NaN. Unlike ==, double.Equals treats NaN as
    /// equal to itself, so these checks catch that case and copy in the measured size; this keeps
    /// Width plus HorizontalChange in the handlers from becoming NaN. When the parent is a
    /// FrameworkElement, the element's MaxWidth and MaxHeight are then capped at the parent's
    /// actual size.
    /// </summary>
    private static void EnforceSize(FrameworkElement adornedElement)
    {
      if (adornedElement.Width.Equals(double.NaN))
      {
        adornedElement.Width = adornedElement.DesiredSize.Width;
      }
      if (adornedElement.Height.Equals(double.NaN))
      {
        adornedElement.Height = adornedElement.DesiredSize.Height;
      }
      FrameworkElement frameworkElement = adornedElement.Parent as FrameworkElement;
      if (frameworkElement != null)
      {
        adornedElement.MaxHeight = frameworkElement.ActualHeight;
        adornedElement.MaxWidth = frameworkElement.ActualWidth;
      }
    }

    /// <summary>
    /// Creates a thumb only while the field is still null, so a second call for the same field does
    /// nothing. Each thumb is fully transparent but still takes mouse input, measures 10 by 10 for
    /// sides or 20 by 20 for corners, and is added to visualChildren.
    /// </summary>
    private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor, ResizingAdorner.AdornerPosition adornerPosition)
    {
      if (cornerThumb != null)
      {
        return;
      }
      cornerThumb = new Thumb();
      cornerThumb.Cursor = customizedCursor;
      cornerThumb.Opacity = 0.0;
      cornerThumb.Height = (cornerThumb.Width = 10.0);
      switch (adornerPosition)
      {
      case ResizingAdorner.AdornerPosition.TopRight:
      case ResizingAdorner.AdornerPosition.TopLeft:
      case ResizingAdorner.AdornerPosition.BottomRight:
      case ResizingAdorner.AdornerPosition.BottomLeft:
        cornerThumb.Height = (cornerThumb.Width = 20.0);
        break;
      }
      this.visualChildren.Add(cornerThumb);
    }

    /// <summary>
    /// Raises the pixel width to the window's MinWidth and stores it as a fraction of the dialog
    /// width. The fractional centre X then moves by half the change so one edge stays put: the left
    /// edge when isLeft is false, the right edge when it is true. Example: dialog 400, width 115
    /// and old fraction 0.25 give a new fraction of 0.2875 and a change of 0.0375, so X rises by
    /// 0.01875 and the left edge holds. With isLeft, X falls by 0.01875 instead and the right edge
    /// holds.
    /// </summary>
    private void UpdateWidth(double width, bool isLeft)
    {
      width = Math.Max(width, this.ParentDialog.SelectedWindow.Window.MinWidth);
      double actualWidth = this.ParentDialog.ActualWidth;
      double windowWidth = this.ParentDialog.SelectedWindow.WindowWidth;
      // The change is taken from the old WindowWidth, so it has to be computed before that value
      // is overwritten below.
      double widthDelta = width / actualWidth - windowWidth;
      if (isLeft)
      {
        widthDelta *= -1.0;
      }
      this.ParentDialog.SelectedWindow.WindowWidth = width / actualWidth;
      this.ParentDialog.SelectedWindow.X += widthDelta / 2.0;
    }

    /// <summary>
    /// Does the same as UpdateWidth on the vertical axis, using MinHeight and the dialog's
    /// ActualHeight. With isTop true the bottom edge stays fixed; with false the top edge stays
    /// fixed.
    /// </summary>
    private void UpdateHeight(double height, bool isTop)
    {
      height = Math.Max(height, this.ParentDialog.SelectedWindow.Window.MinHeight);
      double actualHeight = this.ParentDialog.ActualHeight;
      double windowHeight = this.ParentDialog.SelectedWindow.WindowHeight;
      double heightDelta = height / actualHeight - windowHeight;
      if (isTop)
      {
        heightDelta *= -1.0;
      }
      this.ParentDialog.SelectedWindow.WindowHeight = height / actualHeight;
      this.ParentDialog.SelectedWindow.Y += heightDelta / 2.0;
    }

    /// <summary>
    /// The direct cast throws InvalidCastException when the adorned element is not a
    /// MotionDetectionWindow, so grabbing a thumb works only on such elements.
    /// </summary>
    private void SetSelectedWindow(FrameworkElement adornedElement)
    {
      this.ParentDialog.FindAndSetSelectedWindow((MotionDetectionWindow)adornedElement);
    }

    /// <summary>
    /// X is the window's centre and WindowWidth its width, both as fractions of the dialog, so the
    /// left edge in pixels is (X - WindowWidth / 2) times ActualWidth. Example: 0.5, 0.25 and 400
    /// give 150.
    /// </summary>
    private double CanvasGetLeft()
    {
      return (this.ParentDialog.SelectedWindow.X - this.ParentDialog.SelectedWindow.WindowWidth / 2.0) * this.ParentDialog.ActualWidth;
    }

    /// <summary>
    /// Vertical counterpart of CanvasGetLeft, giving the top edge in pixels from Y and
    /// WindowHeight.
    /// </summary>
    private double CanvasGetTop()
    {
      return (this.ParentDialog.SelectedWindow.Y - this.ParentDialog.SelectedWindow.WindowHeight / 2.0) * this.ParentDialog.ActualHeight;
    }
  }
}
