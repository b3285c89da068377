using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Trigger on a trigger of a configured component, with its parameter values.
    /// </summary>
    [DataContract]
    public class ComponentTriggerInstanceDto : TriggerDto
    {
        [DataMember]
        public TimeSpan Hysteresis { get; set; }

        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string GroupId { get; set; }

        /// <summary>The id of the component's trigger (the rule trigger's own id is Id).</summary>
        [DataMember]
        public string ComponentTriggerId { get; set; }

        [DataMember]
        public IReadOnlyDictionary<string, string> ParameterValues { get; set; }

        public ComponentTriggerInstanceDto(int? id, int? version, TimeSpan hysteresis, string componentId, string groupId,
            string componentTriggerId, IReadOnlyDictionary<string, string> parameterValues)
            : base(id, version, TriggerType.ComponentTrigger)
        {
            Hysteresis = hysteresis;
            ComponentId = componentId;
            GroupId = groupId;
            ComponentTriggerId = componentTriggerId;
            ParameterValues = parameterValues;
        }
    }
}
