/*
 * One tab's header entry: the tab it shows, its menu items and a close command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Client.Common.UI;

namespace Client.Tabs.Private
{
    public interface ITabNavigationItem
    {
        ITabViewModel TabViewModel { get; set; }

        ObservableCollection<MenuItemViewModel> MenuItems { get; set; }

        ICommand CloseCommand { get; }
    }
}
