/*
 * Changes a ListBox's mouse selection. Shift-clicking an item toggles only that item, and a click
 * that lands on no item clears the whole selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Map.Private.Behavior
{
    internal class SelectionBehavior : BehaviorBase<ListBox>
    {
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is DependencyObject originalSource))
            {
                return;
            }

            // Walks up from the clicked element to the ListBoxItem that contains it; this is null
            // when the click landed on empty space.
            ListBoxItem container = ItemsControl.ContainerFromElement(AssociatedObject, originalSource) as ListBoxItem;

            // Add item to selection if SHIFT is being held
            if (container != null && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // Marking the event handled stops the ListBox's own click handling, so the other
                // selected items stay selected.
                container.IsSelected = !container.IsSelected;
                e.Handled = true;
            }

            // Unselect if clicked on a free space
            if (container == null)
            {
                // The event is left unhandled here, so the ListBox still processes the click
                // normally.
                AssociatedObject.UnselectAll();
            }
        }
    }
}
