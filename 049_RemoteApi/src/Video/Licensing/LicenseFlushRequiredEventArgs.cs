/*
 * A server event with no data beyond what ServerEventArgs holds.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class LicenseFlushRequiredEventArgs : ServerEventArgs {

        public LicenseFlushRequiredEventArgs ()
        {
        }
    }
}
