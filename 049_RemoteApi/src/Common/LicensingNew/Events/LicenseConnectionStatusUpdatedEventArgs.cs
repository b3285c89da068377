namespace WindowsClientApi.Common.LicensingNew.Events
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The server's connection to the licence service changed. (ServerId tells which server.)
    /// </summary>
    [DataContract]
    public class LicenseConnectionStatusUpdatedEventArgs : ServerEventArgs
    {
    }
}
