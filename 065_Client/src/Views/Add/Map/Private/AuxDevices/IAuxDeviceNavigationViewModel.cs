/*
 * Declares a sidebar navigation tab that holds a concurrent observable list of device items and a
 * filter string.
 */
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Views.Navigation.Tree;

namespace Client.Views.Add.Map.Private.AuxDevices
{
    public interface IAuxDeviceNavigationViewModel : ISidebarNavigationTab
    {
        IConcurrentObservableCollection< DeviceItemModel > Devices { get; set; }        
        string Filter { get; set; }        
    }
}
