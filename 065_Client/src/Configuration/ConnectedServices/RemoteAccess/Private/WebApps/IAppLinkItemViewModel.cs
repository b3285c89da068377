/*
 * Internal view model contract that exposes a single command for showing an app web page.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ConnectedServices.RemoteAccess.Private.WebApps
{
    internal interface IAppLinkItemViewModel : IViewModelBase
    {
        ICommand ShowAppWebPageCommand { get; }
    }
}
