using System.Runtime.Serialization;

namespace WindowsClientApi.Common
{
    /// <summary>
    /// The event categories of the server were added, changed or removed.
    /// </summary>
    [DataContract]
    public class EventCategoriesChangedArgs : ServerEventArgs
    {
    }
}
