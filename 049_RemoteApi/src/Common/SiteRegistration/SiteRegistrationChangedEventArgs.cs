using System.Runtime.Serialization;

namespace WindowsClientApi.Common.SiteRegistration
{
    /// <summary>
    /// Raised by a server when the registration of its site changed.
    /// </summary>
    [DataContract]
    public class SiteRegistrationChangedEventArgs : ServerEventArgs
    {
    }
}
