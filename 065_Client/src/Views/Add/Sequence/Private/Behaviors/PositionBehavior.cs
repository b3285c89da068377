/*
 * Sets the play state of each item in a ListBox bound to an EditSequenceViewModel, based on
 * whether the item's container overlaps the ListBox's visible area. Visible items play, or show a
 * snapshot when they have too many cameras, and hidden items are stopped. OnLoaded hooks the inner
 * ScrollViewer and the view model's Children collection, and OnUnloaded unhooks them. The states
 * are recomputed on load, scroll, size change and collection change, and scroll and size changes
 * also ask the view model to refresh its layout at Render priority.
 */
#nullable disable
namespace Client.Views.Add.Sequence.Private.Behaviors
{
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Common.Extensions;
    using Client.Common.UI.Controls.Streaming.CameraStream;
    using Client.Common.UI.UIHelpers;
    using ViewBase = Client.Views.ViewBase;

    internal class PositionBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// Set on load and cleared on unload. The handlers treat null as "not ready" and return
        /// early.
        /// </summary>
        private ScrollViewer scrollViewer;

        protected override void Initialize()
        {
            base.Initialize();

            this.AssociatedObject.SizeChanged += this.OnSizeChanged;
            this.AssociatedObject.Loaded += this.OnLoaded;
            this.AssociatedObject.Unloaded += this.OnUnloaded;

            // Loaded has already fired for a ListBox that is already on screen, so the load step
            // is run directly.
            if (this.AssociatedObject.IsLoaded)
            {
                this.OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.SizeChanged -= this.OnSizeChanged;
            this.AssociatedObject.Loaded -= this.OnLoaded;
            this.AssociatedObject.Unloaded -= this.OnUnloaded;
            // Releases the ScrollViewer and collection hooks when detaching while still loaded.
            this.OnUnloaded(this, new RoutedEventArgs());
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If no ScrollViewer is found, scroll events are never observed and the size and
            // collection handlers stay inactive.
            this.scrollViewer = DataBindingHelper.FindChild<ScrollViewer>(this.AssociatedObject, null);

            if (this.scrollViewer != null)
            {
                this.scrollViewer.ScrollChanged += this.OnScrollChanged;
            }

            if (this.AssociatedObject.DataContext is EditSequenceViewModel viewModel)
            {
                viewModel.Children.CollectionChanged += this.OnCollectionChanged;
            }

            this.UpdatePlaystate();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.scrollViewer != null)
            {
                this.scrollViewer.ScrollChanged -= this.OnScrollChanged;
            }

            this.scrollViewer = null;

            if (this.AssociatedObject.DataContext is EditSequenceViewModel viewModel)
            {
                viewModel.Children.CollectionChanged -= this.OnCollectionChanged;
            }
        }

        /// <summary>
        /// The panel rectangle starts at the ListBox origin, and each container's bounds are moved
        /// into the same coordinates. Any overlap, even a partial one, counts as visible.
        /// </summary>
        private void UpdatePlaystate()
        {
            var panelRect = new Rect(0, 0, this.AssociatedObject.ActualWidth, this.AssociatedObject.ActualHeight);

            for (var i = 0; i < this.AssociatedObject.Items.Count; ++i)
            {
                // Items with no generated container are skipped and keep their previous state.
                if (this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(i) is not ListBoxItem listBoxItem)
                {
                    continue;
                }

                if (listBoxItem.DataContext is not ViewBase viewModel)
                {
                    continue;
                }

                var itemRect = listBoxItem.TransformToAncestor(this.AssociatedObject).TransformBounds(new Rect(0, 0, listBoxItem.RenderSize.Width, listBoxItem.RenderSize.Height));

                if (panelRect.IntersectsWith(itemRect))
                {
                    // A count equal to SequenceHelper.MaxNumberOfCameras still plays, while one
                    // more camera gives Snapshot. EnsureSnapshot is called in both visible cases.
                    viewModel.PlayState = viewModel.NumberOfCameras <= SequenceHelper.MaxNumberOfCameras ? ViewFramePlayState.Playing : ViewFramePlayState.Snapshot;
                    viewModel.EnsureSnapshot();
                }
                else
                {
                    viewModel.PlayState = ViewFramePlayState.Stopped;
                }
            }
        }

        /// <summary>
        /// Runs later through the dispatcher, so it checks the data context and ScrollViewer again
        /// in case the view was unloaded in between.
        /// </summary>
        private void HandleCollectionChanged()
        {
            if (this.AssociatedObject.DataContext is not EditSequenceViewModel)
            {
                return;
            }

            if (this.scrollViewer == null)
            {
                return;
            }

            this.UpdatePlaystate();

            // Drops keyboard focus from whichever element held it before the ListBox takes focus.
            Keyboard.ClearFocus();

            // Focus ListBox to enable scrolling with mouse/keyboard after collection has changed.
            _ = this.AssociatedObject.Focus();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.AssociatedObject.DataContext is not EditSequenceViewModel vm || this.scrollViewer == null)
            {
                return;
            }

            // Layout is refreshed before play states are computed, at the same priority as the
            // size handler.
            vm.RefreshPositionAndSize(dispatcherPriority: System.Windows.Threading.DispatcherPriority.Render);
            this.UpdatePlaystate();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.AssociatedObject.DataContext is not EditSequenceViewModel vm || this.scrollViewer == null)
            {
                return;
            }

            vm.RefreshPositionAndSize(dispatcherPriority: System.Windows.Threading.DispatcherPriority.Render);
            this.UpdatePlaystate();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ContextIdle sits below Render and Loaded, so pending layout runs first and
            // containers for new items exist when play states are computed. On every thread the
            // handler is queued without blocking.
            if (this.Dispatcher.CheckAccess())
            {
                _ = this.Dispatcher.BeginInvoke(this.HandleCollectionChanged, System.Windows.Threading.DispatcherPriority.ContextIdle);
                return;
            }

            _ = this.Dispatcher.BeginInvoke(this.HandleCollectionChanged, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
