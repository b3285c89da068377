/*
 * Connects a FrameworkElement's context menu with its ViewNavigationControlViewModel. When the
 * view model reports that a menu was created, the menu is opened only if it has items. When the
 * menu closes, KeepViewPanelOpen is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Application.ViewNavigation.Private
{
    /// <summary>
    /// Behavior for view navigation context menu logic.
    /// </summary>
    public class ViewNavigationContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            // The view model is taken from the DataContext at this moment; if it is not a
            // ViewNavigationControlViewModel, only the Closed handler is attached.
            var vm = AssociatedObject.DataContext as ViewNavigationControlViewModel;
            if (vm != null)
            {
                vm.ContextMenuCreated += OnContextMenuCreated;
            }

            AssociatedObject.ContextMenu.Closed += OnContextMenuClosed;
        }

        protected override void Uninitialize()
        {
            var vm = AssociatedObject.DataContext as ViewNavigationControlViewModel;
            if (vm != null)
            {
                vm.ContextMenuCreated -= OnContextMenuCreated;
            }

            AssociatedObject.ContextMenu.Closed -= OnContextMenuClosed;
        }

        private void OnContextMenuCreated(object sender, ContextMenuCreatedEventArgs e)
        {
            ContextMenu contextMenu = AssociatedObject.ContextMenu;
            // Setting IsOpen to false when the menu has no items keeps an empty menu from
            // appearing.
            contextMenu.IsOpen = e.ContextMenuHasItems;
        }

        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            var vm = AssociatedObject.DataContext as ViewNavigationControlViewModel;
            if (vm != null)
            {
                // Clearing this flag lets the view panel close again now that the menu is gone.
                vm.KeepViewPanelOpen = false;
            }
        }
    }
}
