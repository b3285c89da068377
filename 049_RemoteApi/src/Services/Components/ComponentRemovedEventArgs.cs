using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// A component was removed from the server.
    /// </summary>
    [DataContract]
    public class ComponentRemovedEventArgs : ServerEventArgs
    {
    }
}
