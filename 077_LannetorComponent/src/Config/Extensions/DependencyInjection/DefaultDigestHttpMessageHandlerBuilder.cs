using Microsoft.Extensions.Http;

namespace Lannetor.Component.Config.Extensions.DependencyInjection;

/// <summary>
/// Builds the handler chain of one named digest client: the configured primary handler wrapped by
/// the additional handlers in order.
/// </summary>
public class DefaultDigestHttpMessageHandlerBuilder(IServiceProvider services) : HttpMessageHandlerBuilder
{
    public override string? Name { get; set; }

    public override HttpMessageHandler PrimaryHandler { get; set; } = new SocketsHttpHandler();

    public override IList<DelegatingHandler> AdditionalHandlers { get; } = new List<DelegatingHandler>();

    public override IServiceProvider Services { get; } = services;

    public override HttpMessageHandler Build() => CreateHandlerPipeline(PrimaryHandler, AdditionalHandlers);
}
