/*
 * Shows or collapses one row of the Grid that directly contains a GridSplitter. Changing
 * IsGridVisible or MinHeight reruns UpdateMinHeight, which either restores the row's saved height
 * and MinHeight and shows the splitter, or zeroes the row and collapses it. A double-click on the
 * splitter toggles the row alone, without touching IsGridVisible or the splitter's visibility.
 * savedGridLength carries the last non-zero height between collapse and show, and it starts from
 * OriginalHeight, which is copied in Initialize.
 */
using Telvonex.UI.Mvvm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Visibility = System.Windows.Visibility;

namespace Client.Views.Tab.Private.Behaviors
{
    internal class GridSplitterBehavior : BehaviorBase<GridSplitter>
    {
        /// <summary>
        /// The Auto default is overwritten in Initialize by OriginalHeight, so OriginalHeight must
        /// be set before the behavior is attached.
        /// </summary>
        private GridLength savedGridLength = System.Windows.GridLength.Auto;

        public GridLength OriginalHeight { get; set; }

        public bool IsGridVisible
        {
            get => (bool)GetValue(IsGridVisibleProperty);
            set => SetValue(IsGridVisibleProperty, value);
        }

        public double MinHeight
        {
            get => (double)GetValue(MinHeightProperty);
            set => SetValue(MinHeightProperty, value);
        }

        /// <summary>
        /// This indexes the parent Grid's RowDefinitions without a range check, so it must be a
        /// valid row index.
        /// </summary>
        public int TargetGridRowIndex { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            savedGridLength = OriginalHeight;

            AssociatedObject.PreviewMouseDoubleClick += this.OnPreviewMouseDoubleClick;
            AssociatedObject.Loaded += this.OnLoaded;
            // Only the splitter's visibility is set here. The row itself is first adjusted by the
            // call dispatched from OnLoaded.
            AssociatedObject.Visibility = IsGridVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.PreviewMouseDoubleClick -= this.OnPreviewMouseDoubleClick;
            AssociatedObject.Loaded -= this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // dispatch it so it does not run on first layout pass.
            Dispatcher.BeginInvoke((System.Action) (() => UpdateMinHeight(IsGridVisible)));
        }

        private void UpdateMinHeight(bool isVisible)
        {
            // When the splitter is not directly inside a Grid, the row definition is null and
            // nothing changes.
            var grid = AssociatedObject?.Parent as System.Windows.Controls.Grid;
            var gridRowDefinition = grid?.RowDefinitions[TargetGridRowIndex];
            if (gridRowDefinition == null)
            {
                return;
            }

            if (isVisible)
            {
                // Restore grid row settings...
                gridRowDefinition.MinHeight = MinHeight;
                gridRowDefinition.Height = savedGridLength;
                AssociatedObject.Visibility = Visibility.Visible;
            }
            else
            {
                // The current height is saved before collapsing, unless the row is already
                // collapsed, so showing the row again restores the size the user dragged it to.
                if (gridRowDefinition.Height.Value > 0)
                {
                    savedGridLength = gridRowDefinition.Height;
                }
                gridRowDefinition.MinHeight = 0;
                gridRowDefinition.Height = new GridLength(0);
                AssociatedObject.Visibility = Visibility.Collapsed;
            }
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonArgs)
        {
            var grid = this.AssociatedObject?.Parent as System.Windows.Controls.Grid;
            if (grid == null)
            {
                return;
            }

            var gridRowDefinition = grid.RowDefinitions[TargetGridRowIndex];
            // An Auto row has a Value of 1 and counts as shown. MinHeight is cleared on collapse
            // and restored on show, so the row collapses to zero.
            if (gridRowDefinition.Height.Value <= 0)
            {
                gridRowDefinition.MinHeight = MinHeight;
                gridRowDefinition.Height = savedGridLength;
            }
            else
            {
                // Example: a row at 200 is saved and set to 0, and the next double-click sees 0
                // and restores 200 together with MinHeight.
                savedGridLength = gridRowDefinition.Height;
                gridRowDefinition.MinHeight = 0;
                gridRowDefinition.Height = new GridLength(0);
            }
        }

        private static void OnMinHeightChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // A MinHeight change reapplies the current visibility state. While the row is
            // collapsed its height stays 0, so nothing new is saved.
            if (o is GridSplitterBehavior gridSplitterBehavior)
                gridSplitterBehavior.UpdateMinHeight(gridSplitterBehavior.IsGridVisible);
        }

        private static void OnIsGridVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Because UpdateMinHeight reads AssociatedObject with ?., a change raised before the
            // behavior is attached does nothing.
            if (o is GridSplitterBehavior gridSplitterBehavior)
                gridSplitterBehavior.UpdateMinHeight((bool)e.NewValue);
        }

        private static readonly DependencyProperty IsGridVisibleProperty =
            DependencyProperty.Register("IsGridVisible", typeof(bool), typeof(GridSplitterBehavior),
                new FrameworkPropertyMetadata(false, OnIsGridVisibleChanged));

        private static readonly DependencyProperty MinHeightProperty =
            DependencyProperty.Register("MinHeight", typeof(double), typeof(GridSplitterBehavior),
                new FrameworkPropertyMetadata(0.0, OnMinHeightChanged));
    }
}
