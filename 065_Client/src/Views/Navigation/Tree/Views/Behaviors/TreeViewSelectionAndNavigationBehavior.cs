namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.UIHelpers;

    #endregion

    /// <summary>
    /// Tree view with extended navigation capabilities for Ctrl+A and Shift+Arrow key
    /// </summary>
    public class TreeViewSelectionAndNavigationBehavior: BehaviorBase<TreeView>
    {
        #region Fields
        /// <summary>
        /// The last item moved to by keyboard navigation
        /// </summary>
        private ViewItemModel currentItem;

        /// <summary>
        /// The item from which the last CTRL+SELECTION started from. 
        /// Used to determine range of items that are to be selected by a shift, even after ctrl selections
        /// </summary>
        private ViewItemModel lastShiftStartingItem;

        /// <summary>
        /// Keyboard navigation with shift can NOT rely on flushed <see cref="ViewItemModel.IsSelected"/> properties,
        /// since the user can move away from the selected items. After pressing a DOWN or UP arrow the selected items gets 
        /// flushed, and no longer updated.
        /// </summary>
        private bool isShiftMovementsOnGoing;
        #endregion

        #region Operations
        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseRightButtonDown += this.OnPreviewMouseRightButtonDown;
            this.AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
            this.AssociatedObject.MouseDoubleClick += this.OnMouseDoubleClick;
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseRightButtonDown -= this.OnPreviewMouseRightButtonDown;
            this.AssociatedObject.PreviewKeyDown -= this.OnPreviewKeyDown;
            this.AssociatedObject.MouseDoubleClick -= this.OnMouseDoubleClick;
        }

        /// <summary>
        /// OnPreviewKeyDown event handler
        /// </summary>
        /// <param name="sender">
        ///  Event sender
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        /// See Also: <see cref="TreeView.PreviewKeyDown"/>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The handler does nothing unless the tree's data context is the navigation view
            // model.
            var vms = this.GetViewModels(e);
            var viewModel = vms?.ViewNavigationViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Ctrl+A is checked before the arrow keys, so select-all works no matter which item
            // has focus.
            if (IsCtrlDown() && e.Key == Key.A)
            {
                viewModel.SelectAll();
                return;
            }

            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }

            // Shift takes priority, so Ctrl+Shift+arrow extends the selection; Ctrl+arrow alone
            // does nothing here.
            if (IsShiftDown())
            {
                this.KeySelection(viewModel, e);
                return;
            }
            if (!IsShiftDown() && !IsCtrlDown())
            {
                this.KeyNavigation(viewModel, e);
            }
        }

        /// <summary>
        /// The tree view PreviewMouseLeftButtonDown event handler
        /// </summary>
        /// <param name="sender">
        /// The event originator
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        /// See Also: <see cref="TreeView.PreviewMouseLeftButtonDown"/>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Plain left clicks are handled on button up, so this handler only deals with Ctrl and
            // Shift clicks.
            if (!IsCtrlDown() && !IsShiftDown())
            {
                return;
            }
            var vms = this.GetViewModels(e);
            var viewModel = vms?.ViewNavigationViewModel;
            var clickedItem = vms?.ViewItemViewModel;
            if (viewModel == null || clickedItem == null)
            {
                return;
            }
            if (IsShiftDown())
            {
                // The range is computed before clearing, because it may take its start point from
                // the selection that is about to be cleared.
                var itemsInSelectionRange = this.GetItemsFromLastShiftStartingPoint(clickedItem, viewModel);
                viewModel.UnSelectAll();
                // A null range means the clicked item and the start item are in different trees;
                // the selection stays cleared.
                if (itemsInSelectionRange == null)
                {
                    return;
                }

                viewModel.SetSelection(itemsInSelectionRange, true);
                // The clicked item becomes the current end for Shift+arrow, while the start item
                // is kept so the next Shift click is measured from the same point.
                this.currentItem = clickedItem;
                this.isShiftMovementsOnGoing = true;
                return;
            }
            if (IsCtrlDown())
            {
                // Ctrl toggles the clicked item and makes it the start point for later Shift
                // ranges.
                viewModel.SetSelection(clickedItem, !clickedItem.IsMultiSelected);
                this.lastShiftStartingItem = this.currentItem = clickedItem;
                this.isShiftMovementsOnGoing = false;
            }
        }

        /// <summary>
        /// This removes all previous selections to ensure that it is possible to show a context menu 
        /// for just one item without affecting the selection state of the rest of the tree.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsCtrlDown() || IsShiftDown())
            {
                return;
            }

            var vms = this.GetViewModels(e);
            var viewModel = vms?.ViewNavigationViewModel;
            var clickedItem = vms?.ViewItemViewModel;
            if (viewModel == null || clickedItem == null)
            {
                return;
            }

            // Right clicking an item already in the selection keeps the whole selection, so its
            // context menu can act on all of them.
            if (clickedItem.IsMultiSelected)
            {
                return;
            }

            viewModel.UnSelectAll();
            viewModel.SetSelection(clickedItem, true);
        }

        /// <summary>
        /// This navigates back when a selected item was double clicked
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (IsCtrlDown() || IsShiftDown())
            {
                return;
            }

            var vms = this.GetViewModels(e);
            var viewModel = vms?.ViewNavigationViewModel;
            var clickedItem = vms?.ViewItemViewModel;
            // Only a double click on an item already in the selection navigates back.
            if (viewModel == null || clickedItem == null || !clickedItem.IsMultiSelected)
            {
                return;
            }

            viewModel.NavigateBack();
        }

        /// <summary>
        /// The tree view PreviewMouseLeftButtonUp event handler
        /// </summary>
        /// <param name="sender">
        /// The event originator
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        /// See Also: <see cref="TreeView.PreviewMouseLeftButtonUp"/>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsCtrlDown() || IsShiftDown())
            {
                return;
            }
            var vms = this.GetViewModels(e);
            var viewModel = vms?.ViewNavigationViewModel;
            var clickedItem = vms?.ViewItemViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Clearing runs before the null check, so a plain click on empty space removes the
            // whole selection.
            viewModel.UnSelectAll();
            if (clickedItem == null)
            {
                return;
            }

            viewModel.SetSelection(clickedItem, true);
            // A plain click resets both the start point for Shift ranges and the keyboard position
            // to the clicked item, then navigates to it.
            this.lastShiftStartingItem = this.currentItem = clickedItem;
            this.isShiftMovementsOnGoing = false;
            viewModel.Navigate(clickedItem);
        }

        /// <summary>
        /// Implementation for Shift + Arrow key selection. 
        /// Select current view and move to the item above this.
        /// If shift is pressed, al following selections will select.
        /// Shift up from bottom, BackTo Shift down, will deselect.
        /// </summary>
        /// <param name="viewModel">
        /// The navigation view model used to associate this behavior
        /// </param>
        /// <param name="e">
        /// The event arguments
        /// </param>
        private void KeySelection(ViewNavigationViewModel viewModel, KeyEventArgs e)
        {
            // Shift+arrow walks every item, including those in collapsed folders, unlike plain
            // arrow navigation which only walks expanded ones.
            var fullTreeItems = viewModel.RootItem.GetItemsDepthFirst().ToList();
            // With no current item, Up starts at the last item and Down at the first; an empty
            // tree gives nothing to start from.
            if (this.currentItem == null)
            {
                if (e.Key == Key.Up)
                {
                    this.currentItem = fullTreeItems.LastOrDefault();
                }
                else if (e.Key == Key.Down)
                {
                    this.currentItem = fullTreeItems.FirstOrDefault();
                }
                if (this.currentItem == null)
                {
                    return;
                }
            }
            // The first Shift+arrow after a click or plain navigation restarts the selection from
            // the current item alone.
            if (!this.isShiftMovementsOnGoing)
            {
                viewModel.UnSelectAll();
                viewModel.SetSelection(this.currentItem, true);
                this.isShiftMovementsOnGoing = true;
            }
            // If the current item is no longer in the tree, the index is -1; Down then moves to
            // the first item and Up does nothing.
            var currentIndex = fullTreeItems.IndexOf(item => item.Equals(this.currentItem));
            if (e.Key == Key.Up)
            {
                if (currentIndex > 0 )
                {
                    var nextItemToSelect = fullTreeItems.ElementAt(currentIndex - 1);
                    // Moving onto an item that is already selected means the range is shrinking,
                    // so the item being left is deselected. For example, with items 2 to 5
                    // selected and the current item at 5, Up deselects 5 and moves to 4.
                    if (nextItemToSelect.IsMultiSelected)
                    {
                        viewModel.SetSelection(this.currentItem, false);
                    }
                    else
                    {
                        viewModel.SetSelection(nextItemToSelect, true);
                    }
                    this.currentItem = nextItemToSelect;
                }
            }
            else if (e.Key == Key.Down)
            {
                if (currentIndex + 1 < fullTreeItems.Count)
                {
                    var nextItemToSelect = fullTreeItems.ElementAt(currentIndex + 1);
                    if (nextItemToSelect.IsMultiSelected)
                    {
                        viewModel.SetSelection(this.currentItem, false);
                    }
                    else
                    {
                        viewModel.SetSelection(nextItemToSelect, true);
                    }
                    this.currentItem = nextItemToSelect;
                }
            }
        }

        /// <summary>
        /// The behaviour is to go down or up in the tree and select the item moved to.
        /// </summary>
        /// <param name="viewModel">The navigation view model used to associate this behavior</param>
        /// <param name="e">The event arguments</param>
        private void KeyNavigation(ViewNavigationViewModel viewModel, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                var fullTreeItems = viewModel.RootItem.GetExpandedItemsDepthFirst().ToList();
                // Plain navigation steps from the Shift start item, not from the Shift end. If the
                // start item is not visible, the index is -1 and Down goes to the root.
                var lastStartingIndex = fullTreeItems.IndexOf(item => item.Equals(this.lastShiftStartingItem));
                if (lastStartingIndex + 1 < fullTreeItems.Count)
                {
                    var nextItem = fullTreeItems.ElementAt(lastStartingIndex + 1);
                    viewModel.UnSelectAll();
                    viewModel.SetSelection(nextItem, true);
                    this.lastShiftStartingItem = this.currentItem = nextItem;
                    this.isShiftMovementsOnGoing = false;
                    viewModel.Navigate(nextItem);
                }
            }
            else if (e.Key == Key.Up)
            {
                var fullTreeItems = viewModel.RootItem.GetExpandedItemsDepthFirst().ToList();
                var lastStartingIndex = fullTreeItems.IndexOf(item => item.Equals(this.lastShiftStartingItem));
                if (lastStartingIndex > 0)
                {
                    var nextItem = fullTreeItems.ElementAt(lastStartingIndex - 1);
                    viewModel.UnSelectAll();
                    viewModel.SetSelection(nextItem, true);
                    this.lastShiftStartingItem = this.currentItem =  nextItem;
                    this.isShiftMovementsOnGoing = false;
                    viewModel.Navigate(nextItem);
                }
            }
        }

        /// <summary>
        /// Get items recursive by depth first search from root to current
        /// </summary>
        /// <param name="current">
        /// The item recently selected
        /// </param>
        /// <param name="viewModel">
        /// The navigation view model used to associate this behavior
        /// </param>
        /// <returns>
        /// The range of items from item found with ctrl selection to currently selected item
        /// </returns>
        private IEnumerable<ViewItemModel> GetItemsFromLastShiftStartingPoint(ViewItemModel current, ViewNavigationViewModel viewModel)
        {
            // The range runs between the Shift start item and the clicked item in full depth-first
            // order, both ends included. For example, indexes 7 and 3 give the items at 3, 4, 5, 6
            // and 7.
            current.RequiresNotNull(nameof(current));
            viewModel.RequiresNotNull(nameof(viewModel));
            if (this.lastShiftStartingItem == null)
            {
                // Without a start item, the first selected item in depth-first order is used; with
                // nothing selected, only the clicked item is returned.
                var selectedItemsDepthFirst = viewModel.RootItem.GetMultiSelectedDescendents().ToList();
                this.lastShiftStartingItem = selectedItemsDepthFirst.FirstOrDefault();
                if (this.lastShiftStartingItem == null)
                {
                    return new[] { current };
                }

            }
            var allItemsDepthFirst = viewModel.RootItem.GetItemsDepthFirst().ToList();
            var indexOfCurrent = allItemsDepthFirst.IndexOf(item => item.Equals(current));
            var indexOfFirstCtrlClick = allItemsDepthFirst.IndexOf(item => item.Equals(this.lastShiftStartingItem));
            var lowerBound = Math.Min(indexOfCurrent, indexOfFirstCtrlClick);
            var range = Math.Abs(indexOfCurrent - indexOfFirstCtrlClick) + 1;
            // A negative lower bound means at least one of the two items was not found in this
            // tree.
            if (lowerBound < 0)
            {
                // This means they don't belong to the same tree
                return null;
            }

            return allItemsDepthFirst.ToList().GetRange(lowerBound, range);
        }

        /// <summary>
        /// Gets a value indicating whether either control key is pressed
        /// </summary>
        /// <returns>True if a control key is down</returns>
        private static bool IsCtrlDown()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Gets a value indicating whether either shift key is pressed
        /// </summary>
        /// <returns>True if a shift key is down</returns>
        private static bool IsShiftDown()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        /// Either property can be null; the caller decides which ones it needs, and each missing
        /// one is only logged.
        /// </summary>
        private ViewModels GetViewModels(InputEventArgs e)
        {
            var vms = new ViewModels
            {
                ViewNavigationViewModel = this.AssociatedObject.DataContext as ViewNavigationViewModel
            };
            if (vms.ViewNavigationViewModel == null)
            {
                Telvonex.Core.Logging.Log.Info("Associated object datacontext is null or not of type: {0}", nameof(ViewNavigationViewModel));
            }

            var visual = e.OriginalSource as Visual;
            if (visual == null)
            {
                Telvonex.Core.Logging.Log.Info("OriginalSource is null or not of type {0}", nameof(Visual));
                return vms;
            }

            // The nearest TreeViewItem ancestor gives the item under the pointer, so clicks on its
            // inner parts are found too.
            var treeview = visual.FindParent<TreeViewItem>();
            vms.ViewItemViewModel= treeview?.DataContext as ViewItemModel;
            if (vms.ViewItemViewModel == null)
            {
                Telvonex.Core.Logging.Log.Info("Visual object's datacontext is null or not of type: {0}", nameof(ViewItemModel));
            }

            return vms;
        }
        #endregion
        // ReSharper disable once MemberHidesStaticFromOuterClass
        private class ViewModels
        {
            public ViewNavigationViewModel ViewNavigationViewModel { get; set; }

            public ViewItemModel ViewItemViewModel { get; set; }
        }
    }
}
