/*
 * Handles a deep link that opens a plugin web page. It checks the link's server against the
 * servers the client knows, reads the web page id, finds that page in the web page cache and opens
 * it either as its own tab or in configuration. Along the way it records in the caller's telemetry
 * which parameters succeeded or failed. Execute reads only the parameters dictionary given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Tabs;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Application.DeepLinks.Private
{
    public class OpenPluginAction : IDeepLinkAction
    {
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IOpenTabService openTabService;
        private readonly IDictionary<string, string> parameters;
        private readonly IServerInformationService serverInformationService;
        private readonly IDispatcherService dispatcherService;

        public OpenPluginAction(
            IWebPageCacheService webPageCacheService,
            IOpenTabService openTabService,
            IDictionary<string, string> parameters,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService)
        {
            this.webPageCacheService = webPageCacheService;
            this.openTabService = openTabService;
            this.parameters = parameters;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
        }

        public void Execute(ref DeepLinkTelemetry telemetry)
        {
            // Stops before any cache lookup if the helper cannot get a server id from the
            // parameters that is among the ids the server information service reports.
            if (!DeepLinkActionHelper.TryValidateAndGetServerId(parameters, serverInformationService.GetAllServerIds(), ref telemetry, out ServerId serverId))
            {
                Log.Warn("Unable to navigate to plugin via deep link");
                return;
            }

            if (DeepLinkActionHelper.TryGetId(parameters, "webPageId", ref telemetry, out int? webPageId))
            {
                // webPageId.Value is read only after TryGetId returned true. A page that is not
                // cached for that server marks webPageId as failed.
                if (!webPageCacheService.TryFindWebPage(webPageId.Value, serverId, out PluginWebPageModel webPage))
                {
                    telemetry.ParametersFailed.Add("webPageId");
                    Log.Warn("Failed to find plugin for deep link navigation");
                    return;
                }

                switch (webPage.PresentationPlace)
                {
                    case PresentationPlace.SingleTab:
                        openTabService.OpenPluginWebPage(webPage);
                        break;
                    case PresentationPlace.InSetupMode:
                        // Setup-mode pages open through configuration with an empty Guid. The call
                        // is queued on the UI thread at ContextIdle priority rather than run
                        // inline.
                        dispatcherService.BeginDispatchOnUIThread(() => openTabService.OpenConfiguration(default(Guid), webPage), DispatcherPriority.ContextIdle);
                        break;
                }

                telemetry.ParametersSucceeded.Add("webPageId");
                Log.Debug("Navigated to a plugin triggered by a deep link");
            }
            else
            {
                Log.Warn("Unable to navigate to plugin via deep link");
            }
        }
    }
}
