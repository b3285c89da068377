/*
 * Request editor for ordinary web pages. Before each request it only appends the client's user
 * agent token through the header service, with no endpoint or authorization data.
 */
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;

namespace Client.Views.Web
{
    public class RegularWebRequestEditor : IRequestEditor
    {
        private readonly IWebProxyHeaderService webProxyHeaderService;

        public RegularWebRequestEditor(IWebProxyHeaderService webProxyHeaderService)
        {
            this.webProxyHeaderService = webProxyHeaderService;
        }

        public void PrepareRequest(IWebRequest request)
        {
            webProxyHeaderService.AppendTelvonexUserAgentToken(request);
        }
    }
}
