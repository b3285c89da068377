/*
 * Opens component web pages in dialogs. The main overload builds the view model through the
 * injected factory and shows it as a ComponentDialog owned by the application's main window. The
 * Guid overload first resolves the page from the web page cache.
 */
using System;
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using System.Windows;
using Client.Common.UI.Controls.Web;

namespace Client.ComponentDialog;

internal class ComponentDialogService : IComponentDialogService
{
    private readonly IViewService viewService;
    private readonly IWebPageCacheService webPageCacheService;
    private readonly Func<ComponentWebPageModel, BrowserSession, IComponentDialogViewModel> componentDialogViewModelProvider;

    public ComponentDialogService(
        IViewService viewService,
        IWebPageCacheService webPageCacheService,
        Func<ComponentWebPageModel, BrowserSession, IComponentDialogViewModel> componentDialogViewModelProvider)
    {
        this.viewService = viewService;
        this.webPageCacheService = webPageCacheService;
        this.componentDialogViewModelProvider = componentDialogViewModelProvider;
    }

    public void OpenComponentDialog(ComponentWebPageModel componentWebPageModel, bool setFocus = false, BrowserSession session = null, string queryString = null)
    {
        // A null session falls back to BrowserSession.Shared, so all dialogs opened without a
        // session share that one.
        var dialog = componentDialogViewModelProvider(componentWebPageModel, session ?? BrowserSession.Shared);
        dialog.FocusBeforeBrowsing = setFocus;
        // A null or empty query string leaves the view model's own QueryString untouched.
        if (!string.IsNullOrEmpty(queryString))
        {
            dialog.ComponentWebPageViewModel.QueryString = queryString;
        }

        viewService.ShowDialog<ComponentDialog>(System.Windows.Application.Current.MainWindow, dialog);
    }

    public void OpenComponentDialog(Guid webPageKey, ServerId serverId, bool setFocus = false)
    {
        // The return value is ignored. A null page counts as not found, is logged, and no dialog
        // opens. A found page opens with the shared session and no query string.
        webPageCacheService.TryFindWebPage(webPageKey, serverId, out var webPageModel);
        if (webPageModel == null)
        {
            Log.Warn(FormattableStringFactory.Create("Unable to find webpage {0} on server {1}.", webPageKey, serverId));
            return;
        }

        OpenComponentDialog(webPageModel, setFocus);
    }
}
