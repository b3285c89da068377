/*
 * Keeps one process-wide map of web pages keyed by page key, where each page records the servers
 * that offer it, and raises events as pages or page–server links appear or disappear. Start hooks
 * server add, remove and connection events plus a flush message. Each server that is added or
 * connects gets a change subscription and a full fetch that is diffed against its cached pages,
 * while server-pushed notices update single entries. A page stays cached while at least one server
 * offers it. Losing one of several servers raises a server-removed event, and losing the last
 * server drops the page and raises a pages-removed event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.Remoting;
using Client.Common.Cache.WebPagePlugins.Data;
using Newtonsoft.Json;
using WindowsClientApi.Common;
using WindowsClientApi.Services.WebPages;
using WindowsClientApi.Services.WebPages.Dtos;
using Client.Common.Cache.ComponentWebPages;

namespace Client.Common.Cache.WebPagePlugins.Private
{
    [SingleInstance]
	internal class WebPageCache : IWebPageCache
	{
		/// <summary>
		/// Serialises the fetch-and-diff path and server removal, so both never edit the same
		/// server set at once; the push-notice handlers run outside it.
		/// </summary>
		private readonly object syncLock = new object();
		private readonly IWebPageFacade webPageFacade;
		private readonly IServerInformationService serverInformationService;
		/// <summary>
		/// Keyed by WebPageKey; one model instance is shared by every server offering that page,
		/// and its ConnectedServers collection tracks which servers those are.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, WebPageModel> webPages = new ConcurrentDictionary<Guid, WebPageModel>();
		private readonly IEventMessenger eventMessenger;
		/// <summary>
		/// Created by Start and cancelled, disposed and nulled by Stop; its token goes with every
		/// change subscription request.
		/// </summary>
		private CancellationTokenSource webPageChangesSubscriptionCts;

		public event EventHandler<WebPagesEventArgs> WebPagesAdded;

		public event EventHandler<WebPagesEventArgs> WebPagesRemoved;

		public event EventHandler<WebPageServerEventArgs> WebPageServerAdded;

		public event EventHandler<WebPageServerEventArgs> WebPageServerRemoved;

		public IList<WebPageModel> Plugins
		{
			get
			{
				// A snapshot copy, so later cache changes do not show up in the returned list.
				return webPages.Values.ToList();
			}
		}

		public WebPageCache(IWebPageFacade webPageFacade, IServerInformationService serverInformationService, IEventMessenger eventMessenger)
		{
			this.webPageFacade = webPageFacade;
			this.serverInformationService = serverInformationService;
			this.eventMessenger = eventMessenger;
		}

		/// <summary>
		/// Only hooks event sources and fetches nothing; pages arrive once a server is added,
		/// connects, or a flush is requested.
		/// </summary>
		public void Start()
		{
			eventMessenger.Subscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
			serverInformationService.ServerAdded += OnServerAdded;
			serverInformationService.ServerRemoved += OnServerRemoved;
			serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
			webPageChangesSubscriptionCts = new CancellationTokenSource();
			Log.Info("Started webpage cache service");
		}


		/// <summary>
		/// Unhooks the same handlers and cancels the subscription token; cached pages stay until
		/// Clear is called.
		/// </summary>
		public void Stop()
		{
			eventMessenger.Unsubscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
			serverInformationService.ServerAdded -= OnServerAdded;
			serverInformationService.ServerRemoved -= OnServerRemoved;
			serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
			CancelRequest(ref webPageChangesSubscriptionCts);
			Log.Info("Stopped webpage cache service");
		}


		/// <summary>
		/// Drops every page without raising any removal event.
		/// </summary>
		public void Clear()
		{
			webPages.Clear();
		}

		public bool TryFindWebPage(ServerId serverId, Guid webPageKey, out WebPageModel webPageModel)
		{
			// Matches only when the key is cached and the given server is among its servers; when
			// nothing matches, FirstOrDefault yields a default pair whose Value is null.
			webPageModel = webPages.FirstOrDefault((KeyValuePair<Guid, WebPageModel> wp) => wp.Key == webPageKey && wp.Value.ConnectedServers.Contains(serverId)).Value;
			return webPageModel != null;
		}

		private void OnServerAdded(object sender, ServersChangedEventArgs e)
		{
			// One subscription request covers all new servers, but each server is fetched and
			// diffed separately; neither task is awaited.
			SubscribeToWebPageChangesAsync(e.ServerIds).FailOnFaulted();
			foreach (ServerId serverId in e.ServerIds)
			{
				CompareWebPagesAndSendWebPagesEventsAsync(serverId).FailOnFaulted();
			}
		}

		/// <summary>
		/// Treats every cached page of the removed server as gone: pages also offered elsewhere
		/// only lose this server, while the rest leave the cache.
		/// </summary>
		private void OnServerRemoved(object sender, ServersChangedEventArgs e)
		{
			foreach (ServerId serverId in e.ServerIds)
			{
				lock (syncLock)
				{
					List<WebPageModel> webPagesFromCache = GetWebPagesFromCache(serverId);
					RemoveWebPagesOrWebPageServerAndSendEvents(serverId, webPagesFromCache);
				}
			}
		}

		private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// Only a move to Connected acts: the server is subscribed again and its pages
			// refetched and diffed, reconciling whatever changed meanwhile.
			if (e.NewConnectionState == ServerConnectionState.Connected)
			{
				SubscribeToWebPageChangesAsync(new ServerId[1] { e.ServerId }).FailOnFaulted();
				CompareWebPagesAndSendWebPagesEventsAsync(e.ServerId).FailOnFaulted();
			}
		}

		private void OnWebPageFlushRequired(WebPageFlushRequiredEventArgs e)
		{
			// The message carries the id as another type, cast here; the server's whole page list
			// is then refetched and diffed.
			ServerId serverId = (ServerId)e.ServerId;
			CompareWebPagesAndSendWebPagesEventsAsync(serverId).FailOnFaulted();
		}

		private async Task SubscribeToWebPageChangesAsync(IReadOnlyList<ServerId> serverIds)
		{
			Log.Debug($"Servers to subscribe:\r\n{CA.Core.Text.Format.List(serverIds)}");
			// One request per server, each wired to the add and remove push callbacks below; a
			// failure is only logged, never rethrown.
			List<SubscribeWebPageChangesRequestDto> requestDtos = serverIds.Select((ServerId s) => new SubscribeWebPageChangesRequestDto((Guid)s, new RemoteResults<WebPageIdDto>(ReceivedWebPageAddedFromServerAsync), new RemoteResults<WebPageKeyDto>(ReceivedWebPageRemovedFromServer))).ToList();
			try
			{
				await webPageFacade.SubscribeToWebPageChangesAsync(requestDtos, webPageChangesSubscriptionCts.Token);
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn("Failed to start web page subscription on at least 1 server: {0}", exception);
			}
		}

		private async Task ReceivedWebPageAddedFromServerAsync(WebPageIdDto webPageIdDto)
		{
			// A push notice carries only an id, so the full page is fetched first; a failed fetch
			// yields null and the notice is dropped.
			WebPageModel newWebPage = await GetWebPageForIdAsync(webPageIdDto);
			if (newWebPage == null)
			{
				return;
			}
			ServerId serverId = (ServerId)webPageIdDto.ServerId;
			AddWebPageOrWebPageServer(newWebPage, serverId, out var isServerAdd);
			// A key already cached only gains this server and gets a server-added event; a new key
			// gets a pages-added event with just this page.
			if (isServerAdd)
			{
				SendWebPageServerAddedEvent(serverId, newWebPage);
			}
			else
			{
				SendWebPagesAddedEvent(new WebPageModel[1] { newWebPage });
			}
		}

		private void ReceivedWebPageRemovedFromServer(WebPageKeyDto webPageKeyDto)
		{
			// Removal notices for keys not in the cache, or from a server that does not offer the
			// page, are ignored.
			if (webPages.TryGetValue(webPageKeyDto.WebPageKey, out var foundWebPage) && foundWebPage.ConnectedServers.Contains((ServerId)webPageKeyDto.ServerId))
			{
				ServerId serverId = (ServerId)webPageKeyDto.ServerId;
				RemoveWebPageOrWebPageServer(foundWebPage, serverId, out var isServerRemove);
				if (isServerRemove)
				{
					SendWebPageServerRemovedEvent(serverId, foundWebPage);
				}
				else
				{
					SendWebPagesRemovedEvent(new WebPageModel[1] { foundWebPage });
				}
			}
		}

		/// <summary>
		/// Diffs by page key only: a page whose key is unchanged but whose content changed is
		/// neither removed nor re-added. A failed fetch yields null, and the cache is left as it is.
		/// </summary>
		private async Task CompareWebPagesAndSendWebPagesEventsAsync(ServerId serverId)
		{
			// Fetched before taking the lock, since await is not allowed inside a lock block; only
			// the diff and cache update are locked.
			List<WebPageModel> newWebPages = await GetWebPagesFromFacadeAsync(new ServerId[1] { serverId });
			if (newWebPages == null)
			{
				return;
			}
			lock (syncLock)
			{
				List<WebPageModel> existingWebPages = GetWebPagesFromCache(serverId);
				// Example: cached for this server {K1, K2}, fetched {K2, K3}: K1 is removed or
				// loses the server, K3 is added, and K2 is left untouched.
				List<WebPageModel> webPagesToBeRemoved = (from ewp in existingWebPages
					where newWebPages.All((WebPageModel nwp) => nwp.WebPageKey != ewp.WebPageKey)
					select ewp).ToList();
				List<WebPageModel> webPagesToBeAdded = (from nwp in newWebPages
					where existingWebPages.All((WebPageModel ewp) => ewp.WebPageKey != nwp.WebPageKey)
					select nwp).ToList();
				RemoveWebPagesOrWebPageServerAndSendEvents(serverId, webPagesToBeRemoved);
				AddWebPagesOrWebPageServerAndSendEvents(serverId, webPagesToBeAdded);
			}
		}

		/// <summary>
		/// Pages with more than one server only lose this one, each firing its own server-removed
		/// event; single-server pages leave the cache and are reported together in one
		/// pages-removed event, sent only when there is at least one.
		/// </summary>
		private void RemoveWebPagesOrWebPageServerAndSendEvents(ServerId serverId, IEnumerable<WebPageModel> webPagesToBeRemoved)
		{
			List<WebPageModel> webPagesToBeRemovedFromCache = new List<WebPageModel>();
			foreach (WebPageModel webPage in webPagesToBeRemoved)
			{
				RemoveWebPageOrWebPageServer(webPage, serverId, out var isServerRemove);
				if (isServerRemove)
				{
					SendWebPageServerRemovedEvent(serverId, webPage);
				}
				else
				{
					webPagesToBeRemovedFromCache.Add(webPage);
				}
			}
			if (webPagesToBeRemovedFromCache.Any())
			{
				SendWebPagesRemovedEvent(webPagesToBeRemovedFromCache);
			}
		}

		/// <summary>
		/// Keys already cached under another server just gain this server, each with a server-added
		/// event; new keys are batched into one pages-added event, sent only when non-empty.
		/// </summary>
		private void AddWebPagesOrWebPageServerAndSendEvents(ServerId serverId, IEnumerable<WebPageModel> webPagesToBeAdded)
		{
			List<WebPageModel> webPagesToBeAddedFromCache = new List<WebPageModel>();
			foreach (WebPageModel webPage in webPagesToBeAdded)
			{
				AddWebPageOrWebPageServer(webPage, serverId, out var isServerAdd);
				if (isServerAdd)
				{
					SendWebPageServerAddedEvent(serverId, webPage);
				}
				else
				{
					webPagesToBeAddedFromCache.Add(webPage);
				}
			}
			if (webPagesToBeAddedFromCache.Any())
			{
				SendWebPagesAddedEvent(webPagesToBeAddedFromCache);
			}
		}

		private void RemoveWebPageOrWebPageServer(WebPageModel webPageToBeRemoved, ServerId serverIdToBeRemoved, out bool isServerRemove)
		{
			// Decided by count alone: with servers {A, B}, removing A leaves {B} and reports a
			// server removal; with only {A}, the whole page is dropped instead of emptying its
			// collection.
			isServerRemove = webPageToBeRemoved.ConnectedServers.Count > 1;
			if (isServerRemove)
			{
				webPageToBeRemoved.ConnectedServers.Remove(serverIdToBeRemoved);
				Log.Debug($"Server '{serverIdToBeRemoved}' is removed for WebPage '{webPageToBeRemoved.Title}' with key '{webPageToBeRemoved.WebPageKey}'");
			}
			else
			{
				webPages.TryRemove(webPageToBeRemoved.WebPageKey, out _);
				Log.Debug($"WebPage '{webPageToBeRemoved.Title}' with key '{webPageToBeRemoved.WebPageKey}' is removed");
			}
		}

		private void AddWebPageOrWebPageServer(WebPageModel newWebPage, ServerId serverIdToBeAdded, out bool isServerAdd)
		{
			// isServerAdd comes from a lookup made before AddOrUpdate, so it reflects the cache at
			// that moment.
			bool isWebPageContainedByWebPages = webPages.TryGetValue(newWebPage.WebPageKey, out var webPage);
			isServerAdd = isWebPageContainedByWebPages;
			// On a new key the incoming model is stored and given the server; on an existing key
			// the incoming model is discarded and the cached instance gains the server unless it
			// already has it.
			webPages.AddOrUpdate(newWebPage.WebPageKey, delegate
			{
				newWebPage.ConnectedServers.Add(serverIdToBeAdded);
				Log.Debug($"WebPage '{newWebPage.Title}' with key '{newWebPage.WebPageKey}' is added");
				return newWebPage;
			}, delegate(Guid key, WebPageModel existingWebPage)
			{
				if (!existingWebPage.ConnectedServers.Contains(serverIdToBeAdded))
				{
					existingWebPage.ConnectedServers.Add(serverIdToBeAdded);
					Log.Debug($"Server '{serverIdToBeAdded}' is added for WebPage '{existingWebPage.Title}' with key '{existingWebPage.WebPageKey}'");
				}
				return existingWebPage;
			});
		}

		private List<WebPageModel> GetWebPagesFromCache(ServerId serverId)
		{
			// Scans all cached pages; the result is a copied list, so callers can remove entries
			// from the dictionary while looping over it.
			return webPages.Values.Where((WebPageModel wp) => wp.ConnectedServers.Contains(serverId)).ToList();
		}

		private async Task<List<WebPageModel>> GetWebPagesFromFacadeAsync(IEnumerable<ServerId> serverIds)
		{
			List<WebPageModel> webPageList = new List<WebPageModel>();
			try
			{
				// Every server goes into one facade call, and each response is converted to a
				// model.
				List<GetWebPageRequestDto> requestDtos = serverIds.Select((ServerId s) => new GetWebPageRequestDto((Guid)s)).ToList();
				IReadOnlyList<GetWebPageResponseDto> newWebPages = await webPageFacade.GetWebPagesAsync(requestDtos, CancellationToken.None);
				// Any failure returns null, so the caller can tell it from a server that really has
				// no pages.
				webPageList = newWebPages.Select(Converter.ConvertDtoToWebPageModel).ToList();
				// Only each page's title and key are logged, serialised as JSON.
				Log.Debug($"Web pages received from servers:\r\n{JsonConvert.SerializeObject(webPageList.Select((WebPageModel wp) => new
				{
					Name = wp.Title,
					Key = wp.WebPageKey
				}))}");
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn("Failed to get webPages from server: {0}", exception);
				webPageList = null;
			}
			return webPageList;
		}

		/// <summary>
		/// Returns null when the fetch or conversion throws; the caller treats null as nothing to
		/// add.
		/// </summary>
		private async Task<WebPageModel> GetWebPageForIdAsync(WebPageIdDto webPageIdDto)
		{
			WebPageModel newWebPage = null;
			try
			{
				GetWebPageResponseDto webPageResponseDto = await webPageFacade.TryGetWebPageAsync(webPageIdDto, CancellationToken.None);
				newWebPage = Converter.ConvertDtoToWebPageModel(webPageResponseDto);
				Log.Debug($"Web page received from server:\r\n{JsonConvert.SerializeObject(new
				{
					Name = newWebPage.Title,
					Key = newWebPage.WebPageKey
				})}");
			}
			catch (Exception exception) when (exception.IsNotFatal())
			{
				Log.Warn("Failed to get webPage for the given webPageId: {0}", exception);
			}
			return newWebPage;
		}

		private void SendWebPagesAddedEvent(IEnumerable<WebPageModel> addedWebPages)
		{
			// All four Send methods raise events synchronously on the calling thread; on the diff
			// and server-removal paths that happens while syncLock is held, so handlers run inside
			// the lock.
			this.WebPagesAdded?.Invoke(this, new WebPagesEventArgs(addedWebPages));
		}

		private void SendWebPagesRemovedEvent(IEnumerable<WebPageModel> removedWebPages)
		{
			this.WebPagesRemoved?.Invoke(this, new WebPagesEventArgs(removedWebPages));
		}

		private void SendWebPageServerAddedEvent(ServerId serverId, WebPageModel changedWebPage)
		{
			this.WebPageServerAdded?.Invoke(this, new WebPageServerEventArgs(serverId, changedWebPage));
		}

		private void SendWebPageServerRemovedEvent(ServerId serverId, WebPageModel changedWebPage)
		{
			this.WebPageServerRemoved?.Invoke(this, new WebPageServerEventArgs(serverId, changedWebPage));
		}

		/// <summary>
		/// Takes the field by ref so it can be nulled, making a second Stop skip cancellation.
		/// </summary>
		private static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
		{
			if (cancellationTokenSource != null)
			{
				cancellationTokenSource.Cancel();
				cancellationTokenSource.Dispose();
				cancellationTokenSource = null;
			}
		}
	}
}
