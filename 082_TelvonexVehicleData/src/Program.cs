/*
 * Runs as a Windows service that hosts the HTTPS web API, or, when given a command argument,
 * performs a one-off configuration-sheet or uninstall task. Each mode builds its own host with its
 * own service registrations. The service mode creates the database before running, and exits with
 * code 1 if that fails.
 */
using Telvonex.Vehicle.Data;
using Telvonex.Vehicle.Data.Common;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using System.Net;
using ComponentConfiguration = Telvonex.Vehicle.Data.ComponentConfiguration;

// With no arguments the process runs as the service, and the working directory is switched first
// so that relative paths such as appsettings.json resolve against the data directory.
if (args.Length < 1)
{
    // Change to the data directory and create the configuration
    Directory.SetCurrentDirectory(StringConstants.DatabaseDataPath);
    var configuration = new ConfigurationBuilder()
        .AddJsonFile("appsettings.json")
        .Build();
    IHost host = Host.CreateDefaultBuilder(args)
        .UseWindowsService()
        .ConfigureLogging(o => o.AddSimpleTraceSource())
        .ConfigureServices(services =>
        {
            services.RegisterFilters();
            services.RegisterServices();
            services.RegisterWorkers();

            // Hosted services start and stop in parallel rather than one after another, and each
            // phase is given up to 120 seconds.
            services.Configure<HostOptions>(options =>
            {
                options.ServicesStartConcurrently = true;
                options.ServicesStopConcurrently = true;
                options.StartupTimeout = TimeSpan.FromSeconds(120);
                options.ShutdownTimeout = TimeSpan.FromSeconds(120);
            });
        })
        .ConfigureWebHostDefaults(webBuilder =>
        {
            webBuilder.UseStartup<Startup>();
            webBuilder.UseUrls();
            webBuilder.UseKestrel(options =>
            {
                options.Listen(IPAddress.Loopback, StringConstants.LocalPort,
                listenOptions =>
                {
                    // The certificate path is read from the configuration model resolved from the
                    // application's container, and an empty password is passed.
                    listenOptions.UseHttps(options.ApplicationServices.GetRequiredService<ComponentConfiguration.Model.Configuration>().ComponentCertPath, string.Empty);
                });
            });
        })
        .Build();

    // Create database if needed
    var success = await DatabaseHelper.TryCreateDbIfNotExistsAsync(host);
    if (!success)
        return 1;

    // Run application
    await host.RunAsync();
}
else if (args[0].Equals(StringConstants.GenerateConfigurationSheetContent))
{
    // Generate HTML content for the Configuration Sheet
    IHost host = Host.CreateDefaultBuilder(args)
        .ConfigureServices(services =>
        {
             services.RegisterConfigSheetServices();
        })
       .Build();

    // The generator's result is returned as the process exit code.
    var htmlContent = await ComponentConfiguration.GenerateConfigurationSheetHtml.GenerateHtmlAsync(host, CancellationToken.None);
    return htmlContent;
}
else if (args[0].Equals(StringConstants.UninstallComponent))
{
    IHost host = Host.CreateDefaultBuilder(args)
        .ConfigureServices(services =>
        {
            services.RegisterUninstallServices();
        })
       .Build();

    return await ComponentConfiguration.UninstallComponent.UninstallAsync(host, CancellationToken.None);
}
// Reached when the first argument matches neither command, so unknown arguments exit with 0 and do
// nothing.
return 0;
