/*
 * Contract for a cache of web pages gathered from servers: Start and Stop hook and unhook its
 * event sources, Plugins and TryFindWebPage read it, and four events report pages or page–server
 * links being added or removed.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.Cache.ComponentWebPages;

namespace Client.Common.Cache.WebPagePlugins
{
    public interface IWebPageCache
	{
		IList<WebPageModel> Plugins { get; }

		event EventHandler<WebPagesEventArgs> WebPagesAdded;

		event EventHandler<WebPagesEventArgs> WebPagesRemoved;

		event EventHandler<WebPageServerEventArgs> WebPageServerAdded;

		event EventHandler<WebPageServerEventArgs> WebPageServerRemoved;

		void Start();

		void Stop();

		void Clear();

		bool TryFindWebPage(ServerId serverId, Guid webPageKey, out WebPageModel webPageModel);
	}
}
