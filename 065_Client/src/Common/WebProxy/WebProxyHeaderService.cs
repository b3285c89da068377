/*
 * Names the request Id, authorization and user agent headers and adds them to web requests.
 */
using System;
using System.Text;
using Client.Common.UI.Controls.Web;

namespace Client.Common.WebProxy
{
    public class WebProxyHeaderService : IWebProxyHeaderService
    {
        const string TelvonexUserAgent = "Example Camera Station Pro";

        public string RequestIdHeader => "Acs-Request-Id";

        public string AuthorizationHeader => "Acs-Authorization";

        public string UserAgentHeader => "User-Agent";

        public void AddRequestIdHeader(IWebRequest request)
        {
            // A fresh GUID is made on each call, so each request carries a distinct Id.
            request.AddHeader(RequestIdHeader, Guid.NewGuid().ToString());
        }

        public void AddAuthorizationHeader(IWebRequest request, Guid authKey)
        {
            //we need the ':' Character
            var secretBytes = Encoding.ASCII.GetBytes($":{authKey}");
            // The encoded text is an empty user name, a colon and the key, Base64-encoded in the
            // form of the Basic scheme.
            string base64 = Convert.ToBase64String(secretBytes);
            request.AddHeader(AuthorizationHeader, "Basic " + base64);
        }

        public void SetTelvonexUserAgentHeader(IWebRequest request)
        {
            request.AddHeader(UserAgentHeader, TelvonexUserAgent);
        }

        public void AppendTelvonexUserAgentToken(IWebRequest request)
        {
            var userAgentHeader = request.GetHeader(UserAgentHeader);
            // If the header is empty or missing, the token is set alone; if it already holds the
            // token, nothing changes; otherwise the token is appended after a space, so "Agent/1"
            // becomes "Agent/1 " followed by the token.
            if (string.IsNullOrEmpty(userAgentHeader))
            {
                request.AddHeader(UserAgentHeader, TelvonexUserAgent);
            }
            else if (!userAgentHeader.Contains(TelvonexUserAgent, StringComparison.Ordinal))
            {
                request.AddHeader(UserAgentHeader, $"{userAgentHeader} {TelvonexUserAgent}");
            }
        }
    }
}
