/*
 * Aggregated cache of plugin web page models with events for added, updated and removed pages. A
 * single page is looked up by numeric id or by key, together with a server id, while key alone
 * yields every matching page. Listing comes in a distinct and a full form, each with an optional
 * filter.
 */
namespace Client.Common.Cache.WebPagePlugins
{
  using System;
  using System.Collections.Generic;

  using Telvonex.ClientCommunication.Servers;
  using Client.Common.Cache.WebPagePlugins.Data;

  public interface IWebPageCacheService : IAggregatedCacheService
  {
    event EventHandler<WebPagesEventArgs> WebPagesAdded;

    event EventHandler<WebPagesEventArgs> WebPagesUpdated;

    event EventHandler<WebPagesEventArgs> WebPagesRemoved;

    bool TryFindWebPage(int id, ServerId serverId, out PluginWebPageModel page);

    bool TryFindWebPage(Guid key, ServerId serverId, out PluginWebPageModel page);

    bool TryFindWebPages(Guid key, out IReadOnlyList<PluginWebPageModel> pages);

    IReadOnlyList<PluginWebPageModel> GetDistinctWebPageModels(Func<PluginWebPageModel, bool> filter = null);

    IReadOnlyList<PluginWebPageModel> GetWebPageModels(Func<PluginWebPageModel, bool> filter = null);
  }
}
