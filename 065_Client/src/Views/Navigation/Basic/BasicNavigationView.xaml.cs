/*
 * Adds horizontal scrolling support for the basic navigation strip. The converter dims a scroll
 * bar's opacity when the items fit exactly in the viewer. The behavior attaches to a ScrollViewer
 * and, once the horizontal bar is visible, finds the parent ItemsControl and two named
 * RepeatButtons in its template, then wires the buttons to step the offset left or right. Mouse
 * wheel, stylus gestures and touch manipulation also move the same horizontal offset, so every
 * input path goes through ScrollToHorizontalOffset on the associated viewer.
 */
namespace Client.Views.Navigation.Basic
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.UIHelpers;

    /// <summary>
    /// Multi-binding converter that expects the items width first and the scroll viewer width
    /// second, and returns an opacity.
    /// </summary>
    public class ScrollBarOpacityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than exactly two values, or a null or unset value, leaves the target
            // unchanged, since Binding.DoNothing stops the binding from transferring a value.
            if (values.Length != 2 || values.Any(value => value == null || value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            var itemsActualWidth = (double)values[0];
            var scrollViewerActualWidth = (double)values[1];
            // The comparison is exact: widths 300 and 300 give 0.2, while 450 and 300 (or 299.5
            // and 300) give 1.0.
            return itemsActualWidth == scrollViewerActualWidth ? 0.2 : 1.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public partial class BasicNavigationView : UserControl
    {
        public BasicNavigationView()
        {
            this.InitializeComponent();
        }
    }

    public class ItemScrollingBehavior : BehaviorBase<ScrollViewer>
    {
        /// <summary>
        /// Button names are read from the behavior instance itself (GetLeftButtonName(this)), so
        /// they must be set on the behavior rather than on the ScrollViewer.
        /// </summary>
        public static readonly DependencyProperty LeftButtonNameProperty = DependencyProperty.RegisterAttached(
            "LeftButtonName",
            typeof(string),
            typeof(ItemScrollingBehavior));

        public static readonly DependencyProperty RightButtonNameProperty = DependencyProperty.RegisterAttached(
            "RightButtonName",
            typeof(string),
            typeof(ItemScrollingBehavior));

        /// <summary>
        /// Divisor on the viewport width that sets how far one wheel tick scrolls: one tenth of the
        /// visible width.
        /// </summary>
        private const double WidthScaleFactor = 10;

        /// <summary>
        /// Wheel delta reported for one notch, used to turn e.Delta into a tick count.
        /// </summary>
        private const double SingleMouseWheelTickDelta = 120;

        private ItemsControl itemsControl;

        private RepeatButton leftButton;

        private RepeatButton rightButton;

        /// <summary>
        /// Guards ApplyScrollCommands so the parent lookup, button lookup and command assignment
        /// run once per behavior instance.
        /// </summary>
        private bool scrollCommandsApplied;

        public static string GetLeftButtonName(DependencyObject target)
        {
            return (string)target.GetValue(LeftButtonNameProperty);
        }

        public static void SetLeftButtonName(DependencyObject target, string value)
        {
            target.SetValue(LeftButtonNameProperty, value);
        }

        public static string GetRightButtonName(DependencyObject target)
        {
            return (string)target.GetValue(RightButtonNameProperty);
        }

        public static void SetRightButtonName(DependencyObject target, string value)
        {
            target.SetValue(RightButtonNameProperty, value);
        }

        protected override void Initialize()
        {
            // Loaded and ScrollChanged both try to wire the buttons, because the horizontal bar
            // may only become visible after content changes size.
            this.AssociatedObject.Loaded += this.ScrollViewerLoaded;
            this.AssociatedObject.ScrollChanged += this.ScrollViewerScrollChanged;
            this.AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            this.AssociatedObject.StylusSystemGesture += this.OnStylusSystemGesture;
            this.AssociatedObject.ManipulationDelta += OnManipulationDelta;
        }

        protected override void Uninitialize()
        {
            this.AssociatedObject.Loaded -= this.ScrollViewerLoaded;
            this.AssociatedObject.ScrollChanged -= this.ScrollViewerScrollChanged;
            this.AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            this.AssociatedObject.StylusSystemGesture -= this.OnStylusSystemGesture;
            this.AssociatedObject.ManipulationDelta -= OnManipulationDelta;
        }

        private void ScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            // Wiring happens here only when ApplyTemplate reports a newly built visual tree and
            // the horizontal bar is visible; otherwise a later ScrollChanged does it.
            if (this.AssociatedObject.ApplyTemplate() && this.AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                this.ApplyScrollCommands();
            }
        }

        private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                this.ApplyScrollCommands();
            }
        }

        private void ApplyScrollCommands()
        {
            if (this.scrollCommandsApplied)
            {
                return;
            }

            // The parent ItemsControl supplies HasItems and Items.Count for the scroll methods,
            // and the buttons are searched for inside the viewer's own tree.
            this.itemsControl = DataBindingHelper.FindParent<ItemsControl>(this.AssociatedObject);
            var leftButtonName = GetLeftButtonName(this);
            this.leftButton = DataBindingHelper.FindChild<RepeatButton>(this.AssociatedObject, leftButtonName);
            var rightButtonName = GetRightButtonName(this);
            this.rightButton = DataBindingHelper.FindChild<RepeatButton>(this.AssociatedObject, rightButtonName);

            // All three lookups are checked before the commands are assigned, because the scroll
            // methods dereference itemsControl without a null check.
            Asserter.Requires(this.itemsControl != null, "itemsControl not found");
            Asserter.Requires(this.leftButton != null, "leftButton not found");
            Asserter.Requires(this.rightButton != null, "rightButton not found");

            this.leftButton.Command = new RelayCommand(() => this.ScrollLeft());
            this.rightButton.Command = new RelayCommand(() => this.ScrollRight());

            this.scrollCommandsApplied = true;
        }

        private void ScrollLeft()
        {
            if (!this.itemsControl.HasItems)
            {
                return;
            }

            // By default one click moves a tenth of the viewer's width: with ActualWidth 400 the
            // offset drops by 40, and it is floored at 0 below.
            var location = this.AssociatedObject.HorizontalOffset - (this.AssociatedObject.ActualWidth * 0.1f);
            // When the content is an ItemsPresenter the offset is treated as an item count, so one
            // click moves a single unit instead.
            if (this.AssociatedObject.Content is ItemsPresenter)
            {
                location = this.AssociatedObject.HorizontalOffset - 1;
            }

            if (location < 0)
            {
                location = 0;
            }

            this.AssociatedObject.ScrollToHorizontalOffset(location);
        }

        private void ScrollRight()
        {
            if (!this.itemsControl.HasItems)
            {
                return;
            }

            // Rightward movement has no upper clamp in the pixel case; the viewer limits the
            // offset itself.
            var location = this.AssociatedObject.HorizontalOffset + (this.AssociatedObject.ActualWidth * 0.1f);
            if (this.AssociatedObject.Content is ItemsPresenter)
            {
                location = this.AssociatedObject.HorizontalOffset + 1;
                // In item units the target is capped at Items.Count: with 5 items and offset 5,
                // the target is 5 rather than 6.
                if (location >= this.itemsControl.Items.Count)
                {
                    location = this.itemsControl.Items.Count;
                }
            }

            this.AssociatedObject.ScrollToHorizontalOffset(location);
        }

        private static void OnPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // Worked example: ViewportWidth 500 and Delta 120 give 50 * 1 = 50, so the offset
            // drops by 50; Delta -240 gives -100 and moves the offset right by 100.
            var scrollAmount = (scrollViewer.ViewportWidth / WidthScaleFactor) * (e.Delta / SingleMouseWheelTickDelta);
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - scrollAmount);
            // Marking the event handled keeps the viewer's default vertical wheel handling from
            // also running.
            e.Handled = true;
        }

        /// <summary>
        /// Maps a stylus gesture to a button press by position, checking the left button first and
        /// returning as soon as it matches.
        /// </summary>
        private void OnStylusSystemGesture(object sender, System.Windows.Input.StylusSystemGestureEventArgs e)
        {
            if (this.leftButton != null)
            {
                var posLeft = e.GetPosition(this.leftButton).X;
                // Any point whose X relative to the left button is at or before its right edge
                // counts as the left button, including points further left.
                if (posLeft <= this.leftButton.ActualWidth)
                {
                    this.ScrollLeft();
                    e.Handled = true;
                    return;
                }
            }

            if (this.rightButton != null)
            {
                var posRight = e.GetPosition(this.rightButton).X;
                // Any point at or right of the right button's left edge counts as the right
                // button.
                if (posRight >= 0)
                {
                    this.ScrollRight();
                    e.Handled = true;
                }
            }
        }

        private static void OnManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }

            // Subtracting the translation makes the content follow the finger: dragging 30 pixels
            // right lowers the offset by 30.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.DeltaManipulation.Translation.X);
        }
    }
}
