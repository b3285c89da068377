/*
 * Turns mouse, wheel, touch and keyboard input on a video element into pan, tilt and zoom requests
 * for a dewarp view, and leaves the view update itself to a subclass through the abstract Center,
 * Zoom and ResetZoom. Initialize wires the element events and publishes gated action delegates.
 * Once the element has loaded, key bindings built from DewarpKeyBindings are added to the owning
 * window, and they are removed by Uninitialize or when keyboard capturing is disabled. Pan and
 * tilt need both support and an active dewarp, while zoom needs only support, so zooming in can
 * start a dewarp from the plain view. Zoom level and field of view convert through π/(zoom + 3).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace Telvonex.Dewarp
{
    public abstract class DewarpBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// True while a dewarped view is active; CanPanTilt and CanPanTiltWithKeyboard both require
        /// it.
        /// </summary>
        protected abstract bool IsDewarpEnabled { get; }
        /// <summary>
        /// Field of view of the active view in radians, as used in π/FOV; CurrentZoomFactor turns
        /// it back into a zoom level.
        /// </summary>
        protected abstract double CurrentFieldOfView { get; }
        public static readonly DependencyProperty VideoElementProperty = DependencyProperty.Register("VideoElement", typeof(FrameworkElement), typeof(DewarpBehavior));
        public static readonly DependencyProperty IsDewarpSupportedProperty = DependencyProperty.Register("IsDewarpSupported", typeof(bool), typeof(DewarpBehavior));
        /// <summary>
        /// A change is applied at once to the owner window's bindings through
        /// DisableKeyboardCapturingPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DisableKeyboardCapturingProperty = DependencyProperty.Register("DisableKeyboardCapturing", typeof(bool), typeof(DewarpBehavior), new FrameworkPropertyMetadata(DisableKeyboardCapturingPropertyChanged));
        public static readonly DependencyProperty TiltOrientationProperty = DependencyProperty.Register("TiltOrientation", typeof(TiltOrientation), typeof(DewarpBehavior));
        public static readonly DependencyProperty DewarpKeyBindingsProperty = DependencyProperty.Register("DewarpKeyBindings", typeof(DewarpKeyBindingCollection), typeof(WPFDewarpBehavior));
        /// <summary>
        /// The action properties are filled by Initialize with delegates that run only when the
        /// keyboard gates allow, and cleared by Uninitialize, so whoever holds them can trigger
        /// pan, tilt and zoom without its own checks.
        /// </summary>
        public static readonly DependencyProperty ZoomInActionProperty = DependencyProperty.Register("ZoomInAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty ZoomOutActionProperty = DependencyProperty.Register("ZoomOutAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty ResetZoomActionProperty = DependencyProperty.Register("ResetZoomAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty PanLeftActionProperty = DependencyProperty.Register("PanLeftAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty PanRightActionProperty = DependencyProperty.Register("PanRightAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty TiltDownActionProperty = DependencyProperty.Register("TiltDownAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty TiltUpActionProperty = DependencyProperty.Register("TiltUpAction", typeof(Action), typeof(DewarpBehavior));
        public static readonly DependencyProperty LensProfileProperty = DependencyProperty.Register("LensProfile", typeof(Vector3D), typeof(DewarpBehavior));
        public static readonly DependencyProperty NativeImageHeightProperty = DependencyProperty.Register("NativeImageHeight", typeof(int), typeof(DewarpBehavior));
        /// <summary>
        /// Used whenever LensProfile reads as the zero vector, which is the unset value.
        /// </summary>
        private static readonly Vector3D DefaultLensProfile = new Vector3D(-43.9707, 29.1485, 715.7322);
        /// <summary>
        /// Pixel distance from the element centre that each keyboard pan or tilt step recenters on.
        /// </summary>
        private const double PanTiltStep = 100;
        /// <summary>
        /// Offset between zoom level and field of view: zoom z maps to FOV π/(z + 3), so zoom 1
        /// gives π/4 and MaxZoomFactor 12 gives π/15.
        /// </summary>
        private const double ZoomOffset = 3;
        private const double ScaleZoomInFactor = 1.5;
        /// <summary>
        /// Exact inverse of ScaleZoomInFactor, so one step in and one step out cancel unless
        /// clamping intervened.
        /// </summary>
        private const double ScaleZoomOutFactor = 0.6666666666666666;
        private const int DefaultNativeImageHeight = 1944;
        private const int SingleManipulator = 1;
        private const int TwoManipulators = 2;
        protected const double NoZoomFactor = 1;
        protected const double MaxZoomFactor = 12;
        
        /// <summary>
        /// Set when a one-finger drag moves and cleared on every TouchUp, so lifting the finger
        /// after a drag does not also recenter on the lift point.
        /// </summary>
        private static bool isManipulating;

        public FrameworkElement VideoElement
        {
            get { return (FrameworkElement)GetValue(VideoElementProperty); }
            set { SetValue(VideoElementProperty, value); }
        }

        public bool IsDewarpSupported
        {
            get { return (bool)GetValue(IsDewarpSupportedProperty); }
            set { SetValue(IsDewarpSupportedProperty, value); }
        }

        public bool DisableKeyboardCapturing
        {
            get { return (bool)GetValue(DisableKeyboardCapturingProperty); }
            set { SetValue(DisableKeyboardCapturingProperty, value); }
        }

        public DewarpKeyBindingCollection DewarpKeyBindings
        {
            get { return (DewarpKeyBindingCollection)GetValue(DewarpKeyBindingsProperty); }
            set { SetValue(DewarpKeyBindingsProperty, value); }
        }

        public TiltOrientation TiltOrientation
        {
            get { return (TiltOrientation)GetValue(TiltOrientationProperty); }
            set { SetValue(TiltOrientationProperty, value); }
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

        public Action ResetZoomAction
        {
            get { return (Action)GetValue(ResetZoomActionProperty); }
            set { SetValue(ResetZoomActionProperty, value); }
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

        public Action TiltUpAction
        {
            get { return (Action)GetValue(TiltUpActionProperty); }
            set { SetValue(TiltUpActionProperty, value); }
        }

        public Action TiltDownAction
        {
            get { return (Action)GetValue(TiltDownActionProperty); }
            set { SetValue(TiltDownActionProperty, value); }
        }

        public Vector3D LensProfile
        {
            get
            {
                var value = (Vector3D)GetValue(LensProfileProperty);
                // An unset property returns the zero vector, which is replaced by
                // DefaultLensProfile.
                return value == default(Vector3D) ? DefaultLensProfile : value;
            }
            set { SetValue(LensProfileProperty, value); }
        }

        public int NativeImageHeight
        {
            get
            {
                var value = (int)GetValue(NativeImageHeightProperty);
                // Zero, the unset value, and negative heights fall back to
                // DefaultNativeImageHeight.
                return value <= 0 ? DefaultNativeImageHeight : value;
            }
            set { SetValue(NativeImageHeightProperty, value); }
        }
        
        protected FrameworkElement ElementToDewarp
        {
            // VideoElement when set, else the element the behavior is attached to; all events,
            // focus, key bindings and size readings use this one element.
            get { return VideoElement ?? AssociatedObject; }
        }

        protected double Height
        {
            // Actual layout sizes, so both read 0 before the first layout pass.
            get { return ElementToDewarp.ActualHeight; }
        }

        protected double Width
        {
            get { return ElementToDewarp.ActualWidth; }
        }

        protected Point ImageCenter
        {
            get { return new Point(Width / 2, Height / 2); }
        }

        protected virtual bool CanPanTilt
        {
            // Pan and tilt move an existing dewarped view, so they also require IsDewarpEnabled.
            get { return IsDewarpSupported && IsDewarpEnabled; }
        }

        protected virtual bool CanZoom
        {
            // Zoom does not need an active dewarp, so a zoom-in can create one.
            get { return IsDewarpSupported; }
        }

        protected double CurrentZoomFactor
        {
            // Inverse of TiltFieldOfView: a FOV of π/4 gives 4 − 3 = 1, which is NoZoomFactor.
            get { return Math.PI / CurrentFieldOfView - ZoomOffset; }
        }
        
        /// <summary>
        /// Subclasses can override these two factors to amplify touch gestures; OnManipulationDelta
        /// shows how each is applied.
        /// </summary>
        protected virtual double ManipulationDeltaTranslationFactor
        {
            get { return 1; }
        }
        
        protected virtual double ManipulationDeltaScaleFactor
        {
            get { return 1; }
        }

        /// <summary>
        /// isTouchPanEvent is true for touch drags and taps, and false for mouse clicks and
        /// keyboard steps.
        /// </summary>
        protected abstract void Center(Point pointToCenterOn, bool isTouchPanEvent = false);
        
        /// <summary>
        /// scaleZoomFactor is relative to the current level: above 1 zooms in and below 1 zooms
        /// out, around mousePosition.
        /// </summary>
        protected abstract void Zoom(Point mousePosition, double scaleZoomFactor);

        protected abstract void ResetZoom();

        protected static double TiltFieldOfView(double zoomFactor)
        {
            // Converts an absolute zoom level back to the field of view that new dewarp data is
            // built with.
            return Math.PI / (zoomFactor + ZoomOffset);
        }

        protected override void Initialize()
        {
            InitializePTZActions();
            SubscribeToEvents();
            // Manipulation events are only raised when IsManipulationEnabled is set, and Focusable
            // lets SetFocus give the element keyboard focus.
            ElementToDewarp.IsManipulationEnabled = true;
            ElementToDewarp.Focusable = true;
        }

        protected override void Uninitialize()
        {
            UninitializePTZActions();
            UnsubscribeToEvents();
            RemoveKeyBindings();
        }

        protected Point AdjustInitialHeightPosition(Point position)
        {
            // Exact floating-point equality, so only the precise centre point is nudged: (320,
            // 240) on a 640 x 480 element becomes (320, 239) for Ceiling and (320, 241) for Desk.
            // With a zero-size element the ratios are never 0.5, so the point passes through
            // unchanged.
            bool onHorizontalCenter = position.Y / Height == 0.5;
            bool onVerticalCenter = position.X / Width == 0.5;
            if (!onHorizontalCenter || !onVerticalCenter)
            {
                return position;
            }
            if (TiltOrientation == TiltOrientation.Ceiling)
            {
                return new Point(position.X, position.Y - 1);
            }
            if (TiltOrientation == TiltOrientation.Desk)
            {
                return new Point(position.X, position.Y + 1);
            }

            // Other orientations keep the exact centre.
            return position;
        }

        private void InitializePTZActions()
        {
            // Each delegate passes through the same gate as the matching key binding, so
            // DisableKeyboardCapturing also blocks these actions.
            ZoomInAction = () => InvokeZoomAction(ZoomIn);
            ZoomOutAction = () => InvokeZoomAction(ZoomOut);
            PanLeftAction = () => InvokePanTiltAction(PanLeft);
            PanRightAction = () => InvokePanTiltAction(PanRight);
            TiltDownAction = () => InvokePanTiltAction(TiltDown);
            TiltUpAction = () => InvokePanTiltAction(TiltUp);
            ResetZoomAction = () => InvokeZoomAction(ResetZoom);
        }

        private void InvokeZoomAction(Action zoomAction)
        {
            if (CanZoomWithKeyboard())
            {
                zoomAction();
            }
        }

        private void InvokePanTiltAction(Action panTiltAction)
        {
            if (CanPanTiltWithKeyboard())
            {
                panTiltAction();
            }
        }

        private void UninitializePTZActions()
        {
            ZoomInAction = null;
            ZoomOutAction = null;
            PanLeftAction = null;
            PanRightAction = null;
            TiltDownAction = null;
            TiltUpAction = null;
            ResetZoomAction = null;
        }

        private void SubscribeToEvents()
        {
            // Loaded is not removed in UnsubscribeToEvents; OnLoaded detaches itself after its
            // first run.
            ElementToDewarp.Loaded += OnLoaded;
            // The tunnelling PreviewMouseWheel reaches this element before any child gets the
            // bubbling MouseWheel.
            ElementToDewarp.PreviewMouseWheel += OnMouseWheel;
            ElementToDewarp.MouseLeftButtonUp += OnMouseUp;
            ElementToDewarp.ManipulationStarting += OnManipulationStarting;
            ElementToDewarp.ManipulationDelta += OnManipulationDelta;
            ElementToDewarp.TouchUp += OnTouchUp;
        }

        private void UnsubscribeToEvents()
        {
            ElementToDewarp.PreviewMouseWheel -= OnMouseWheel;
            ElementToDewarp.MouseLeftButtonUp -= OnMouseUp;
            ElementToDewarp.ManipulationStarting -= OnManipulationStarting;
            ElementToDewarp.ManipulationDelta -= OnManipulationDelta;
            ElementToDewarp.TouchUp -= OnTouchUp;
        }

        private static void DisableKeyboardCapturingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var disableKeyboardCapturing = (bool)e.NewValue;
            var behavior = (DewarpBehavior)d;
            // Before attachment there is no element yet; OnLoaded applies the setting later.
            if (behavior.ElementToDewarp != null)
            {
                behavior.ToggleKeyboardCapturing(disableKeyboardCapturing);
            }
        }

        private void ToggleKeyboardCapturing(bool isDisabled)
        {
            // True removes every dewarp binding from the window; false rebuilds them.
            if (isDisabled)
            {
                RemoveKeyBindings();
                return;
            }
            SetKeyBindings();
        }
        
        private void SetKeyBindings()
        {
            // The bindings go on the owner window, so the keys act wherever focus is inside that
            // window.
            var ownerWindow = FindOwner(ElementToDewarp);
            // With no window or no configured collection there is nothing to bind, and existing
            // bindings are left as they are.
            if (ownerWindow == null || DewarpKeyBindings == null)
            {
                return;
            }

            // Clearing first keeps repeated calls, such as the load followed by toggling capturing
            // back on, from adding duplicates.
            RemoveKeyBindings();

            foreach (var keyBinding in DewarpKeyBindings)
            {
                // A command that is already present is kept, so each binding gets its RelayCommand
                // only once and a command supplied by the caller wins. The CanExecute delegate
                // applies the keyboard gate again, so a key does nothing while the gate is closed.
                if (keyBinding.Command == null)
                {
                    switch (keyBinding.Action)
                    {
                        case DewarpAction.ZoomIn:
                            keyBinding.Command = new RelayCommand(() => ZoomIn(), CanZoomWithKeyboard);
                            break;

                        case DewarpAction.ZoomOut:
                            keyBinding.Command = new RelayCommand(() => ZoomOut(), CanZoomWithKeyboard);
                            break;

                        case DewarpAction.Left:
                            keyBinding.Command = new RelayCommand(() => PanLeft(), CanPanTiltWithKeyboard);
                            break;

                        case DewarpAction.Right:
                            keyBinding.Command = new RelayCommand(() => PanRight(), CanPanTiltWithKeyboard);
                            break;

                        case DewarpAction.Down:
                            keyBinding.Command = new RelayCommand(() => TiltDown(), CanPanTiltWithKeyboard);
                            break;

                        case DewarpAction.Up:
                            keyBinding.Command = new RelayCommand(() => TiltUp(), CanPanTiltWithKeyboard);
                            break;

                        case DewarpAction.ResetZoom:
                            keyBinding.Command = new RelayCommand(() => ResetZoom(), CanZoomWithKeyboard);
                            break;

                        default:
                            // An Action value outside the listed cases throws rather than binding
                            // a key to nothing.
                            throw Asserter.FailException("Unknown enum value.");
                    }
                }
                ownerWindow.InputBindings.Add(keyBinding);
            }
        }

        /// <summary>
        /// Pan and tilt keys need an active dewarp and capturing not disabled; zoom keys need only
        /// support and capturing not disabled.
        /// </summary>
        private bool CanPanTiltWithKeyboard()
        {
            return CanPanTilt && !DisableKeyboardCapturing && IsDewarpEnabled;
        }

        private bool CanZoomWithKeyboard()
        {
            return CanZoom && !DisableKeyboardCapturing;
        }

        private void RemoveKeyBindings()
        {
            var ownerWindow = FindOwner(ElementToDewarp);
            if (ownerWindow != null)
            {
                // Removes every DewarpKeyBinding in the window, whichever behavior added it;
                // ToList takes a snapshot because the live collection cannot change while it is
                // being enumerated.
                foreach (var item in ownerWindow.InputBindings.OfType<DewarpKeyBinding>().ToList())
                {
                    ownerWindow.InputBindings.Remove(item);
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes this run once per Initialize, even if the element loads again.
            ElementToDewarp.Loaded -= OnLoaded;
            // DisableKeyboardCapturingPropertyChanged covers later changes; this applies the value
            // that was set before the element was in a window.
            if (!DisableKeyboardCapturing && IsDewarpSupported)
            {
                SetKeyBindings();
            }
        }

        private static void OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Restricts gestures to translation and scale, so rotation is not reported in the
            // deltas.
            e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Count() enumerates the manipulators: exactly one finger pans or tilts, and two or
            // more zoom.
            if (e.Manipulators.Count() == SingleManipulator && CanPanTilt)
            {
                Vector deltaManipulationTranslation = e.DeltaManipulation.Translation;
                if (deltaManipulationTranslation.Length > 0)
                {
                    isManipulating = true;
                }
                
                // A zero delta returns before recentering; a non-zero one has already set
                // isManipulating above.
                bool hasMoved = !deltaManipulationTranslation.X.Equals(0) || !deltaManipulationTranslation.Y.Equals(0);
                if (!hasMoved)
                {
                    return;
                }

                // Recentering on the centre minus the drag makes the image follow the finger: on a
                // 640 x 480 element, a 10-pixel drag to the right centres on (310, 240).
                Point pointToCenterOn = ImageCenter - ManipulationDeltaTranslationFactor * deltaManipulationTranslation;
                Center(pointToCenterOn, true);
            }
            else if (e.Manipulators.Count() >= TwoManipulators && CanZoom)
            {
                // Only the horizontal scale is used, and a value of exactly 1 is ignored.
                double zoomFactor = e.DeltaManipulation.Scale.X;
                bool hasNotZoomed = zoomFactor.Equals(NoZoomFactor);
                if (hasNotZoomed)
                {
                    return;
                }
                
                // Both directions are amplified by the factor: with a factor of 2, a scale of 1.1
                // becomes 2.2 and a scale of 0.9 becomes 0.45.
                double actualZoomFactor = zoomFactor > 1 ? ManipulationDeltaScaleFactor * zoomFactor : zoomFactor / ManipulationDeltaScaleFactor;
                
                // The zoom is anchored at the origin of the gesture.
                Zoom(e.ManipulationOrigin, actualZoomFactor);
            }
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            // A touch that ended without a drag counts as a tap and recenters on the touch point.
            if (CanPanTilt && !isManipulating)
            {
                Point panTiltMousePoint = e.GetTouchPoint(ElementToDewarp).Position;
                Center(panTiltMousePoint, true);
            }
            // Always cleared, so the next touch starts fresh.
            isManipulating = false;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!CanZoom)
            {
                return;
            }
            // Only zooming in moves keyboard focus to the element.
            if (e.Delta > 0)
            {
                SetFocus();
            }

            // Any positive delta zooms in by 1.5 and any other delta, including 0, zooms out by
            // 2/3, whatever the wheel distance.
            double scaleZoomFactor = e.Delta > 0 ? ScaleZoomInFactor : ScaleZoomOutFactor;
            
            Zoom(e.MouseDevice.GetPosition(ElementToDewarp), scaleZoomFactor);
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanPanTilt)
            {
                return;
            }
            Point pointToCenterOn = e.GetPosition(ElementToDewarp);
            // A left click recenters the view on the clicked point.
            Center(pointToCenterOn);
        }

        private void ZoomIn()
        {
            SetFocus();
            // Zooms around the element centre, the same point ImageCenter gives.
            Zoom(new Point(Width / 2, Height / 2), ScaleZoomInFactor);
        }

        private void ZoomOut()
        {
            Zoom(new Point(Width / 2, Height / 2), ScaleZoomOutFactor);
        }

        /// <summary>
        /// Each step recenters on a point PanTiltStep pixels from the centre; for example, TiltUp
        /// on a 640 x 480 element centres on (320, 140).
        /// </summary>
        private void TiltUp()
        {
            Center(new Point(Width / 2, Height / 2 - PanTiltStep));
        }

        private void TiltDown()
        {
            Center(new Point(Width / 2, Height / 2 + PanTiltStep));
        }

        private void PanLeft()
        {
            Center(new Point(Width / 2 - PanTiltStep, Height / 2));
        }

        private void PanRight()
        {
            Center(new Point(Width / 2 + PanTiltStep, Height / 2));
        }

        private void SetFocus()
        {
            // Sets both keyboard focus and logical focus.
            Keyboard.Focus(ElementToDewarp);
            ElementToDewarp.Focus();
        }

        private static Window FindOwner(DependencyObject sender)
        {
            // Search order: the element itself if it is a Window, then its containing window, then
            // the application's main window; the result is null when there is no Application.
            var currentWindow = sender as Window;
            if (currentWindow != null)
            {
                return currentWindow;
            }

            var parentWindow = Window.GetWindow(sender);
            if (parentWindow != null)
            {
                return parentWindow;
            }
            
            return Application.Current == null ? null : Application.Current.MainWindow;
        }
    }
}
