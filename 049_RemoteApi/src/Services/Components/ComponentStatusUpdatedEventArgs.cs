using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// The status of a component of the server changed.
    /// </summary>
    [DataContract]
    public class ComponentStatusUpdatedEventArgs : ServerEventArgs
    {
        public ComponentStatusUpdatedEventArgs(string componentId, ComponentStatusDto? status)
        {
            ComponentId = componentId;
            Status = status;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        /// <summary>
        /// The new status, when the notice carries it.
        /// </summary>
        [DataMember]
        public ComponentStatusDto? Status { get; private set; }
    }
}
