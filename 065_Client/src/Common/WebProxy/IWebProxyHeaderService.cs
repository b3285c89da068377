/*
 * Adds request-id, authorization and user-agent headers to an IWebRequest; the three properties
 * give the header names, and the authorization header takes a Guid key.
 */
using System;
using Client.Common.UI.Controls.Web;

namespace Client.Common.WebProxy
{
    public interface IWebProxyHeaderService
    {
        string RequestIdHeader { get; }
        string AuthorizationHeader { get; }
        string UserAgentHeader { get; }

        void AddRequestIdHeader(IWebRequest request);
        void AddAuthorizationHeader(IWebRequest request, Guid authKey);
        void SetTelvonexUserAgentHeader(IWebRequest request);
        void AppendTelvonexUserAgentToken(IWebRequest request);
    }
}
