namespace Client.Common.Cache.WebPagePlugins
{
    using System;
    using System.Collections.Generic;

    using Client.Common.Cache.WebPagePlugins.Data;

    /// <summary>
    /// The plugin web pages added, updated or removed on a server.
    /// </summary>
    public class WebPagesEventArgs : EventArgs
    {
        public WebPagesEventArgs(IReadOnlyList<PluginWebPageModel> webPages)
        {
            WebPages = webPages;
        }

        public IReadOnlyList<PluginWebPageModel> WebPages { get; }
    }
}
