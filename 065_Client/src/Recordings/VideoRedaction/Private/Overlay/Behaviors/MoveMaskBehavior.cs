/*
 * Lets the user move, resize and wheel-scale redaction masks drawn over the associated element.
 * Mask position and size are fractions of the element's ActualWidth and ActualHeight, so 0 to 1
 * spans the whole element. A left press picks a mask, records where on it the press landed (the
 * anchor), decides between moving and resizing from the pointer's place on the edges, and captures
 * the mouse. Later mouse moves and wheel turns read that shared state. Releasing the left button
 * or pressing the right one clears it. When moving, the cursor is warped back onto the anchor, so
 * the pointer stays on the same spot of the mask even when the mask is clamped at the element's
 * border.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Client.Recordings.VideoRedaction.Private.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Mouse = System.Windows.Input.Mouse;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;
using Shell = System.Windows.Shell;
using Vector = System.Windows.Vector;
using System.Windows.Forms;
using System.Drawing;

namespace Client.Recordings.VideoRedaction.Private.Overlay.Behaviors
{
    internal class MoveMaskBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        ///     Register the "attached" <see cref="IConcurrentObservableCollection{MaskModel}" /> property.
        /// </summary>
        private static readonly DependencyProperty MaskModelsProperty = DependencyProperty.Register(
            nameof(MaskModels), typeof(IConcurrentObservableCollection<MaskModel>), typeof(MoveMaskBehavior));

        /// <summary>
        /// The mask under the current gesture, or null when no button is held on a mask. While
        /// null, mouse moves only update the hover cursor and the wheel is ignored.
        /// </summary>
        private MaskModel mask;
        /// <summary>
        /// Offset from the mask's top-left corner to the pressed point, in fractions of the
        /// element. Example: on an 800x400 element, a press at (400,200) is (0.5,0.5); with the
        /// mask at (0.25,0.25) the anchor is (0.25,0.25).
        /// </summary>
        private Vector? maskAnchorPoint;
        /// <summary>
        /// Edge or corner chosen by TrySetCursor; it is read only while shouldResize is true.
        /// </summary>
        private Shell.ResizeGripDirection direction;
        private bool shouldResize;
        private Point? initialMousePosition;
        /// <summary>
        /// Stays false until the pointer leaves the press point, so a plain click selects a mask
        /// without moving it.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Set after the wheel handler warps the cursor, so the next MouseMove is skipped rather
        /// than taken as a drag.
        /// </summary>
        private bool isForcedMouseMove;

        /// <summary>
        /// Searched by Id when a press lands on a KeyFrame item instead of a mask item.
        /// </summary>
        public IConcurrentObservableCollection<MaskModel> MaskModels
        {
            get => (IConcurrentObservableCollection<MaskModel>) GetValue(MaskModelsProperty);
            set => SetValue(MaskModelsProperty, value);
        }

        /// <summary>
        /// Side in pixels of the inner bottom-right square that also counts as a resize grip,
        /// beyond the 3-pixel edge band.
        /// </summary>
        private static int ResizeIconSize => 8;

        /// <summary>
        /// In pixels; it is converted per axis to a fraction, so on an 800-pixel-wide element the
        /// minimum width is 15/800 = 0.01875.
        /// </summary>
        private static double MinimumMaskSize => 15.0;

        /// <summary>
        ///     Initialize the behavior
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            // A right press goes to the release handler, so it ends any gesture in progress.
            AssociatedObject.PreviewMouseRightButtonDown += OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseWheel += OnMouseWheel;
        }

        /// <summary>
        ///     Uninitialize the behavior
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseRightButtonDown -= OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseLeftButtonUp;
            AssociatedObject.PreviewMouseWheel-= OnMouseWheel;
        }

        /// <summary>
        /// Resets the gesture state. initialMousePosition and maskAnchorPoint are left as they are,
        /// because the next press that sets a mask overwrites them before they are read.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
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
            // Double clicks are ignored and start no gesture.
            if (e.ClickCount != 1)
            {
                return;
            }

            var element = e.OriginalSource as DependencyObject;
            var parent = element?.FindParent<ListBoxItem>();
            if (parent == null)
            {
                return;
            }

            mask = parent.DataContext as MaskModel;

            // A key frame item counts only if the pointer lies inside its mask's pixel rectangle.
            // Example: on an 800x400 element, a mask at (0.25,0.25) with size (0.5,0.5) accepts x
            // from 200 to 600 and y from 100 to 300.
            if (mask == null && parent.DataContext is KeyFrame keyFrame)
            {
                var mousePosition = e.GetPosition(AssociatedObject);
                    var foundMask = MaskModels.FirstOrDefault(m => m.Id == keyFrame.MaskId);
                    if(foundMask != null)
                    {
                        if (mousePosition.X >= foundMask.MaskPosition.X * AssociatedObject.ActualWidth)
                        {
                            if (mousePosition.Y >= foundMask.MaskPosition.Y * AssociatedObject.ActualHeight)
                            {
                                if (mousePosition.X <= (foundMask.MaskPosition.X + foundMask.MaskSize.Width) * AssociatedObject.ActualWidth) 
                                {
                                    if (mousePosition.Y <= (foundMask.MaskPosition.Y + foundMask.MaskSize.Height) * AssociatedObject.ActualHeight) 
                                    {
                                        mask = foundMask;
                                    }
                                }
                            }
                        }
                    }
                }

            if (mask == null)
            {
                return;
            }

            initialMousePosition = e.GetPosition(AssociatedObject);
            maskAnchorPoint = new Point(initialMousePosition.Value.X / AssociatedObject.ActualWidth, initialMousePosition.Value.Y / AssociatedObject.ActualHeight) - mask.MaskPosition;
            // Decides here between resize and move for the whole gesture, and sets direction as a
            // side effect.
            shouldResize = TrySetCursor(e, mask);

            // With capture, moves and the release still arrive when the pointer leaves the
            // element.
            AssociatedObject.CaptureMouse();

            var viewModel = AssociatedObject.FindDataContextParent<VideoRedactionTabViewModel>();
            // Without a view model the gesture still goes on; only the selection is skipped.
            if (viewModel == null)
            {
                return;
            }

            if (viewModel.Recording.SelectedMask != mask)
            {
                viewModel.Recording.SelectedMask = mask;
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (mask == null)
            {
                return;
            }

            
            // Marked handled so the wheel does not also scroll whatever contains the element.
            e.Handled = true;
            mask.IsDragging = true;

            if (!AssociatedObject.IsMouseCaptured)
            {
                AssociatedObject.CaptureMouse();
            }
                
            // Control gives finer and Shift coarser steps. The switch needs an exact match, so
            // Control+Shift keeps the default. One wheel notch (Delta 120) gives 0.12 at the
            // default step.
            var deltaStep = 0.001;

            switch (Keyboard.Modifiers) {
                case ModifierKeys.Control:
                    deltaStep = 0.0001;
                    break;
                case ModifierKeys.Shift:
                    deltaStep = 0.002;
                    break;
            }

            // The anchor as a fraction of mask size, taken before resizing. Example: anchor
            // (0.1,0.05) on size (0.2,0.1) gives (0.5,0.5), and after growth to (0.3,0.15) it
            // becomes (0.15,0.075).
            var relativeToMaskAnchorPoint = new Vector(maskAnchorPoint.Value.X / mask.MaskSize.Width, maskAnchorPoint.Value.Y / mask.MaskSize.Height);
            var originalPosition = mask.MaskPosition;
            
            RedactionControllerHelper.ChangeMaskSize(mask, deltaStep * e.Delta);

            // Shifts the anchor by the position change, so position plus anchor still marks the
            // point that was under the pointer. UpdateSizeAndPosition then sees only real pointer
            // motion as its delta.
            maskAnchorPoint += originalPosition - mask.MaskPosition;

            var newMousePosition = e.GetPosition(AssociatedObject);
            this.UpdateSizeAndPosition(newMousePosition, mask);

            maskAnchorPoint = new Vector(relativeToMaskAnchorPoint.X * mask.MaskSize.Width, relativeToMaskAnchorPoint.Y * mask.MaskSize.Height);

            var newRelativeMousePosition = new Point(
                (mask.MaskPosition.X + maskAnchorPoint.Value.X) * AssociatedObject.ActualWidth,
                (mask.MaskPosition.Y + maskAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);

            var absoluteMousePosition = AssociatedObject.PointToScreen(newRelativeMousePosition);

            // Screen coordinates are cut to whole pixels for the Windows Forms cursor; the cursor
            // is set only when it would actually move.
            var absoluteMousePoint = new System.Drawing.Point((int)absoluteMousePosition.X, (int)absoluteMousePosition.Y); 

            if (System.Windows.Forms.Cursor.Position != absoluteMousePoint)
            {
                System.Windows.Forms.Cursor.Position = absoluteMousePoint;
            }

            isForcedMouseMove = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!(e.OriginalSource is DependencyObject originalSource))
            {
                return;
            }

            // Skips the move event that follows a cursor warp done by the wheel handler.
            if (isForcedMouseMove)
            {
                isForcedMouseMove = false;
                return;
            }
            
            if (mask == null)
            {
                // Hover feedback only: the matched mask is a local here, so the gesture field
                // stays null and the return value is unused.
                var parent = originalSource.FindParent<ListBoxItem>();
                if (parent == null || !(parent.DataContext is MaskModel mask))
                {
                    Mouse.OverrideCursor = null;
                    return;
                }

                this.TrySetCursor(e, mask);
            }
            else
            {
                var newMousePosition = e.GetPosition(this.AssociatedObject);

                if (initialMousePosition != null && !isDragging)
                {
                    // Any movement of at least 0.001 pixels starts the drag.
                    if (Math.Abs(newMousePosition.X - initialMousePosition.Value.X) >= 0.001 || Math.Abs(newMousePosition.Y - initialMousePosition.Value.Y) >= 0.001)
                    {
                        isDragging = true;
                        mask.IsDragging = true;
                    }
                }

                if (!isDragging)
                {
                    return;
                }

                this.UpdateSizeAndPosition(newMousePosition, mask);

                // Resizing leaves the pointer free. Moving pins the cursor to the anchor, so when
                // the mask is clamped at a border the pointer cannot slide off it.
                if (!shouldResize)
                {
                    var newRelativeMousePosition = new Point(
                        (mask.MaskPosition.X + maskAnchorPoint.Value.X) * AssociatedObject.ActualWidth,
                        (mask.MaskPosition.Y + maskAnchorPoint.Value.Y) * AssociatedObject.ActualHeight);

                    var absoluteMousePosition = AssociatedObject.PointToScreen(newRelativeMousePosition);

                    var absolutePoint = new System.Drawing.Point((int)absoluteMousePosition.X, (int)absoluteMousePosition.Y);
                    if (System.Windows.Forms.Cursor.Position != absolutePoint)
                    {
                        System.Windows.Forms.Cursor.Position = absolutePoint;
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the pointer in pixels relative to the mask's top-left corner: first corners
        /// within 3 pixels, then single edges, then the 8-pixel bottom-right grip. It returns true
        /// and sets direction when a resize cursor is chosen. Otherwise it clears the cursor and
        /// leaves direction unchanged. Example: on a 200x100-pixel mask, (199,50) is Right, and
        /// (195,95) misses the edge bands but falls in the grip as BottomRight.
        /// </summary>
        private bool TrySetCursor(MouseEventArgs e, MaskModel mask)
        {    
            var edgeSensitivity = 3;
            var mousePoint = e.GetPosition(AssociatedObject);
            var maskWidth = mask.MaskSize.Width * AssociatedObject.ActualWidth;
            var maskHeight = mask.MaskSize.Height * AssociatedObject.ActualHeight;
            var mouseRelativePoint = new Point(
                mousePoint.X - (mask.MaskPosition.X * AssociatedObject.ActualWidth),
                mousePoint.Y - (mask.MaskPosition.Y * AssociatedObject.ActualHeight));

            Cursor newCursor;

            if (mouseRelativePoint.X < edgeSensitivity && mouseRelativePoint.Y < edgeSensitivity)
            {
                newCursor = Cursors.SizeNWSE;
                direction = Shell.ResizeGripDirection.TopLeft;
            }
            else if (mouseRelativePoint.X >= maskWidth - edgeSensitivity && mouseRelativePoint.Y < edgeSensitivity)
            {
                newCursor = Cursors.SizeNESW;
                direction = Shell.ResizeGripDirection.TopRight;
            }
            else if (mouseRelativePoint.X < edgeSensitivity && mouseRelativePoint.Y >= maskHeight - edgeSensitivity)
            {
                newCursor = Cursors.SizeNESW;
                direction = Shell.ResizeGripDirection.BottomLeft;
            }
            else if (mouseRelativePoint.X >= maskWidth - edgeSensitivity && mouseRelativePoint.Y >= maskHeight - edgeSensitivity)
            {
                newCursor = Cursors.SizeNWSE;
                direction = Shell.ResizeGripDirection.BottomRight;
            }
            else if (mouseRelativePoint.X <= edgeSensitivity)
            {
                newCursor = Cursors.SizeWE;
                direction = Shell.ResizeGripDirection.Left;
            }
            else if (mouseRelativePoint.X >= maskWidth - edgeSensitivity)
            {
                newCursor = Cursors.SizeWE;
                direction = Shell.ResizeGripDirection.Right;
            }
            else if (mouseRelativePoint.Y <= edgeSensitivity)
            {
                newCursor = Cursors.SizeNS;
                direction = Shell.ResizeGripDirection.Top;
            }
            else if (mouseRelativePoint.Y >= maskHeight - edgeSensitivity)
            {
                newCursor = Cursors.SizeNS;
                direction = Shell.ResizeGripDirection.Bottom;
            }
            else if (mouseRelativePoint.Y >= maskHeight-ResizeIconSize &&
                     mouseRelativePoint.X >= maskWidth-ResizeIconSize)
            {
                newCursor = Cursors.SizeNWSE;
                direction = Shell.ResizeGripDirection.BottomRight;
            }
            else
            {
                newCursor = null;
            }
            
            Mouse.OverrideCursor = newCursor;

            return newCursor != null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "It is done correctly...")]
        private void UpdateSizeAndPosition(Point newMousePosition, MaskModel mask)
        {
            var minimumMaskSizeWidth = MoveMaskBehavior.MinimumMaskSize / AssociatedObject.ActualWidth;
            var minimumMaskSizeHeight = MoveMaskBehavior.MinimumMaskSize / AssociatedObject.ActualHeight;

            // The delta is the pointer's fractional position minus where the anchor currently sits
            // on the element, or zero without an anchor.
            var deltaX = maskAnchorPoint != null ? (newMousePosition.X / this.AssociatedObject.ActualWidth) - (mask.MaskPosition.X + maskAnchorPoint.Value.X) : 0;
            var deltaY = maskAnchorPoint != null ? (newMousePosition.Y / this.AssociatedObject.ActualHeight) - (mask.MaskPosition.Y + maskAnchorPoint.Value.Y) : 0;

            if (!shouldResize)
            {
                // The move clamps the position so the mask stays inside the element. Example:
                // width 0.3, X 0.6 and delta 0.2 give min(0.8, 0.7) = 0.7.
                mask.MaskPosition = new Point(Math.Max(Math.Min(mask.MaskPosition.X + deltaX, 1-mask.MaskSize.Width), 0), Math.Max(Math.Min(mask.MaskPosition.Y + deltaY, 1-mask.MaskSize.Height), 0));
                return;
            }

            // Limits a leftward or upward drag so the left or top edge stops at 0.
            var correctedX = mask.MaskPosition.X + deltaX < 0 ? -mask.MaskPosition.X : deltaX;
            var correctedY = mask.MaskPosition.Y + deltaY < 0 ? -mask.MaskPosition.Y : deltaY;

            // newWidth and newHeight are the shifts applied to the position for left and top
            // grips. Each is the pointer delta, or the width (or height) minus its minimum when
            // shrinking would go below that minimum.
            var newWidth = mask.MaskSize.Width - correctedX < minimumMaskSizeWidth ? mask.MaskSize.Width - minimumMaskSizeWidth : deltaX;
            var newHeight = mask.MaskSize.Height - correctedY < minimumMaskSizeHeight ? mask.MaskSize.Height - minimumMaskSizeHeight : deltaY;

            var previousWidth = mask.MaskSize.Width;
            var previousHeight = mask.MaskSize.Height;
            // Horizontal pass: corners and side grips fall through to this switch and the vertical
            // one below, so a corner changes both axes while a top, bottom, left or right grip
            // changes only one.
            switch (direction)
            {
                case Shell.ResizeGripDirection.TopLeft:
                case Shell.ResizeGripDirection.BottomLeft:
                case Shell.ResizeGripDirection.Left:
                    // The right edge stays fixed. Example: X 0.5, width 0.2, delta -0.1 give width
                    // 0.3 and X 0.4, so the right edge stays at 0.7.
                    mask.MaskSize.Width = Math.Min(Math.Max(mask.MaskSize.Width - correctedX, minimumMaskSizeWidth), mask.MaskPosition.X + mask.MaskSize.Width);
                    mask.MaskPosition = new Point(Math.Max(Math.Min(mask.MaskPosition.X + newWidth, 1 - mask.MaskSize.Width), 0), mask.MaskPosition.Y);
                    break;
                case Shell.ResizeGripDirection.TopRight:
                case Shell.ResizeGripDirection.Right:
                case Shell.ResizeGripDirection.BottomRight:
                    mask.MaskSize.Width = Math.Min(Math.Max(mask.MaskSize.Width + deltaX, minimumMaskSizeWidth), 1 - mask.MaskPosition.X);
                    // The anchor follows the moved right edge. Without this, the next event would
                    // measure the growth again from the same pointer position and keep widening
                    // the mask.
                    maskAnchorPoint += new Vector(mask.MaskSize.Width - previousWidth, 0);
                    break;
            }

            switch (direction)
            {
                case Shell.ResizeGripDirection.TopLeft:
                case Shell.ResizeGripDirection.TopRight:
                case Shell.ResizeGripDirection.Top:
                    // The bottom edge stays fixed while the top edge follows the pointer, clamped
                    // at the top of the element and at the minimum height.
                    mask.MaskSize.Height = Math.Min(Math.Max(mask.MaskSize.Height - correctedY, minimumMaskSizeHeight), mask.MaskPosition.Y + mask.MaskSize.Height);
                    mask.MaskPosition = new Point(mask.MaskPosition.X, Math.Max(Math.Min(mask.MaskPosition.Y + newHeight, 1 - mask.MaskSize.Height), 0)); ;
                    break;
                case Shell.ResizeGripDirection.Bottom:
                case Shell.ResizeGripDirection.BottomLeft:
                case Shell.ResizeGripDirection.BottomRight:
                    mask.MaskSize.Height = Math.Min(Math.Max(mask.MaskSize.Height + deltaY, minimumMaskSizeHeight), 1- mask.MaskPosition.Y);
                    // Keeps the anchor on the moved bottom edge, for the same reason as in the
                    // horizontal pass.
                    maskAnchorPoint += new Vector(0, mask.MaskSize.Height - previousHeight);
                    break;
            }
        }

        /// <summary>
        ///     Creates a new <see cref="MoveMaskBehavior" />
        /// </summary>
        public MoveMaskBehavior()
        {
        }
    }
}
