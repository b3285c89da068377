namespace WindowsClientApi.Services.OnScreenControl
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The server's cache of on-screen controls changed for these devices (null: for every device).
    /// </summary>
    [DataContract]
    public class OnScreenControlsCacheEventArgs : ServerEventArgs
    {
        [DataMember]
        public IList<int> DeviceIds { get; set; }
    }
}
