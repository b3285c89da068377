namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    using System.Windows;

    using Telvonex.Core.Contracts;

    using Client.Views.Data;
    using Client.Views.Navigation.Private;

    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helper methods for modifying and querying the TreeViewSelectionAndNavigationBehavior
    /// </summary>
    public static class TreeViewExtensions
    {
        #region Methods
        /// <summary>
        /// Recurively checks whether an item is a descendent of any of the potential ancessors enumerable provided.
        /// Will return true even if it is a descendent of a descendent to the potential ancestor
        /// </summary>
        /// <param name="item">The descendent</param>
        /// <param name="potentialAncestors">The ancestors</param>
        /// <returns>True if it is a descendent, otherwise False</returns>
        public static bool IsDescendent(this ViewItemModel item, IEnumerable<ViewItemModel> potentialAncestors)
        {
            item.RequiresNotNull(nameof(item));
            potentialAncestors.RequiresNotNull(nameof(potentialAncestors));
            // Checking starts at the parent, so an item is not its own descendant; the loop ends
            // at the item with no parent.
            var current = item.Parent;
            while (true)
            {
                if (current == null)
                {
                    return false;
                }
                if (potentialAncestors.Any(ancestor => ancestor.Equals(current)))
                {
                    return true;
                }
                current = current.Parent;
            }
        }

        /// <summary>
        /// Recursively go tree-structure upwards and set all parents to be expanded.
        /// </summary>
        /// <param name="item">
        /// The item for which parents will be expanded
        /// </param>
        public static void ExpandAncestors(this ViewItemModel item)
        {
            item.RequiresNotNull(nameof(item));
            var parent = item.Parent;
            while (parent != null)
            {
                parent.IsExpanded = true;
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Get all <see cref="MultiSelectableItemBase.IsMultiSelected"/> elements
        /// </summary>        
        public static IEnumerable<ViewItemModel> GetMultiSelectedDescendents(this ViewItemModel item)
        {
            item.RequiresNotNull(nameof(item));
            var items = new List<ViewItemModel>();
            if (item.IsMultiSelected)
            {
                items.Add(item);
            }
            foreach (var childItem in item.Children)
            {
                items.AddRange(childItem.GetMultiSelectedDescendents());
            }

            return items;
        }

        /// <summary>
        /// Iterates tree in depth first mode and sets <see cref="MultiSelectableItemBase.IsMultiSelected"/> to given state
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isSelected">The new <see cref="MultiSelectableItemBase.IsMultiSelected"/> state for all items</param>
        public static void SetMultiSelectDescendents(this ViewItemModel item, bool isSelected)
        {
            item.RequiresNotNull(nameof(item));
            // The item whose layout is the root layout item is never marked selected, even when
            // selecting all.
            item.IsMultiSelected = (item.LayoutItem.GetType() != typeof(RootLayoutItem) && isSelected);
            foreach (var c in item.Children)
            {
                c.SetMultiSelectDescendents(isSelected);
            }
        }

        /// <summary>
        /// Returns true if the <see cref="itemsToMove"/> are allowed to move into <see cref="target"/>
        /// </summary>
        /// <param name="target">The destination</param>
        /// <param name="itemsToMove">The items to move</param>
        /// <returns></returns>
        public static bool CanMoveInto(this ViewItemModel target, IEnumerable<ViewItemModel> itemsToMove)
        {
            // Edit access is checked before the null target check, so an item without edit access
            // rejects the move whatever the target.
            itemsToMove.RequiresNotNull(nameof(itemsToMove));
            
            // Check whether items are allowed to be edit
            if (itemsToMove.Any(item => !item.ViewFrame.HasEditAccess))
            {
                return false;
            }

            // Quick generic checks first
            if (target == null)
            {
                return false;
            }

            var allItemsAreAllowedToMove = true;
            foreach (var itemToMove in itemsToMove)
            {
                // A move is refused if any item's ancestor is also being moved, so an item never
                // moves together with its own ancestor.
                if (itemToMove.IsDescendent(itemsToMove))
                {
                    allItemsAreAllowedToMove = false;
                    break;
                }
            }

            // The target may not be one of the moved items or lie below one, which would put a
            // branch inside itself.
            if (target.IsDescendent(itemsToMove)                 // No moving parents into children
                || itemsToMove.Contains(target)                  // No moving items into themselves
                || !allItemsAreAllowedToMove)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first in-order traversal returns a concatenated enumerable of all layout children layout items.
        /// <remarks>The first item is itself, then children</remarks>
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>All items</returns>
        public static IEnumerable<ViewItemModel> GetItemsDepthFirst(this ViewItemModel item)
        {
            item.RequiresNotNull(nameof(item));
            var itemAndDescendents = new List<ViewItemModel>() { item };

            // Children are visited in layout index order, so the order of this list matches the
            // order shown in the tree. The list is built in full on each call.
            foreach (var child in item.Children.OrderBy(c => c.LayoutItem.LayoutIndex))
            {
                var descendentsOfChild = child.GetItemsDepthFirst();
                itemAndDescendents.AddRange(descendentsOfChild);
            }

            return itemAndDescendents;
        }

        /// <summary>
        /// Depth-first in-order traversal returns a concatenated enumerable of all expanded layout children layout items.
        /// <remarks>The first item is itself, then children</remarks>
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>All items</returns>
        public static IEnumerable<ViewItemModel> GetExpandedItemsDepthFirst(this ViewItemModel item)
        {
            item.RequiresNotNull(nameof(item));
            var itemAndDescendents = new List<ViewItemModel>() { item };

            // A collapsed item is still listed, but its hidden children are skipped, which makes
            // this the order arrow keys move through.
            if (!item.IsExpanded)
            {
                return itemAndDescendents;
            }

            foreach (var child in item.Children.OrderBy(c => c.LayoutItem.LayoutIndex))
            {
                var descendentsOfChild = child.GetExpandedItemsDepthFirst();
                itemAndDescendents.AddRange(descendentsOfChild);
            }

            return itemAndDescendents;
        }

        /// <summary>
        /// The index of the item among its siblings, ordered by layout index
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns></returns>
        public static int GetLayoutIndex(this ViewItemModel item)
        {
            item.RequiresNotNull(nameof(item));
            // A root item has no parent, so this check fails for it; -1 is returned if the item is
            // not among its parent's children.
            item.Parent.RequiresNotNull(nameof(item.Parent));
            var siblingsIncludingThisOrderedAlphabetically = item.Parent.Children.OrderBy(c => c.LayoutItem.LayoutIndex).ToList();
            return siblingsIncludingThisOrderedAlphabetically.IndexOf(item);
        }

        /// <summary>
        /// This method gets mouse position relative to given item.
        /// </summary>
        /// <param name="item">
        /// The item to get mouse position relevant to
        /// </param>
        /// <param name="position">
        /// The position of mouse
        /// </param>  
        /// <returns>
        /// The <see cref="DragOverItemPosition"/>
        /// </returns>
        public static DragOverItemPosition GetModifiedMousePosition(this FrameworkElement item, Point position)
        {
            // Folders split into three zones so items can be dropped into the folder as well as
            // above or below it. For a height of 20, Y below 5 is Top, Y above 15 is Bottom, and Y
            // from 5 to 15 is Middle.
            if ((item.DataContext as ViewItemModel)?.LayoutItem?.ViewFrame is FolderViewFrame)
            {
                //We don't want the middle line to be perfectly at the center so the user can also move views and floating
                //groups around in the nav tree
                var moveWithFolderMargin = 0.25;
                if (position.Y < item.ActualHeight * moveWithFolderMargin)
                {
                    return DragOverItemPosition.Top;
                }
                if (position.Y > item.ActualHeight * (1 - moveWithFolderMargin))
                {
                    return DragOverItemPosition.Bottom;
                }
                return DragOverItemPosition.Middle;
            }
            // Other items only have two zones; the exact middle counts as Bottom.
            if (IsMousePositionInFirstHalf(item, position))
            {
                return DragOverItemPosition.Top;
            }
            return DragOverItemPosition.Bottom;
        }

        /// <summary>
        /// Gets a value that indicates whether mouse position is in first half of the <see cref="item"/>.
        /// The line representation is:  --------|--------, where | represents middle line. Half is split by horizontal line.
        /// </summary>
        /// <param name="item">
        /// The item to get mouse position relevant to
        /// </param>
        /// <param name="position">
        /// The position of mouse
        /// </param>  
        /// <returns>
        /// True - if mouse is in first half, otherwise false
        /// </returns>
        private static bool IsMousePositionInFirstHalf(FrameworkElement item, Point position)
        {
            if (position.Y < item.ActualHeight / 2)
            {
                return true;
            }
            return false;
        }


        #endregion
    }
}
