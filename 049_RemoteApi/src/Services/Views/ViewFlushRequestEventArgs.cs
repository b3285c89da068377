using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Views
{
    /// <summary>
    /// The server's views changed: a client should read them again (ServerId names the server).
    /// </summary>
    [DataContract]
    public class ViewFlushRequestEventArgs : ServerEventArgs
    {
    }
}
