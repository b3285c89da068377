/*
 * Lets the user pan and zoom the child of a Border by installing a scale-then-translate transform
 * group on it and changing the two transforms from mouse, hotkey and joystick input. Every zoom
 * path goes through Zoom, which scales between 1 and MaxZoomFactor around a fixed point, while
 * dragging, hotkeys and joystick shift the translation; all of them end in VerifyNewCoordinates,
 * which keeps the scaled child covering its area. Hotkeys and joystick act only while IsSelected
 * is true. Joystick events store their latest values, and a 16 ms DispatcherTimer applies them
 * each tick until they fall into the dead zone.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Application.Settings;
using HotkeyName = Client.Application.Hotkey.Settings.HotkeyName;

namespace Client.Views.Map.Private.Behavior
{
#pragma warning disable CA1001
    internal class ZoomBehavior : BehaviorBase<Border>
#pragma warning restore CA1001
    {
        /// <summary>
        /// Bindable flag, false by default, that gates hotkey and joystick handling; as a
        /// dependency property it can be bound from XAML.
        /// </summary>
        private static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(ZoomBehavior));

        /// <summary>
        /// Multiplier on every zoom delta: the new scale is old scale times (1 + delta *
        /// ZoomFactor), so delta 1 turns 2.0 into 2.2.
        /// </summary>
        private const double ZoomFactor = 0.1;
        /// <summary>
        /// Upper clamp for both scale axes; also used as a large negative delta, so a single Zoom
        /// call drives the scale down to the lower clamp of 1.
        /// </summary>
        private const int MaxZoomFactor = 100;

        private readonly ILog log = Log.Create();
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IHotkeyService hotkeyService;
        private readonly IHotkeyContinuousService hotkeyContinuousService;
        private readonly IJoystickService hotkeyJoystickHandler;

        /// <summary>
        /// Applies the stored joystick values on the UI thread; it is started in Initialize and by
        /// joystick input, and stopped when input is in the dead zone or the item is unselected.
        /// </summary>
        private readonly DispatcherTimer joystickUpdateTimer = new DispatcherTimer();

        /// <summary>
        /// Translation at the start of a drag, paired with borderStartPosition; MouseMove offsets
        /// it by the mouse travel since that point.
        /// </summary>
        private Point origin;
        private Point borderStartPosition;
        /// <summary>
        /// Latest joystick pan, zeroed inside the dead zone; written by OnJoystickMove and applied
        /// again on every tick, so movement repeats while the stick is held.
        /// </summary>
        private Vector joystickMovementVector;

        /// <summary>
        /// Latest joystick zoom value, zero inside the dead zone; each tick feeds a fifth of it to
        /// Zoom.
        /// </summary>
        private float joystickDeltaZoomValue;

        public ZoomBehavior()
        {
            hotkeyService = ServiceResolver.Resolve<IHotkeyService>();
            hotkeyContinuousService = ServiceResolver.Resolve<IHotkeyContinuousService>();
            hotkeyJoystickHandler = ServiceResolver.Resolve<IJoystickService>();
            generalUserSettings = ServiceResolver.Resolve<IGeneralUserSettings>();

            // 16 ms gives roughly 60 joystick updates per second.
            joystickUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 16);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// The first tick after Initialize sees zero joystick values and stops the timer again,
        /// unless a joystick event has already stored input.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseWheel += MouseWheel;
            AssociatedObject.MouseLeftButtonDown += MouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += MouseLeftButtonUp;
            AssociatedObject.MouseMove += MouseMove;
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.SizeChanged += OnSizeChanged;
            AssociatedObject.DataContextChanged += OnDataContextChanged;

            hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            hotkeyJoystickHandler.JoystickMoved += OnJoystickMove;

            joystickUpdateTimer.Tick += JoystickUpdateTimerTick;
            joystickUpdateTimer.Start();

            // Loaded does not fire again for an element that is already loaded, so the transform
            // group is installed directly.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.MouseWheel -= MouseWheel;
            AssociatedObject.MouseLeftButtonDown -= MouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp -= MouseLeftButtonUp;
            AssociatedObject.MouseMove -= MouseMove;
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.SizeChanged -= OnSizeChanged;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;

            hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            hotkeyJoystickHandler.JoystickMoved -= OnJoystickMove;

            joystickUpdateTimer.Tick -= JoystickUpdateTimerTick;
        }

        /// <summary>
        /// When a shown item gets a new data context while zoomed in, Zoom with -100000 drives the
        /// scale to 1, and at scale 1 the clamp forces the translation to 0, resetting the view.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!AssociatedObject.IsLoaded)
            {
                return;
            }

            Zoom(-MaxZoomFactor * 1000);
        }

        /// <summary>
        /// Keeps the pan proportional when the Border resizes (width 200 to 400 turns a translation
        /// of -100 into -200), then clamps it, using the Border's new size as the area.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (AssociatedObject.Child?.RenderTransform is not TransformGroup)
            {
                return;
            }

            var tt = GetTranslateTransform(AssociatedObject.Child);
            var x = e.NewSize.Width / e.PreviousSize.Width * tt.X;
            var y = e.NewSize.Height / e.PreviousSize.Height * tt.Y;
            var rect = new Rect(e.NewSize);
            var bounds = AssociatedObject.Child.TransformToAncestor(AssociatedObject).TransformBounds(rect);
            VerifyNewCoordinates(tt, bounds, rect, x, y);
        }

        /// <summary>
        /// Scale is added before translation, so the translation works in unscaled Border units,
        /// which the Zoom arithmetic relies on; the early return keeps an existing group and its
        /// current zoom.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.Child == null || AssociatedObject.Child.RenderTransform is TransformGroup)
            {
                return;
            }

            var group = new TransformGroup();
            var st = new ScaleTransform();
            var tt = new TranslateTransform();

            group.Children.Add(st);
            group.Children.Add(tt);

            AssociatedObject.Child.RenderTransform = group;
            // Scaling from the top-left corner places a child point p at p * scale + translation,
            // the relation Zoom uses to keep its anchor still.
            AssociatedObject.Child.RenderTransformOrigin = new Point(0.0, 0.0);
        }

        /// <summary>
        /// Both getters assume OnLoaded has installed the group; with any other RenderTransform the
        /// cast throws.
        /// </summary>
        private static TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform)
                .Children.First(tr => tr is TranslateTransform);
        }

        private static ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform)
                .Children.First(tr => tr is ScaleTransform);
        }

        /// <summary>
        /// Positive offsets become 0, and negative ones stop at rect.Width - bounds.Width; for
        /// width 100 at scale 2, bounds is 200, so x = -150 becomes -100 and x = 30 becomes 0. At
        /// scale 1 both limits are 0, so panning is locked.
        /// </summary>
        private static void VerifyNewCoordinates(TranslateTransform tt, Rect bounds, Rect rect, double x, double y)
        {
            if (x < 0)
            {
                tt.X = Math.Abs(x) + rect.Width > bounds.Width ? rect.Width - bounds.Width : x;
            }
            else
            {
                tt.X = 0;
            }

            if (y < 0)
            {
                tt.Y = Math.Abs(y) + rect.Height > bounds.Height ? rect.Height - bounds.Height : y;
            }
            else
            {
                tt.Y = 0;
            }
        }

        /// <summary>
        /// A wheel notch of 120 gives delta 0.96, about a 9.6% zoom step, anchored at the cursor's
        /// point in child coordinates.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (AssociatedObject?.Child == null)
            {
                return;
            }

            var element = AssociatedObject.Child;
            Zoom(e.Delta * 0.008, e.GetPosition(element));

            var tt = GetTranslateTransform(element);

            // Re-bases a drag in progress on the translation Zoom just set; with the old values
            // the next MouseMove would jump back to the pan from before the zoom.
            borderStartPosition = e.GetPosition(AssociatedObject);
            origin = new Point(tt.X, tt.Y);
            e.Handled = true;
        }

        /// <summary>
        /// Records the mouse position and translation, then captures the mouse on the child;
        /// MouseMove treats that capture as the sign that a drag is active.
        /// </summary>
        private void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject?.Child == null)
            {
                return;
            }

            var element = AssociatedObject.Child;
            var tt = GetTranslateTransform(element);
            borderStartPosition = e.GetPosition(AssociatedObject);
            origin = new Point(tt.X, tt.Y);
            AssociatedObject.Cursor = Cursors.Hand;
            element.CaptureMouse();
            e.Handled = true;
        }

        private void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject?.Child == null)
            {
                return;
            }

            // Once capture is released, MouseMove ignores further movement.
            AssociatedObject.Child.ReleaseMouseCapture();
            AssociatedObject.Cursor = Cursors.Arrow;
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            if (AssociatedObject?.Child == null)
            {
                return;
            }

            var element = AssociatedObject.Child;

            if (!element.IsMouseCaptured)
            {
                return;
            }

            var st = GetScaleTransform(element);

            // dragging is possible only when zoomed in (scale greater than 1.0)
            if (st.ScaleX <= 1 || st.ScaleY <= 1)
            {
                return;
            }

            var tt = GetTranslateTransform(element);
            // The new translation is the start translation plus the mouse travel: start (100,100),
            // origin (-50,0) and mouse at (80,100) give x = -70.
            var vectorBetweenBorderStartAndCurrentMousePosition = borderStartPosition - e.GetPosition(AssociatedObject);
            var x = origin.X - vectorBetweenBorderStartAndCurrentMousePosition.X;
            var y = origin.Y - vectorBetweenBorderStartAndCurrentMousePosition.Y;

            var rect = new Rect(element.RenderSize);
            var bounds = element.TransformToAncestor(AssociatedObject).TransformBounds(rect);
            VerifyNewCoordinates(tt, bounds, rect, x, y);
        }

        /// <summary>
        /// Each action runs through Dispatcher.Invoke, so the transforms are changed on the UI
        /// thread that owns them; only the hotkey names listed below are marked handled.
        /// </summary>
        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (AssociatedObject?.IsLoaded != true || !IsSelected)
            {
                log.Trace(() => $"Hotkey '{e.Name}' ignored: IsLoaded={AssociatedObject?.IsLoaded}, IsSelected={IsSelected}");
                return;
            }

            switch (e.Name)
            {
                // Pan left adds 50 to the translation, moving the content right to show its left
                // side; the other directions use 50-unit steps with the matching sign.
                case HotkeyName.PtzPanLeft:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanLeft, () => Dispatcher.Invoke(() => PanAndTilt(0, 50, AssociatedObject)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzPanRight:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzPanRight, () => Dispatcher.Invoke(() => PanAndTilt(0, -50, AssociatedObject)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzTiltDown:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltDown, () => Dispatcher.Invoke(() => PanAndTilt(-50F, 0, AssociatedObject)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzTiltUp:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzTiltUp, () => Dispatcher.Invoke(() => PanAndTilt(50F, 0, AssociatedObject)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzZoomIn:
                    e.SetHandled();
                    // Zoom(1) multiplies the scale by 1.1 per repeat, anchored at the center of
                    // the view because no target is given.
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomIn, () => Dispatcher.Invoke(() => Zoom(1)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzZoomOut:
                    e.SetHandled();
                    hotkeyContinuousService.DoWhileAsync(HotkeyName.PtzZoomOut, () => Dispatcher.Invoke(() => Zoom(-1)), 16).CrashOnFaulted();
                    break;

                case HotkeyName.PtzRestoreZoom:
                    // Runs once instead of repeating: -100 gives a negative scale factor, so while
                    // zoomed in the scale clamps to 1 and the translation to 0.
                    Zoom(-MaxZoomFactor);
                    e.SetHandled();
                    break;
            }
        }

        /// <summary>
        /// Moves the translation by pan horizontally and tilt vertically, then clamps it; element
        /// must be the Border whose child carries the transforms.
        /// </summary>
        private void PanAndTilt(double tilt, double pan, FrameworkElement element)
        {
            if ((element as Border)?.Child == null)
            {
                return;
            }

            var child = ((Border)element).Child;
            var tt = GetTranslateTransform(child);
            var rect = new Rect(child.RenderSize);
            var bounds = child.TransformToAncestor(AssociatedObject).TransformBounds(rect);
            VerifyNewCoordinates(tt, bounds, rect, tt.X + pan, tt.Y + tilt);
        }

        /// <summary>
        /// Finds the anchor's position in Border space, applies the new scale, then sets the
        /// translation so the anchor stays at that position; zooming out is refused once either
        /// axis is at 1.
        /// </summary>
        private void Zoom(double delta, Point? target = null)
        {
            if (AssociatedObject?.Child == null)
            {
                return;
            }

            var element = AssociatedObject.Child;
            var st = GetScaleTransform(element);
            var tt = GetTranslateTransform(element);
            var zoom = delta * ZoomFactor;

            if (delta < 0 && (st.ScaleX <= 1 || st.ScaleY <= 1))
            {
                return;
            }

            var dx = zoom * st.ScaleX;
            var dy = zoom * st.ScaleY;

            var rect = new Rect(element.RenderSize);

            Point mousePosition;
            // Without a target, the anchor is the child point now at the center of its area, (half
            // size - translation) / scale.
            if (!target.HasValue)
            {
                mousePosition = new Point
                {
                    X = (tt.X - rect.Right * 0.5) / st.ScaleX * -1,
                    Y = (tt.Y - rect.Bottom * 0.5) / st.ScaleY * -1,
                };
            }
            else
            {
                mousePosition = target.Value;
            }

            var x = mousePosition.X * st.ScaleX;
            var y = mousePosition.Y * st.ScaleY;

            x += tt.X;
            y += tt.Y;

            // Each axis becomes scale * (1 + zoom), clamped to the range 1 to MaxZoomFactor.
            st.ScaleX = Math.Min(Math.Max(1, st.ScaleX += dx), MaxZoomFactor);
            st.ScaleY = Math.Min(Math.Max(1, st.ScaleY += dy), MaxZoomFactor);

            // Subtracting anchor * new scale gives the translation that keeps the anchor fixed:
            // anchor 50, scale 1 to 2 and translation 0 give x = 50 - 100 = -50.
            x -= mousePosition.X * st.ScaleX;
            y -= mousePosition.Y * st.ScaleY;

            var bounds = element.TransformToAncestor(AssociatedObject).TransformBounds(rect);
            VerifyNewCoordinates(tt, bounds, rect, x, y);
        }

        /// <summary>
        /// True when either axis is scaled away from 1; false when there is no child.
        /// </summary>
        private bool IsZoomedIn()
        {
            if (AssociatedObject?.Child == null)
            {
                return false;
            }

            var st = GetScaleTransform(AssociatedObject.Child);
            return st.ScaleX != 1 || st.ScaleY != 1;
        }

        private void OnJoystickMove(object sender, JoystickEventArgs e)
        {
            // At scale 1 only the zoom telvonex is taken. The timer stops when the joystick is not
            // used here.
            if (generalUserSettings.IsMouseMoveForced || !IsSelected || !IsZoomedIn() && !e.State.IsZoomDetected)
            {
                joystickUpdateTimer.Stop();
                return;
            }

            e.OverrideCursorMovement = true;

            // |Z| must reach 100 to give a zoom value of at least 0.5, and X and Y are scaled by
            // 0.1, so stick vectors shorter than 10 count as no pan.
            joystickDeltaZoomValue = e.State.Z * 0.005F;
            joystickMovementVector = new Vector(e.State.X, e.State.Y) * 0.1F;

            if (joystickMovementVector.Length < 1)
            {
                joystickMovementVector.X = 0;
                joystickMovementVector.Y = 0;
            }

            if (Math.Abs(joystickDeltaZoomValue) < 0.5)
            {
                joystickDeltaZoomValue = 0;
            }

            // With both inputs in the dead zone there is nothing to apply, so the timer stays off
            // until the next joystick event.
            if (joystickMovementVector.Length < 1 && Math.Abs(joystickDeltaZoomValue) < 0.5)
            {
                joystickUpdateTimer.Stop();
                return;
            }

            joystickUpdateTimer.Start();
        }

        /// <summary>
        /// Z = 500 gives a stored 2.5, delta 0.5 and a 5% scale step per tick; the pan is inverted,
        /// so stick X = 300 moves the translation by -30 per tick.
        /// </summary>
        private void JoystickUpdateTimerTick(object sender, EventArgs e)
        {
            // Selection can change between joystick events, so each tick checks it again.
            if (!IsSelected)
            {
                joystickUpdateTimer.Stop();
                return;
            }

            Zoom(joystickDeltaZoomValue * 0.2);

            PanAndTilt(-joystickMovementVector.Y, -joystickMovementVector.X, AssociatedObject);
            if (joystickMovementVector.Length < 1 && Math.Abs(joystickDeltaZoomValue) < 0.5F)
            {
                joystickUpdateTimer.Stop();
            }
        }
    }
}
