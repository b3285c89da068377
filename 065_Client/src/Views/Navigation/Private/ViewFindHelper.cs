/*
 * Finds view models in a tree of ViewItemModel nodes, either by server and database id or by their
 * position among the leaves, and steps from the selected leaf to the leaf beside it. Positions
 * count only nodes without children, walked depth first with each folder's children sorted by
 * LayoutItem.LayoutIndex, while the parent's direct children are walked in their stored order and
 * never count themselves. FindNextView and FindPreviousView get a position from
 * FindSelectedIndexInternal and resolve it through FindItemInternal, which walks in the same
 * order.
 */
using Client.Common;
using Client.Views.Data;
using System.Linq;

namespace Client.Views.Navigation.Private
{
    internal static class ViewFindHelper
    {
        /// <summary>
        /// A depth-first, pre-order walk: each child is tested before its subtree and the first
        /// match wins; null when nothing matches.
        /// </summary>
        public static ViewItemModel FindItem(ViewId viewId, ViewItemModel parent)
        {
            foreach (ViewItemModel child in parent.Children)
            {
                if (child.ViewFrame != null &&
                    child.ViewFrame.Id.Value == viewId.DatabaseId &&
                    child.ViewFrame.ServerId == viewId.ServerId)
                {
                    return child;
                }
                ViewItemModel view = FindItem(viewId, child);
                if (view != null)
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Each FindItemInternal call returns the leaves it passed, so index - start is relative to
        /// the next child; with A holding a0, a1 and B holding b0, index 2 becomes 0 for B and
        /// gives b0, and indexes below zero or past the end give null.
        /// </summary>
        public static ViewItemModel FindItem(int index, ViewItemModel parent)
        {
            int start = 0;
            foreach (ViewItemModel child in parent.Children)
            {
                int added = FindItemInternal(child, index - start, out ViewItemModel item);
                if (item != null)
                {
                    return item;
                }
                start += added;
            }
            return null;
        }

        public static ViewItemModel FindNextView(ViewItemModel parent)
        {
            // Stays null when no leaf is selected; in the example above a1 selected resolves 1 + 1
            // = 2 to b0, and b0 selected gives 3, so null.
            ViewItemModel next = null;
            int offset = 0;
            foreach (ViewItemModel child in parent.Children)
            {
                // Holds the selected leaf's position in this child's subtree, or the subtree's
                // leaf count when nothing there is selected.
                int index = FindSelectedIndexInternal(child, out ViewItemModel selected);
                if (selected != null)
                {
                    // The index is relative to this child's subtree, so the leaves of the earlier
                    // children are added to it.
                    next = FindItem(offset + index + 1, parent);
                }
                else
                {
                    offset += index;
                }
            }
            return next;
        }

        public static ViewItemModel FindPreviousView(ViewItemModel parent)
        {
            ViewItemModel previous = null;
            int offset = 0;
            foreach (ViewItemModel child in parent.Children)
            {
                int index = FindSelectedIndexInternal(child, out ViewItemModel selected);
                if (selected != null)
                {
                    // For the first leaf the target is -1, which never matches, so the result is
                    // null.
                    previous = FindItem(offset + index - 1, parent);
                }
                else
                {
                    offset += index;
                }
            }
            return previous;
        }

        private static int FindSelectedIndexInternal(ViewItemModel parent, out ViewItemModel item)
        {
            item = null;
            int start = 0;
            foreach (ViewItemModel child in parent.Children.OrderBy(c => c.LayoutItem.LayoutIndex))
            {
                if (child.Children.Any())
                {
                    int added = FindSelectedIndexInternal(child, out item);
                    start += added;
                    if (item == null)
                    {
                        continue;
                    }
                    // start now includes the nested position, so this is the selected leaf's
                    // position within this parent.
                    return start;
                }
                if (child.IsSelected)
                {
                    item = child;
                    return start;
                }
                start++;
            }
            // Reached only when nothing is selected, so the leaf count is returned.
            return start;
        }

        private static int FindItemInternal(ViewItemModel parent, int index, out ViewItemModel item)
        {
            item = null;
            int start = 0;
            foreach (ViewItemModel child in parent.Children.OrderBy(c => c.LayoutItem.LayoutIndex))
            {
                if (child.Children.Any())
                {
                    int added = FindItemInternal(child, index - start, out item);
                    start += added;
                    if (item == null)
                    {
                        continue;
                    }
                    return start;
                }
                // A folder never takes a position itself; only its leaves are counted.
                if (index == start)
                {
                    item = child;
                    return start;
                }
                start++;
            }
            return start;
        }
    }
}
