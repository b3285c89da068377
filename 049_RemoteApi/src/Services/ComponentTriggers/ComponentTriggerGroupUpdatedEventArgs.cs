using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A group of a component's triggers was updated on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerGroupUpdatedEventArgs : ComponentTriggerGroupEventArgs
    {
        public ComponentTriggerGroupUpdatedEventArgs(string componentId, string componentTriggerGroupId)
            : base(componentId, componentTriggerGroupId)
        {
        }
    }
}
