using Telvonex.ClientCommunication.Servers;

namespace Client.Common.Cache.WebPagePlugins.Data
{
    /// <summary>
    /// Identifies a web page by its id together with the server it belongs to.
    /// </summary>
    public class WebPageId : DbId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebPageId" /> class for the specified web page.
        /// </summary>
        public WebPageId(int webPageId, ServerId serverId)
            :base(webPageId, serverId)
        {
        }
    }
}
