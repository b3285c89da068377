/*
 * Builds the icon template key for a web page.
 */
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Client.Themes.Svg;

namespace Client.Common.Web
{
    public static class WebPageHelper
    {
        public static string GetIconTemplateKey(ServerId serverId, int? webPageId)
        {
            // Without a page Id the generic web view icon is used; otherwise the key is the
            // server's text followed by the Id in invariant digits.
            return webPageId == null ?
                IconKeys.WebViewIconTemplate
                : serverId + webPageId.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
