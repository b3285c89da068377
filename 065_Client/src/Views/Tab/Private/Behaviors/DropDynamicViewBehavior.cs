/*
 * Handles drops of two or more navigation items onto a tab element by turning them into one layout
 * item and navigating the tab's view model to it. Drag enter shows the DragOverModel overlay over
 * the whole associated element, and drag leave and drop collapse it. Drag enter and drag over
 * refuse the drop when every dragged item sits in a folder frame. Each handler first checks the
 * tab's navigation configuration and ignores drags of a single item. Handlers are attached in
 * Initialize and detached in Uninitialize.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Views.Tab.Navigation;
using System.Linq;
using System.Windows;

namespace Client.Views.Tab.Private.Behaviors
{
    /// <summary>
    /// Behavior that enables drag and drop of multiple connections into a dynamic view 
    /// assigning each connection to a view frame
    /// </summary>
    public class DropDynamicViewBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty DragOverModelProperty =
            DependencyProperty.Register(nameof(DragOverModel), typeof(DragOverModel), typeof(DropDynamicViewBehavior));

        /// <summary>
        ///      <see cref="DragOverModel" /> model used to display an overlay 
        ///      of where a view will be dragged
        /// </summary>
        public DragOverModel DragOverModel
        {
            get => (DragOverModel)GetValue(DragOverModelProperty);
            set => SetValue(DragOverModelProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Drop += OnDrop;
            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.DragEnter += OnDragEnter;
            AssociatedObject.DragLeave += OnDragLeave;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Drop -= OnDrop;
            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.DragEnter -= OnDragEnter;
            AssociatedObject.DragLeave -= OnDragLeave;
        }

        /// <returns>true if drop operation is enabled, false otherwise</returns>
        private bool IsEnabled()
        {
            // Drops are accepted only when the data context is a NavigationTabViewModelBase whose
            // configuration has both drop-replace and view navigation switched on; any other case
            // disables all four handlers.
            var viewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
            var configuration = viewModel?.NavigationConfiguration;

            if (configuration == null)
                return false;
            else
                return configuration.IsDropReplaceEnabled && configuration.IsViewNavigationEnabled;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The checks short-circuit in order, so navigation items are only extracted once the
            // source is set and the tab allows drops.
            if (e.Source == null ||
                !IsEnabled() ||
                !e.TryGetNavigationItems(out var views) ||
                views.Count <= 1) // we use DropReplaceBehaviour for single item drop
                return;

            // The data context is read again because IsEnabled returns only a bool; if the type
            // does not match, the event is logged and left unhandled.
            if (!(AssociatedObject.DataContext is NavigationTabViewModelBase viewModel))
            {
                Log.Info($"Associated object data context is null or not of type: {typeof(NavigationTabViewModelBase).Name}", nameof(OnDrop));
                return;
            }
            e.Handled = true;
            if (DragOverModel != null)
                DragOverModel.Visibility = Visibility.Collapsed;

            // This can be null when every dragged item is a group frame. In that case nothing is
            // navigated, although the event is already marked handled.
            LayoutItem layoutItem = CreateLayoutItemFromViews(views);

            if (layoutItem != null)
            {
                // The task is not awaited, so ClearNavigation may run before navigation has
                // finished.
                viewModel.NavigateAsync(layoutItem).CrashOnFaulted();
                viewModel.NavigationViewModel.ClearNavigation();
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (!IsEnabled() ||
                !e.TryGetNavigationItems(out var views) ||
                views.Count <= 1) // we use DropReplaceBehaviour for single item drop
                return;

            // Example: two folder items are refused here and no overlay is shown, while one folder
            // item plus one camera item passes on to the overlay code.
            if (views.All(v => v.ViewFrame is FolderViewFrame))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // PointToScreen needs the element to be connected to a presentation source, so
            // unloaded elements are skipped.
            if (AssociatedObject == null || !AssociatedObject.IsLoaded)
                return;

            // The round trip maps the element's own origin back into its own coordinates, so the
            // overlay starts at the element's top-left and covers all of it.
            var topLeftScreen = AssociatedObject.PointToScreen(default);
            var point = AssociatedObject.PointFromScreen(topLeftScreen);

            DragOverModel.Height = AssociatedObject.ActualHeight;
            DragOverModel.Width = AssociatedObject.ActualWidth;
            DragOverModel.Left = point.X;
            DragOverModel.Top = point.Y;
            DragOverModel.Visibility = Visibility.Visible;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // This only refuses a drag in which every item is a folder frame, which repeats the
            // check in OnDragEnter on each drag-over event. Mixed selections pass through
            // unchanged.
            if (!IsEnabled() ||
                !e.TryGetNavigationItems(out var views) ||
                views.Count <= 1 || // we use DropReplaceBehaviour for single item drop
                !views.All(v => v.ViewFrame is FolderViewFrame))
                return;

            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            if (!IsEnabled() ||
                !e.TryGetNavigationItems(out var views) ||
                views.Count <= 1) // we use DropReplaceBehaviour for single item drop
                return;

            if (DragOverModel != null)
                DragOverModel.Visibility = Visibility.Collapsed;
        }

        private static LayoutItem CreateLayoutItemFromViews(System.Collections.Generic.IEnumerable<NavigationItem> views)
        {
            // Group frames are dropped, but items with a null ViewFrame are kept because a null
            // type never equals GroupViewFrame. Example: [group, camera, camera] yields two
            // frames.
            var viewList = views.Where(v => v.ViewFrame?.GetType() != typeof(GroupViewFrame)).ToList();
            if (!viewList.Any())
                return null;
            // The server id comes from the first remaining item's layout item.
            return ViewFrameCreator.CreateLayoutItem(viewList.First().LayoutItem.ServerId, viewList.Select(v => v.ViewFrame).ToList());
        }
    }
}
