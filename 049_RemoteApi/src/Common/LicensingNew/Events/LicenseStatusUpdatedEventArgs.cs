namespace WindowsClientApi.Common.LicensingNew.Events
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The server's licence state changed. (ServerId tells which server.)
    /// </summary>
    [DataContract]
    public class LicenseStatusUpdatedEventArgs : ServerEventArgs
    {
    }
}
