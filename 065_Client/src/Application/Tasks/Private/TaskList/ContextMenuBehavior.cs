/*
 * Keeps a context menu from showing when it has nothing to offer. Once attached, it listens for
 * the menu opening, and if no MenuItem in it is enabled it closes the menu again and marks the
 * event handled.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;

namespace Client.Application.Tasks.Private.TaskList
{
    public class ContextMenuBehavior : BehaviorBase<ContextMenu>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Opened += ContextMenuOpened;
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Opened -= ContextMenuOpened;
            base.Uninitialize();
        }

        void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject == null)
                return;

            // Check if all menu items are disabled
            if (!AssociatedObject.Items.OfType<MenuItem>().Any(item => item.IsEnabled))
            {
                AssociatedObject.IsOpen = false;
                e.Handled = true;
            }
        }
    }
}
