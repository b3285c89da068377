/*
 * Moves navigation through a tree of view models linked by Parent. It opens map items in a tab,
 * expands or collapses a cell inside nested grids, and finds the navigation stops above or below a
 * view. Expanding a cell hides its siblings in its own grid and in each grid above it, and
 * collapsing shows them again. A hotspot between a cell and its grid is treated as the cell.
 */
using System.Linq;
using System.Windows;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Views.Grid;
using Client.Views.HotSpot;
using Client.Views.Map;
using Client.Views.Map.Cameras;

namespace Client.Views.Tab.Private
{
    internal static class NavigationHelper
    {
        /// <summary>
        /// Returns true after navigating to a map item that is not already the tab's view; any
        /// other case asks the tab to go back and returns the tab's answer.
        /// </summary>
        public static bool NavigateInMap(ViewBase item, NavigationTabViewModelBase tab)
        {
            if (item is MapItemViewBase mapItem && tab.NavigatedView != item)
            {
                MapViewModel parent = (MapViewModel)mapItem.Parent;
                var selectedItems = parent.Children.Where(m => m.IsSelected).ToList();
                if (selectedItems.Count > 1)
                {
                    // When more than one map item is selected, their frames are combined into one
                    // layout item for the map's server, so the whole selection opens together.
                    var frame = ViewFrameCreator.CreateLayoutItem(parent.ViewFrame.ServerId, selectedItems.Select(c => c.ViewFrame).ToList());
                    tab.NavigateAsync(frame, true).CrashOnFaulted();
                }
                else if (mapItem is CameraMapItemViewModel cameraItem)
                {
                    tab.NavigateAsync(cameraItem.ViewFrame.Camera, true).CrashOnFaulted();
                }
                else
                {
                    tab.NavigateAsync(mapItem.LayoutItem, true).CrashOnFaulted();
                }

                return true;
            }

            return tab.GoBack();
        }

        /// <summary>
        /// Toggles the outermost navigation stop between model and superParent; returns false when
        /// there is none or when it does not sit in a grid.
        /// </summary>
        public static bool NavigateInGrid(ViewBase model, ViewBase superParent)
        {
            ViewBase inner = GetInner(model, superParent);
            ViewBase parent = inner?.Parent;
            ViewBase toIgnore = inner;
            if (parent is HotSpotViewModel)
            {
                toIgnore = parent;
                // A hotspot wrapping the cell is stepped over and kept out of the visibility
                // change, so the grid above the hotspot becomes the target.
                parent = inner.Parent?.Parent;
            }

            if (!(parent is GridViewModel targetGrid))
            {
                return false;
            }

            inner.IsExpanded = !inner.IsExpanded;
            SetVisibility(targetGrid, toIgnore, inner.IsExpanded ? Visibility.Hidden : Visibility.Visible);
            return true;
        }

        /// <summary>
        /// Only containers can go back. The first expanded descendant is handed to NavigateInGrid,
        /// which toggles the outermost navigation stop between that descendant and the container.
        /// </summary>
        public static bool NavigateBack(ViewBase navigatedView)
        {
            if (!(navigatedView is ContainerViewBase _))
            {
                return false;
            }

            ViewBase child = GetExpandedChild(navigatedView);
            if (child == null)
            {
                return false;
            }

            return NavigateInGrid(child, navigatedView);
        }

        /// <summary>
        /// Applies the visibility to every child except toIgnore. It then repeats one level up with
        /// this grid as the ignored child, steps over a hotspot, and stops at the first ancestor
        /// that is not a grid.
        /// </summary>
        public static void SetVisibility(GridViewModel parent, ViewBase toIgnore, Visibility visibility)
        {
            foreach (ViewBase child in parent.Children.Where(c => c != toIgnore))
            {
                child.Visibility = visibility;
            }

            // Go up in hierarchy
            ViewBase p = parent.Parent;
            toIgnore = parent;
            if (p is HotSpotViewModel hsParent)
            {
                p = hsParent.Parent;
                toIgnore = hsParent;
            }

            if (p is GridViewModel grid)
            {
                SetVisibility(grid, toIgnore, visibility);
            }
        }

        public static ViewBase GetOuter(ViewBase model)
        {
            ViewBase result = GetBackViewModelInternal(model);
            // A null model, or a model with no parent, gives back model itself, and that case is
            // turned into null.
            return result != model ? result : null;
        }

        public static ViewBase GetInner(ViewBase inner, ViewBase outer)
        {
            return GetForwardViewModelInternal(inner, outer, null);
        }

        public static ViewBase GetExpandedChild(ViewBase view)
        {
            if (view is HotSpotViewModel hotspot)
            {
                view = hotspot.CurrentViewModel;
            }

            if (view == null)
            {
                return null;
            }

            if (!(view is ContainerViewBase container))
            {
                return view.IsExpanded ? view : null;
            }

            // Descendants are searched before the container's own flag, in child order, so the
            // deepest expanded view on the first expanded branch wins.
            ViewBase child = container.Children.Select(GetExpandedChild).FirstOrDefault(v => v != null);

            return child ?? (view.IsExpanded ? view : null);
        }

        /// <summary>
        /// Returns the nearest ancestor that is a navigation stop, or the root when there is none;
        /// the starting view itself is never checked.
        /// </summary>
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

        /// <summary>
        /// Climbs from target toward from and remembers the last navigation stop it passed. For
        /// example, with A (a stop) under B, B under C (a stop) and C under from, the result is C.
        /// Neither from nor the tree's root is ever returned.
        /// </summary>
        private static ViewBase GetForwardViewModelInternal(ViewBase target, ViewBase from, ViewBase forward)
        {
            if (target?.Parent == null || target == from)
            {
                return forward;
            }

            return GetForwardViewModelInternal(target.Parent, from, target.IsNavigationStop ? target : forward);
        }
    }
}
