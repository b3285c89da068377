using Lannetor.Component.Config.Extensions.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Lannetor.Component.Config.Extensions.DependencyInjection;

public static class DigestHttpClientServiceCollectionExtensions
{
    /// <summary>
    /// Registers TClient as a typed client built by the digest client factory; the returned
    /// builder takes the usual ConfigureHttpClient / ConfigurePrimaryHttpMessageHandler calls for
    /// the client's name.
    /// </summary>
    public static IDigestHttpClientBuilder AddDigestHttpClient<TClient, TImplementation>(this IServiceCollection services)
        where TClient : class
        where TImplementation : class, TClient
    {
        services.AddHttpClient();
        services.TryAddSingleton<DefaultDigestHttpClientFactory>();
        services.TryAddSingleton<IDigestHttpClientFactory>(sp => sp.GetRequiredService<DefaultDigestHttpClientFactory>());
        services.TryAddTransient<DefaultDigestHttpMessageHandlerBuilder>();

        var name = typeof(TClient).Name;
        services.AddTransient<TClient>(sp =>
        {
            var httpClient = sp.GetRequiredService<IDigestHttpClientFactory>().CreateClient(name);
            return ActivatorUtilities.CreateInstance<TImplementation>(sp, httpClient);
        });

        return new DefaultDigestHttpClientBuilder(services, name);
    }
}
