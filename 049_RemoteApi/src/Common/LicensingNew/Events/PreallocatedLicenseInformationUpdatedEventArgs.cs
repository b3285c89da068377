namespace WindowsClientApi.Common.LicensingNew.Events
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The server's preallocated licence information changed. (ServerId tells which server.)
    /// </summary>
    [DataContract]
    public class PreallocatedLicenseInformationUpdatedEventArgs : ServerEventArgs
    {
    }
}
