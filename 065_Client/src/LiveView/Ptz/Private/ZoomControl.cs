/*
 * Provides digital zoom and pan for its FrameworkElement content by animating a uniform-scale
 * MatrixTransform on that element's RenderTransform. On load it installs the transform, hooks
 * mouse, wheel, touch-manipulation and size events, and publishes its zoom and pan handlers
 * through Action dependency properties so other code can drive it; unloading unhooks and clears
 * them. Wheel, click and delegate input compute a target scale and offset, clamp them with
 * LimitZoom and LimitOffset, and pass them to AnimateMovement, while touch gestures write the
 * clamped matrix directly. The IsDigitalZoomEnabled and IsZoomedIn callbacks can reset the view to
 * scale 1.
 */
namespace Client.LiveView.Ptz.Private
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public class ZoomControl : ContentControl
    {
        /// <summary>
        /// Min value allowed between two successive calls to OnManipulationDelta
        /// </summary>
        private const int MinimumTicksBetweenTouchEvent = 1500;
        /// <summary>
        /// Defaults to true; each change runs ZoomEnabledChanged, which switches touch manipulation
        /// on or off and resets the view when zoom is turned off.
        /// </summary>
        public static readonly DependencyProperty IsDigitalZoomEnabledProperty = DependencyProperty.Register("IsDigitalZoomEnabled", typeof(bool), typeof(ZoomControl), new PropertyMetadata(true, IsDigitalZoomEnabledChanged));
        public static readonly DependencyProperty IsInSplitProperty = DependencyProperty.Register("IsInSplit", typeof(bool), typeof(ZoomControl), new PropertyMetadata());
        /// <summary>
        /// Full size of the displayed image: LimitZoom uses its width and GetPanTiltStep uses its
        /// height. With the 0 by 0 default, LimitZoom's upper bound is 0 and its floor of 1 wins,
        /// so no zoom happens until this is set.
        /// </summary>
        public static readonly DependencyProperty ZoomElementSizeProperty = DependencyProperty.Register("ZoomElementSize", typeof(Size), typeof(ZoomControl), new PropertyMetadata(new Size(0, 0)));
        /// <summary>
        /// Set by AnimateMovement; setting it to false from outside calls OnRestoreZoom and
        /// animates back to scale 1.
        /// </summary>
        public static readonly DependencyProperty IsZoomedInProperty = DependencyProperty.Register("IsZoomedIn", typeof(bool), typeof(ZoomControl), new PropertyMetadata(OnIsZoomedInChanged));
        /// <summary>
        /// The Action properties are filled with this control's handlers in OnLoad and set back to
        /// null in OnUnloaded, so callers must check them for null.
        /// </summary>
        public static readonly DependencyProperty ZoomInActionProperty = DependencyProperty.Register("ZoomInAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ZoomOutActionProperty = DependencyProperty.Register("ZoomOutAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata(null));
        public static readonly DependencyProperty PanLeftActionProperty = DependencyProperty.Register("PanLeftAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata());
        public static readonly DependencyProperty TiltDownActionProperty = DependencyProperty.Register("TiltDownAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata());
        public static readonly DependencyProperty RestoreZoomActionProperty = DependencyProperty.Register("RestoreZoomAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata(null));
        public static readonly DependencyProperty PanRightActionProperty = DependencyProperty.Register("PanRightAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata());
        public static readonly DependencyProperty TiltUpActionProperty = DependencyProperty.Register("TiltUpAction", typeof(Action), typeof(ZoomControl), new PropertyMetadata());
        /// <summary>
        /// Multiplier on ZoomElementSize.Width that sets the largest allowed scale; see LimitZoom.
        /// </summary>
        public static readonly DependencyProperty MaxZoomProperty = DependencyProperty.Register("MaxZoom", typeof(int), typeof(ZoomControl), new PropertyMetadata(8));

        private static readonly Duration AnimationDuration = new Duration(TimeSpan.FromMilliseconds(150));

        /// <summary>
        /// Timestamp of the last touch delta that was applied; it starts at 0.
        /// </summary>
        private int ticksAtLastTouchEvent;

        public ZoomControl()
        {
            Loaded += OnLoad;
            Unloaded += OnUnloaded;
            FocusVisualStyle = null;
        }

        public bool IsInSplit
        {
            get { return (bool)GetValue(IsInSplitProperty); } 
            set { SetValue(IsInSplitProperty, value); }
        }

        public bool IsDigitalZoomEnabled
        {
            get { return (bool)GetValue(IsDigitalZoomEnabledProperty); }
            set { SetValue(IsDigitalZoomEnabledProperty, value); }
        }

        public Size ZoomElementSize
        {
            get { return (Size)GetValue(ZoomElementSizeProperty); }
            set { SetValue(ZoomElementSizeProperty, value); }
        }

        public bool IsZoomedIn
        {
            get { return (bool)GetValue(IsZoomedInProperty); }
            set { SetValue(IsZoomedInProperty, value); }
        }

        public Action ZoomInAction
        {
            get { return (Action)GetValue(ZoomInActionProperty); }
            set { SetValue(ZoomInActionProperty, value); }
        }

        public Action ZoomOutAction
        {
            get { return (Action)GetValue(ZoomOutActionProperty); }
            set { SetValue(ZoomOutActionProperty, value); }
        }

        public Action RestoreZoomAction
        {
            get { return (Action)GetValue(RestoreZoomActionProperty); }
            set { SetValue(RestoreZoomActionProperty, value); }
        }

        public Action PanLeftAction
        {
            get { return (Action)GetValue(PanLeftActionProperty); }
            set { SetValue(PanLeftActionProperty, value); }
        }

        public Action PanRightAction
        {
            get { return (Action)GetValue(PanRightActionProperty); }
            set { SetValue(PanRightActionProperty, value); }
        }

        public Action TiltDownAction
        {
            get { return (Action)GetValue(TiltDownActionProperty); }
            set { SetValue(TiltDownActionProperty, value); }
        }

        public Action TiltUpAction
        {
            get { return (Action)GetValue(TiltUpActionProperty); }
            set { SetValue(TiltUpActionProperty, value); }
        }

        public int MaxZoom
        {
            get { return (int)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }

        /// <summary>
        /// Scale 1 means unzoomed; AnimateMovement compares against it to derive IsZoomedIn.
        /// </summary>
        private const double NoZoomFactor = 1.0;

        /// <summary>
        /// The getter casts RenderTransform, so it needs the MatrixTransform installed in OnLoad.
        /// The setter assigns a new transform object, which replaces the one that any running
        /// AnimateMovement animation is attached to.
        /// </summary>
        private Matrix CurrentMatrix
        {
            get
            {
                return ((MatrixTransform)ZoomElement.RenderTransform).Matrix;
            }

            set
            {
                ZoomElement.RenderTransform = new MatrixTransform(value);
            }
        }

        /// <summary>
        /// Horizontal translation of the content; while zoomed it is zero or negative, because
        /// LimitOffset caps it at 0.
        /// </summary>
        private double PanX
        {
            get
            {
                return CurrentMatrix.OffsetX;
            }
        }


        private double PanY
        {
            get
            {
                return CurrentMatrix.OffsetY;
            }
        }

        /// <summary>
        /// Read from M11 only; AnimateMovement and OnManipulationDelta both keep M22 equal to M11.
        /// </summary>
        private double CurrentZoom
        {
            get
            {
                return CurrentMatrix.M11;
            }
        }

        /// <summary>
        /// Pan and tilt distance for both axes: 30% of ZoomElementSize.Height, e.g. 324 for an
        /// image 1080 high. It does not depend on the zoom, and it is 0 while ZoomElementSize keeps
        /// its default.
        /// </summary>
        private double GetPanTiltStep
        {
            get { return ZoomElementSize.Height * 0.3; }
        }

        /// <summary>
        /// Null when Content is not a FrameworkElement; OnLoad and OnUnloaded then do nothing.
        /// </summary>
        private FrameworkElement ZoomElement
        {
            get { return Content as FrameworkElement; }
        }

        private static void IsDigitalZoomEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoomControl = (ZoomControl)d;
            zoomControl.ZoomEnabledChanged();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (ZoomElement == null)
            {
                return;
            }

            // The identity MatrixTransform must exist before any handler or published delegate
            // reads CurrentMatrix, which casts RenderTransform to MatrixTransform.
            ZoomElement.IsManipulationEnabled = true;
            ZoomElement.RenderTransform = new MatrixTransform();

            ZoomElement.MouseLeftButtonUp += OnMouseUp;
            ZoomElement.PreviewMouseWheel += OnMouseWheel;
            ZoomElement.ManipulationStarting += ZoomElementOnManipulationStarting;
            ZoomElement.ManipulationDelta += OnManipulationDelta;

            ZoomElement.SizeChanged += OnSizeChanged;

            // Publishing the handlers lets code that reads these properties drive zoom and pan
            // without a reference to this control.
            ZoomInAction = OnZoomIn;
            ZoomOutAction = OnZoomOut;
            PanLeftAction = OnPanLeft;
            PanRightAction = OnPanRight;
            TiltDownAction = OnTiltDown;
            TiltUpAction = OnTiltUp;
            RestoreZoomAction = OnRestoreZoom;
        }

        /// <summary>
        /// Mirrors OnLoad, so the content stops delivering events to this control after it unloads;
        /// the RenderTransform is left in place.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (ZoomElement == null)
            {
                return;
            }

            ZoomElement.MouseLeftButtonUp -= OnMouseUp;
            ZoomElement.PreviewMouseWheel -= OnMouseWheel;
            ZoomElement.ManipulationStarting -= ZoomElementOnManipulationStarting;
            ZoomElement.ManipulationDelta -= OnManipulationDelta;

            ZoomElement.SizeChanged -= OnSizeChanged;

            ZoomInAction = null;
            ZoomOutAction = null;
            PanLeftAction = null;
            PanRightAction = null;
            TiltDownAction = null;
            TiltUpAction = null;
            RestoreZoomAction = null;
        }

        /// <summary>
        /// Keeps the same part of the image in view when the content resizes by scaling the pan
        /// offsets with the size ratio, e.g. PanX -200 with a width growing from 400 to 800 becomes
        /// -400. A zero previous size, as on the first layout, would divide by zero, so that case
        /// is skipped.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize.Width <= 0 || e.PreviousSize.Height <= 0 || !IsDigitalZoomEnabled)
            {
                return;
            }

            var x = PanX * (e.NewSize.Width / e.PreviousSize.Width);
            var y = PanY * (e.NewSize.Height / e.PreviousSize.Height);

            AnimateMovement(x, y, CurrentZoom);
        }

        /// <summary>
        /// Only translation and scale are allowed, so gestures add no rotation and the matrix stays
        /// axis-aligned.
        /// </summary>
        private static void ZoomElementOnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;
        }

        /// <summary>
        /// Touch input changes the matrix directly rather than animating it.
        /// </summary>
        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (!IsDigitalZoomEnabled)
            {
                return;
            }

            // Deltas that arrive within MinimumTicksBetweenTouchEvent of the last accepted one are
            // dropped; their scale and translation are lost rather than added to the next delta.
            if (Math.Abs(ticksAtLastTouchEvent - e.Timestamp) < MinimumTicksBetweenTouchEvent)
            {
                return;
            }

            ticksAtLastTouchEvent = e.Timestamp;

            var matrix = CurrentMatrix;

            matrix.ScaleAt(
                e.DeltaManipulation.Scale.X,
                e.DeltaManipulation.Scale.Y,
                e.ManipulationOrigin.X,
                e.ManipulationOrigin.Y);

            // Scale M11 and M22 in case we zoom.
            matrix.M11 = LimitZoom(matrix.M11);
            // M22 is taken from the clamped M11, so both axes end with the same factor even if the
            // gesture scaled X and Y differently.
            matrix.M22 = LimitZoom(matrix.M11);

            // The delta translation is added on every accepted event.
            matrix.Translate(
                e.DeltaManipulation.Translation.X,
                e.DeltaManipulation.Translation.Y);

            // Limit the offsets so that we don't pan outside the image content
            matrix.OffsetX = LimitOffset(
                matrix.OffsetX,
                matrix.M11,
                ZoomElement.ActualWidth);
            matrix.OffsetY = LimitOffset(
                matrix.OffsetY,
                matrix.M11,
                ZoomElement.ActualHeight);

            CurrentMatrix = matrix;

            e.Handled = true;
        }

        /// <summary>
        /// Recenters the view on the clicked point without changing the zoom. For example, a click
        /// at x 600 in a control 800 wide gives a shift of -200, which is added to PanX. At scale
        /// 1, LimitOffset returns 0, so clicks do not move the content.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsDigitalZoomEnabled)
            {
                return;
            }

            // The position in the ZoomControl:s coordinate system
            var point = e.GetPosition(this);

            // The offset to the zoom control's center
            var centerOffsetX = ActualWidth / 2.0 - point.X;
            var centerOffsetY = ActualHeight / 2.0 - point.Y;

            var newOffsetX = centerOffsetX + PanX;
            var newOffsetY = centerOffsetY + PanY;

            AnimateMovement(newOffsetX, newOffsetY, CurrentZoom);
        }

        /// <summary>
        /// The plus and minus keys zoom by 1.3 and 0.7 around the visible center, and the arrow
        /// keys move by GetPanTiltStep in the same directions as the pan and tilt handlers. Input
        /// is ignored in split view or while zoom is disabled.
        /// </summary>
        private void KeyboardKeyDown(object sender, KeyEventArgs e)
        {
            if (IsInSplit || !IsDigitalZoomEnabled)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Add:
                case Key.OemPlus:
                    ZoomAtCenter(CurrentZoom * 1.3);
                    break;

                case Key.Subtract:
                case Key.OemMinus:
                    ZoomAtCenter(CurrentZoom * 0.7);
                    break;

                case Key.Up:
                    AnimateMovement(PanX, PanY + GetPanTiltStep, CurrentZoom);
                    break;
                case Key.Down:
                    AnimateMovement(PanX, PanY - GetPanTiltStep, CurrentZoom);
                    break;
                case Key.Right:
                    AnimateMovement(PanX - GetPanTiltStep, PanY, CurrentZoom);
                    break;
                case Key.Left:
                    AnimateMovement(PanX + GetPanTiltStep, PanY, CurrentZoom);
                    break;
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsDigitalZoomEnabled)
            {
                return;
            }

            // The zoom level normally ranges from 1 (normal) up to MaxZoom (closest zoom)
            // Each step in the mouse wheel represents 120 units of delta movement.
            var newZoom = CurrentZoom + ((CurrentZoom * 0.3) * e.Delta) / 120.0;
            // The position is taken relative to the content element, so ZoomAtPoint keeps the spot
            // under the cursor fixed on screen.
            ZoomAtPoint(newZoom, e.GetPosition(ZoomElement));
            e.Handled = true;
        }

        private void ZoomAtCenter(double zoom)
        {
            // Focus is taken first, even when the size check below returns early.
            Keyboard.Focus(this);
            ZoomElement.Focus();

            var matrix = CurrentMatrix;
            // The inverse maps the content's visible center back to untransformed content
            // coordinates, which is the space ZoomAtPoint expects.
            matrix.Invert();

            // A zero size means the element has no layout yet, so there is no center to zoom
            // about.
            if (ZoomElement.ActualHeight == 0 || ZoomElement.ActualWidth == 0)
            {
                return;
            }

            var center = new Point(ZoomElement.ActualWidth / 2, ZoomElement.ActualHeight / 2);

            ZoomAtPoint(zoom, matrix.Transform(center));
        }

        /// <summary>
        /// Worked example: zooming from 1 to 2 at point x 100 with PanX 0 gives imageX 100 and
        /// newOffsetX 100 - 200 = -100, and 100 × 2 - 100 maps the point back to 100.
        /// AnimateMovement may still clamp the offset.
        /// </summary>
        private void ZoomAtPoint(double zoom, Point point)
        {
            var limitedZoom = LimitZoom(zoom);

            // Find out which point (in the control's coordinate system) the specified point in the zoomElement would have if it had
            // that position in the control's coordinate system when the current transform was set. The result
            // will be used to change the offset.
            var imageX = point.X * CurrentZoom + PanX;
            var imageY = point.Y * CurrentZoom + PanY;

            var newOffsetX = imageX - point.X * limitedZoom;
            var newOffsetY = imageY - point.Y * limitedZoom;

            AnimateMovement(newOffsetX, newOffsetY, limitedZoom);
        }

        /// <summary>
        /// Every animated change passes through here: offsets are clamped for the target zoom, and
        /// the target matrix has equal X and Y scale and no skew.
        /// </summary>
        private void AnimateMovement(double x, double y, double zoom)
        {
            // Limit the offsets so that we don't pan outside the image content
            double offsetX = LimitOffset(x, zoom, ZoomElement.ActualWidth);
            double offsetY = LimitOffset(y, zoom, ZoomElement.ActualHeight);
            
            var newMatrix = new Matrix(zoom, 0, 0, zoom, offsetX, offsetY);
            var animation = new MatrixAnimation(CurrentMatrix, newMatrix, AnimationDuration);
            animation.Freeze();

            // Values within 0.001 of 1 count as unzoomed. When this sets IsZoomedIn to false,
            // OnIsZoomedInChanged runs OnRestoreZoom, which re-enters this method with zoom 1 and
            // starts an animation; the animation started below then replaces it.
            IsZoomedIn = Math.Abs(zoom - NoZoomFactor) > 0.001;

            // The animation runs on the current transform object, and CurrentMatrix reads its
            // animated value while it runs.
            ZoomElement.RenderTransform.BeginAnimation(MatrixTransform.MatrixProperty, animation);
        }

        /// <summary>
        /// Disabling zoom while zoomed in animates back to the identity matrix: offsets 0, 0 and
        /// scale 1.
        /// </summary>
        private void ZoomEnabledChanged()
        {
            if (ZoomElement != null)
            {
                ZoomElement.IsManipulationEnabled = IsDigitalZoomEnabled;
                if (!IsDigitalZoomEnabled && (CurrentZoom > NoZoomFactor))
                {
                    AnimateMovement(0, 0, 1);
                }
            }
        }

        /// <summary>
        /// The upper bound is ZoomElementSize.Width × MaxZoom / ActualWidth, e.g. 1920 × 8 / 960 =
        /// 16. The result is then raised to at least 1, so the content is never shown smaller than
        /// its laid-out size.
        /// </summary>
        private double LimitZoom(double zoom)
        {
            var maxZoomFactor = (ZoomElementSize.Width * MaxZoom) / ZoomElement.ActualWidth;
            var limitedZoom = Math.Min(maxZoomFactor, zoom);
            return Math.Max(1, limitedZoom);
        }

        /// <summary>
        /// Limit an offset for a given scale and given original size of the zoomed element.
        /// </summary>
        /// <param name="offset">The offset that should be limited.</param>
        /// <param name="scale">The scale factor that the element is currently zoomed to..</param>
        /// <param name="originalLength">The original length of the element</param>
        /// <returns>A limited value for the offset.</returns>
        private static double LimitOffset(double offset, double scale, double originalLength)
        {
            // At scale 1 or below there is no room to pan, so the offset is forced to 0.
            if (scale <= 1)
            {
                return 0;
            }

            // Clamps the offset into the range from L - L × scale to 0. For example, a length of
            // 400 at scale 2 allows -400 to 0, so an offset of 50 becomes 0 and -500 becomes -400,
            // and the scaled content always covers the element's area.
            return Math.Max(Math.Min(offset, 0), originalLength - originalLength * scale);
        }

        private void OnZoomOut()
        {
            // Zoom steps multiply: zooming out after zooming in gives 1.3 × 0.7 = 0.91 of the
            // starting zoom, not the starting zoom.
            ZoomAtCenter(CurrentZoom * 0.7);
        }

        private void OnRestoreZoom()
        {
            // At scale 1, LimitOffset returns 0 for both axes, so this returns to the identity
            // matrix.
            ZoomAtCenter(1);
        }

        private void OnZoomIn()
        {
            ZoomAtCenter(CurrentZoom * 1.3);
        }

        private void OnTiltUp()
        {
            // Adding to PanY moves the content down and brings its upper part into view; the other
            // pan and tilt handlers follow the same pattern with the opposite sign or on the X
            // axis.
            AnimateMovement(PanX, PanY + GetPanTiltStep, CurrentZoom);
        }

        private void OnTiltDown()
        {
            AnimateMovement(PanX, PanY - GetPanTiltStep , CurrentZoom);
        }

        private void OnPanRight()
        {
            AnimateMovement(PanX - GetPanTiltStep, PanY, CurrentZoom);
        }

        private void OnPanLeft()
        {
            AnimateMovement(PanX + GetPanTiltStep, PanY, CurrentZoom);
        }

        /// <summary>
        /// Only a change to false acts: it restores scale 1, whether the change came from a binding
        /// or from AnimateMovement itself.
        /// </summary>
        private static void OnIsZoomedInChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var zoomControl = (ZoomControl)o;
            if (zoomControl == null)
            {
                return;
            }
            if ((bool)args.NewValue == false)
            {
                zoomControl.OnRestoreZoom();
            }
        }
    }
}
