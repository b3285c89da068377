namespace Client.Configuration.Tab.Private
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// This behavior toggles a target GridColumn between visibility (width) and not visible (0-width) when double clicked on its GridSplitter.
    /// </summary>
    internal class GridSplitterBehavior : BehaviorBase<GridSplitter>
    {
        /// <summary>
        /// Binds the visibility of the target GridColumn so we may toggle visibility on a VM command.
        /// </summary>
        public bool IsGridVisible
        {
            get => (bool)this.GetValue(IsGridVisibleProperty);
            set => this.SetValue(IsGridVisibleProperty, value);
        }

        /// <summary>
        /// Defaults to true, matching a column that starts out visible.
        /// </summary>
        private static readonly DependencyProperty IsGridVisibleProperty =
            DependencyProperty.Register(
                nameof(IsGridVisible),
                typeof(bool),
                typeof(GridSplitterBehavior),
                new FrameworkPropertyMetadata(true, OnIsGridVisibleChanged));

        /// <summary>
        /// The index of the target grid column to toggle visibility on.
        /// </summary>
        public int TargetGridColumnIndex { get; set; }

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseDoubleClick += this.OnPreviewMouseDoubleClick;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseDoubleClick -= this.OnPreviewMouseDoubleClick;
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Does nothing unless the splitter sits directly inside a Grid.
            if (!(this.AssociatedObject?.Parent is Grid grid))
            {
                return;
            }

            // Throws if TargetGridColumnIndex is outside the grid's column range.
            var column = grid.ColumnDefinitions[this.TargetGridColumnIndex];

            // Default width is 400.
            column.Width = column.Width.Value <= 0 ? new GridLength(400) : new GridLength(0);
        }

        private static void OnIsGridVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is GridSplitterBehavior behavior))
            {
                return;
            }

            var grid = behavior.AssociatedObject?.Parent as Grid;
            // An out-of-range index throws here too; a missing parent grid simply returns.
            var target = grid?.ColumnDefinitions[behavior.TargetGridColumnIndex];

            if (target == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // Default width is 400.
                target.Width = new GridLength(400);
            }
            else
            {
                target.Width = new GridLength(0);
            }
        }
    }
}
