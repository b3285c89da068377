using System.ComponentModel;

namespace CA.Core.WebProxy
{
    /// <summary>
    /// Why a browser request was not relayed.
    /// </summary>
    public enum WebProxyRequestErrorCode
    {
        [Description("The request could not be read.")]
        InvalidRequest,

        [Description("The request is too large.")]
        RequestTooLarge
    }
}
