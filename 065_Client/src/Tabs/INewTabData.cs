/*
 * Declares the data behind a new-tab menu: its items, whether it is open, and a refresh from
 * component web pages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI;

namespace Client.Tabs
{
    public interface INewTabData
    {
        ObservableCollection<MenuItemViewModel> Items { get; set; }

        bool IsOpen { get; set; }

        void RefreshWebPages(IReadOnlyList<ComponentWebPageModel> pages);
    }
}
