/*
 * Applies any pending Entity Framework Core migrations to the vehicle data database, creating the
 * database if needed, and reports the outcome as true or false instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Vehicle.Data.DataAccess;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.Common;

internal static class DatabaseHelper
{
    // Check if VTS Database Exists, If not create One.
    internal static async Task<bool> TryCreateDbIfNotExistsAsync(IHost host)
    {
        // The context is resolved from a fresh scope so that it is disposed once migration
        // finishes.
        await using var scope = host.Services.CreateAsyncScope();
        var services = scope.ServiceProvider;
        try
        {
            var vehicleDataContext = services.GetRequiredService<VehicleDataContext>();
            await vehicleDataContext.Database.MigrateAsync();
            return true;
        }
        catch (Exception ex)
        {
            // The logger is resolved only on failure and from the same scope.
            var logger = services.GetRequiredService<ILogger<Program>>();
            logger.LogError($"An error occurred creating the DB from migration. {ex}");
            return false;
        }
    }
}
