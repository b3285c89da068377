/*
 * View model for showing a plugin web page. It exposes the embedded browser view model, the page
 * model and its key, a settable error-message flag and a server selection view model.
 */
namespace Client.Common.Cache.WebPagePlugins.Control
{
  using System;
  using System.ComponentModel;

  using Telvonex.UI.Mvvm;
  using Client.Common.Cache.WebPagePlugins.Data;
  using Client.Common.UI.Controls.ServerSelection;
  using Client.Common.UI.Controls.Web;

  public interface IPluginWebPageViewModel : IViewModelBase, INotifyPropertyChanged
  {
    IWebBrowserViewModel WebBrowserViewModel { get; }

    PluginWebPageModel PluginWebPageModel { get; }

    Guid WebPageKey { get; }

    bool ShowErrorMessage { get; set; }

    IConfigServerSelectionControlViewModel ServerSelectionViewModel { get; }

  }
}
