/*
 * Keeps one in-memory list of plugin web page models for all servers and keeps it in step with
 * each server. A flush fetches a server's pages in the current language setting and merges them
 * into the shared list by page id and server. It then raises removed, updated and added events
 * after the list write has finished. When a server is added or reconnects, a change subscription
 * starts: its added and removed callbacks trigger a full flush of that server, while update
 * callbacks refetch only the named pages. Flush-request messages are handled only between Start
 * and Stop.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Localization;
using CA.Core.Remoting;
using Client.Common.Cache.WebPagePlugins.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.WebPages;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Common.Cache.WebPagePlugins.Private
{
	[SingleInstance]
	internal class WebPageCacheService : AggregatedCacheServiceBase, IWebPageCacheService, IAggregatedCacheService
	{
		private readonly IWebPageFacade webPageFacade;

		private readonly IEventMessenger eventMessenger;

		private readonly ILocalizationService localizationService;

		/// <summary>
		/// Every read and change of this list in this class goes through the guard's Read or Write
		/// callbacks.
		/// </summary>
		private readonly Guard<List<PluginWebPageModel>> webPages = new Guard<List<PluginWebPageModel>>();

		public event EventHandler<WebPagesEventArgs> WebPagesAdded;

		public event EventHandler<WebPagesEventArgs> WebPagesUpdated;

		public event EventHandler<WebPagesEventArgs> WebPagesRemoved;

		public WebPageCacheService(IWebPageFacade webPageFacade, IServerInformationService serverInformationService, IEventMessenger eventMessenger, ILocalizationService localizationService, Func<ServerCacheInfo> cacheInfoProvider)
			: base(serverInformationService, cacheInfoProvider)
		{
			this.webPageFacade = webPageFacade;
			this.eventMessenger = eventMessenger;
			this.localizationService = localizationService;
		}

		public override void Start()
		{
			base.Start();
			// From this point, flush requests sent through the messenger reach
			// OnWebPageFlushRequired; Stop removes that link.
			eventMessenger.Subscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
		}

		public override void Stop()
		{
			base.Stop();
			eventMessenger.Unsubscribe<WebPageFlushRequiredEventArgs>(OnWebPageFlushRequired);
		}

		public override void Clear()
		{
			base.Clear();
			// Clearing raises no WebPagesRemoved event, unlike OnServerRemoved.
			webPages.Write(delegate(List<PluginWebPageModel> pages)
			{
				pages.Clear();
			});
		}

		public bool TryFindWebPage(int id, ServerId serverId, out PluginWebPageModel page)
		{
			// Page ids are matched together with the server, so the same id on a different server
			// counts as a different page.
			page = webPages.Read((List<PluginWebPageModel> pages) => pages.FirstOrDefault((PluginWebPageModel p) => p.Id == id && p.ServerId == serverId));
			return page != null;
		}

		public bool TryFindWebPage(Guid key, ServerId serverId, out PluginWebPageModel page)
		{
			page = webPages.Read((List<PluginWebPageModel> pages) => pages.FirstOrDefault((PluginWebPageModel p) => p.WebPageKey == key && p.ServerId == serverId));
			return page != null;
		}

		public bool TryFindWebPages(Guid key, out IReadOnlyList<PluginWebPageModel> pages)
		{
			// Searches across all servers; the result is a new list, so later additions or
			// removals in the cache do not change it.
			pages = webPages.Read((List<PluginWebPageModel> allPages) => (from p in allPages
				where p.WebPageKey == key
				select p).ToList());
			return pages.Any();
		}

		public IReadOnlyList<PluginWebPageModel> GetDistinctWebPageModels(Func<PluginWebPageModel, bool> filter = null)
		{
			// The filter runs before pages are reduced to one per WebPageKey. For example, if A
			// and B share a key and the filter rejects A, B can still be returned.
			return webPages.Read((List<PluginWebPageModel> pages) => (filter == null) ? pages.Distinct((PluginWebPageModel left, PluginWebPageModel right) => left.WebPageKey == right.WebPageKey).ToList() : pages.Where(filter).Distinct((PluginWebPageModel left, PluginWebPageModel right) => left.WebPageKey == right.WebPageKey)
				.ToList());
		}

		public IReadOnlyList<PluginWebPageModel> GetWebPageModels(Func<PluginWebPageModel, bool> filter = null)
		{
			return webPages.Read((List<PluginWebPageModel> pages) => (filter != null) ? pages.Where(filter).ToList() : pages.ToList());
		}

		protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
		{
			string languageCode = localizationService.GetLanguageCodeSetting();
			// The server call and the DTO conversion happen before the list write, so the remote
			// fetch runs outside the guarded section.
			List<PluginWebPageModel> webPagesOnServer = (await webPageFacade.GetWebPagesAsync(new ServerIdDto((Guid)serverId), languageCode, ct)).Select(Converter.ConvertDtoToWebPageModel).ToList();
			Log.Debug(CreateLogMessageForWebPages(webPagesOnServer));
			IList<PluginWebPageModel> toBeRemovedPages = new List<PluginWebPageModel>();
			IList<PluginWebPageModel> addedPages = new List<PluginWebPageModel>();
			IList<PluginWebPageModel> updatedPages = new List<PluginWebPageModel>();
			webPages.Write(delegate(List<PluginWebPageModel> allCurrentlyCachedWebPages)
			{
				// At first every cached page of this server is marked for removal. Each server
				// page that matches one by id is taken off that list, so whatever remains no
				// longer exists on the server. Example: with ids 1 and 2 cached and 2 and 3 on the
				// server, 2 is updated, 3 is added and 1 is removed.
				toBeRemovedPages = (from p in allCurrentlyCachedWebPages
					where serverId == p.ServerId
					select p).ToList();
				foreach (PluginWebPageModel page in webPagesOnServer)
				{
					PluginWebPageModel pluginWebPageModel = toBeRemovedPages.FirstOrDefault((PluginWebPageModel p) => p.Id == page.Id && p.ServerId == page.ServerId);
					if (pluginWebPageModel == null)
					{
						addedPages.Add(page);
						allCurrentlyCachedWebPages.Add(page);
						continue;
					}
					// The cached object is updated in place and reported, so references held
					// elsewhere keep pointing at current data.
					pluginWebPageModel.Update(page);
					updatedPages.Add(pluginWebPageModel);
					toBeRemovedPages.Remove(pluginWebPageModel);
				}
				foreach (PluginWebPageModel item in toBeRemovedPages)
				{
					allCurrentlyCachedWebPages.Remove(item);
				}
			});
			// Events are raised only after the write callback returns, always in the order
			// removed, updated, added, and only for lists that are not empty.
			if (toBeRemovedPages.Any())
			{
				this.WebPagesRemoved?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<PluginWebPageModel>)toBeRemovedPages));
			}
			if (updatedPages.Any())
			{
				this.WebPagesUpdated?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<PluginWebPageModel>)updatedPages));
			}
			if (addedPages.Any())
			{
				this.WebPagesAdded?.Invoke(this, new WebPagesEventArgs((IReadOnlyList<PluginWebPageModel>)addedPages));
			}
		}

		protected override void OnServerReconnected(ServerId serverId)
		{
			base.OnServerReconnected(serverId);
			// A subscription starts only when a token exists for the server and has not been
			// cancelled.
			if (TryGetCancellationToken(serverId, out var ct) && !ct.IsCancellationRequested)
			{
				// The subscription task is not awaited; this handler returns at once.
				SubscribeToWebPageChangesAsync(serverId, ct).FailOnFaulted();
			}
		}

		protected override void OnServerRemoved(ServerId serverId)
		{
			base.OnServerRemoved(serverId);
			// Takes every cached page of the server out of the list and reports them in a single
			// removed event; no event is raised if none were cached.
			IReadOnlyList<PluginWebPageModel> removed = null;
			webPages.Write(delegate(List<PluginWebPageModel> pages)
			{
				removed = pages.Where((PluginWebPageModel p) => p.ServerId == serverId).ToList();
				foreach (PluginWebPageModel item in removed)
				{
					pages.Remove(item);
				}
			});
			if (removed.Any())
			{
				this.WebPagesRemoved?.Invoke(this, new WebPagesEventArgs(removed));
			}
		}

		protected override void OnServerAdded(ServerId serverId)
		{
			base.OnServerAdded(serverId);
			if (TryGetCancellationToken(serverId, out var ct) && !ct.IsCancellationRequested)
			{
				SubscribeToWebPageChangesAsync(serverId, ct).FailOnFaulted();
			}
		}

		private async Task SubscribeToWebPageChangesAsync(ServerId serverId, CancellationToken ct)
		{
			try
			{
				ServerIdDto serverIdDto = new ServerIdDto((Guid)serverId);
				// Added and removed notifications lead to a full flush of the server, while
				// updated ones refetch only the listed pages.
				RemoteResults<IEnumerable<WebPageIdDto>> webPageAdded = new RemoteResults<IEnumerable<WebPageIdDto>>(OnWebPageAddedAsync);
				RemoteResults<IEnumerable<WebPageIdDto>> webPageUpdated = new RemoteResults<IEnumerable<WebPageIdDto>>(OnWebPageUpdatedAsync);
				RemoteResults<IEnumerable<WebPageIdDto>> webPageRemoved = new RemoteResults<IEnumerable<WebPageIdDto>>(OnWebPageRemovedAsync);
				Log.Debug($"{nameof(SubscribeToWebPageChangesAsync)} serverId: {serverId}");
				Log.Debug($"{nameof(SubscribeToWebPageChangesAsync)} {"webPageAdded"} {webPageAdded}");
				Log.Debug($"{nameof(SubscribeToWebPageChangesAsync)} {"webPageUpdated"} {webPageUpdated}");
				Log.Debug($"{nameof(SubscribeToWebPageChangesAsync)} {"webPageRemoved"} {webPageRemoved}");
				await webPageFacade.SubscribeToWebPageChangesAsync(serverIdDto, webPageAdded, webPageUpdated, webPageRemoved, ct);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				// Other non-fatal errors are only logged; no retry follows here.
				Log.Warn("Failed to start web page subscription: {0}", e);
			}
		}

		private async Task OnWebPageUpdatedAsync(IEnumerable<WebPageIdDto> pageIds)
		{
			WebPageIdDto[] webPageIds = pageIds.ToArray();
			Log.Debug(CreateLogMessageForWebPageDtos("updated", webPageIds));
			string languageCode = localizationService.GetLanguageCodeSetting();
			IList<PluginWebPageModel> updatedPages = new List<PluginWebPageModel>();
			foreach (WebPageIdDto webPageId in webPageIds)
			{
				PluginWebPageModel updatedPage = null;
				// Pages are fetched one at a time. A failed fetch returns null and that page is
				// skipped.
				GetWebPageResponseDto page = await TryGetWebPageGuardedAsync(webPageId, languageCode);
				if (page != null)
				{
					webPages.Read(delegate(List<PluginWebPageModel> pages)
					{
						// Matches on page id and server guid. A page that is not already cached is
						// ignored here; new pages arrive only through a flush.
						updatedPage = pages.FirstOrDefault((PluginWebPageModel p) => p.Id == page.WebPageId.WebPageId && (Guid)p.ServerId == page.ServerId);
						updatedPage?.Update(Converter.ConvertDtoToWebPageModel(page));
					});
					if (updatedPage != null)
					{
						updatedPages.Add(updatedPage);
					}
				}
			}
			if (updatedPages.Any())
			{
				// The array is a snapshot, so handlers receive a list that later changes cannot
				// alter.
				this.WebPagesUpdated?.Invoke(this, new WebPagesEventArgs(updatedPages.ToArray()));
			}
		}

		private async Task OnWebPageRemovedAsync(IEnumerable<WebPageIdDto> pageIds)
		{
			WebPageIdDto[] webPageIds = pageIds.ToArray();
			Log.Debug(CreateLogMessageForWebPageDtos("removed", webPageIds));
			// The ids only decide which server to flush. The token source is never cancelled here,
			// so the flush runs to its end.
			await TryFlushAsync(webPageIds, new CancellationTokenSource());
		}

		private async Task OnWebPageAddedAsync(IEnumerable<WebPageIdDto> pageIds)
		{
			WebPageIdDto[] webPageIds = pageIds.ToArray();
			Log.Debug(CreateLogMessageForWebPageDtos("added", webPageIds));
			await TryFlushAsync(webPageIds, new CancellationTokenSource());
		}

		private async Task TryFlushAsync(IEnumerable<WebPageIdDto> pageIds, CancellationTokenSource cts)
		{
			try
			{
				List<WebPageIdDto> source = pageIds.ToList();
				if (!source.Any())
				{
					// An empty batch is logged as an error and nothing is flushed.
					Log.Error($"The list {"WebPageIdDto"} is empty.");
					return;
				}
				// Only the server of the first id is flushed; ids in the same batch that belong to
				// other servers do not cause flushes of their own.
				await FlushInternalAsync((ServerId)source.First().ServerId, cts.Token);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Error while flushing the web page cache. {e}");
			}
		}

		private void OnWebPageFlushRequired(WebPageFlushRequiredEventArgs e)
		{
			// Hands the server named in the message to the base flush without awaiting it.
			FlushAsync((ServerId)e.ServerId).FailOnFaulted();
		}

		private string CreateLogMessageForWebPageDtos(string change, WebPageIdDto[] dtos)
		{
			// Example: the change "added" with ids 4 and 7 gives "Plugin pages added: 4 - 7".
			return string.Format(CultureInfo.InvariantCulture, "Plugin pages {0}: {1}", change, string.Join(" - ", dtos.Select((WebPageIdDto w) => w.WebPageId.ToString(CultureInfo.InvariantCulture))));
		}

		private string CreateLogMessageForWebPages(List<PluginWebPageModel> webPagesOnServer)
		{
			// Logs only the title and key of each page, as a JSON array.
			return string.Format(CultureInfo.InvariantCulture, "Web page features received from servers:\r\n{0}", JsonConvert.SerializeObject(webPagesOnServer.Select((PluginWebPageModel wp) => new
			{
				wp.Title,
				wp.WebPageKey
			})));
		}

		private async Task<GetWebPageResponseDto> TryGetWebPageGuardedAsync(WebPageIdDto webPageId, string languageCode)
		{
			try
			{
				// On a non-fatal failure the method logs a warning and returns null, so one bad
				// page does not stop the rest of an update batch.
				return await webPageFacade.TryGetWebPageAsync(webPageId, languageCode);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(string.Format("Fetching webpage {0} in {1} for language {2} not successful.", webPageId.WebPageId, webPageId.ServerId, languageCode), ex);
				return null;
			}
		}
	}
}
