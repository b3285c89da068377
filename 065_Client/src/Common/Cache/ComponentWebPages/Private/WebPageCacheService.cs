/*
 * Keeps an in-memory cache of component web pages for every connected server, fetched from the web
 * page facade in the user's configured language. A flush merges a server's current page list into
 * the cache, updating existing model objects in place rather than replacing them. Flushes are
 * triggered by messenger events, by a server's added and removed change callbacks, and through the
 * base class. Updated callbacks instead refetch and patch single pages. All access to the shared
 * list goes through the Guard's Read and Write lambdas, and the Added, Updated and Removed events
 * are raised after those lambdas return. Removing a server drops its pages and raises
 * WebPagesRemoved.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Prism;
using Client.Common.Cache.ComponentWebPages.Data;
using CA.Core.Localization;
using CA.Core.Remoting;
using Newtonsoft.Json;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Services.WebPages;
using WindowsClientApi.Services.WebPages.Dtos;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace Client.Common.Cache.ComponentWebPages.Private
{
    [SingleInstance]
    internal class WebPageCacheService : AggregatedCacheServiceBase, IWebPageCacheService
    {
        public event EventHandler<WebPagesEventArgs> WebPagesAdded;
        public event EventHandler<WebPagesEventArgs> WebPagesUpdated;
        public event EventHandler<WebPagesEventArgs> WebPagesRemoved;

        private readonly IWebPageFacade webPageFacade;
        private readonly IEventMessenger eventMessenger;
        private readonly ILocalizationService localizationService;
        /// <summary>
        /// Holds the pages of all servers in one list. Lookups match an entry by Id together with
        /// ServerId, and several entries may share one WebPageKey.
        /// </summary>
        private readonly Guard<List<ComponentWebPageModel>> webPages = new Guard<List<ComponentWebPageModel>>();

        public WebPageCacheService(
            IWebPageFacade webPageFacade,
            IServerInformationService serverInformationService,
            IEventMessenger eventMessenger,
            ILocalizationService localizationService,
            Func<ServerCacheInfo> cacheInfoProvider) : base(serverInformationService, cacheInfoProvider)
        {
            this.webPageFacade = webPageFacade;
            this.eventMessenger = eventMessenger;
            this.localizationService = localizationService;
        }

        public override void Start()
        {
            base.Start();
            // Stop unsubscribes these same two handlers, so Start and Stop are meant to be called
            // as a pair.
            eventMessenger.Subscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
            eventMessenger.Subscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
        }

        public override void Stop()
        {
            base.Stop();
            eventMessenger.Unsubscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
            eventMessenger.Unsubscribe<ComponentUpdatedEventArgs>(OnComponentUpdated);
        }

        public override void Clear()
        {
            base.Clear();

            // Empties the pages of every server without raising WebPagesRemoved, so listeners are
            // not told about this.
            webPages.Write(pages => pages.Clear());
        }

        public bool TryFindWebPage(int id, ServerId serverId, out ComponentWebPageModel page)
        {
            // Returns the cached instance itself, and later flushes change it through Update, so a
            // caller holding it sees those changes.
            page = webPages.Read(pageList => pageList.FirstOrDefault(p => p.Id == id && p.ServerId == serverId));

            return page != null;
        }

        public bool TryFindWebPage(Guid key, ServerId serverId, out ComponentWebPageModel page)
        {
            page = webPages.Read(pageList => pageList.FirstOrDefault(p => p.WebPageKey == key && p.ServerId == serverId));

            return page != null;
        }

        public bool TryFindWebPages(Guid key, out IReadOnlyList<ComponentWebPageModel> pages)
        {
            // The ToList runs inside Read, so the result is a snapshot. When nothing matches, the
            // out value is an empty list, not null.
            var foundPages = webPages.Read(allPages => allPages.Where(p => p.WebPageKey == key).ToList());

            pages = foundPages;

            return foundPages.Any();
        }

        public IReadOnlyList<ComponentWebPageModel> GetDistinctWebPageModels(Func<ComponentWebPageModel, bool> filter = null)
        {
            // Collapses entries sharing a WebPageKey, such as the same page offered by two
            // servers, into one. The filter is applied before deduplication, so an entry the
            // filter rejects cannot hide a matching entry with the same key.
            return webPages.Read(pages => filter == null
                ? pages.Distinct((left, right) => left.WebPageKey == right.WebPageKey).ToList()
                : pages.Where(filter).Distinct((left, right) => left.WebPageKey == right.WebPageKey).ToList());
        }

        public IReadOnlyList<ComponentWebPageModel> GetWebPageModels(Func<ComponentWebPageModel, bool> filter = null)
        {
            return webPages.Read(pages => filter == null
                ? pages.ToList()
                : pages.Where(filter).ToList());
        }

        protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            var languageCode = localizationService.GetLanguageCodeSetting();
            // The remote fetch is awaited before the guard is taken, so no lock is held across the
            // await. If it throws, the cache is left untouched.
            var webPagesOnServer = (await webPageFacade.GetWebPagesAsync(new ServerIdDto(serverId), languageCode, ct)).Select(Converter.ConvertDtoToWebPageModel).ToList();

            Log.Debug(CreateLogMessageForWebPages(webPagesOnServer));

            // These lists are filled inside the Write lambda and read after it, to decide which
            // events to raise.
            IList<ComponentWebPageModel> cachedWebPagesToBeRemoved = new List<ComponentWebPageModel>();
            IList<ComponentWebPageModel> addedWebPages = new List<ComponentWebPageModel>();
            IList<ComponentWebPageModel> updatedWebPages = new List<ComponentWebPageModel>();

            webPages.Write(allCurrentlyCachedWebPages =>
            {
                // Starts as every cached page of this server. Each page the server still reports
                // is taken out, so what is left at the end is pages that have disappeared.
                // Example: cached Ids 1 and 2, server returns 2 and 3: page 3 is added, page 2 is
                // updated, page 1 is removed.
                cachedWebPagesToBeRemoved = allCurrentlyCachedWebPages.Where(p => serverId == p.ServerId).ToList();

                foreach (var pageOnServer in webPagesOnServer)
                {
                    var existingCachedPage = cachedWebPagesToBeRemoved.FirstOrDefault(p => p.Id == pageOnServer.Id && p.ServerId == pageOnServer.ServerId);

                    if (existingCachedPage == null)
                    {
                        addedWebPages.Add(pageOnServer);
                        allCurrentlyCachedWebPages.Add(pageOnServer);
                    }
                    else
                    {
                        // Updating in place keeps references already handed out to callers and
                        // event handlers valid.
                        existingCachedPage.Update(pageOnServer);
                        updatedWebPages.Add(existingCachedPage);
                        cachedWebPagesToBeRemoved.Remove(existingCachedPage);
                    }
                }

                foreach (var webPageToBeRemoved in cachedWebPagesToBeRemoved)
                {
                    allCurrentlyCachedWebPages.Remove(webPageToBeRemoved);
                }
            });

            // Removed is raised before Updated, and Updated before Added. Each event is raised
            // only when its list is non-empty.
            if (cachedWebPagesToBeRemoved.Any())
            {
                WebPagesRemoved?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<ComponentWebPageModel>)cachedWebPagesToBeRemoved));
            }

            if (updatedWebPages.Any())
            {
                WebPagesUpdated?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<ComponentWebPageModel>)updatedWebPages));
            }

            if (addedWebPages.Any())
            {
                WebPagesAdded?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<ComponentWebPageModel>)addedWebPages));
            }

            Log.Debug($"Finished {CreateLogMessageForWebPages(webPagesOnServer)}");
        }

        protected override void OnServerReconnected(ServerId serverId)
        {
            base.OnServerReconnected(serverId);

            // Without a live token for this server, no change subscription is opened.
            if (!TryGetCancellationToken(serverId, out var ct) || ct.IsCancellationRequested)
            {
                return;
            }

            // Fire-and-forget: SubscribeToWebPageChangesAsync catches non-fatal exceptions itself,
            // so CrashOnFaulted only sees fatal ones.
            SubscribeToWebPageChangesAsync(serverId, ct).CrashOnFaulted();
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);
            IReadOnlyList<ComponentWebPageModel> removed = null;

            webPages.Write(pages =>
            {
                removed = pages.Where(p => p.ServerId == serverId).ToList();

                foreach (var webPage in removed)
                {
                    pages.Remove(webPage);
                }
            });

            // No event is raised when the server had no cached pages.
            if (removed.Any())
            {
                WebPagesRemoved?.Invoke(this, new WebPagesEventArgs(removed));
            }
        }

        protected override void OnServerAdded(ServerId serverId)
        {
            base.OnServerAdded(serverId);

            if (!TryGetCancellationToken(serverId, out var ct) || ct.IsCancellationRequested)
            {
                return;
            }

            SubscribeToWebPageChangesAsync(serverId, ct).CrashOnFaulted();
        }

        private async Task SubscribeToWebPageChangesAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                var serverIdDto = new ServerIdDto(serverId);
                // The facade calls these wrappers with batches of page ids whenever the server
                // reports a change.
                var webPageAdded = new RemoteResults<IReadOnlyList<WebPageIdDto>>(OnWebPageAddedAsync);
                var webPageUpdated = new RemoteResults<IReadOnlyList<WebPageIdDto>>(OnWebPageUpdatedAsync);
                var webPageRemoved = new RemoteResults<IReadOnlyList<WebPageIdDto>>(OnWebPageRemovedAsync);

                Log.Debug($"SubscribeToWebPageChangesAsync serverId: {serverId}");
                Log.Debug($"SubscribeToWebPageChangesAsync webPageAdded {webPageAdded}");
                Log.Debug($"SubscribeToWebPageChangesAsync webPageUpdated {webPageUpdated}");
                Log.Debug($"SubscribeToWebPageChangesAsync webPageRemoved {webPageRemoved}");
                // The await lasts as long as the subscription. Cancelling the server's token ends
                // it, which surfaces as OperationCanceledException.
                await webPageFacade.SubscribeToWebPageChangesAsync(serverIdDto, webPageAdded, webPageUpdated, webPageRemoved, ct);
            }
            catch (OperationCanceledException)
            {
                // StreamingEnd.
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Failure is only logged and not retried here. A later server add or reconnect
                // opens a new subscription.
                Log.Warn("Failed to start web page subscription: {0}", ex);
            }
        }

        private async Task OnWebPageUpdatedAsync(IReadOnlyList<WebPageIdDto> pageIds)
        {
            var dtos = pageIds.ToArray();
            Log.Debug(CreateLogMessageForWebPageDtos("updated", dtos));

            var languageCode = localizationService.GetLanguageCodeSetting();
            IList<ComponentWebPageModel> updatedPages = new List<ComponentWebPageModel>();

            foreach (var dto in dtos)
            {
                ComponentWebPageModel updatedPage = null;

                // Pages are fetched one after another. A null result from a failed fetch just
                // skips that id.
                var page = await TryGetWebPageGuardedAsync(dto, languageCode);

                if (page != null)
                {
                    // Ids not already cached are ignored here. New pages enter the cache only
                    // through the flush run by the added callback.
                    webPages.Read(pages =>
                    {
                        updatedPage = pages.FirstOrDefault(p => p.Id == page.WebPageId.WebPageId && p.ServerId == page.ServerId);
                        updatedPage?.Update(page.ConvertDtoToWebPageModel());
                    });

                    if (updatedPage != null)
                    {
                        updatedPages.Add(updatedPage);
                    }
                }
            }

            if (updatedPages.Any())
            {
                // A single event carries every page of the batch that was found and updated.
                WebPagesUpdated?.Invoke(this, new WebPagesEventArgs(updatedPages.ToArray()));
            }
        }

        private async Task OnWebPageRemovedAsync(IReadOnlyList<WebPageIdDto> pageIds)
        {
            var dtos = pageIds.ToArray();
            Log.Debug(CreateLogMessageForWebPageDtos("removed", dtos));
            // Rather than deleting single entries, the whole server is reflushed and the diff
            // finds what is gone. The new token source is never cancelled, so the server's token
            // cannot stop this flush.
            await TryFlushAsync(dtos, new CancellationTokenSource());
        }

        private async Task OnWebPageAddedAsync(IReadOnlyList<WebPageIdDto> pageIds)
        {
            var dtos = pageIds.ToArray();
            Log.Debug(CreateLogMessageForWebPageDtos("added", dtos));
            // Added pages also go through a full flush, so the new models are built the same way
            // as in a normal flush.
            await TryFlushAsync(dtos, new CancellationTokenSource());
        }

        private async Task TryFlushAsync(IEnumerable<WebPageIdDto> pageIds, CancellationTokenSource cts)
        {
            try
            {
                var dtos = pageIds.ToList();

                if (!dtos.Any())
                {
                    // An empty batch is logged and ignored, because no server id can be taken from
                    // it.
                    Log.Error($"The list {nameof(WebPageIdDto)} is empty.");
                    return;
                }

                // The whole batch is assumed to belong to the server of its first id.
                await FlushInternalAsync(dtos.First().ServerId, cts.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error while flushing the web page cache. {ex}");
            }
        }

        private void OnWebPageFlushRequired(WebPageFlushRequiredEventArgs e)
        {
            // Both messenger handlers go through the base FlushAsync rather than calling
            // FlushInternalAsync directly.
            FlushAsync(e.ServerId).CrashOnFaulted();
        }

        private void OnComponentUpdated(ComponentUpdatedEventArgs e)
        {
            FlushAsync(e.ServerId).CrashOnFaulted();
        }

        private string CreateLogMessageForWebPageDtos(string change, WebPageIdDto[] dtos)
        {
            // Example: a batch with ids 4 and 7 logs "Component pages added: 4 - 7".
            return string.Format(CultureInfo.InvariantCulture, "Component pages {0}: {1}", change, string.Join(" - ", dtos.Select(w => w.WebPageId.ToString(CultureInfo.InvariantCulture))));
        }

        private string CreateLogMessageForWebPages(List<ComponentWebPageModel> webPagesOnServer)
        {
            // Only Title and WebPageKey are serialized, keeping the debug log to one short JSON
            // array.
            return string.Format(CultureInfo.InvariantCulture, "Web page features received from servers:\r\n{0}",
                JsonConvert.SerializeObject(webPagesOnServer.Select(wp => new
                {
                    wp.Title,
                    wp.WebPageKey
                })));
        }

        private async Task<GetWebPageResponseDto> TryGetWebPageGuardedAsync(WebPageIdDto webPageId, string languageCode)
        {
            try
            {
                return await webPageFacade.TryGetWebPageAsync(webPageId, languageCode);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Returns null on a non-fatal error, so one failing page does not stop the rest of
                // an update batch.
                Log.Warn($"Fetching webpage {webPageId.WebPageId} in {webPageId.ServerId} for language {languageCode} not successful.", ex);
                return null;
            }
        }
    }
}
