/*
 * Turns clicks on the coordinate picker into parameter values and shows a crosshair cursor over
 * it. A left click on a Canvas finds the window view model up the data-context tree and converts
 * the click from canvas units into fractions of the video frame, adjusting for the video's aspect
 * ratio, rotation and mirroring. It stores the result on the current CoordinateParameterViewModel
 * and executes NextCommand. A right click executes CancelCommand. Initialize attaches the handlers
 * and Uninitialize detaches the same set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.OnScreenControl.UI.Parameters;

namespace Client.Views.OnScreenControl.UI.Behavior
{
    /// <summary>
    /// Attaches a canvas click event to the coordinate picker view
    /// </summary>
    public class OnScreenControlClickBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            // Preview (tunnelling) events reach this element before any child can mark the button
            // press handled.
            AssociatedObject.PreviewMouseLeftButtonDown += LeftMouseDown;
            AssociatedObject.PreviewMouseRightButtonDown += RightMouseDown;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;

            AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
        }
        private static void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            // Mouse.OverrideCursor is application-wide, so the crosshair has to be cleared
            // explicitly when the pointer leaves.
            Mouse.OverrideCursor = null;
        }

        private static void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Cross;
        }

        /// <summary>
        /// Clears the crosshair when the element is removed while the pointer is still over it,
        /// since no MouseLeave would reset it.
        /// </summary>
        private static void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= LeftMouseDown;
            AssociatedObject.PreviewMouseRightButtonDown -= RightMouseDown;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;

            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
        }

        private void LeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handler is attached to AssociatedObject, so sender is that element, and clicks
            // only act when the behavior sits on a Canvas.
            if (!(sender is Canvas canvas))
            {
                return;
            }

            var mousePosition = e.GetPosition(AssociatedObject);
            SetCanvasProperty(canvas, mousePosition);
        }

        private void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Canvas canvas))
            {
                return;
            }

            // Cancels the whole input sequence rather than only the coordinate step.
            var rootControlModel = AssociatedObject.FindDataContextParent<OnScreenControlWindowViewModel>();
            rootControlModel.CancelCommand.Execute(null);
        }

        private void SetCanvasProperty(Canvas canvas, Point mousePosition)
        {
            var model = AssociatedObject.FindDataContextParent<OnScreenControlWindowViewModel>();

            // Clicks are ignored unless the coordinate step is the one currently shown.
            if (!(model?.CurrentViewModel is Parameters.CoordinateParameterViewModel currentViewModel))
            {
                return;
            }

            var transformedCoordinates = TransformCoordinates(canvas, model, mousePosition);
            // Setting SelectedValue writes the JSON value into the parameter and enables
            // CanNavigateToNext, so both are in place before NextCommand runs.
            currentViewModel.SelectedValue = new Tuple<double, double>(
                transformedCoordinates.X, 
                transformedCoordinates.Y);
            model.NextCommand.Execute(null);
        }
        
        /// <summary>
        /// Transform from overlay-space to absolute percentage values, preserving aspect ratio.
        /// Overlay ----&gt; Percent ------&gt; Transformed-Percent
        /// </summary>
        private static Point TransformCoordinates(Canvas canvas, OnScreenControlWindowViewModel model, Point mousePosition)
        {
            // Without a stream controller there is no video size, so the raw canvas position is
            // returned unscaled rather than as fractions.
            if (model?.StreamController == null)
            {
                return mousePosition;
            }

            var videoSize = model.StreamController.DecodedVideoSize;
            var videoWidth = videoSize.Width;
            var videoHeight = videoSize.Height;

            var canvasWidth = canvas.ActualWidth;
            var canvasHeight = canvas.ActualHeight;
            var canvasAspect = canvasWidth / canvasHeight;
            var videoAspect = videoWidth / videoHeight;
            var scalingFactor = canvasAspect / videoAspect; 
            var transformedCoordinates = mousePosition;

            // A factor of at least 1 means the canvas is proportionally wider than the video. The
            // video is then taken to span the full canvas width, overflow vertically and be
            // cropped evenly top and bottom. Canvas 1600x900 and video 1280x1024 give a factor of
            // 1.42, a scaled video height of 1280 and an offset of 190. A click at (400, 0)
            // becomes (400, 190).
            if (scalingFactor >= 1)
            {
                videoHeight = canvasWidth / videoAspect;
                videoWidth = canvasWidth;
                transformedCoordinates.Y = mousePosition.Y + (videoHeight - canvasHeight) / 2;
            }
            else
            {
                // Here the canvas is proportionally taller, so the video fills the height and the
                // overflowing width is split evenly left and right.
                videoHeight = canvasHeight;
                videoWidth = canvasHeight * videoAspect;
                transformedCoordinates.X = mousePosition.X + (videoWidth - canvasWidth) / 2;
            }

            // Continuing the example, (400, 190) becomes 0.25 across and about 0.148 down.
            var percentageX = transformedCoordinates.X / videoWidth;
            var percentageY = transformedCoordinates.Y / videoHeight;
            // The variable named transformedY becomes the returned X and transformedX the returned
            // Y. With no mirroring and an unlisted rotation the result is (percentageX,
            // percentageY).
            var transformedX = percentageY;
            var transformedY = percentageX;

            var rotation = model.ImageRotation;

            // Only a true IsMirrored takes this branch. With an unlisted rotation the point
            // returns as (1 - px, py); 90 gives (py, px), 180 gives (px, 1 - py) and 270 gives (1
            // - py, 1 - px).
            if (model.IsMirrored == true)
            {
                transformedY =  1 - percentageX;
                switch (rotation)
                {
                    case "90":
                        transformedY = percentageY;
                        transformedX = percentageX;
                        break;
                    case "180":
                        transformedY = percentageX;
                        transformedX = 1 - percentageY;
                        break;
                    case "270":
                        transformedY = 1 - percentageY;
                        transformedX = 1 - percentageX;
                        break;
                }
            }
            else
            {
                // Rotation is matched as the text "90", "180" or "270". Here 90 returns (py, 1 -
                // px), 180 returns (1 - px, 1 - py) and 270 returns (1 - py, px).
                switch (rotation)
                {
                    case "90":
                        transformedY = percentageY;
                        transformedX = 1 - percentageX;
                        break;
                    case "180":
                        transformedY = 1 - percentageX;
                        transformedX = 1 - percentageY;
                        break;
                    case "270":
                        transformedY = 1 - percentageY;
                        transformedX = percentageX;
                        break;
                }
            }

            return new Point(transformedY, transformedX);
        }
    }
}
