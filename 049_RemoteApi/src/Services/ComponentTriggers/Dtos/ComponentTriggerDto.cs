using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ComponentTriggers.Dtos
{
    /// <summary>
    /// A trigger of a component on a server.
    /// </summary>
    [DataContract]
    public class ComponentTriggerDto : Dto
    {
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string ComponentTriggerGroupId { get; set; }

        [DataMember]
        public string ComponentTriggerId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IReadOnlyList<ComponentTriggerParameterDto> Parameters { get; set; }
    }
}
