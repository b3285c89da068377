using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Application.ViewNavigation.Private
{
    /// <summary>
    /// Behavior for context menu logic.
    /// </summary>
    public class ContextMenuBehavior : BehaviorBase<ContextMenu>
    {
        /// <summary>
        /// Stays true until the first Opened event, so the first opening is cancelled when the
        /// menu is empty.
        /// </summary>
        private bool firstTimeOpened = true;

        /// <summary>
        /// Initializes this behavior.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.Opened += ContextMenuOpened;
        }

        /// <summary>
        /// Uninitializes this behavior.
        /// </summary>
        protected override void Uninitialize()
        {
            AssociatedObject.Opened -= ContextMenuOpened;

            base.Uninitialize();
        }

        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            /*
             * The menu needs to be hidden after right click when there's no items in the menu
             * on the first display of the menu because the user haven't got chance to right click
             * the camera list item and got the items there yet.
             * If the right click happened during or after the first display of the menu, the menu needs to
             * be shown for the results to appear.
             */
            if (firstTimeOpened && !AssociatedObject.HasItems)
            {
                // Closing and marking the event handled cancels an empty menu on its first
                // opening.
                AssociatedObject.IsOpen = false;
                e.Handled = true;
            }
            firstTimeOpened = false;
        }
    }
}
