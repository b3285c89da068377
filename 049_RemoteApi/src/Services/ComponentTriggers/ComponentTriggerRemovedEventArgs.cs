using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A trigger of a component was removed on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerRemovedEventArgs : ComponentTriggerEventArgs
    {
        public ComponentTriggerRemovedEventArgs(string componentId, string componentTriggerGroupId, string componentTriggerId)
            : base(componentId, componentTriggerGroupId, componentTriggerId)
        {
        }
    }
}
