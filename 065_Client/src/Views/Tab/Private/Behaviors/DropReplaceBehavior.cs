/*
 * Lets a dragged camera or view replace the view under the pointer in a tab. The preview drag-over
 * handler resolves the target view model from the element under the pointer and checks whether the
 * drop is allowed. It then places the DragOverModel overlay over the target's element and switches
 * the dragging grid on web views. The drop handler resolves the same target and executes
 * ReplaceCommand with a ReplaceData, and drag leave hides the overlay. Two fields carry state from
 * one drag event to the next: the last web view dragged over, and a flag that decides whether a
 * leave hides that view's grid.
 */
using Client.Common.UI.UIHelpers;
using Client.Views.HotSpot;
using Client.Views.Map;
using Client.Views.Sequence;
using Client.Views.Status;
using Client.Views.Web;
using System.Windows;
using System.Windows.Input;

namespace Client.Views.Tab.Private.Behaviors
{
    /// <summary>
    /// Behavior that enables drag and drop of camera to replace existing views.
    /// </summary>
    internal class DropReplaceBehavior : Telvonex.UI.Mvvm.BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// ReplaceCommand receives a ReplaceData built from the target and the event. When the
        /// command is null, a valid drop is still marked handled but nothing runs.
        /// </summary>
        private static readonly DependencyProperty ReplaceCommandProperty =
            DependencyProperty.Register(nameof(ReplaceCommand), typeof(ICommand), typeof(DropReplaceBehavior));
        private static readonly DependencyProperty DragOverModelProperty =
            DependencyProperty.Register(nameof(DragOverModel), typeof(DragOverModel), typeof(DropReplaceBehavior));
        /// <summary>
        /// This is set to false whenever drag-over turns a web view's grid on. The first leave on a
        /// web view then only sets it back to true, and a later leave hides the grid.
        /// </summary>
        private bool hideDraggingGridOnLeave;
        /// <summary>
        /// This holds the last web view chosen as a target, so its grid can be switched off once
        /// the pointer moves to a different target.
        /// </summary>
        private ViewBase lastDraggedOverWebView;

        public ICommand ReplaceCommand
        {
            get => (ICommand)GetValue(ReplaceCommandProperty);
            set => SetValue(ReplaceCommandProperty, value);
        }

        /// <summary>
        ///      <see cref="DragOverModel" /> model used to display an overlay 
        ///      of where a camera/view will be dragged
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
            AssociatedObject.PreviewDragOver += OnDragOver;
            AssociatedObject.DragLeave += OnDragLeave;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Drop -= OnDrop;
            AssociatedObject.PreviewDragOver -= OnDragOver;
            AssociatedObject.DragLeave -= OnDragLeave;
        }

        private static bool TryGetTarget(DragEventArgs e, out ViewBase model)
        {
            // The search walks up from the element under the pointer to the nearest data context
            // of type ViewBase.
            model = DataBindingHelper.FindDataContextParent<ViewBase>(e.OriginalSource as DependencyObject);

            // Map items are never replace targets, and a hot spot is returned as it is.
            if (model == null || model is MapItemViewBase)
                return false;
            if (model is HotSpotViewModel)
                return true;
            // A view that is not a navigation stop, other than a status view, is swapped for its
            // outer view. If that view's parent is a hot spot, the hot spot is used instead.
            if (!model.IsNavigationStop && !(model is StatusViewModel))
            {
                model = NavigationHelper.GetOuter(model);
            }
            if (model?.Parent is HotSpotViewModel)
            {
                model = model.Parent;
            }
            // A SequenceViewModel ancestor at any depth wins, so dropping onto a view inside a
            // sequence replaces the whole sequence.
            var parentSequence = GetParentSequence(model);
            if (parentSequence != null)
            {
                model = parentSequence;
            }

            return true;
        }

        /// <returns>true if replace operation is enabled, false otherwise</returns>
        private bool IsEnabled()
        {
            var viewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
            // Only the drop-replace flag is checked here; the view-navigation flag is checked in
            // IsValidReplace.
            return viewModel?.NavigationConfiguration.IsDropReplaceEnabled ?? false;
        }

        private bool IsValidReplace(ReplaceData data)
        {
            if (!data.IsValid())
                return false;
            var viewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
            var configuration = viewModel?.NavigationConfiguration;
            if (configuration == null)
                return false;

            // With view navigation off, only camera data may replace. Example: dragging a view is
            // refused, while dragging a camera is allowed.
            return configuration.IsViewNavigationEnabled || data.IsCamera;
        }

        /// <summary>
        /// This climbs the Parent chain recursively and returns null once it passes the root
        /// without finding a sequence.
        /// </summary>
        private static ViewBase GetParentSequence(ViewBase model)
        {
            if (model == null)
                return null;

            if (model.Parent is SequenceViewModel)
                return model.Parent;

            return GetParentSequence(model.Parent);
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            if (!IsEnabled())
                return;

            if (DragOverModel != null)
                DragOverModel.Visibility = Visibility.Collapsed;

            // The target is resolved again from the leave event's source, so the grid logic only
            // runs when the pointer leaves over a web view.
            if (TryGetTarget(e, out var target) &&
                target is WebViewModelBase webView)
            {
                if (hideDraggingGridOnLeave)
                {
                    webView.IsShowingDraggingGrid = false;
                }
                hideDraggingGridOnLeave = true;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (!IsEnabled())
                return;

            if (DragOverModel != null)
                DragOverModel.Visibility = Visibility.Collapsed;

            if (!TryGetTarget(e, out var target))
                return;

            // The event is marked handled before the validity check, so an invalid drop is
            // consumed with the overlay already collapsed.
            e.Handled = true;

            var data = new ReplaceData(target, e);
            if (!IsValidReplace(data))
                return;

            ReplaceCommand?.Execute(data);

            // The web view's dragging grid is cleared after the command has run.
            if (target is WebViewModelBase webView)
            {
                webView.IsShowingDraggingGrid = false;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (!IsEnabled())
                return;

            if (!TryGetTarget(e, out var target))
                return;

            var data = new ReplaceData(target, e);

            // When there is no replace data, the event is left alone so other handlers can decide
            // the drop effect.
            if (!data.HasData())
                return;

            // Data that is present but not allowed is refused explicitly.
            if (!IsValidReplace(data))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            if (!(target.View?.Element is FrameworkElement element))
                return;

            if (!element.IsLoaded)
                return;

            // The target element's origin is converted into AssociatedObject coordinates, so the
            // overlay covers only the hovered view and not the whole tab.
            var topLeftScreen = element.PointToScreen(default);
            var point = AssociatedObject.PointFromScreen(topLeftScreen);

            DragOverModel.Height = element.ActualHeight;
            DragOverModel.Width = element.ActualWidth;
            DragOverModel.Left = point.X;
            DragOverModel.Top = point.Y;
            DragOverModel.Visibility = Visibility.Visible;

            // Moving from one web view to another target switches off the grid on the previous web
            // view.
            if (lastDraggedOverWebView != target && lastDraggedOverWebView is WebViewModelBase lastWebView)
            {
                lastWebView.IsShowingDraggingGrid = false;
            }

            if (!(target is WebViewModelBase draggedOverWebView))
                return;

            // This field is updated only for web view targets. A non-web target leaves it pointing
            // at the earlier web view, whose grid has already been switched off.
            lastDraggedOverWebView = target;
            if (!draggedOverWebView.IsShowingDraggingGrid)
            {
                draggedOverWebView.IsShowingDraggingGrid = true;
                hideDraggingGridOnLeave = false;
            }
        }
    }
}
