/*
 * Keeps an in-memory map from web page id to that page's features, filled per server through the
 * web page feature facade and kept current by messenger events. A server flush fetches all of a
 * server's features and hands them to RefreshCache. RefreshCache compares them with the cached
 * entries for that server and raises Added, Updated and Removed events once the Guard's Write call
 * has returned. Change events refetch single pages, while page and server removals drop entries
 * directly. Start subscribes to the messenger and Stop unsubscribes; every dictionary access goes
 * through the Guard's Read or Write delegates.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using CA.Core.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cache.WebPageFeatures.Data;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Services.WebPageFeatures;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using Newtonsoft.Json;
using WindowsClientApi.Services.WebPageFeatures.Dtos;
using WindowsClientApi.Services.WebPages.Dtos;
using IEventMessenger = Telvonex.ClientCommunication.Prism.IEventMessenger;

namespace Client.Common.Cache.WebPageFeatures.Private
{
    /// <summary>
    /// FlushInternalAsync and OnServerRemoved override per-server hooks of the base class, and
    /// TryGetCancellationToken comes from that base as well.
    /// </summary>
    [SingleInstance]
    internal class WebPageFeatureCacheService : AggregatedCacheServiceBase, IWebPageFeatureCacheService
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IWebPageFeatureFacade webPageFeatureFacade;
        /// <summary>
        /// Shared by readers, flushes and event handlers, so nothing touches the dictionary outside
        /// a Read or Write delegate.
        /// </summary>
        private readonly Guard<Dictionary<WebPageId, IReadOnlyList<WebPageFeature>>> cachedWebPageFeatures = new Guard<Dictionary<WebPageId, IReadOnlyList<WebPageFeature>>>();
        private readonly ILocalizationService localizationService;

        public WebPageFeatureCacheService(IEventMessenger eventMessenger,
                                          ILocalizationService localizationService,
                                          IWebPageFeatureFacade webPageFeatureFacade,
                                          IServerInformationService serverInformationService,
                                          Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
            this.eventMessenger = eventMessenger;
            this.localizationService = localizationService;
            this.webPageFeatureFacade = webPageFeatureFacade;
        }

        public event EventHandler<WebPageFeaturesEventArgs>? WebPageFeaturesAdded;

        public event EventHandler<WebPageFeaturesEventArgs>? WebPageFeaturesUpdated;

        public event EventHandler<WebPageFeaturesEventArgs>? WebPageFeaturesRemoved;

        /// <summary>
        /// Joins the feature lists of every page whose id passes the filter, or of all pages when
        /// the filter is null, into one list. The list is built inside the Read delegate. Pages
        /// with empty lists add nothing, and the order follows dictionary enumeration.
        /// </summary>
        public IReadOnlyList<WebPageFeature> GetWebPageFeatures(Func<WebPageId, bool>? filter = null)
        {
            return cachedWebPageFeatures.Read(dictionary =>
            {
                if (filter == null)
                    return dictionary.SelectMany(p => p.Value).AsReadOnly();

                return dictionary
                    .Where(p => filter(p.Key))
                    .SelectMany(p => p.Value)
                    .AsReadOnly();
            });
        }

        public override void Start()
        {
            base.Start();
            // The handlers can start running as soon as they are subscribed, and they use state
            // set up by base.Start.
            eventMessenger.Subscribe<WebPageFeaturesChangedEventArgs>(OnWebPageFeaturesChanged);
            eventMessenger.Subscribe<WebPageFeaturesRemovedEventArgs>(OnWebPageFeaturesRemoved);
            eventMessenger.Subscribe<ComponentRemovedEventArgs>(OnComponentRemoved);
        }

        public override void Stop()
        {
            base.Stop();
            // Mirrors Start and removes the same three handlers.
            eventMessenger.Unsubscribe<WebPageFeaturesChangedEventArgs>(OnWebPageFeaturesChanged);
            eventMessenger.Unsubscribe<WebPageFeaturesRemovedEventArgs>(OnWebPageFeaturesRemoved);
            eventMessenger.Unsubscribe<ComponentRemovedEventArgs>(OnComponentRemoved);
        }

        public override void Clear()
        {
            base.Clear();
            // Empties the cache without raising WebPageFeaturesRemoved, so listeners are not told
            // about the dropped pages.
            cachedWebPageFeatures.Write(features => { features.Clear(); });
        }

        protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            var languageCode = localizationService.GetLanguageCodeSetting();
            // Fetches every feature of one server in the current language setting. The filter
            // passed to RefreshCache matches only that server's ids, so other servers' entries are
            // not touched.
            var webPageFeatures =
                Converter.ToWebPageFeatureDictionary(await webPageFeatureFacade.GetWebPageFeaturesAsync(new ServerIdDto((Guid)serverId), languageCode, ct));
            Log.Debug(CreateLogMessageForWebPageFeatures(webPageFeatures));
            RefreshCache(webPageId => webPageId.ServerId == serverId, webPageFeatures);
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);
            // Declared outside the Write delegate because the delegate assigns it and the event
            // below reads it after the Write call has finished.
            IReadOnlyList<WebPageId> removedFeatures = new List<WebPageId>();
            cachedWebPageFeatures.Write(dictionary =>
            {
                // ToList takes the keys into a list before any removal. Removing keys while
                // enumerating the dictionary itself would throw InvalidOperationException.
                removedFeatures = dictionary.
                    Where(p => p.Key.ServerId == serverId)
                    .Select(p => p.Key)
                    .ToList();
                foreach(var feature in removedFeatures)
                {
                    dictionary.Remove(feature);
                }
            });
            if (removedFeatures.Any())
            {
                WebPageFeaturesRemoved?.Invoke(this, new WebPageFeaturesEventArgs(removedFeatures));
            }
        }

        private void OnWebPageFeaturesChanged(WebPageFeaturesChangedEventArgs e)
        {
            Log.Debug(CreateLogMessageForWebPageDtos(e.WebPageIdDtos));
            // Starts the refetch without awaiting it, so the handler returns before the cache has
            // been updated.
            UpdateWebPageFeaturesAsync(e).CrashOnFaulted();
        }

        private void OnWebPageFeaturesRemoved(WebPageFeaturesRemovedEventArgs e)
        {
            Log.Debug(CreateLogMessageForWebPageDtos(e.WebPageIdDtos));
            RemoveWebPageFeatures(e);
        }

        private void OnComponentRemoved(ComponentRemovedEventArgs e)
        {
            Log.Debug($"Component removed serverId: {e.ServerId}");
            // A removed component triggers a full flush of its server instead of a targeted
            // removal.
            FlushAsync((ServerId)e.ServerId).CrashOnFaulted();
        }

        /// <summary>
        /// Replaces the cached entries that match the filter with the fetched set. For example, if
        /// the cache holds A and B for the filter and the fetch returns B and C, then B is updated,
        /// C is added and A is removed. The events follow in that order, and each is raised only
        /// when its list is non-empty.
        /// </summary>
        private void RefreshCache(Func<WebPageId, bool> webPageIdFilter, Dictionary<WebPageId, IReadOnlyList<WebPageFeature>> webPageFeaturesFetchedFromDatabase)
        {
            var addedFeatures = new List<WebPageId>();
            var updatedFeatures = new List<WebPageId>();
            var webPageFeaturesForRemoval = new Dictionary<WebPageId, IReadOnlyList<WebPageFeature>>();
            cachedWebPageFeatures.Write(dictionary =>
            {
                // Copies each matching entry into a separate dictionary. Keys found again in the
                // fetch are taken out of it, and whatever is left is what the fetch no longer
                // returned.
                webPageFeaturesForRemoval = dictionary
                    .Where(p => webPageIdFilter(p.Key))
                    .ToDictionary(
                        kvp => kvp.Key,
                        kvp => (IReadOnlyList<WebPageFeature>)kvp.Value.ToList());
                foreach (var keyValuePair in webPageFeaturesFetchedFromDatabase)
                {
                    if (webPageFeaturesForRemoval.ContainsKey(keyValuePair.Key))
                    {
                        dictionary[keyValuePair.Key] = keyValuePair.Value;
                        updatedFeatures.Add(keyValuePair.Key);
                        webPageFeaturesForRemoval.Remove(keyValuePair.Key);
                    }
                    else
                    {
                        // Add throws ArgumentException if the key is already cached but not
                        // matched by the filter, so every fetched key must satisfy the filter.
                        dictionary.Add(keyValuePair.Key, keyValuePair.Value);
                        addedFeatures.Add(keyValuePair.Key);
                    }
                }

                foreach (var keyValuePair in webPageFeaturesForRemoval)
                {
                    dictionary.Remove(keyValuePair.Key);
                }
            });

            if (addedFeatures.Any())
            {
                WebPageFeaturesAdded?.Invoke(this, new WebPageFeaturesEventArgs(addedFeatures));
            }

            if (updatedFeatures.Any())
            {
                WebPageFeaturesUpdated?.Invoke(this, new WebPageFeaturesEventArgs(updatedFeatures));
            }


            // The keys left over are cached pages that are absent from the fresh fetch.
            if (webPageFeaturesForRemoval.Any())
            {
                WebPageFeaturesRemoved?.Invoke(this, new WebPageFeaturesEventArgs(webPageFeaturesForRemoval.Select(f => f.Key).AsReadOnly()));
            }
        }

        /// <summary>
        /// Refetches each page named in the event in turn. A non-fatal fetch failure logs a warning
        /// and skips only that page. Each refresh is limited by a filter to the single page's
        /// server and database id.
        /// </summary>
        private async Task UpdateWebPageFeaturesAsync(WebPageFeaturesChangedEventArgs e)
        {
            foreach (var webPageIdDto in e.WebPageIdDtos)
            {
                IReadOnlyList<WebPageFeatureDto> webPageFeatureDtos;
                try
                {
                    webPageFeatureDtos = await GetWebPageFeaturesAsync(webPageIdDto);
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    Log.Warn($"Fetching web page feature with web page id {webPageIdDto.WebPageId} in {webPageIdDto.ServerId} not successful.", exception);
                    continue;
                }

                var updatedWebPageFeaturesForRemovedWebPage = Converter.ToWebPageFeatureDictionary(new List<(WebPageIdDto, IReadOnlyList<WebPageFeatureDto>)> {
                    (webPageIdDto, webPageFeatureDtos)
                });
                RefreshCache(webPageId => (Guid)webPageId.ServerId == e.ServerId && webPageId.DatabaseId == webPageIdDto.WebPageId, updatedWebPageFeaturesForRemovedWebPage);
            }
        }

        private void RemoveWebPageFeatures(WebPageFeaturesRemovedEventArgs e)
        {
            // Each page is removed under its own Write call, and its own Removed event is raised
            // only if it was actually cached. Unknown ids produce no event.
            foreach (var webPageIdDto in e.WebPageIdDtos)
            {
                var removedFeatures = new List<WebPageId>();
                var webPageId = Converter.ToWebPageId(webPageIdDto);
                cachedWebPageFeatures.Write(dictionary =>
                {
                    if (dictionary.Remove(webPageId))
                    {
                        removedFeatures.Add(webPageId);
                    }
                });

                if (removedFeatures.Any())
                {
                    WebPageFeaturesRemoved?.Invoke(this, new WebPageFeaturesEventArgs(removedFeatures));
                }
            }
        }

        private string CreateLogMessageForWebPageDtos(IReadOnlyList<WebPageIdDto> dtos)
        {
            // Uses the invariant culture so the logged ids format the same on every locale.
            return $"webPageId: {string.Join(", ", dtos.Select(w => w.WebPageId.ToString(CultureInfo.InvariantCulture)))}";
        }

        private string CreateLogMessageForWebPageFeatures(Dictionary<WebPageId, IReadOnlyList<WebPageFeature>> webPageFeatures)
        {
            // Serializes the whole fetched dictionary with Json.NET, so the size of the message
            // grows with the number of features.
            return $"Web page features received from servers:\r\n{JsonConvert.SerializeObject(webPageFeatures)}";
        }

        private async Task<IReadOnlyList<WebPageFeatureDto>> GetWebPageFeaturesAsync(WebPageIdDto webPageIdDto)
        {
            IReadOnlyList<WebPageFeatureDto> webPageFeatureDtos = new List<WebPageFeatureDto>();
            // If the base class gives no cancellation token for the server, returns an empty list
            // without calling the facade.
            if (!TryGetCancellationToken(new ServerId(webPageIdDto.ServerId), out var ct))
            {
                return webPageFeatureDtos;
            }
            var languageCode = localizationService.GetLanguageCodeSetting();
            webPageFeatureDtos = await webPageFeatureFacade.GetWebPageFeaturesByWebPageIdAsync(webPageIdDto, languageCode, ct);
            return webPageFeatureDtos;
        }
    }
}
