/*
 * Turns mouse input on an overlay of bounding boxes into moving and resizing them. Every position
 * and size is a fraction (0 to 1) of the associated element's ActualWidth and ActualHeight, so
 * each handler divides mouse pixels to get fractions and multiplies to get pixels back. A single
 * left press on a list item picks a box and records an anchor offset, and TrySetCursor decides
 * whether that press grips an edge or corner. Mouse moves then drive UpdateSizeAndPosition until a
 * left release or a right press resets the state. The wheel resizes a pressed box around the
 * cursor, and code moves the cursor so it stays on the box's anchor point.
 */
using System;
using System.Linq;
using System.Windows.Shell;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.UIHelpers;
using Client.Recordings.VideoRedaction.Private.Modules;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Telvonex.Core.Contracts.Parameter;
using Cursor = System.Windows.Input.Cursor;
using Mouse = System.Windows.Input.Mouse;
using Size = System.Windows.Size;

namespace Client.Recordings.VideoRedaction.Private.Overlay.Behaviors
{
    /// <summary>
    /// Behavior that locks a bounding box from moving outside its parent. It also
    /// provides dragging functionality for moving and resizing the bounding box.
    /// </summary>
    internal class MoveAndResizeBoundingBoxBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Consulted only when a press lands on a key-frame item, to find the bounding box whose Id
        /// matches that key frame.
        /// </summary>
        public IConcurrentObservableCollection<BoundingBoxModel> BoundingBoxes
        {
            get => (IConcurrentObservableCollection<BoundingBoxModel>)GetValue(BoundingBoxesProperty);
            set => SetValue(BoundingBoxesProperty, value);
        }
        /// <summary>
        /// Box under the current press; a press sets it and a release clears it, so it is non-null
        /// only during a press and gates both dragging and wheel resizing.
        /// </summary>
        private BoundingBoxModel? boundingBox = null;
        /// <summary>
        /// Given in fractions of the element size; for example, a press at (200, 150) on an 800 ×
        /// 600 element with the box at (0.2, 0.2) gives (0.05, 0.05).
        /// </summary>
        private Vector? boundingBoxAnchorPoint = null; // Stored anchor point that the bounding box should be attached to
        /// <summary>
        /// Grip found by the last TrySetCursor call; hovering updates it too, but each press
        /// recomputes it, and it is read only while shouldResize is true.
        /// </summary>
        private ResizeGripDirection direction;
        private bool shouldResize;
        /// <summary>
        /// Press position in pixels, used only to detect when a press turns into a drag.
        /// </summary>
        private Point? initialMousePosition = null;
        private bool isDragging;
        /// <summary>
        /// Set after the wheel handler moves the cursor, so that OnMouseMove swallows the next move
        /// event once.
        /// </summary>
        private bool isForcedMouseMove;
        /// <summary>
        /// Both sizes are in device-independent pixels, the unit of ActualWidth and ActualHeight.
        /// </summary>
        private static int ResizeIconSize => 8;
        private static double MinimumBoundingBoxSize => 15;
        private static readonly DependencyProperty BoundingBoxesProperty = DependencyProperty.Register(nameof(BoundingBoxes),
            typeof(IConcurrentObservableCollection<BoundingBoxModel>), typeof(MoveAndResizeBoundingBoxBehavior));

        /// <summary>
        /// Preview (tunneling) events reach this element before the list items inside it handle the
        /// press. A right press is routed to the release handler, so it also ends any drag.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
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

        /// <summary>
        /// Ends a press: it releases capture, clears the model's IsDragging flag and the cursor
        /// override, and resets the fields so that later moves only give hover feedback.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.ReleaseMouseCapture();
            }

            if (boundingBox != null)
            {
                boundingBox.IsDragging = false;
            }

            // Reset cursor
            Mouse.OverrideCursor = null;

            boundingBox = null;
            shouldResize = false;
            isDragging = false;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double and triple clicks are ignored, so only the first press of a click can start a
            // move or resize.
            if (e.ClickCount != 1)
            {
                return;
            }

            var listViewItem = (e.OriginalSource as DependencyObject).FindParent<ListBoxItem>();
            if (listViewItem == null)
            {
                return;
            }

            // A box item is taken directly; a key-frame item counts only when the press lies
            // inside the box it refers to.
            boundingBox = listViewItem.DataContext as BoundingBoxModel;
            if (boundingBox == null)
            {
                if (listViewItem.DataContext is KeyFrame keyFrame)
                {
                    var mouseDownPoint = e.GetPosition(AssociatedObject);
                    // This local shadows the field. The field is assigned below only if the press
                    // falls inside the box's rectangle, scaled to pixels, with the bounds
                    // included.
                    var boundingBox = BoundingBoxes.FirstOrDefault(m => m.Id == keyFrame.BoundingBoxId);
                    if (boundingBox != null && mouseDownPoint.X >= boundingBox.BoundingBoxPosition.X * AssociatedObject.ActualWidth &&
                    mouseDownPoint.Y >= boundingBox.BoundingBoxPosition.Y * AssociatedObject.ActualHeight &&
                    mouseDownPoint.X <= (boundingBox.BoundingBoxPosition.X + boundingBox.Size.Width) * AssociatedObject.ActualWidth &&
                    mouseDownPoint.Y <= (boundingBox.BoundingBoxPosition.Y + boundingBox.Size.Height) * AssociatedObject.ActualHeight)
                    {
                        this.boundingBox = boundingBox;
                    }
                }
            }

            if (boundingBox == null)
            {
                return;
            }

            initialMousePosition = e.GetPosition(AssociatedObject);
            // The mouse converted to fractions, minus the box position, gives the anchor that
            // later moves keep under the cursor.
            boundingBoxAnchorPoint = new Point((initialMousePosition.Value.X / AssociatedObject.ActualWidth), (initialMousePosition.Value.Y / AssociatedObject.ActualHeight)) - boundingBox.BoundingBoxPosition;
            // True when the press is on an edge, a corner or the resize icon; this also fixes the
            // grip direction for the rest of the drag.
            shouldResize = TrySetCursor(e, boundingBox);

            // Capturing the mouse keeps move and release events arriving when the pointer leaves
            // the element mid-drag.
            AssociatedObject.CaptureMouse();

            var viewModel = AssociatedObject.FindDataContextParent<VideoRedactionTabViewModel>();
            if (viewModel is null)
            {
                return;
            }

            // The selection is written only when it differs by reference, so pressing the box that
            // is already selected leaves it untouched.
            if (!ReferenceEquals(viewModel.Recording.VideoRedactionConfiguration.SelectedBoundingBox, boundingBox))
            {
                viewModel.Recording.VideoRedactionConfiguration.SelectedBoundingBox = boundingBox;
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (boundingBox == null)
            {
                return;
            }

            // Handled stops the wheel event from reaching other handlers, and IsDragging is set
            // even though the mouse has not moved.
            e.Handled = true;
            boundingBox.IsDragging = true;

            if (!AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.CaptureMouse();
            }

            var resizeDelta = 0.001;
            // Use ctrl for slower resizing and shift for faster resizing
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Control:
                    resizeDelta = 0.0001;
                    break;
                case ModifierKeys.Shift:
                    resizeDelta = 0.002;
                    break;
            }

            // The anchor as a fraction of the box size; for example, anchor (0.05, 0.05) on a 0.1
            // × 0.1 box gives (0.5, 0.5). This ratio survives the size change.
            var referenceAnchorPoint = new Vector((boundingBoxAnchorPoint.Value.X / boundingBox.Size.Width), (boundingBoxAnchorPoint.Value.Y / boundingBox.Size.Height));

            var oldPosition = boundingBox.BoundingBoxPosition;
            boundingBox.ChangeBoundingBoxSize(resizeDelta * e.Delta);
            // Shifting the anchor by however far the position moved keeps it on the same point, so
            // UpdateSizeAndPosition does not read the resize as mouse movement.
            boundingBoxAnchorPoint += (oldPosition - boundingBox.BoundingBoxPosition);

            var mousePoint = e.GetPosition(AssociatedObject);
            UpdateSizeAndPosition(mousePoint, boundingBox);

            // Rescaling the stored ratio puts the anchor at the same relative spot in the resized
            // box; (0.5, 0.5) on a 0.2 × 0.2 box gives (0.1, 0.1).
            boundingBoxAnchorPoint = new Vector((referenceAnchorPoint.X * boundingBox.Size.Width), (referenceAnchorPoint.Y * boundingBox.Size.Height));

            // When resizing, set the cursor to the same positions despite the coordinate origin has moved
            var mouseCursor = new Point((boundingBox.BoundingBoxPosition.X + boundingBoxAnchorPoint.Value.X) * AssociatedObject.ActualWidth, (boundingBox.BoundingBoxPosition.Y + boundingBoxAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);
            // Translate point to screen position
            var screenPoint = AssociatedObject.PointToScreen(mouseCursor);
            // Use Forms Point because the above fails on multi monitor
            var newScreen = new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y);
            // The cast truncates to whole screen pixels, and the comparison skips setting a
            // position that has not changed.
            if (System.Windows.Forms.Cursor.Position != newScreen)
            {
                System.Windows.Forms.Cursor.Position = newScreen;
            }

            // Set after moving the cursor, so OnMouseMove skips the move event this can raise.
            isForcedMouseMove = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.OriginalSource is not DependencyObject origin)
                return;

            if (isForcedMouseMove)
            {
                isForcedMouseMove = false; // Prevent event for setting mouse position
                return;
            }

            // Without a pressed box, moves only update the hover cursor over box items and clear
            // it everywhere else.
            if (boundingBox == null)
            {
                var listViewItem = origin.FindParent<ListBoxItem>();
                if (listViewItem?.DataContext is BoundingBoxModel hoveredBoundingBox)
                {
                    TrySetCursor(e, hoveredBoundingBox);
                    return;
                }

                Mouse.OverrideCursor = null;

                return;
            }

            // A press turns into a drag only after the pointer leaves the press position, so a
            // plain click selects a box without moving or resizing it.
            var mousePos = e.GetPosition(AssociatedObject);
            // Any move of at least 0.001 units on either telvonex turns the press into a drag.
            if (initialMousePosition != null && !isDragging)
            {
                // Prevent resize when moving mouse less than a pixel in any direction
                if (Math.Abs(mousePos.X - initialMousePosition.Value.X) >= 0.001 ||
                    Math.Abs(mousePos.Y - initialMousePosition.Value.Y) >= 0.001)
                {
                    isDragging = true;
                    boundingBox.IsDragging = true;
                }
            }

            if (!isDragging)
            {
                return;
            }

            // In resize mode the cursor is left alone so the grabbed edge follows the pointer. In
            // move mode the cursor is pulled back to the anchor, which pins it to the box when
            // clamping stops the box at a border.
            UpdateSizeAndPosition(mousePos, boundingBox);
            if (!shouldResize)
            {
                // When moving, set the cursor to the same positions despite the coordinate origin has moved
                var mouseCursor = new Point((boundingBox.BoundingBoxPosition.X + boundingBoxAnchorPoint.Value.X) * AssociatedObject.ActualWidth, (boundingBox.BoundingBoxPosition.Y + boundingBoxAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);
                // Translate point to screen position
                var screenPoint = AssociatedObject.PointToScreen(mouseCursor);
                // Use Forms Point because the above fails on multi monitor
                var newScreen = new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y);
                if (System.Windows.Forms.Cursor.Position != newScreen)
                {
                    System.Windows.Forms.Cursor.Position = newScreen;
                }
            }
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Picks a grip from the pointer's pixel offset to the box's top-left, sets the matching
        /// resize cursor or none, and returns whether a grip was found. Tests run with corners
        /// first, then edges, then the resize icon, and the first match wins. For a 50 × 40 pixel
        /// box, offset (48, 39) is the bottom-right corner, while (44, 35) misses every 3-pixel
        /// band but lies in the 8-pixel icon square, so it is BottomRight as well.
        /// </summary>
        private bool TrySetCursor(MouseEventArgs e, BoundingBoxModel boundingBox)
        {
            var marginSizeToShowResizeCursor = 3.0;
            var position = e.GetPosition(AssociatedObject);

            var boundingBoxAbsoluteWidth = boundingBox.Size.Width * AssociatedObject.ActualWidth;
            var boundingBoxAbsoluteHeight = boundingBox.Size.Height * AssociatedObject.ActualHeight;

            var differenceX = position.X - boundingBox.BoundingBoxPosition.X * AssociatedObject.ActualWidth;
            var differenceY = position.Y - boundingBox.BoundingBoxPosition.Y * AssociatedObject.ActualHeight;

            Cursor? newCursor;

            // The top and left tests have no lower bound, so offsets just outside the box on those
            // sides also count as that corner or edge.
            if (differenceX < marginSizeToShowResizeCursor && differenceY < marginSizeToShowResizeCursor)
            {
                //Top left corner
                newCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.TopLeft;
            }
            else if (differenceX >= boundingBoxAbsoluteWidth - marginSizeToShowResizeCursor && differenceY < marginSizeToShowResizeCursor)
            {
                //Top right corner
                newCursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.TopRight;
            }
            else if (differenceX < marginSizeToShowResizeCursor && differenceY >= boundingBoxAbsoluteHeight - marginSizeToShowResizeCursor)
            {
                //Bottom left corner
                newCursor = Cursors.SizeNESW;
                direction = ResizeGripDirection.BottomLeft;
            }
            else if (differenceX >= boundingBoxAbsoluteWidth - marginSizeToShowResizeCursor && differenceY >= boundingBoxAbsoluteHeight - marginSizeToShowResizeCursor)
            {
                //Bottom right corner
                newCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
            }
            else if (differenceX <= marginSizeToShowResizeCursor)
            {
                //Left edge
                newCursor = Cursors.SizeWE;
                direction = ResizeGripDirection.Left;
            }
            else if (differenceX >= boundingBoxAbsoluteWidth - marginSizeToShowResizeCursor)
            {
                //Right edge
                newCursor = Cursors.SizeWE;
                direction = ResizeGripDirection.Right;
            }
            else if (differenceY <= marginSizeToShowResizeCursor)
            {
                //Top edge
                newCursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Top;
            }
            else if (differenceY >= boundingBoxAbsoluteHeight - marginSizeToShowResizeCursor)
            {
                //Bottom edge
                newCursor = Cursors.SizeNS;
                direction = ResizeGripDirection.Bottom;
            }
            else if (differenceY >= boundingBoxAbsoluteHeight - ResizeIconSize && differenceX >= boundingBoxAbsoluteWidth - ResizeIconSize)
            {
                //Resize icon
                newCursor = Cursors.SizeNWSE;
                direction = ResizeGripDirection.BottomRight;
            }
            else
            {
                // A miss leaves direction unchanged, which is harmless because callers read it
                // only after a true result.
                newCursor = null;
            }

            Mouse.OverrideCursor = newCursor;

            return newCursor != null;
        }

        /// <summary>
        /// Applies one mouse step to the box. The differences are how far, in fractions, the anchor
        /// point must move to sit under the mouse; with a null anchor both are 0 and nothing
        /// changes.
        /// </summary>
        private void UpdateSizeAndPosition(Point newMousePosition, BoundingBoxModel boundingBox)
        {
            // The 15-pixel minimum expressed as a fraction, for example 15 / 800 = 0.01875 of an
            // 800-pixel width.
            var minSizeRelWidth = MinimumBoundingBoxSize / AssociatedObject.ActualWidth;
            var minSizeRelHeight = MinimumBoundingBoxSize / AssociatedObject.ActualHeight;

            var differenceX = boundingBoxAnchorPoint is null ? 0 : newMousePosition.X / AssociatedObject.ActualWidth - (boundingBox.BoundingBoxPosition.X + boundingBoxAnchorPoint.Value.X);
            var differenceY = boundingBoxAnchorPoint is null ? 0 : newMousePosition.Y / AssociatedObject.ActualHeight - (boundingBox.BoundingBoxPosition.Y + boundingBoxAnchorPoint.Value.Y);

            // Moving keeps the size and clamps the position to [0, 1 − size]; for example, X of
            // 0.9 plus 0.05 on a 0.2-wide box becomes 0.8.
            if (!shouldResize)
            {
                //Move the bounding box by change in mouse relative position
                boundingBox.BoundingBoxPosition = new Point(Math.Max(Math.Min(boundingBox.BoundingBoxPosition.X + differenceX, 1 - boundingBox.Size.Width), 0),
                    Math.Max(Math.Min(boundingBox.BoundingBoxPosition.Y + differenceY, 1 - boundingBox.Size.Height), 0));
                return;
            }

            // Don't allow resizing outside the border
            var cappedDifferenceX = boundingBox.BoundingBoxPosition.X + differenceX >= 0 ? differenceX : -boundingBox.BoundingBoxPosition.X;
            var cappedDifferenceY = boundingBox.BoundingBoxPosition.Y + differenceY >= 0 ? differenceY : -boundingBox.BoundingBoxPosition.Y;

            // Don't allow to resize below the minimum size
            var resultingWidth = (boundingBox.Size.Width - cappedDifferenceX) < minSizeRelWidth ? (boundingBox.Size.Width - minSizeRelWidth) : differenceX;
            var resultingHeight = (boundingBox.Size.Height - cappedDifferenceY) < minSizeRelHeight ? (boundingBox.Size.Height - minSizeRelHeight) : differenceY;

            //Resize bounding box by changing size with the same difference
            var oldSizeX = boundingBox.Size.Width;
            var oldSizeY = boundingBox.Size.Height;
            // This switch changes only the horizontal part and the next one only the vertical
            // part. Corner grips appear in both, Left and Right only here, and Top and Bottom only
            // in the second.
            switch (direction)
            {
                case ResizeGripDirection.Left:
                case ResizeGripDirection.BottomLeft:
                case ResizeGripDirection.TopLeft:
                    // The left edge moves while the width changes by the opposite amount, so the
                    // right edge stays put. The anchor needs no shift because it travels with the
                    // left edge.
                    boundingBox.BoundingBoxPosition = new Point(Math.Max(Math.Min(boundingBox.BoundingBoxPosition.X + resultingWidth, 1 - minSizeRelWidth), 0), boundingBox.BoundingBoxPosition.Y);
                    boundingBox.Size = new BindableSize(Math.Min(Math.Max(boundingBox.Size.Width - cappedDifferenceX, minSizeRelWidth), 1 - boundingBox.BoundingBoxPosition.X), boundingBox.Size.Height);
                    break;
                case ResizeGripDirection.Right:
                case ResizeGripDirection.TopRight:
                case ResizeGripDirection.BottomRight:
                    // The right edge follows the mouse, with the width kept in [minimum, 1 − X].
                    // The anchor moves by the actual width change, so the next step measures only
                    // new motion.
                    boundingBox.Size = new BindableSize(Math.Min(Math.Max(boundingBox.Size.Width + differenceX, minSizeRelWidth), 1 - boundingBox.BoundingBoxPosition.X), boundingBox.Size.Height);
                    boundingBoxAnchorPoint += new Vector(boundingBox.Size.Width - oldSizeX, 0);
                    break;
            }

            switch (direction)
            {
                case ResizeGripDirection.Bottom:
                case ResizeGripDirection.BottomLeft:
                case ResizeGripDirection.BottomRight:
                    // Bottom mirrors the right-edge case on the Y axis.
                    boundingBox.Size = new BindableSize(boundingBox.Size.Width, Math.Min(Math.Max(boundingBox.Size.Height + differenceY, minSizeRelHeight), 1 - boundingBox.BoundingBoxPosition.Y));
                    boundingBoxAnchorPoint += new Vector(0, boundingBox.Size.Height - oldSizeY);
                    break;
                case ResizeGripDirection.Top:
                case ResizeGripDirection.TopRight:
                case ResizeGripDirection.TopLeft:
                    // Top mirrors the left-edge case: Y moves while the height changes against a
                    // fixed bottom edge.
                    boundingBox.BoundingBoxPosition = new Point(boundingBox.BoundingBoxPosition.X, Math.Max(Math.Min(boundingBox.BoundingBoxPosition.Y + resultingHeight, 1 - minSizeRelHeight), 0));
                    boundingBox.Size = new BindableSize(boundingBox.Size.Width, Math.Min(Math.Max(boundingBox.Size.Height - cappedDifferenceY, minSizeRelHeight), 1 - boundingBox.BoundingBoxPosition.Y));
                    break;
                default:
                    break;
            }
        }
    }
}
