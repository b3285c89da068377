using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentWebPages.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.ComponentWebPages
{
    /// <summary>
    /// Component web pages from all servers.
    /// </summary>
    public interface IWebPageCacheService : IAggregatedCacheService
    {
        event EventHandler<WebPagesEventArgs> WebPagesAdded;

        event EventHandler<WebPagesEventArgs> WebPagesUpdated;

        event EventHandler<WebPagesEventArgs> WebPagesRemoved;

        /// <summary>
        /// Finds a page by its id on one server.
        /// </summary>
        bool TryFindWebPage(int id, ServerId serverId, out ComponentWebPageModel page);

        /// <summary>
        /// The same key can be used on several servers, so the server is needed to find one page.
        /// </summary>
        bool TryFindWebPage(Guid key, ServerId serverId, out ComponentWebPageModel page);

        /// <summary>
        /// Returns the pages with this key from all servers.
        /// </summary>
        bool TryFindWebPages(Guid key, out IReadOnlyList<ComponentWebPageModel> pages);

        /// <summary>
        /// Returns each page once even when several servers have it, while GetWebPageModels returns
        /// a copy per server.
        /// </summary>
        IReadOnlyList<ComponentWebPageModel> GetDistinctWebPageModels(Func<ComponentWebPageModel, bool> filter = null);

        IReadOnlyList<ComponentWebPageModel> GetWebPageModels(Func<ComponentWebPageModel, bool> filter = null);
    }
}
