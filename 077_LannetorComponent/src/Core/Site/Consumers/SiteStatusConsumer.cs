/*
 * MassTransit consumer that passes the first entry of each message's AfterUpdate collection to the
 * site service and completes synchronously.
 */
using Lannetor.Component.Bus.Messages.Targets.Sites;
using Lannetor.Component.Core.Site.Services;
using MassTransit;

namespace Lannetor.Component.Core.Site.Consumers;

public class SiteStatusConsumer : IConsumer<SiteUpdatedMessage> {
    private readonly ISiteService siteService;

    public SiteStatusConsumer(ISiteService siteService) {
        this.siteService = siteService;
    }

    public Task Consume(ConsumeContext<SiteUpdatedMessage> context) {
        // First() throws if AfterUpdate is empty. Any entries after the first are ignored.
        siteService.SetSite(context.Message.AfterUpdate.First());
        return Task.CompletedTask;
    }
}
