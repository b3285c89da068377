/*
 * Declares a sidebar tab that holds plugin web page frames and has a visibility flag. Register and
 * UnRegister are declared as a pair of calls.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Views.Data;
using Client.Views.Navigation.Tree;

namespace Client.Views.Add.Plugin
{
    public interface IPluginNavigationViewModel : ISidebarNavigationTab, INotifyPropertyChanged
    {
        IConcurrentObservableCollection<WebpageViewFrame> PluginWebViews { get; set; }
        void Register();
        void UnRegister();
        bool IsVisible { get; set; }
    }
}
