using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A group of a component's triggers on the server changed.
    /// </summary>
    [DataContract]
    public class ComponentTriggerGroupEventArgs : ServerEventArgs
    {
        public ComponentTriggerGroupEventArgs(string componentId, string componentTriggerGroupId)
        {
            ComponentId = componentId;
            ComponentTriggerGroupId = componentTriggerGroupId;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public string ComponentTriggerGroupId { get; private set; }
    }
}
