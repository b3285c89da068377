using System;

namespace CA.Core.WebProxy
{
    /// <summary>
    /// A browser request that may not be relayed.
    /// </summary>
    public class InvalidWebProxyRequestException : Exception
    {
        public InvalidWebProxyRequestException(WebProxyRequestErrorCode webProxyRequestErrorCode, string message)
            : base(message)
        {
            WebProxyRequestErrorCode = webProxyRequestErrorCode;
        }

        public WebProxyRequestErrorCode WebProxyRequestErrorCode { get; }
    }
}
