/*
 * Replaces the cached site with the one in a SitesChangedMessage, but only when the message holds
 * exactly one site that has exactly one child. A SiteUpdatedMessage is published only when the new
 * site differs from the cached one.
 */
using Lannetor.Component.Bus.Messages.Targets.Sites;
using Lannetor.Component.Core.Site.Dto;
using Lannetor.Component.Core.Site.Services;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.CacheConsumers.Targets;

public class SiteCacheConsumer : IConsumer<SitesChangedMessage>
{
    private readonly IBus _bus;
    private readonly ISiteService _siteService;
    private readonly ILogger<SiteCacheConsumer> _logger;
    
    public SiteCacheConsumer(IBus bus, ISiteService siteService, ILogger<SiteCacheConsumer> logger)
    {
        _bus = bus;
        _siteService = siteService;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<SitesChangedMessage> context)
    {
        // Snapshot taken first so it can be compared with the new value and published as
        // BeforeUpdate.
        var siteBefore = _siteService.GetSite();

        var updatedSites = context.Message.UpdatedSites;
        // Any count other than one aborts, including an empty list, even though the log text
        // mentions only more than one.
        if (updatedSites.Count != 1)
        {
            _logger.LogWarning("More than one site detected. Aborting site cache update.");
            return;
        }

        if (updatedSites.First().Children.Count != 1)
        {
            _logger.LogWarning("More than one child to site detected. Aborting site cache update.");
            return;
        }

        // Only the sole child is kept, as Child, along with the name, id and enabled flag.
        var siteAfter = new SiteDto()
        {
            NiceName = updatedSites.First().NiceName,
            Id = updatedSites.First().Id,
            Child = updatedSites.First().Children.First(),
            Enabled = updatedSites.First().Enabled
        };

        // When EqualsTo matches, nothing is written or published; otherwise the cache is set
        // before the message goes out, and no cancellation token is passed.
        if (!siteAfter.EqualsTo(siteBefore))
        {
            _siteService.SetSite(siteAfter);
            await _bus.Publish(new SiteUpdatedMessage()
            {
                BeforeUpdate = [siteBefore],
                AfterUpdate = [siteAfter]
            });
        }
    }
}
