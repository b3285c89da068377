using System.Runtime.Serialization;

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Event categories were assigned to or taken from recordings of the server.
    /// </summary>
    [DataContract]
    public class EventCategoriesAppliedArgs : ServerEventArgs
    {
    }
}
