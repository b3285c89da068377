using AcsServerStandIn;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ComponentConfiguration;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Xunit;

namespace Telvonex.Vehicle.Data.Tests;

/// <summary>
/// The verbs as Program runs them (their own service registrations and entry methods); the ACS
/// values the program reads from the registry come from the stand-in. generateConfigurationSheetContent
/// can't run here: LatestEventsService subscribes to Microsoft.Win32.SystemEvents (Windows only).
/// </summary>
[Collection(VehicleDataCollection.Name)]
public class VerbTests(VehicleDataHost service)
{
    private IHost CreateVerbHost(Action<IServiceCollection> register, int apiPortOffset = 0)
    {
        var acs = service.Services.GetRequiredService<Configuration>();
        var configuration = new Configuration
        {
            ExternalApiKey = acs.ExternalApiKey,
            ExternalApiPublicCertificatePath = acs.ExternalApiPublicCertificatePath,
            PortNumberBase = acs.PortNumberBase + apiPortOffset,
            ProxyPortNumber = acs.ProxyPortNumber,
        };
        return Host.CreateDefaultBuilder().ConfigureServices(services =>
        {
            register(services);
            services.AddSingleton(configuration);
        }).Build();
    }

    [Fact]
    public async Task UninstallComponent_RemovesOnlyThisComponentsExternalDataSources()
    {
        service.Acs.ExternalDataSources["source-1"] = ("LicensePlate", StringConstants.ComponentId);
        service.Acs.ExternalDataSources["source-2"] = ("Other", "someothercomponent");
        using var host = CreateVerbHost(services => services.RegisterUninstallServices());

        Assert.Equal(0, await UninstallComponent.UninstallAsync(host, CancellationToken.None));
        Assert.Equal(["source-2"], service.Acs.ExternalDataSources.Keys);
    }

    [Fact]
    public async Task UninstallComponent_FailsWhenTheAcsServerCannotBeReached()
    {
        // The API port points where nothing listens; the verb reports failure (exit code 1).
        using var host = CreateVerbHost(services => services.RegisterUninstallServices(), apiPortOffset: 1);
        Assert.Equal(1, await UninstallComponent.UninstallAsync(host, CancellationToken.None));
    }
}
