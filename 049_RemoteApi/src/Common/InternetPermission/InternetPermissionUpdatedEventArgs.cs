using System.Runtime.Serialization;

namespace WindowsClientApi.Common.InternetPermission
{
    /// <summary>
    /// The server's internet access permission was changed.
    /// </summary>
    [DataContract]
    public class InternetPermissionUpdatedEventArgs : ServerEventArgs
    {
        public InternetPermissionUpdatedEventArgs(bool internetAccessAllowed)
        {
            InternetAccessAllowed = internetAccessAllowed;
        }

        [DataMember]
        public bool InternetAccessAllowed { get; private set; }
    }
}
