/*
 * Lets tiles and navigation items be dropped onto the tiles of the navigated grid view. DragOver
 * and Drop both use TryGetTarget to resolve the pointer to the tile directly under NavigatedView,
 * then build a ReplaceData and run the same checks on it. DragOver turns a refusal into a no-drop
 * effect, and otherwise places and sizes the DragOverModel highlight over the target tile or over
 * the best-fit area of a default grid. Drop hides that highlight and runs ReplaceCommand. When the
 * data is not valid replacement data, Drop instead adds the dragged navigation items to the tab's
 * view model.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Map;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Client.Views.Add.Grid.Private.Behaviors
{
    internal class DropReplaceBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The command is executed with the ReplaceData built in OnDrop as its parameter.
        /// </summary>
        private static readonly DependencyProperty ReplaceCommandProperty = DependencyProperty.Register(nameof(ReplaceCommand), typeof(ICommand), typeof(DropReplaceBehavior)); // ReplaceData
        private static readonly DependencyProperty DragOverModelProperty = DependencyProperty.Register(nameof(DragOverModel), typeof(DragOverModel), typeof(DropReplaceBehavior));
        /// <summary>
        /// Registered to bind two-way by default, so a binding with no Mode still writes back. Here
        /// it is only read, as the size wanted when the target is a default grid.
        /// </summary>
        private static readonly DependencyProperty RequestedSizeProperty = DependencyProperty.Register(nameof(RequestedSize), typeof(Size), typeof(DropReplaceBehavior), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        private static readonly DependencyProperty NavigatedViewProperty = DependencyProperty.Register(nameof(NavigatedView), typeof(ViewBase), typeof(DropReplaceBehavior));
        private static readonly DependencyProperty SelectedTemplateProperty = DependencyProperty.Register(nameof(SelectedTemplate), typeof(GridConfigurationViewModel), typeof(DropReplaceBehavior));

        public ICommand ReplaceCommand
        {
            get => (ICommand)GetValue(ReplaceCommandProperty);
            set => SetValue(ReplaceCommandProperty, value);
        }

        public DragOverModel DragOverModel
        {
            get => (DragOverModel)GetValue(DragOverModelProperty);
            set => SetValue(DragOverModelProperty, value);
        }

        public Size RequestedSize
        {
            get => (Size)GetValue(RequestedSizeProperty);
            set => SetValue(RequestedSizeProperty, value);
        }

        public ViewBase NavigatedView
        {
            get => (ViewBase)GetValue(NavigatedViewProperty);
            set => SetValue(NavigatedViewProperty, value);
        }

        public GridConfigurationViewModel SelectedTemplate
        {
            get => (GridConfigurationViewModel)GetValue(SelectedTemplateProperty);
            set => SetValue(SelectedTemplateProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Drop += OnDrop;
            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.DragLeave += OnDragLeave;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Drop -= OnDrop;
            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.DragLeave -= OnDragLeave;
        }

        /// <summary>
        /// Starts from the ViewBase data context of the element under the pointer and climbs Parent
        /// links. For a tile C in sub-grid B under NavigatedView, the result is B. Map items are
        /// refused at once.
        /// </summary>
        private bool TryGetTarget(DragEventArgs e, out ViewBase model)
        {
            model = DataBindingHelper.FindDataContextParent<ViewBase>(e.OriginalSource as DependencyObject);
            if (model == null || model is MapItemViewBase)
            {
                return false;
            }
            // Stops at the first ancestor whose parent is NavigatedView, or at a view with no
            // parent.
            while (model?.Parent != null && model.Parent != NavigatedView)
            {
                model = model?.Parent;
            }
            // Is false when the climb ended at a root that is not under NavigatedView.
            return model?.Parent == NavigatedView;
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            if (DragOverModel != null)
            {
                DragOverModel.Visibility = Visibility.Hidden;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The highlight is hidden before any check, so a refused drop also clears it.
            if (DragOverModel != null)
            {
                DragOverModel.Visibility = Visibility.Hidden;
            }
            if (!TryGetTarget(e, out var target))
            {
                return;
            }
            if (NavigatedView is not GridViewModel view)
            {
                return;
            }

            var d = new ReplaceData(target, e);
            // A true result here ends the drop without marking the event handled.
            if (d.CheckForCircularReferences(NavigatedView.ViewFrame))
            {
                return;
            }
            // Invalid replacement data may still carry navigation items; these are added to the
            // tab when its DataContext is an AddGridTabViewModel, and the event counts as handled
            // either way.
            if (!d.IsValid())
            {
                if (e.TryGetNavigationItems(out IReadOnlyList<NavigationItem> items))
                {
                    (AssociatedObject.DataContext as AddGridTabViewModel)?.AddItems(items);
                }
                e.Handled = true;
                return;
            }
            // For a default-grid target, the replacement is given the best-fit cell size among the
            // grid's children, the selected template and RequestedSize.
            if (GridHelper.IsDefaultGrid(target))
            {
                d.ForcedSize = GridHelper.FindBestSize(view.Children, SelectedTemplate, target, RequestedSize, false);
            }

            // The event is marked handled even when no command is bound.
            ReplaceCommand?.Execute(d);
            e.Handled = true;
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // With no target the event is handled but Effects is left as it is.
            if (!TryGetTarget(e, out var target))
            {
                e.Handled = true;
                return;
            }

            if (NavigatedView is not GridViewModel view)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // Map items are always refused as a drop onto this grid.
            if (e.TryGetMapItems(out _))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            var dto = new ReplaceData(target, e);
            if (dto.CheckForCircularReferences(NavigatedView.ViewFrame))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            if (!dto.IsValid())
            {
                // Navigation items leave Effects and Handled untouched so that the drop still
                // arrives and OnDrop can add them.
                if (e.TryGetNavigationItems(out _))
                {
                    return;
                }

                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // The highlight math needs both elements loaded; otherwise the highlight keeps its
            // last state.
            if (target.View?.Element is not FrameworkElement element || !element.IsLoaded ||
                NavigatedView.View.Element is not FrameworkElement window || !window.IsLoaded)
            {
                return;
            }

            // With a window of 1200×800, a 12×8 frame and a best size of 3 wide by 2 high, the
            // highlight is 1200·3/12 = 300 wide and 800·2/8 = 200 high.
            if (!RequestedSize.IsEmpty && target.LayoutItem is GridLayoutItem && GridHelper.IsDefaultGrid(target))
            {
                var size = GridHelper.FindBestSize(view.Children, SelectedTemplate, target, RequestedSize, false);
                // No best size means the requested size does not fit, so the drop is refused.
                if (size == null)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                DragOverModel.Height = (window.ActualHeight * size.Value.Height) / view.ViewFrame.RowCount;
                DragOverModel.Width = (window.ActualWidth * size.Value.Width) / view.ViewFrame.ColumnCount;
            }
            else
            {
                // Any other target is highlighted at the tile's own rendered size.
                DragOverModel.Height = element.ActualHeight;
                DragOverModel.Width = element.ActualWidth;
            }

            // Maps the tile's origin through screen coordinates into the window, because the
            // highlight is positioned relative to the window element.
            var p = element.PointToScreen(new Point());
            var p1 = window.PointFromScreen(p);
            DragOverModel.Left = p1.X;
            DragOverModel.Top = p1.Y;
            DragOverModel.Visibility = Visibility.Visible;
        }
    }
}
