/*
 * Event data pairing a server identifier with a web page model, handed to handlers of events that
 * concern one server's web page.
 */
using System;

using Telvonex.ClientCommunication.Servers;

using Client.Common.Cache.WebPagePlugins.Data;

namespace Client.Common.Cache.WebPagePlugins
{
    public class WebPageServerEventArgs : EventArgs
    {
        public ServerId ServerId { get; }
        public WebPageModel WebPage { get; }

        public WebPageServerEventArgs(ServerId serverId, WebPageModel webPage)
        {
            ServerId = serverId;
            WebPage = webPage;
        }
    }
}
