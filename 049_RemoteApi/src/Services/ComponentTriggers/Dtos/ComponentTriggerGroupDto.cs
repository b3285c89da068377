using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    /// <summary>
    /// A group of a component's triggers on a server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerGroupDto : Dto
    {
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string ComponentTriggerGroupId { get; set; }

        [DataMember]
        public string HelpTopicId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
