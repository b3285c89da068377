/*
 * Publishes the site's Id, NiceName and Enabled flag to WebSocket clients on the Site topic.
 * Initialisation of the target cache and site updates broadcast it. A new subscription that
 * includes the Site topic gets it sent to that subscription alone. All paths go through
 * PublishSiteStatusAsync, which does nothing until the target cache is reported initialised.
 * Updates that arrive earlier are therefore dropped, and the initialisation message supplies the
 * first state.
 */
using Lannetor.Component.Bus.Messages.Targets.Sites;
using Lannetor.Component.BFF.Aam.Target.Services;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.BFF.WS.Messages;
using Lannetor.Component.BFF.WS.Models;
using Lannetor.Component.Core.Cache;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Site.Services;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Target.Consumers
{
    public class SiteUpdatesConsumer(ICacheStateManager cacheStateManager, ISiteService siteService, IWebSocketPublisher publisher,
        ILogger<SiteUpdatesConsumer> logger) : IConsumer<SubscribedMessage>, IConsumer<SiteUpdatedMessage>, IConsumer<CacheInitializedMessage>
    {
        private readonly ICacheStateManager _cacheStateManager = cacheStateManager;
        private readonly ISiteService _siteService = siteService;
        private readonly IWebSocketPublisher _webSocketPublisher = publisher;
        private readonly ILogger<SiteUpdatesConsumer> _logger = logger;

        public async Task Consume(ConsumeContext<CacheInitializedMessage> context)
        {
            if (context.Message.Type.Equals(CacheType.Target)) 
            {
                await PublishSiteStatusAsync();
            }
        }

        public async Task Consume(ConsumeContext<SiteUpdatedMessage> context)
        {
            // Only the first entry of each list is used. The before state is checked for presence
            // but otherwise ignored, and the after state is published as it is.
            var beforeUpdate = context.Message.BeforeUpdate.FirstOrDefault();
            var afterUpdate = context.Message.AfterUpdate.FirstOrDefault();

            if (beforeUpdate == null || afterUpdate == null)
            {
                _logger.LogError("Site update message does not contain before or after update data for the site.");
                return;
            }

            await PublishSiteStatusAsync(afterUpdate);
        }

        public async Task Consume(ConsumeContext<SubscribedMessage> context)
        {
            if (context.Message.Topics.Contains(WebSocketTopic.Site))
            {
                await PublishSiteStatusAsync(null, context.Message.SubscriptionId);
            }
        }

        /// <summary>
        /// With no site given, it loads one from the site service; with no subscription id, it
        /// broadcasts instead of targeting one client.
        /// </summary>
        private async Task PublishSiteStatusAsync(SiteDto? site = null, string? subscriptionId = null)
        {
            // For example, a subscription that arrives before the target cache is ready gets no
            // site message here. It is reached by the broadcast sent once the CacheInitialized
            // message for Target is consumed.
            if (!_cacheStateManager.CachesInitialized[CacheType.Target])
            {
                _logger.LogInformation("Site update attempted before target cache was initialized.");
                return;
            }

            site ??= _siteService.GetSite();

            if (site == null)
            {
                _logger.LogError("Failed to retrieve site information for subscribed client.");
                return;
            }

            WebSocketMessageModel message = new()
            {
                Topic = WebSocketTopic.Site,
                Status = WebSocketStatus.Updated,
                Payload = new Lannetor.Component.BFF.Aam.Target.Models.SiteStatusModel
                {
                    Id = site.Id,
                    NiceName = site.NiceName,
                    Enabled = site.Enabled
                }
            };

            if (subscriptionId != null)
            {
                await _webSocketPublisher.PublishMessageAsync(subscriptionId, message);
            }
            else
            {
                await _webSocketPublisher.PublishMessageAsync(message);
            }
        }
    }
}
