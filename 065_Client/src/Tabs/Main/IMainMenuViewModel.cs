/*
 * Main menu state: whether it is open, and its replaceable item collection.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;

namespace Client.Tabs.Main;

public interface IMainMenuViewModel
{
    bool IsOpen { get; set; }
    IConcurrentObservableCollection<MenuItemViewModel> Items { get; set; }
}
