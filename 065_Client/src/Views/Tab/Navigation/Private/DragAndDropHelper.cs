/*
 * Static helpers for drag and drop in the navigation views. Dragged items are read from the drag
 * data and kept only if movable and all under one parent. The pointer's offset within the Border
 * under it is split into four zones. GetParent and GetIndex turn a zone and target into an
 * insertion parent and index, which CanDrop hands to the plugin. The two branch on the same cases
 * and must change together. AutoScrollOnDrag scrolls the nearest scroll viewer whenever the
 * pointer comes near one of its edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Contracts;
using Client.Common.UI;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;

namespace Client.Views.Tab.Navigation.Private
{
    internal static class DragAndDropHelper
    {
        /// <summary>
        /// A pointer within 40 units of an edge scrolls by 10 units on each drag event it arrives
        /// with.
        /// </summary>
        private const double VerticalAutoScrollTolerance = 40;
        private const double VerticalAutoScrollOffset = 10;
        private const double HorizontalAutoScrollTolerance = 40;
        private const double HorizontalAutoScrollOffset = 10;

        public static IReadOnlyList<NavigationItem> GetNavigationItemsData(DragEventArgs e)
        {
            // Items without move access, or without a frame, are left out.
            var items = e.TryGetNavigationItems(out IReadOnlyList<NavigationItem> list)
                ? list.Where(v => v.ViewFrame?.HasMoveAccess ?? false).ToList()
                : new List<NavigationItem>();

            // Items are grouped by parent; if they span more than one parent the whole drag yields
            // an empty list.
            return items.Distinct((left, right) => left.Parent == right.Parent).Count() <= 1
                ? items
                : new List<NavigationItem>();
        }

        public static bool CanDrop(INavigationGroupPlugin plugin, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items)
        {
            // An empty list or a null plugin both give false.
            return items.Any() && plugin?.CanDrop(parent, index, items) == true;
        }

        public static int GetIndex(DropPosition pos, NavigationItem parent, NavigationItem target, bool isTreeMode)
        {
            Parameter.RequiresNotNull(parent);
            Parameter.RequiresNotNull(target);

            // Mirrors GetParent: a middle drop on a folder, or After on an expanded non-empty
            // folder in tree mode, inserts at index 0 inside it.
            switch (pos)
            {
                case DropPosition.MiddleBefore when target.ViewFrame is FolderViewFrame:
                case DropPosition.MiddleAfter when target.ViewFrame is FolderViewFrame:
                    return 0;
                case DropPosition.After when isTreeMode && target.ViewFrame is FolderViewFrame && target.IsExpanded && target.Children.Any():
                    return 0;
                case DropPosition.MiddleBefore:
                case DropPosition.Before:
                    // Before, or the upper middle of a non-folder, takes the target's own index,
                    // pushing the target down.
                    return target.LayoutItem.LayoutIndex;
                case DropPosition.MiddleAfter:
                    break;

                case DropPosition.After:
                    // In tree mode, After on the last child of a non-root parent inserts behind
                    // that parent, one level up: a parent at index 3 gives 4.
                    if (isTreeMode && target.IsLastChild && !target.Parent.IsRoot)
                    {
                        return target.Parent.LayoutItem.LayoutIndex + 1;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(pos), pos, null);
            }

            // Otherwise the item lands just behind the target: LayoutIndex 5 gives 6.
            return target.LayoutItem.LayoutIndex + 1;
        }

        /// <summary>
        /// A coordinate at or below zero on the active telvonex counts as before.
        /// </summary>
        public static bool IsBeforePosition(Point pos, bool isHorizontal)
        {
            // && binds tighter than ||, so only the coordinate of the active axis is checked.
            return isHorizontal && pos.X <= 0 || !isHorizontal && pos.Y <= 0;
        }

        public static DropPosition GetDropPosition(this DragEventArgs e, bool isHorizontal)
        {
            // Positions are measured against the Border under the pointer, or the nearest Border
            // above the element that was hit.
            var border = e.OriginalSource as Border ?? ((DependencyObject)e.OriginalSource).FindParent<Border>();
            Point pos = e.GetPosition(border);

            // Only the layout's axis matters: X and width when horizontal, Y and height otherwise.
            return GetDropPosition(isHorizontal ? pos.X : pos.Y,
                isHorizontal ? border.ActualWidth : border.ActualHeight);
        }

        public static NavigationItem GetParent(DropPosition pos, NavigationItem target, bool isTreeMode)
        {
            // With no target there is no parent.
            if (target == null)
            {
                return null;
            }

            switch (pos)
            {
                case DropPosition.MiddleBefore when target.ViewFrame is FolderViewFrame:
                case DropPosition.MiddleAfter when target.ViewFrame is FolderViewFrame:
                    return target;
                case DropPosition.After when isTreeMode && target.ViewFrame is FolderViewFrame && target.IsExpanded && target.Children.Any():
                    return target;
                case DropPosition.MiddleBefore:
                case DropPosition.MiddleAfter:
                case DropPosition.Before:
                    return target.Parent;

                case DropPosition.After:
                    if (isTreeMode && target.IsLastChild && !target.Parent.IsRoot)
                    {
                        return target.Parent.Parent;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(pos), pos, null);
            }

            // Remaining cases make the item a sibling of the target.
            return target.Parent;
        }

        public static DropPosition GetDropPosition(double pos, double size)
        {
            // Quarter thresholds: for size 40 the cut-offs are 10, 20 and 30, so pos 5 is Before,
            // 15 MiddleBefore, 25 MiddleAfter and 30 After.
            double positionBefore = size * 0.25;
            double positionAfter = size * 0.75;
            double positionMiddle = size / 2.0;

            if (pos < positionBefore)
            {
                return DropPosition.Before;
            }

            if (pos < positionMiddle)
            {
                return DropPosition.MiddleBefore;
            }

            if (pos < positionAfter)
            {
                return DropPosition.MiddleAfter;
            }

            return DropPosition.After;
        }

        public static void AutoScrollOnDrag(this ItemsControl control, DragEventArgs e)
        {
            // Looks inside the control first, then among its ancestors; without a scroll viewer
            // nothing happens.
            var scrollViewer = control.FindVisualChild<ScrollViewer>() ?? control.FindVisualParent<ScrollViewer>();
            if (scrollViewer == null)
            {
                return;
            }

            double pos = e.GetPosition(scrollViewer).Y;
            // Vertical and horizontal checks are independent, so near a corner both axes scroll.
            if (pos < VerticalAutoScrollTolerance)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - VerticalAutoScrollOffset);
            }
            else if (pos > scrollViewer.ActualHeight - VerticalAutoScrollTolerance)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + VerticalAutoScrollOffset);
            }

            pos = e.GetPosition(scrollViewer).X;
            if (pos < HorizontalAutoScrollTolerance)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - HorizontalAutoScrollOffset);
            }
            else if (pos > scrollViewer.ActualWidth - HorizontalAutoScrollTolerance)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + HorizontalAutoScrollOffset);
            }
        }
    }
}
