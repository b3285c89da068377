/*
 * Picks the style for a context menu entry from the type of its view model, with two paths
 * switched by a development feature flag. With the flag off, the LiveView UI menu item and
 * separator types are matched. With it on, a single menu item type is used, and its IsSeparator
 * flag chooses between the separator style and the item style. Any item that ends up without a
 * style gets the base selector's result.
 */
using System.Windows;
using System.Windows.Controls;
using CA.Core.FeatureToggling;
using Client.Common.UI;

using use = Client.LiveView.Views.UI;

namespace Client.Views.Navigation.Private.Behaviors
{
    public class ContextMenuStyleSelector : StyleSelector
    {
        public Style MenuItemStyle { get; set; }
        public Style MenuItemStyleOld { get; set; }
        public Style MenuSeparatorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style style = null;
            if (!DevelopmentFeatures.NewClientStructure)
            {
                var menuitem = item as use.MenuItemViewModel;
                var separator = item as use.SeparatorViewModel;

                if (menuitem != null)
                {
                    // The old item style wins when it is set; otherwise the current item style is
                    // used.
                    style = MenuItemStyleOld ?? MenuItemStyle;
                }
                else if (separator != null)
                {
                    style = MenuSeparatorStyle;
                }

                return style ?? base.SelectStyle(item, container);
            }

            if (item is MenuItemViewModel itemViewModel)
            {
                style = itemViewModel.IsSeparator ? MenuSeparatorStyle : MenuItemStyle;
            }
            return style ?? base.SelectStyle(item, container);
        }
    }
}
