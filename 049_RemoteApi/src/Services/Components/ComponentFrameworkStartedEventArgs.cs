using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The component framework started on the server (its components' analytics can be asked again).
    /// </summary>
    [DataContract]
    public class ComponentFrameworkStartedEventArgs : ServerEventArgs
    {
    }
}
