using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ComponentTriggers
{
    /// <summary>
    /// A group of a component's triggers was added on the server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerGroupAddedEventArgs : ComponentTriggerGroupEventArgs
    {
        public ComponentTriggerGroupAddedEventArgs(string componentId, string componentTriggerGroupId)
            : base(componentId, componentTriggerGroupId)
        {
        }
    }
}
