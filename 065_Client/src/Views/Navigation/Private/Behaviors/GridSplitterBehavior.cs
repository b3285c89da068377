/*
 * Collapses and restores a grid row next to a grid splitter, driven by a bound visibility flag and
 * by double clicks on the splitter. Collapsing remembers the row's height and sets both its height
 * and minimum height to zero; when driven by the flag, it also collapses the splitter. Restoring
 * puts back the remembered height and the configured minimum. The row is the parent Grid's row at
 * TargetGridRowIndex, so the splitter must sit directly in a Grid that has that row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Private.Behaviors
{
    internal class GridSplitterBehavior : BehaviorBase<GridSplitter>
    {
        private static readonly DependencyProperty IsGridVisibleProperty = DependencyProperty.Register(
            "IsGridVisible", typeof(bool), typeof(GridSplitterBehavior), new FrameworkPropertyMetadata(false, OnIsGridVisibleChanged));

        private static readonly DependencyProperty MinHeightProperty = DependencyProperty.Register(
            "MinHeight", typeof(double), typeof(GridSplitterBehavior), new FrameworkPropertyMetadata(0.0, OnMinHeightChanged));

        /// <summary>
        /// The height an expand restores. It starts as Auto, which is what an expand uses if
        /// nothing has been saved yet.
        /// </summary>
        private GridLength savedGridLength = GridLength.Auto;

        public bool IsGridVisible
        {
            get
            {
                return (bool)this.GetValue(IsGridVisibleProperty);
            }
            set
            {
                this.SetValue(IsGridVisibleProperty, value);
            }
        }

        public double MinHeight
        {
            get
            {
                return (double)this.GetValue(MinHeightProperty);
            }
            set
            {
                this.SetValue(MinHeightProperty, value);
            }
        }

        public int TargetGridRowIndex { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            this.AssociatedObject.PreviewMouseDoubleClick += this.OnPreviewMouseDoubleClick;
            this.AssociatedObject.Loaded += this.OnLoaded;
            // Only the splitter's visibility is set here. The row itself is sized after loading,
            // when the parent Grid can be reached.
            this.AssociatedObject.Visibility = this.IsGridVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.PreviewMouseDoubleClick -= this.OnPreviewMouseDoubleClick;
            this.AssociatedObject.Loaded -= this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Queued on the dispatcher rather than run inside the Loaded handler, so the row
            // update happens after the current load work finishes.
            this.Dispatcher.BeginInvoke(new System.Action(() => this.UpdateMinHeight(this.IsGridVisible)));
        }

        private void UpdateMinHeight(bool isVisible)
        {
            var grid = this.AssociatedObject?.Parent as System.Windows.Controls.Grid;
            var gridRow = grid?.RowDefinitions[this.TargetGridRowIndex];
            if (gridRow == null)
                return;

            if (isVisible)
            {
                gridRow.MinHeight = this.MinHeight;
                gridRow.Height = this.savedGridLength;
                this.AssociatedObject.Visibility = Visibility.Visible;
            }
            else
            {
                // Only a positive height is saved, so collapsing an already collapsed row keeps
                // the earlier height. For example, a 2* row collapsed twice still restores to 2*.
                if (gridRow.Height.Value > 0)
                    this.savedGridLength = gridRow.Height;
                // The minimum height is cleared because a row is never laid out smaller than its
                // MinHeight, so a zero height alone would not hide it.
                gridRow.MinHeight = 0;
                gridRow.Height = new GridLength(0d);
                this.AssociatedObject.Visibility = Visibility.Collapsed;
            }
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = this.AssociatedObject?.Parent as System.Windows.Controls.Grid;
            if (grid == null)
                return;

            var gridRow = grid.RowDefinitions[this.TargetGridRowIndex];
            // Toggles the row without touching the splitter's visibility: a zero-height row is
            // restored, and any other row is remembered and collapsed.
            if (gridRow.Height.Value <= 0)
            {
                gridRow.MinHeight = this.MinHeight;
                gridRow.Height = this.savedGridLength;
            }
            else
            {
                this.savedGridLength = gridRow.Height;
                gridRow.MinHeight = 0;
                gridRow.Height = new GridLength(0d);
            }
        }

        private static void OnMinHeightChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as GridSplitterBehavior;
            // A new minimum goes through the same path, which only writes it to the row while the
            // grid is visible.
            self?.UpdateMinHeight(self.IsGridVisible);
        }

        private static void OnIsGridVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as GridSplitterBehavior;
            self?.UpdateMinHeight((bool)e.NewValue);
        }
    }
}
