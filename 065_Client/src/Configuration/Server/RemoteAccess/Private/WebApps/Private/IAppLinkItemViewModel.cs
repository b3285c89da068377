/*
 * View model contract for an app link item that exposes one command for showing the app's web
 * page.
 */
namespace Client.Configuration.Server.RemoteAccess.Private.WebApps.Private {
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    internal interface IAppLinkItemViewModel : IViewModelBase {
        ICommand ShowAppWebPageCommand { get; }
    }
}
