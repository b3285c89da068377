using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;

namespace Telvonex.Acs.ServiceApi.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the client factory; the caller registers its INatsConnectionSettingsProvider.
        /// </summary>
        public static IServiceCollection AddAcsServiceApi(this IServiceCollection services)
        {
            services.TryAddSingleton<IClientFactory, ClientFactory>();
            return services;
        }
    }
}
