/*
 * Shows a plugin web page through a proxy endpoint. Navigate reads the page id, server and URI
 * from the view frame, closes the previous endpoint and opens a new one for the page. The new
 * endpoint's address and authorization key go to the request editor, which the browser view model
 * also received at construction. The browser address is then the endpoint address followed by the
 * page's path, query and fragment.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.UI.Controls.Web;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.WebProxy;
using Client.Views.Data;
using System;
using System.Runtime.CompilerServices;
using CA.Core.WebProxy.ProxyEndpointListener;

namespace Client.Views.Web;

public class PluginWebViewModel : WebViewModelBase
{
    /// <summary>
    /// Shared by every instance, and passed with the request editor to the browser view model
    /// factory in the constructor.
    /// </summary>
    private static readonly LocalStorageSettings LocalStorageSettings = new()
    {
        IsSetTelemetryEnabled = true,
        IsSetLanguageEnabled = true,
        IsSetMachineNameEnabled = true,
        IsSetThemeEnabled = true,
        IsSetDateTimeFormatEnabled = true
    };

    private readonly IWebPageCacheService webPageCacheService;
    private readonly IWebBrowserEndpointService webBrowserEndpointService;
    private readonly IPluginWebPageRequestEditor pluginWebPageRequestEditor;

    /// <summary>
    /// Id of the endpoint opened most recently; Guid.Empty means opening failed.
    /// </summary>
    private Guid endpointId;

    // ReSharper disable once SuggestBaseTypeForParameter
    public PluginWebViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, IWebPageCacheService webPageCacheService,
        IWebBrowserEndpointService webBrowserEndpointService, IPluginWebPageRequestEditor pluginWebPageRequestEditor,
        Func<IRequestEditor, LocalStorageSettings, IWebBrowserViewModel> webBrowserViewModelProvider)
        : base(layoutItem, parent, tabId, webBrowserViewModelProvider(pluginWebPageRequestEditor, LocalStorageSettings))
    {
        this.webPageCacheService = webPageCacheService;
        this.webBrowserEndpointService = webBrowserEndpointService;
        this.pluginWebPageRequestEditor = pluginWebPageRequestEditor;
    }

    /// <summary>
    /// A view frame without a WebPageId is only logged, and no endpoint is opened.
    /// </summary>
    protected override void Navigate()
    {
        if (!ViewFrame.WebPageId.HasValue)
        {
            Log.Warn(FormattableStringFactory.Create("{0} does not have a WebPageId. Every web page related to a plugin should have one.", ViewFrame));
            return;
        }

        SetupWebBrowserEndpoint(ViewFrame.WebPageId.Value, ViewFrame.ServerId, new Uri(ViewFrame.Uri));
    }

    /// <summary>
    /// The close of the previous endpoint is not awaited; a fault goes to CrashOnFaulted. A page
    /// missing from the cache still gets an endpoint, with a null ComponentId.
    /// </summary>
    private void SetupWebBrowserEndpoint(int webPageId, Telvonex.ClientCommunication.Servers.ServerId serverId, Uri uri)
    {
        // reset existing endpoint
        webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

        if (ViewFrame is null)
        {
            return;
        }

        webPageCacheService.TryFindWebPage(webPageId, serverId, out var pageModel);

        var webBrowserEndpointConfig = new WebBrowserEndpointConfig
        {
            ServerId = serverId,
            Uri = uri,
            ComponentId = pageModel?.PluginId
        };

        endpointId = webBrowserEndpointService.OpenEndpoint(webBrowserEndpointConfig);

        // failed
        if (endpointId == Guid.Empty)
        {
            return;
        }

        // An empty or missing address leaves the request editor and browser address as they were.
        var address = Endpoint?.Address;

        if (string.IsNullOrEmpty(address))
        {
            return;
        }

        // An address that does not parse gives a null EndpointUri, and a missing key gives
        // Guid.Empty.
        pluginWebPageRequestEditor.EndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
        pluginWebPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? Guid.Empty;
        WebBrowserViewModel.Address = $"{address}{uri.AbsolutePath}{uri.Query}{uri.Fragment}";
    }

    /// <summary>
    /// Looked up again on each access, using the current endpointId.
    /// </summary>
    private IProxyEndpoint? Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);
}
