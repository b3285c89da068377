/*
 * Entry point for uninstalling: removes every external data source registered by this component
 * from the server and turns the outcome into an exit code, 0 for success and 1 otherwise. It opens
 * a DI scope, assigns the ACS IP address, refreshes the cached source list, reads it from the
 * shared Configuration and issues one remove request per matching source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.ExternalData;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public static class UninstallComponent
{
    public static async Task<int> UninstallAsync(IHost host, CancellationToken ct)
    {
        await using var scope = host.Services.CreateAsyncScope();
        var serviceProvider = scope.ServiceProvider;
        await AcsScriptsHelper.AssignAcsIpAddressAsync(serviceProvider, ct);

        var requestSuccess = await RemoveExternalDataSourcesAsync(serviceProvider, ct);
        if (requestSuccess)
        {
            return 0;
        }
        return 1;
    }
    private static async Task<bool> RemoveExternalDataSourcesAsync (IServiceProvider serviceProvider, CancellationToken ct)
    {
        var externalDatSourceService = serviceProvider.GetRequiredService<IExternalDataService>();
        var configuration = serviceProvider.GetRequiredService<Configuration>();
       
        // The list refresh must succeed before configuration.ExternalDataSources is read; if it
        // fails, nothing is removed and the exit code is 1.
        var serviceResult = await externalDatSourceService.GetAndCacheExternalDataSourceListAsync(ct);
        if(!serviceResult)
        {
            return false;
        }

        // An empty list means there is nothing to remove, which counts as success.
        if (configuration.ExternalDataSources.ExternalDataSourceList.IsEmpty())
        {
            return true;
        }
        var results = new List<bool>();
        // Null entries and sources owned by other components are skipped. Every matching source
        // gets a remove request even after an earlier one fails, and any single failure makes the
        // result false.
        foreach (var dataSource in configuration.ExternalDataSources.ExternalDataSourceList)
        {
            if (dataSource != null && 
                dataSource.ComponentId == StringConstants.ComponentId)
            {
                var request = new RemoveExternalDataSourceRequest(dataSource.SourceId);
                results.Add(await externalDatSourceService.RemoveExternalDataSourceAsync(request, ct));
            }
        }
        return results.All(result => result);
    }
}
