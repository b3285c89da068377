/*
 * Describes a web page view model that exposes an embedded browser's view model, a settable
 * error-message flag and a server selection control, and raises property change notifications.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Controls.Web;

namespace Client.Common.Cache.WebPagePlugins.Control
{
    public interface IWebPageViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IWebBrowserViewModel WebBrowserViewModel { get; }
        bool ShowErrorMessage { get; set; }
        IConfigServerSelectionControlViewModel ServerSelectionViewModel { get; }
    }
}
