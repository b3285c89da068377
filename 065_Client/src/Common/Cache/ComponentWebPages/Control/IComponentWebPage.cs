using System;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Controls.Web;

namespace Client.Common.Cache.ComponentWebPages.Control
{
    /// <summary>
    /// Adds the endpoint and an authorization key to the web page requests.
    /// </summary>
    public interface IComponentWebPageRequestEditor : IRequestEditor
    {
        Uri EndpointUri { get; set; }
        Guid AuthorizationKey { get; set; }
    }

    /// <summary>
    /// View model of a component web page shown in the built-in browser.
    /// </summary>
    public interface IComponentWebPageViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IWebBrowserViewModel WebBrowserViewModel { get; }

        ComponentWebPageModel ComponentWebPageModel { get; }

        Guid WebPageKey { get; }

        bool ShowErrorMessage { get; set; }

        IConfigServerSelectionControlViewModel ServerSelectionViewModel { get; }

        /// <summary>
        /// The query string added to the page address when navigating.
        /// </summary>
        string QueryString { get; set; }

        /// <summary>
        /// Navigates to the page with the given query string.
        /// </summary>
        void NavigateWithQueryString(string queryString);
    }
}
