/*
 * Keeps the external data sources of all servers in one guarded list and keeps each server's share
 * of it in step with that server. A refresh for one server fetches its DTOs and converts them with
 * the server's display name. It then hands them to RefreshCache, which matches them to cached
 * entries by Id and ServerId, updates matches in place, adds new ones and drops the rest. Between
 * Start and Stop, data-source-modified and component-updated messages each trigger such a refresh
 * for the server they name, and removing a server drops its entries. ExternalDataSourcesChanged
 * fires whenever a refresh or removal touched the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Components;
using WindowsClientApi.VideoSourceHandling.ExternalData.Management;

namespace Client.Common.Cache.ExternalData.Private;

[SingleInstance]
internal class ExternalDataSourcesCacheService : AggregatedCacheServiceBase, IExternalDataSourcesCacheService
{
    private readonly Guard<List<Data.ExternalDataSource>> externalDataSources = new();
    private readonly IServerInformationService serverInformationService;

    private readonly IExternalDataManagementFacade externalDataManagementFacade;
    private readonly IEventMessenger eventMessenger;

    public ExternalDataSourcesCacheService(
        IServerInformationService serverInformationService,
        IExternalDataManagementFacade externalDataManagementFacade,
        IEventMessenger eventMessenger,
        Func<ServerCacheInfo> cacheInfoProvider)
        : base(serverInformationService, cacheInfoProvider)
    {
        this.serverInformationService = serverInformationService;
        this.externalDataManagementFacade = externalDataManagementFacade;
        this.eventMessenger = eventMessenger;
    }

    public event EventHandler<ExternalDataSourcesEventArgs>? ExternalDataSourcesChanged;

    public override void Start()
    {
        base.Start();

        eventMessenger.Subscribe<ExternalDataSourceModifiedEventArgs>(OnExternalDataSourceModified);
        eventMessenger.Subscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
    }

    public override void Stop()
    {
        base.Stop();

        eventMessenger.Unsubscribe<ExternalDataSourceModifiedEventArgs>(OnExternalDataSourceModified);
        eventMessenger.Unsubscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
    }

    public override void Clear()
    {
        base.Clear();

        externalDataSources.Write(sources => { sources.Clear(); });
    }

    public bool HasExternalDataSources()
    {
        // Counts the cached sources of all servers together.
        return externalDataSources.Read(sources => sources.Count) > 0;
    }

    public IReadOnlyList<Data.ExternalDataSource> GetExternalDataSources(Func<Data.ExternalDataSource, bool>? filter = null)
    {
        // The filter runs inside the Read callback. A new list is returned so callers can
        // enumerate it after the guard is left.
        return externalDataSources.Read(sources =>
            filter == null ? sources.ToList() : sources.Where(filter).ToList()
        );
    }

    protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
    {
        var dtos = await externalDataManagementFacade.GetAllExternalDataSourcesAsync(new ServerIdDto(serverId), ct);
        // Null when no information for the server is found; the value is still handed to the
        // converter for each DTO.
        var serverName = serverInformationService.TryGetServerInformation(serverId)?.Name;

        var dataSourcesOnServer = dtos
            .Convert(dto => Converter.ConvertDtoToExternalDataSource(dto, serverName));
        RefreshCache(serverId, dataSourcesOnServer);
    }

    protected override void OnServerRemoved(ServerId serverId)
    {
        base.OnServerRemoved(serverId);

        // Assigned inside the Write callback and read after Write returns.
        IList<Data.ExternalDataSource> removedDataSources = null!;

        externalDataSources.Write(allCurrentlyCachedDataSources =>
        {
            removedDataSources = allCurrentlyCachedDataSources
                .Where(p => p.ServerId == serverId)
                .ToList();

            foreach (var dataSourceToRemove in removedDataSources)
            {
                allCurrentlyCachedDataSources.Remove(dataSourceToRemove);
            }
        });

        // No event is raised when the removed server had no cached sources.
        if (removedDataSources.Any())
        {
            ExternalDataSourcesChanged?.Invoke(this, new ExternalDataSourcesEventArgs());
        }
    }

    private void OnExternalDataSourceModified(ExternalDataSourceModifiedEventArgs e)
    {
        FlushAsync(e.ServerId).CrashOnFaulted();
    }

    private void OnComponentUpdated(ComponentUpdatedEventArgs e)
    {
        FlushAsync(e.ServerId).CrashOnFaulted();
    }

    /// <summary>
    /// Example: the cache holds Ids 1 and 2 for this server, and the server now returns 2 and 3. Id
    /// 2 is updated and taken off the removal list. Id 3 is added. Id 1, the only one left on the
    /// list, is removed from the cache.
    /// </summary>
    private void RefreshCache(ServerId serverId, IReadOnlyList<Data.ExternalDataSource> dataSourcesOnServer)
    {
        IList<Data.ExternalDataSource> addedDataSources = new List<Data.ExternalDataSource>();
        IList<Data.ExternalDataSource> updatedDataSources = new List<Data.ExternalDataSource>();
        IList<Data.ExternalDataSource> removedDataSources = null!;

        externalDataSources.Write(allCurrentlyCachedDataSources =>
        {
            // Starts as every cached source of this server. Each match is taken off below, so what
            // remains is what the server no longer reports.
            removedDataSources = allCurrentlyCachedDataSources
                .Where(ds => serverId == ds.ServerId)
                .ToList();

            foreach (var sourceOnServer in dataSourcesOnServer)
            {
                var existingDataSource = removedDataSources.FirstOrDefault(
                    ds => ds.Id == sourceOnServer.Id && ds.ServerId == sourceOnServer.ServerId);
                if (existingDataSource == null)
                {
                    allCurrentlyCachedDataSources.Add(sourceOnServer);
                    addedDataSources.Add(sourceOnServer);
                }
                else
                {
                    // The cached instance stays in the list and is refreshed from the fetched one
                    // rather than replaced.
                    existingDataSource.Update(sourceOnServer);
                    updatedDataSources.Add(existingDataSource);

                    removedDataSources.Remove(existingDataSource);
                }
            }

            foreach (var dataSourceToBeRemoved in removedDataSources)
            {
                allCurrentlyCachedDataSources.Remove(dataSourceToBeRemoved);
            }
        });

        // A match counts as updated whether or not Update changed anything. So the event fires
        // whenever the server reports at least one source or any cached one was dropped.
        if (addedDataSources.Any() || updatedDataSources.Any() || removedDataSources.Any())
        {
            ExternalDataSourcesChanged?.Invoke(this, new ExternalDataSourcesEventArgs());
        }
    }
}
