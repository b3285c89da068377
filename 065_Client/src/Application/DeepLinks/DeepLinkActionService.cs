/*
 * Drains cached deep links and runs them. Start hooks the cache's DeepLinkAdded event and the
 * flush service's FlushPerformed event, then starts the flush service. Both events lead to
 * GetAndHandleDeepLinks, which keeps asking the cache for ready links until it answers no. A flush
 * passes its cache type along so that only links waiting on that cache are released, while a newly
 * added link asks with no type. Each link is parsed into an action, executed if parsing worked,
 * and reported by telemetry either way.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.DeepLinks
{
    [SingleInstance]
    public class DeepLinkActionService : IDeepLinkActionService
    {
        private readonly IDeepLinkCacheService deepLinkCacheService;
        private readonly IDeepLinkActionParser deepLinkActionParser;
        private readonly IDeepLinkFlushService deepLinkFlushService;
        private readonly IServerInformationService serverInformationService;

        public DeepLinkActionService(IDeepLinkCacheService deepLinkCacheService, IDeepLinkActionParser deepLinkActionParser,
            IDeepLinkFlushService deepLinkFlushService, IServerInformationService serverInformationService)
        {
            this.deepLinkCacheService = deepLinkCacheService;
            this.deepLinkActionParser = deepLinkActionParser;
            this.deepLinkFlushService = deepLinkFlushService;
            this.serverInformationService = serverInformationService;
        }

        public void Start()
        {
            deepLinkCacheService.DeepLinkAdded += OnDeepLinkAdded;
            deepLinkFlushService.FlushPerformed += OnCacheFlush;
            deepLinkFlushService.Start();
        }

        public void Stop()
        {
            deepLinkCacheService.DeepLinkAdded -= OnDeepLinkAdded;
            deepLinkFlushService.FlushPerformed -= OnCacheFlush;
            deepLinkFlushService.Stop();
        }

        private void OnDeepLinkAdded(object sender, EventArgs e)
        {
            GetAndHandleDeepLinks();
        }

        private void OnCacheFlush(object sender, CacheTypeEventArgs e)
        {
            GetAndHandleDeepLinks(e.CacheType);
        }

        /// <summary>
        /// Nothing is taken while no server is known, so the links stay cached until a later add or
        /// flush event.
        /// </summary>
        private void GetAndHandleDeepLinks(CacheType? cacheType = null)
        {
            if (!serverInformationService.HasAnyServer)
            {
                return;
            }

            // A null cache type comes from a new link and lets any ready link through, while a
            // flush's type releases only the links that wait on that cache.
            while (deepLinkCacheService.TryGetDeepLink(out var deepLink, cacheType))
            {
                HandleDeepLink(deepLink);
            }
        }

        private void HandleDeepLink(IDictionary<string, string> deepLink)
        {
            var context = new DeepLinkTelemetry();
            // The same telemetry context goes by reference through parsing and execution, so both
            // can record outcomes before it is sent below, even when no action is found.
            if (deepLinkActionParser.TryGetDeepLinkAction(deepLink, ref context, out var deepLinkAction))
            {
                deepLinkAction.Execute(ref context);
            }

            context.SendTelemetry(deepLink);
        }
    }
}
