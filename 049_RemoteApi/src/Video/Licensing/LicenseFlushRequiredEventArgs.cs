using RemoteApi.Common;
using System.Runtime.Serialization;

namespace RemoteApi.Video.Licensing
{
    /// <summary>
    /// Event that carries no data of its own. Its type alone signals the event.
    /// </summary>
    [DataContract]
    public class LicenseFlushRequiredEventArgs : ServerEventArgs {

        public LicenseFlushRequiredEventArgs ()
        {
        }
    }
}
