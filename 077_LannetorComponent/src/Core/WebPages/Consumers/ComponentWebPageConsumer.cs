/*
 * Handles AamConnectionMessage from MassTransit: when the status is Connected, it asks
 * IComponentWebPageService to add the embedded web page with the message's cancellation token, so
 * every Connected message repeats the call. Any other status is ignored.
 */
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.WebPages.Services;
using MassTransit;

namespace Lannetor.Component.Core.WebPages.Consumers;

public class ComponentWebPageConsumer : IConsumer<AamConnectionMessage>
{
    private IComponentWebPageService _componentWebPageService;

    public ComponentWebPageConsumer(IComponentWebPageService componentWebPageService)
    {
       _componentWebPageService = componentWebPageService;
    }

    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        if (context.Message.ConnectionStatus == AamConnectionStatus.Connected)
            {
                await _componentWebPageService.AddEmbeddedWebpageAsync(context.CancellationToken);
            }
    }
}
