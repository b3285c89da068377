/*
 * AddFactory registers a singleton Func that builds a new TImplementation on each call. The
 * argument is passed to the constructor, the remaining constructor parameters are resolved from
 * the service provider, and a null argument throws ArgumentNullException.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CollectorService.Common;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddFactory<T1, TService, TImplementation>(this IServiceCollection serviceCollection)
        where TService : class
        where TImplementation : class, TService =>
        serviceCollection.AddSingleton<Func<T1, TService>>(sp => parameter =>
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            return ActivatorUtilities.CreateInstance<TImplementation>(sp, parameter);
        });
}
