/*
 * Describes a bindable view page model that hosts one child view frame view model, which callers
 * can read and replace.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public interface IHotspotViewPageViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IViewFrameViewModel ChildViewFrameViewModel { get; set; }
    }
}
