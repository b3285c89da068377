/*
 * Internal view model contract for one app link item, exposing a command that shows the app's web
 * page.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.SolmeBex.RemoteAccess.Private.WebApps.ServiceCalls.Dto;
using System.ComponentModel;
using System.Windows.Input;

namespace Client.Configuration.SolmeBex.RemoteAccess.Private.WebApps
{
    interface IAppLinkItemViewModel : IViewModelBase, INotifyPropertyChanged
    {
        ICommand ShowAppWebPageCommand { get; }
    }
}
