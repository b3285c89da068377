namespace WindowsClientApi.VideoSourceHandling.ExternalData.Management
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// An external data source of the server (ServerId) was added, changed or removed.
    /// </summary>
    [DataContract]
    public class ExternalDataSourceModifiedEventArgs : ServerEventArgs
    {
    }
}
