using System.Runtime.Serialization;

namespace WindowsClientApi.Common.InternetAvailability
{
    /// <summary>
    /// The server's internet connection changed.
    /// </summary>
    [DataContract]
    public class InternetAvailabilityUpdatedEventArgs : ServerEventArgs
    {
    }
}
