/*
 * Identifies a web page by an integer id plus its server, built on DbId.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace Client.Common.Cache.WebPageFeatures.Data;

public class WebPageId : DbId
{
    public WebPageId(int webPageId, ServerId serverId)
        : base(webPageId, serverId)
    {
    }
}
