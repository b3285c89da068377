/*
 * Navigation helpers over the ViewBase parent chain. A map item is navigated to, or the tab goes
 * back. A grid cell is expanded by hiding every sibling at each enclosing grid level. The Get
 * methods walk up Parent links looking for views marked IsNavigationStop.
 */
using System.Linq;
using System.Windows;
using Client.Views.Grid;
using Client.Views.Map;
using Client.Views.Map.Cameras;

namespace Client.Views.Navigation.Private.Behaviors
{
    internal static class NavigationHelper
    {
        public static bool NavigateInMap(ViewBase item, NavigationTabViewModel tabViewModel)
        {
            // Selecting the map item that is already the navigated view falls through to GoBack
            // instead of navigating again.
            if (item is MapItemViewBase layoutItem && tabViewModel.NavigatedView != item)
            {
                switch (layoutItem)
                {
                    case CameraMapItemViewModel cameraItem:
                        tabViewModel.Navigate(cameraItem.ViewFrame.Camera, true);
                        break;
                    default:
                        tabViewModel.Navigate(layoutItem.LayoutItem, true);
                        break;
                }

                return true;
            }

            return tabViewModel.GoBack();
        }

        public static bool NavigateInGrid(ViewBase model, ViewBase superParent)
        {
            ViewBase innerParent = GetInner(model, superParent);
            // GetInner returns the outermost navigation stop below superParent; only a stop whose
            // parent is a grid can be expanded.
            if (!(innerParent?.Parent is GridViewModel outerParent))
            {
                return false;
            }

            innerParent.IsExpanded = !innerParent.IsExpanded;
            SetVisibility(outerParent, innerParent, innerParent.IsExpanded ? Visibility.Hidden : Visibility.Visible);
            return true;
        }

        public static void SetVisibility(GridViewModel parent, ViewBase toIgnore, Visibility visibility)
        {
            GridViewModel nextParent;

            // Every sibling except the branch just climbed from changes, and the call repeats one
            // grid level up until the parent is no longer a grid.
            foreach (ViewBase child in parent.Children.Where((c) => c != toIgnore))
            {
                child.Visibility = visibility;
            }

            nextParent = parent.Parent as GridViewModel;
            if (nextParent != null)
            {
                //Next parent
                SetVisibility(nextParent, parent, visibility);
            }
        }

        public static ViewBase GetOuter(ViewBase model)
        {
            ViewBase backViewModel = GetBackViewModelInternal(model);
            // A model with no parent gets itself back from the walk, so GetOuter yields null for
            // the root; when no stop lies above, the root is returned.
            return backViewModel != model ? backViewModel : null;
        }

        public static ViewBase GetInner(ViewBase inner, ViewBase outer) => GetForwardViewModelInternal(inner, outer, null);

        private static ViewBase GetBackViewModelInternal(ViewBase model)
        {
            if (model == null)
            {
                return null;
            }

            if (model.Parent == null)
            {
                return model;
            }

            if (model.Parent.IsNavigationStop)
            {
                return model.Parent;
            }

            return GetBackViewModelInternal(model.Parent);
        }

        private static ViewBase GetForwardViewModelInternal(ViewBase target, ViewBase from, ViewBase forward)
        {
            if (target?.Parent == null || target == from)
            {
                return forward;
            }

            // For M(stop), A, B(stop), S with from S: forward becomes M, stays M at A, becomes B,
            // then S returns B. A chain that never meets from ends at the root without testing it.
            return GetForwardViewModelInternal(target.Parent, from, target.IsNavigationStop ? target : forward);
        }
    }
}
