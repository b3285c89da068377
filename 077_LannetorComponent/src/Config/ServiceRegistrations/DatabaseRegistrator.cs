/*
 * Registers the connection and migration services, a Data Protection key ring on disk and the EF
 * Core context. It also creates or upgrades the database at startup inside a fresh scope,
 * preparing the connection string and schema before migrations run.
 */
using Lannetor.Component.Core.Data;
using Lannetor.Component.Core.Data.Database.Service;
using Lannetor.Component.Shared;
using Lannetor.Component.Telemetry;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Configures database services, connection provisioning, and DPAPI-based data protection.
/// </summary>
public static class DatabaseRegistrator
{
    public static IServiceCollection ConfigureDatabase(
        this IServiceCollection services)
    {
        services.AddScoped<IDatabaseConnectionService, DatabaseConnectionService>();
        services.AddScoped<IMigrationService, MigrationService>();

        RegisterDpApiProtection(services);
        
        services.AddDbContext<ComponentDatabaseContext>();
        
        return services;
    }

    private static void RegisterDpApiProtection(
        this IServiceCollection services)
    {
        // Keys are stored in a Keys folder under the component data path, joined with a backslash.
        // The lifetime is the span from now to the same moment ten years on, so leap days count
        // and the span is 3652 or 3653 days.
        var dataProtection = services.AddDataProtection()
            .SetApplicationName("TELVONEX Audio Manager Pro")
            .PersistKeysToFileSystem(
                new DirectoryInfo(ComponentConfiguration.ComponentDataPath +  "\\Keys")
            )
            .SetDefaultKeyLifetime(DateTime.UtcNow.AddYears(10) - DateTime.UtcNow);
        // DPAPI exists on Windows only; elsewhere the key ring stays unwrapped, as ASP.NET keeps it.
        if (OperatingSystem.IsWindows())
        {
            // Protecting to the local machine ties the wrapped keys to this computer rather than
            // to one account. A copied key folder cannot be unwrapped on another machine.
            dataProtection.ProtectKeysWithDpapi(protectToLocalMachine: true);
        }
    }
    
    public static async Task CreateDbIfNotExistsAsync(IHost host)
    {
        await using var scope = host.Services.CreateAsyncScope();

        try
        {
            var dbConnectionService = scope.ServiceProvider.GetRequiredService<IDatabaseConnectionService>();
            await dbConnectionService.SetConnectionStringAsync();
            await dbConnectionService.EnsureSchemaAsync();
            var context = scope.ServiceProvider.GetRequiredService<ComponentDatabaseContext>();
            await context.Database.MigrateAsync();
        }
        catch (Exception e)
        {
            var logger = scope.ServiceProvider.GetRequiredService<ILogger<Program>>();
            var telemetryService = scope.ServiceProvider.GetRequiredService<ITelemetryService>();
            telemetryService.SendTelemetry(TelemetryCategory.Error, "An error occurred creating the DB.");
            logger.LogError(e, "An error occurred creating the DB.");
            
            // The exception is rethrown after logging and telemetry, so the caller sees the
            // startup failure.
            throw;
        }
    }
}
