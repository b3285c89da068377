using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A trigger of a component on the server changed.
    /// </summary>
    [DataContract]
    public class ComponentTriggerEventArgs : ServerEventArgs
    {
        public ComponentTriggerEventArgs(string componentId, string componentTriggerGroupId, string componentTriggerId)
        {
            ComponentId = componentId;
            ComponentTriggerGroupId = componentTriggerGroupId;
            ComponentTriggerId = componentTriggerId;
        }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public string ComponentTriggerGroupId { get; private set; }

        [DataMember]
        public string ComponentTriggerId { get; private set; }
    }
}
