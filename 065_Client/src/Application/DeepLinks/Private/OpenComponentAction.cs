/*
 * Handles a deep link that opens a cached component web page. Execute first checks the server ID
 * parameter against all known servers, then looks up the page by its webPageId on that server. It
 * URL-decodes an optional queryString and opens the page where its PresentationPlace says: a main
 * tab, the configuration tab or a dialog. A failed step logs a warning and returns without opening
 * anything. Parameter outcomes are recorded in the telemetry passed by reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.ComponentDialog;
using Client.ComponentWebTab;
using Client.Tabs;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Application.DeepLinks.Private;

/// <summary>
/// Class responsible for opening the tab or window for a configuration target.
/// </summary>
public class OpenComponentAction : IDeepLinkAction
{
    private readonly ITabService tabService;
    private readonly IOpenTabService openTabService;
    private readonly IDictionary<string, string> parameters;
    private readonly IServerInformationService serverInformationService;
    private readonly IComponentDialogService componentDialogService;
    private readonly IWebPageCacheService webPageCacheService;

    public OpenComponentAction(ITabService tabService, IOpenTabService openTabService, IDictionary<string, string> parameters, IServerInformationService serverInformationService, IComponentDialogService componentDialogService, IWebPageCacheService webPageCacheService)
    {
        this.tabService = tabService;
        this.openTabService = openTabService;
        this.parameters = parameters;
        this.serverInformationService = serverInformationService;
        this.componentDialogService = componentDialogService;
        this.webPageCacheService = webPageCacheService;
    }

    public void Execute(ref DeepLinkTelemetry telemetry)
    {
        if (!DeepLinkActionHelper.TryValidateAndGetServerId(parameters, serverInformationService.GetAllServerIds(), ref telemetry, out var serverId))
        {
            Log.Warn("Unable to navigate to component via deep link");
            return;
        }

        // The return value is ignored; reuseTab keeps whatever value the helper assigns when the
        // parameter is missing or invalid.
        DeepLinkActionHelper.TryGetReuseTab(parameters, ref telemetry, out var reuseTab);

        if (DeepLinkActionHelper.TryGetId(parameters, "webPageId", ref telemetry, out var webPageId))
        {
            // The page must exist in the cache for this server; a miss is counted as a failed
            // webPageId and ends the action.
            if (!webPageCacheService.TryFindWebPage(webPageId.Value, serverId, out ComponentWebPageModel componentWebPageModel))
            {
                telemetry.ParametersFailed.Add("webPageId");
                Log.Warn("Failed to find component for deep link navigation");
                return;
            }

            var containsQueryString = parameters.TryGetValue("queryString", out var queryString);
            // UTF-8 URL decoding turns, for example, "tab%3Dlogs%26x%3D1" into "tab=logs&x=1"; a
            // missing key leaves queryString null, which decodes to null.
            var decodedQueryString = HttpUtility.UrlDecode(queryString, Encoding.UTF8);

            switch (componentWebPageModel.PresentationPlace)
            {
                case PresentationPlace.Main:
                    // Reuse applies only to main-tab pages, and only when an open tab already
                    // shows this page; otherwise a new tab is opened with the decoded query
                    // string.
                    if (reuseTab && DeepLinkTabHelper.TryFindExistingComponentTab(tabService, componentWebPageModel, out var componentWebTabViewModel))
                    {
                        // Only navigate if the queryString is not empty. Empty queryString should not affect the component at all.
                        if (!string.IsNullOrEmpty(decodedQueryString))
                        {
                            componentWebTabViewModel.ComponentWebPageViewModel.NavigateWithQueryString(decodedQueryString);
                        }

                        tabService.RequestSelection(componentWebTabViewModel);
                        Log.Debug("Triggered deep link reused an existing component tab");
                    }
                    else
                    {
                        openTabService.OpenComponentWebPage(componentWebPageModel, decodedQueryString, Guid.Empty);
                    }

                    break;
                case PresentationPlace.ConfigurationPage:
                    openTabService.OpenConfiguration(Guid.Empty, componentWebPageModel, decodedQueryString);
                    break;
                case PresentationPlace.DocumentWindow:
                    componentDialogService.OpenComponentDialog(componentWebPageModel, false, null, decodedQueryString);
                    break;
            }

            // Success is recorded after dispatch; queryString counts only when the key was
            // present, even if it decoded to empty.
            telemetry.ParametersSucceeded.Add("webPageId");

            if (containsQueryString)
            {
                telemetry.ParametersSucceeded.Add("queryString");
            }

            Log.Debug("Navigated to a component triggered by a deep link");
        }
        else
        {
            // Reached when TryGetId yields no webPageId; nothing is opened.
            Log.Warn("Unable to navigate to component via deep link");
        }
    }
}
