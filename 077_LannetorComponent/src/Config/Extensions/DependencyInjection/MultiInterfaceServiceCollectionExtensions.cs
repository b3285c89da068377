using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.Extensions.DependencyInjection;

public static class MultiInterfaceServiceCollectionExtensions
{
    /// <summary>
    /// One singleton of TImplementation, served under both interfaces.
    /// </summary>
    public static IServiceCollection AddSingleton<TService1, TService2, TImplementation>(this IServiceCollection services)
        where TService1 : class
        where TService2 : class
        where TImplementation : class, TService1, TService2
    {
        services.AddSingleton<TImplementation>();
        services.AddSingleton<TService1>(sp => sp.GetRequiredService<TImplementation>());
        services.AddSingleton<TService2>(sp => sp.GetRequiredService<TImplementation>());
        return services;
    }
}
