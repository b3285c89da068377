/*
 * Adds mouse-driven selecting, moving, edge and corner resizing, and wheel scaling of redaction
 * masks to an overlay element. Mask position and size are fractions of the element's ActualWidth
 * and ActualHeight, and they are converted to pixels only for hit tests and cursor placement. A
 * single left press over a mask, or over a keyframe lying inside its mask's rectangle, starts a
 * gesture. The press records the grab point, uses TrySetCursor to choose between moving and
 * resizing, captures the mouse and selects the mask on the tab view model. Mouse moves and wheel
 * turns then go through UpdateSizeAndPosition, and a left release or right press ends the gesture
 * and resets the state fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Recordings.VideoRedaction.Private.Data;
using System.Linq;

namespace Client.Recordings.VideoRedaction.Private.Overlay.Behaviors
{
    internal class MoveAndResizeMaskBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Used only to find the mask that owns a clicked keyframe, by comparing Id with the
        /// keyframe's MaskId.
        /// </summary>
        private static readonly DependencyProperty MaskModelsProperty =
            DependencyProperty.Register(nameof(MaskModels), typeof(IConcurrentObservableCollection<MaskModel>),
                typeof(MoveAndResizeMaskBehavior));

        /// <summary>
        /// The mask under the current gesture. While it is null, the behaviour is idle and
        /// OnMouseMove only updates the hover cursor.
        /// </summary>
        private MaskModel mask;
        /// <summary>
        /// Offset from the mask's top-left corner to the grab point, in fractions of the element.
        /// Example: a press at (300,150) on a 600x300 element, with the mask at (0.4,0.4), gives an
        /// offset of (0.1,0.1).
        /// </summary>
        private Vector? maskAnchorPoint;

        /// <summary>
        /// Set by TrySetCursor and read only when shouldResize is true.
        /// </summary>
        private ResizeGripDirection direction;
        private bool shouldResize;
        private Point? initialMousePosition;
        private bool isDragging;
        /// <summary>
        /// Set after the wheel handler moves the system cursor, so the next MouseMove is skipped
        /// instead of being treated as a drag.
        /// </summary>
        private bool isForcedMouseMove;
        public IConcurrentObservableCollection<MaskModel> MaskModels
        {
            get => (IConcurrentObservableCollection<MaskModel>)GetValue(MaskModelsProperty);
            set => SetValue(MaskModelsProperty, value);
        }


        /// <summary>
        /// Side in pixels of the square inside the bottom-right corner that also starts a
        /// BottomRight resize. It is larger than the 3-pixel edge band.
        /// </summary>
        private static int ResizeIconSize => 8;

        /// <summary>
        /// Converted to a fraction per axis in UpdateSizeAndPosition, so the minimum stays 15
        /// pixels whatever the element size.
        /// </summary>
        private static double MinimumMaskSize => 15; // in pixels

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            // A right-button press ends a gesture in the same way as a left release.
            AssociatedObject.PreviewMouseRightButtonDown += OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseWheel += OnMouseWheel;
            AssociatedObject.MouseLeave += OnMouseLeave;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseRightButtonDown -= OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseWheel -= OnMouseWheel;
            AssociatedObject.MouseLeave -= OnMouseLeave;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the gesture: capture is released, the override cursor is cleared, and all
            // gesture state is reset, so the next press starts fresh.
            if (AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.ReleaseMouseCapture();
            }

            if (mask != null)
            {
                mask.IsDragging = false;
            }
            Mouse.OverrideCursor = null;
            mask = null;
            shouldResize = false;
            isDragging = false;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double and triple clicks do not start a gesture.
            if (e.ClickCount != 1) return;
            // Clicked on mask
            var dependencyObject = e.OriginalSource as DependencyObject;
            var listBoxItem = DataBindingHelper.FindParent<ListBoxItem>(dependencyObject);
            if (listBoxItem == null) return;
            // A mask item sets the gesture mask directly. Any other data context leaves it null
            // for the keyframe check below.
            mask = listBoxItem.DataContext as MaskModel;


            if (mask == null)
            {
                // Clicked on key frame
                if (listBoxItem.DataContext is KeyFrame keyFrame)
                {
                    var clickPosition = e.GetPosition(AssociatedObject);
                    var maskModel = MaskModels.FirstOrDefault(m => m.Id == keyFrame.MaskId);
                    if (maskModel != null)
                    {
                        // The keyframe only counts if the click lies inside its mask's rectangle
                        // scaled to pixels. Example: a mask at (0.1,0.2) with size (0.3,0.3) on a
                        // 1000x500 element accepts x from 100 to 400 and y from 100 to 250.
                        if (clickPosition.X >= maskModel.MaskPosition.X * AssociatedObject.ActualWidth)
                            if (clickPosition.Y >= maskModel.MaskPosition.Y * AssociatedObject.ActualHeight)
                                if (clickPosition.X <= (maskModel.MaskPosition.X + maskModel.MaskSize.Width) * AssociatedObject.ActualWidth)
                                    if (clickPosition.Y <= (maskModel.MaskPosition.Y + maskModel.MaskSize.Height) * AssociatedObject.ActualHeight)
                                    {
                                        mask = maskModel;
                                        
                                    }
                    }
                }
            }


            if (mask == null) return;


            initialMousePosition = e.GetPosition(AssociatedObject);
            // The press point is converted to fractions, and subtracting the mask's Point gives
            // the anchor as a Vector.
            maskAnchorPoint = new Point(initialMousePosition.Value.X / AssociatedObject.ActualWidth, initialMousePosition.Value.Y / AssociatedObject.ActualHeight) - mask.MaskPosition;
            // Returns true when the press is on an edge, a corner or the resize square. It also
            // sets direction as a side effect.
            shouldResize = TrySetCursor(e, mask);
            // Capturing keeps MouseMove arriving while the pointer leaves the element during a
            // drag.
            AssociatedObject.CaptureMouse();
            // Selection changes only when a VideoRedactionTabViewModel is found among the
            // ancestors. The gesture still proceeds without one.
            var redactionViewModel = DataBindingHelper.FindDataContextParent<VideoRedactionTabViewModel>(AssociatedObject);
            if (redactionViewModel == null)
                return;
            if (redactionViewModel.Recording.SelectedMask != mask)
            {
                redactionViewModel.Recording.SelectedMask = mask;
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel scaling works only while a press is held, because mask is set between press
            // and release.
            if (mask == null) return;
            e.Handled = true;
            mask.IsDragging = true;
            if (!AssociatedObject.IsMouseCaptured)
                AssociatedObject.CaptureMouse();
            // The change passed on is scaling times Delta. One 120-unit notch gives 0.12, with
            // Ctrl 0.012 and with Shift 0.24. Any other modifier combination keeps 0.001.
            var scaling = 0.001;

            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Control:
                    scaling = 0.0001; // Make smaller scale
                    break;
                case ModifierKeys.Shift:
                    scaling = 0.002; // Make larger
                    break;
            }

            // The grab point is stored as a fraction of the mask size, so it can be placed at the
            // same relative spot after resizing. Example: an anchor of (0.05,0.1) on a mask of
            // (0.1,0.2) gives (0.5,0.5).
            var anchorPointRatio =
                new Vector(maskAnchorPoint.Value.X / mask.MaskSize.Width,
                    maskAnchorPoint.Value.Y / mask.MaskSize.Height);
            var maskPositionBefore = mask.MaskPosition;
            RedactionControllerHelper.ChangeMaskSize(mask, scaling * e.Delta);
            // Compensates the anchor for any shift of the mask's position caused by
            // ChangeMaskSize.
            maskAnchorPoint += maskPositionBefore - mask.MaskPosition;

            var mousePosition = e.GetPosition(AssociatedObject);
            UpdateSizeAndPosition(mousePosition, mask);

            // Rebuilds the anchor at the same relative spot on the resized mask. The system cursor
            // is then placed there.
            maskAnchorPoint =
                new Vector(anchorPointRatio.X * mask.MaskSize.Width, anchorPointRatio.Y * mask.MaskSize.Height);
            var newMousePosition = new Point((mask.MaskPosition.X + maskAnchorPoint.Value.X) * AssociatedObject.ActualWidth, (mask.MaskPosition.Y + maskAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);
            var screenPosition = AssociatedObject.PointToScreen(newMousePosition);
            // The system cursor takes whole screen pixels, so coordinates are truncated, and the
            // cursor is set only when it differs.
            var newMousePositionScreenPoint = new System.Drawing.Point((int)screenPosition.X, (int)screenPosition.Y);
            if (System.Windows.Forms.Cursor.Position != newMousePositionScreenPoint)
            {
                System.Windows.Forms.Cursor.Position = newMousePositionScreenPoint;
            }

            // Set even when the cursor was not moved, so exactly one following move event is
            // dropped.
            isForcedMouseMove = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!(e.OriginalSource is DependencyObject dependencyObject))
                return;

            if (isForcedMouseMove)
            {
                isForcedMouseMove = false;
                return;
            }

            if (mask == null)
            {
                // Set cursor signaling that it is possible to move mask
                var listBoxItem = DataBindingHelper.FindParent<ListBoxItem>(dependencyObject);
                // This pattern variable is local and shadows the field, which stays null. Hovering
                // only changes the cursor.
                if (listBoxItem?.DataContext is MaskModel mask)
                {
                    TrySetCursor(e, mask);
                    return;
                }
                Mouse.OverrideCursor = null;
                return;
            }

            var newMousePosition = e.GetPosition(AssociatedObject);
            // The threshold is a thousandth of a pixel, so any real movement after the press
            // starts the drag.
            if (initialMousePosition != null && !isDragging)
            {
                // Check whether mouse has moved enough from initial position
                if (Math.Abs(newMousePosition.X - initialMousePosition.Value.X) < 0.001 &&
                    Math.Abs(newMousePosition.Y - initialMousePosition.Value.Y) < 0.001) return;
                isDragging = true;
                mask.IsDragging = true;
            }

            if (!isDragging) return;


            UpdateSizeAndPosition(newMousePosition, mask);

            // Move cursor back to anchor
            if (!shouldResize)
            {
                var newMousePosition2 = new Point((mask.MaskPosition.X + maskAnchorPoint.Value.X) * AssociatedObject.ActualWidth, (mask.MaskPosition.Y + maskAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);
                var screenPosition = AssociatedObject.PointToScreen(newMousePosition2);
                var newMousePositionScreenPoint = new System.Drawing.Point((int)screenPosition.X, (int)screenPosition.Y);
                if (System.Windows.Forms.Cursor.Position != newMousePositionScreenPoint)
                {
                    System.Windows.Forms.Cursor.Position = newMousePositionScreenPoint;
                }
            }
        }


        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private bool TrySetCursor(MouseEventArgs e, MaskModel mask)
        {
            // Width in pixels of the band along each edge that starts a resize.
            var cornerPixels = 3;

            var position = e.GetPosition(AssociatedObject);
            // Mask size in pixels, and the pointer position relative to the mask's top-left corner
            // in pixels.
            var width = mask.MaskSize.Width * AssociatedObject.ActualWidth;
            var height = mask.MaskSize.Height * AssociatedObject.ActualHeight;
            var positionX = position.X - mask.MaskPosition.X * AssociatedObject.ActualWidth;
            var positionY = position.Y - mask.MaskPosition.Y * AssociatedObject.ActualHeight;

            Cursor leftRightCursor;
            // Corners are tested before edges, so a point in both bands resizes diagonally.
            // Example: on a 100x50 pixel mask, the point (98,1) selects TopRight.
            if (positionX < cornerPixels && positionY < cornerPixels)
            {
                leftRightCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.TopLeft;
            }
            else if (positionX >= width - cornerPixels && positionY < cornerPixels)
            {
                leftRightCursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.TopRight;
            }
            else if (positionX < cornerPixels && positionY >= height - cornerPixels)
            {
                leftRightCursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.BottomLeft;
            }
            else if (positionX >= width - cornerPixels && positionY >= height - cornerPixels)
            {
                leftRightCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
            }
            else if (positionX <= cornerPixels)
            {
                leftRightCursor = Cursors.SizeWE;
                direction = ResizeGripDirection.Left;
            }
            else if (positionX >= width - cornerPixels)
            {
                leftRightCursor = Cursors.SizeWE;
                direction = ResizeGripDirection.Right;
            }
            else if (positionY <= cornerPixels)
            {
                leftRightCursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Top;
            }
            else if (positionY >= height - cornerPixels)
            {
                leftRightCursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Bottom;
            }
            else if (positionY >= height - ResizeIconSize && positionX >= width - ResizeIconSize)
            {
                leftRightCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
            }
            else
            {
                // A null cursor means a move: it clears the override cursor and makes the method
                // return false.
                leftRightCursor = null;
            }

            Mouse.OverrideCursor = leftRightCursor;
            return leftRightCursor != null;
        }

        private void UpdateSizeAndPosition(Point newMousePosition, MaskModel mask)
        {
            // The pixel minimum as a fraction. Example: 15 pixels on a 600-pixel-wide element
            // gives 0.025.
            var minimumMaskSize = MinimumMaskSize / AssociatedObject.ActualWidth;
            var minimumMaskSizeHeight = MinimumMaskSize / AssociatedObject.ActualHeight;
            // Distance from the current anchor to the pointer, in fractions. It is zero when there
            // is no anchor.
            var mousePositionX = !maskAnchorPoint.HasValue
                ? 0
                : newMousePosition.X / AssociatedObject.ActualWidth - (mask.MaskPosition.X + maskAnchorPoint.Value.X);
            var mousePositionY = !maskAnchorPoint.HasValue
                ? 0
                : newMousePosition.Y / AssociatedObject.ActualHeight - (mask.MaskPosition.Y + maskAnchorPoint.Value.Y);
            if (!shouldResize)
            {
                // A move keeps the whole mask inside the element, clamping x between 0 and 1 minus
                // the width, and y likewise.
                mask.MaskPosition = new Point(
                    Math.Max(Math.Min(mask.MaskPosition.X + mousePositionX, 1 - mask.MaskSize.Width), 0),
                    Math.Max(Math.Min(mask.MaskPosition.Y + mousePositionY, 1 - mask.MaskSize.Height), 0)
                );
                return;
            }

            // Limits a leftward or upward change so the edge cannot pass 0.
            var mousePositionX2 = mask.MaskPosition.X + mousePositionX < 0 ? -mask.MaskPosition.X : mousePositionX;
            var mousePositionY2 = mask.MaskPosition.Y + mousePositionY < 0 ? -mask.MaskPosition.Y : mousePositionY;
            // If the shrink would leave less than the minimum width, the shift is capped at the
            // current width minus the minimum.
            var widthAdjusted = mask.MaskSize.Width - mousePositionX2 < minimumMaskSize ? mask.MaskSize.Width - minimumMaskSize : mousePositionX;
            var heightAdjusted = mask.MaskSize.Height - mousePositionY2 < minimumMaskSizeHeight ? mask.MaskSize.Height - minimumMaskSizeHeight : mousePositionY;

            var oldWidth = mask.MaskSize.Width;
            var oldHeight = mask.MaskSize.Height;
            // The horizontal switch runs first. Corner directions then also match the vertical
            // switch below, so both axes change.
            switch (direction)
            {
                case ResizeGripDirection.Left:
                case ResizeGripDirection.TopLeft:
                case ResizeGripDirection.BottomLeft:
                    // A left edge moves the position and reduces the width by the same delta. The
                    // width is clamped between the minimum and the space to the right of the new
                    // x.
                    mask.MaskPosition = new Point(Math.Max(Math.Min(mask.MaskPosition.X + widthAdjusted, 1 - minimumMaskSize), 0), mask.MaskPosition.Y);
                    mask.MaskSize = new BindableSize(Math.Min(Math.Max(mask.MaskSize.Width - mousePositionX2, minimumMaskSize), 1 - mask.MaskPosition.X), mask.MaskSize.Height);
                    break;
                case ResizeGripDirection.TopRight:
                case ResizeGripDirection.Right:
                case ResizeGripDirection.BottomRight:
                    // A right edge changes only the width. The anchor moves by the change in
                    // width, so it stays at the same distance from the dragged edge.
                    mask.MaskSize = new BindableSize(Math.Min(Math.Max(mask.MaskSize.Width + mousePositionX, minimumMaskSize), 1 - mask.MaskPosition.X), mask.MaskSize.Height);
                    maskAnchorPoint += new Vector(mask.MaskSize.Width - oldWidth, 0);
                    break;
            }
            switch (direction)
            {
                case ResizeGripDirection.Top:
                case ResizeGripDirection.TopLeft:
                case ResizeGripDirection.TopRight:
                    // The top edge mirrors the left-edge rule on the vertical axis.
                    mask.MaskPosition = new Point(mask.MaskPosition.X, Math.Max(Math.Min(mask.MaskPosition.Y + heightAdjusted, 1 - minimumMaskSizeHeight), 0));
                    mask.MaskSize = new BindableSize(mask.MaskSize.Width, Math.Min(Math.Max(mask.MaskSize.Height - mousePositionY2, minimumMaskSizeHeight), 1 - mask.MaskPosition.Y));
                    break;
                case ResizeGripDirection.BottomLeft:
                case ResizeGripDirection.Bottom:
                case ResizeGripDirection.BottomRight:
                    mask.MaskSize = new BindableSize(mask.MaskSize.Width, Math.Min(Math.Max(mask.MaskSize.Height + mousePositionY, minimumMaskSizeHeight), 1 - mask.MaskPosition.Y));
                    // Keeps the anchor at the same distance from the bottom edge as it grows or
                    // shrinks.
                    maskAnchorPoint += new Vector(0, mask.MaskSize.Height - oldHeight);

                    break;
            }
        }

	}
}
