using System.Net;
using System.Security.Cryptography.X509Certificates;
using Lannetor.Component.BFF.Aam.Shortcut.Services;
using Lannetor.Component.Config;
using Lannetor.Component.Config.Api.Middlewares;
using Lannetor.Component.Config.Logging;
using Lannetor.Component.Config.ServiceRegistrations;
using Lannetor.Component.Config.Telemetry.Extensions;
using Lannetor.Component.Core.Data;
using Lannetor.Component.Core.Shortcuts.Repository;
using Lannetor.Component.Core.Shortcuts.Services;
using Lannetor.Component.Shared;
using Lannetor.Component.Shared.FeatureFlag;

namespace Lannetor.Component;

/// <summary>
/// The component's start: HTTPS on 127.0.0.1 at the ACS base port + 38 with the ACS web server
/// certificate, the registrations of Config/ServiceRegistrations, the database made ready, then
/// the api/* routes and WebSockets. "GenerateConfigurationSheetContent" writes the configuration
/// sheet once the database is ready and exits.
/// </summary>
public class Program
{
    public static async Task<int> Main(string[] args)
    {
        var logConfigFile = new LoggingConfiguration().ConfigureAndGetConfigFilePath();
        var builder = WebApplication.CreateBuilder(args);
        if (File.Exists(logConfigFile))
        {
            builder.Logging.AddLog4Net(logConfigFile);
        }

        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, ComponentConfiguration.ComponentPort,
            listen => listen.UseHttps(X509CertificateLoader.LoadPkcs12FromFile(ComponentConfiguration.AcsWebServerCertificatePath, password: ""))));

        builder.Services
            .AddTelemetry()
            .ConfigureLocalization()
            .ConfigureApi()
            .ConfigureHttpClients()
            .ConfigureDatabase()
            .RegisterCaches()
            .RegisterCoreServices()
            .RegisterBffServices()
            .ConfigureNotificationWebSocket()
            .ConfigureEventConsumers()
            .RegisterHostedServices();
        // Used by the feature-flag and shortcut routes, which no registrator covers.
        builder.Services.AddSingleton<IFeatureFlagManager, FeatureFlagManager>();
        builder.Services.AddDbContext<LanneTorComponentContext>();
        builder.Services.AddScoped<IShortcutRepository, ShortcutRepository>();
        builder.Services.AddScoped<IShortcutService, ShortcutService>();
        builder.Services.AddScoped<IBffShortcutService, BffShortcutService>();

        var app = builder.Build();
        // The sheet reads the database too, so its connection string is set from the broker first.
        await DatabaseRegistrator.CreateDbIfNotExistsAsync(app);
        if (args.Contains(ComponentConfiguration.GenerateConfigurationSheetContent))
        {
            return await GenerateConfigurationSheetContent.GenerateHtmlAsync(app, CancellationToken.None);
        }

        app.UseRequestLocalization();
        app.UseCors("ComponentFrontend");
        app.UseWebSockets();
        app.UseMiddleware<AuthenticationMiddleware>();
        app.UseAuthentication();
        app.MapControllers();
        await app.RunAsync();
        return 0;
    }
}
