using Lannetor.Component.Core;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Registers background hosted services used by the component.
/// </summary>
public static class HostedServicesRegistrator
{
    public static IServiceCollection RegisterHostedServices(
        this IServiceCollection services)
    {
       // The component is registered as a singleton and is started and stopped together with the
       // host.
       return services.AddHostedService<AudioManagerProComponent>();
    }
}
