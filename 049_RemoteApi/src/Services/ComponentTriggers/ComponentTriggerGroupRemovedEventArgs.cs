using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A group of a component's triggers was removed on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerGroupRemovedEventArgs : ComponentTriggerGroupEventArgs
    {
        public ComponentTriggerGroupRemovedEventArgs(string componentId, string componentTriggerGroupId)
            : base(componentId, componentTriggerGroupId)
        {
        }
    }
}
