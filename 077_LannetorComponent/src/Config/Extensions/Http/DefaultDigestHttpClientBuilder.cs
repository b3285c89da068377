/*
 * Holds a client name together with the service collection it is registered in, so configuration
 * calls can be chained for that named client.
 */
using Lannetor.Component.Config.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.Extensions.Http;

public class DefaultDigestHttpClientBuilder : IDigestHttpClientBuilder
{
    public DefaultDigestHttpClientBuilder(IServiceCollection services, string name)
    {
        Name = name;
        Services = services;
    }

    public string Name { get; }

    public IServiceCollection Services { get; }
}
