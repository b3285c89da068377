/*
 * A server event with no data of its own; its type alone is the signal.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class UserPermissionsFlushRequiredEventArgs : ServerEventArgs
    {
        public UserPermissionsFlushRequiredEventArgs() : base() { }
    }
}
