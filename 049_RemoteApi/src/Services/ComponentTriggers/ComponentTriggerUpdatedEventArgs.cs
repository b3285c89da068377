using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A trigger of a component was updated on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerUpdatedEventArgs : ComponentTriggerEventArgs
    {
        public ComponentTriggerUpdatedEventArgs(string componentId, string componentTriggerGroupId, string componentTriggerId)
            : base(componentId, componentTriggerGroupId, componentTriggerId)
        {
        }
    }
}
