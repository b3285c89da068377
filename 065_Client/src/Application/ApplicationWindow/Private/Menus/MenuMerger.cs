/*
 * Moves the items of a workspace Menu into the main Menu. A top-level item whose header matches a
 * main-menu item with no workspace owner gives its children to that item. Any other top-level item
 * is inserted whole, at a running index. Each moved element is tagged with the owning workspace
 * type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Client.Application.ApplicationWindow.Private.Menus
{
    public class MenuMerger
    {
        private readonly Menu mainMenu;

        public MenuMerger(Menu mainMenu)
        {
            this.mainMenu = mainMenu;
        }

        public void MergeWorkspace(Menu workspaceMenu, Type ownerType, int splitIndex)
        {
            Merge(workspaceMenu, ownerType, splitIndex);
        }

        private void Merge(Menu workspaceMenu, Type ownerType, int splitIndex)
        {
            if (workspaceMenu == null)
            {
                return;
            }

            // The count is taken before the loop because Pop removes the first item on each pass
            // and shrinks the collection.
            var numberOfItems = workspaceMenu.Items.Count;
            for (var i = 0; i < numberOfItems; ++i)
            {
                var menuItem = (MenuItem)workspaceMenu.Items.Pop();
                var rootMenuItem = mainMenu.Items.FindRootMenuItem((string)menuItem.Header);
                // A match counts only if the main item has no workspace type, that is, it belongs
                // to the main menu and was not merged in earlier by another workspace.
                if (rootMenuItem != null && MenuMergeBehavior.GetWorkspaceType(rootMenuItem) == null)
                {
                    // Shared roots move the insert point along. With a main menu of [File, View,
                    // Help] and a workspace menu of [File, Tools], File matches and the index
                    // becomes 1, then Tools is inserted at index 1 to give [File, Tools, View,
                    // Help].
                    ++splitIndex;
                    while (menuItem.Items.Count != 0)
                    {
                        var item = (DependencyObject)menuItem.Items.Pop();

                        MenuMergeBehavior.SetWorkspaceType(item, ownerType);

                        if (item is FrameworkElement element)
                        {
                            element.DataContext = workspaceMenu.DataContext;
                        }

                        // A root built from a CompositeCollection takes its items through
                        // ItemsSource, so the child is added there rather than to Items.
                        if (rootMenuItem.ItemsSource is CompositeCollection compositeCollection)
                        {
                            compositeCollection.Add(item);
                        }
                        else
                        {
                            rootMenuItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    MenuMergeBehavior.SetWorkspaceType(menuItem, ownerType);
                    menuItem.DataContext = workspaceMenu.DataContext;

                    foreach (Control child in menuItem.Items)
                    {
                        MenuMergeBehavior.SetWorkspaceType(child, ownerType);
                        menuItem.DataContext = workspaceMenu.DataContext;
                    }
                    // The index is increased after the insert, so later workspace top-level items
                    // keep their order after this one.
                    mainMenu.Items.Insert(splitIndex++, menuItem);
                }
            }
        }
    }
}
