/*
 * Holds the new-tab menu items and whether that menu is open.
 */
using Client.Common.UI;
using System.Collections.ObjectModel;

namespace Client.Tabs.Private.NewTab
{
    internal interface INewTabData
    {
        ObservableCollection<MenuItemViewModel> Items { get; set; }

        bool IsOpen { get; set; }
    }
}
