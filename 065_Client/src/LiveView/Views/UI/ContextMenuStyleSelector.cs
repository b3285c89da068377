/*
 * Chooses a WPF style for each context menu entry from the type of its view model. Plain items,
 * separators and image enhancement items each get the style set on the matching property.
 */
using System.Windows;
using System.Windows.Controls;
using StyleSelector = System.Windows.Controls.StyleSelector;

using Client.LiveView.Views.Private.UI;

namespace Client.LiveView.Views.UI
{
    public class ContextMenuStyleSelector : StyleSelector
    {
        public Style MenuItemStyle { get; set; }

        public Style MenuSeparatorStyle { get; set; }

        public Style MenuImageEnhancementStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var menuItem = item as MenuItemViewModel;
            var separator = item as SeparatorViewModel;
            var menuEnhancementItem = item as ImageEnhancementMenuItemViewModel;
            Style st = null;

            // Checks run in this order and the first match wins. A match whose style property is
            // unset, or an item of any other type, falls back to the base selector.
            if (menuItem != null)
            {
                st = MenuItemStyle;
            }
            else if (separator != null)
            {
                st = MenuSeparatorStyle;
            }
            else if (menuEnhancementItem != null)
            {
                st = MenuImageEnhancementStyle;
            }

            return st ?? base.SelectStyle(item, container);
        }
    }
}
