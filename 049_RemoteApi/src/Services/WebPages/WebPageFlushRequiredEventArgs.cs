using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPages
{
    /// <summary>
    /// The web pages of the server changed: clients read them again.
    /// </summary>
    [DataContract]
    public class WebPageFlushRequiredEventArgs : ServerEventArgs
    {
    }
}
