/*
 * Keeps one in-memory list of event category DTOs for all servers and refreshes it one server at a
 * time. Each refresh, run through FlushInternalAsync, fetches that server's categories, replaces
 * only that server's entries and raises EventCategoriesChanged. Between Start and Stop, a
 * categories-changed message naming a server triggers such a refresh for it. Readers get a copy of
 * the list, so they can enumerate it outside the guard.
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
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.Cache.EventCategory.Private;

[SingleInstance]
public class EventCategoryCacheService : AggregatedCacheServiceBase, IEventCategoryCacheService
{
    /// <summary>
    /// Shared by readers, Clear and refreshes; every access goes through its Read or Write
    /// callbacks.
    /// </summary>
    private readonly Guard<List<EventCategoryDto>> eventCategories = new();
    private readonly IEventCategoryFacade eventCategoryFacade;
    private readonly IEventMessenger eventMessenger;
    private readonly ICacheService cacheService;

    public EventCategoryCacheService(
        IEventCategoryFacade eventCategoryFacade,
        IEventMessenger eventMessenger,
        ICacheService cacheService,
        IServerInformationService serverInformationService,
        Func<ServerCacheInfo> cacheInfoProvider)
        : base(serverInformationService, cacheInfoProvider)
    {
        this.eventCategoryFacade = eventCategoryFacade;
        this.eventMessenger = eventMessenger;
        this.cacheService = cacheService;
    }

    public event EventHandler<EventCategoryEventArgs>? EventCategoriesChanged;

    public IEnumerable<EventCategoryDto> EventCategories => eventCategories.Read(list => list.ToList());

    public override void Clear()
    {
        base.Clear();

        eventCategories.Write(list => list.Clear());
    }

    public override void Start()
    {
        base.Start();

        eventMessenger.Subscribe<WindowsClientApi.Common.EventCategoriesChangedArgs>(OnEventCategoriesChanged);
    }

    public override void Stop()
    {
        base.Stop();

        eventMessenger.Unsubscribe<WindowsClientApi.Common.EventCategoriesChangedArgs>(OnEventCategoriesChanged);
    }

    protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
    {
        // Fetched before entering Write, so the guard is not held across the awaited server call.
        var newEventCategories = await eventCategoryFacade.GetAllAsync(new ServerIdDto(serverId), ct);

        // Entries of other servers are kept. The matching entries are copied with ToList first, so
        // removing them from the list during the loop does not break the enumeration.
        eventCategories.Write(list =>
        {
            // Remove all eventCategories for the current server
            foreach (var tag in list.Where(ec => ec.ServerId == serverId).ToList())
            {
                list.Remove(tag);
            }

            list.AddRange(newEventCategories.ToList());
        });

        // Raised after every refresh, even when the fetched set equals the old one. Clear does not
        // raise it.
        EventCategoriesChanged?.Invoke(this, new EventCategoryEventArgs());
    }

    private void OnEventCategoriesChanged(WindowsClientApi.Common.EventCategoriesChangedArgs e)
    {
        // The flush task is not awaited here; it is handed to CrashOnFaulted instead.
        FlushAsync(e.ServerId).CrashOnFaulted();
    }
}
