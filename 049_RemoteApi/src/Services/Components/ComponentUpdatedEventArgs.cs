using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// A component of the server was installed again or changed: clients read its pages, actions and triggers again.
    /// </summary>
    [DataContract]
    public class ComponentUpdatedEventArgs : ServerEventArgs
    {
    }
}
