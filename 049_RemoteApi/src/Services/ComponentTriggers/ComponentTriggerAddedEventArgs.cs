using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A trigger of a component was added on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerAddedEventArgs : ComponentTriggerEventArgs
    {
        public ComponentTriggerAddedEventArgs(string componentId, string componentTriggerGroupId, string componentTriggerId)
            : base(componentId, componentTriggerGroupId, componentTriggerId)
        {
        }
    }
}
