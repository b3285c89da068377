using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that runs an action of a configured component (device action).
    /// </summary>
    [DataContract]
    public class ConfiguredComponentActionDto : ActionDto
    {
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public string ComponentActionId { get; set; }

        /// <summary>The parameter values of the component action, by parameter name.</summary>
        [DataMember]
        public IDictionary<string, string> ConfiguredComponentActionParameterValues { get; set; }

        public ConfiguredComponentActionDto(int? id, int? version, string componentId, string componentActionId, IDictionary<string, string> configuredComponentActionParameterValues)
            : base(id, version, ActionType.ComponentAction)
        {
            ComponentId = componentId;
            ComponentActionId = componentActionId;
            ConfiguredComponentActionParameterValues = configuredComponentActionParameterValues;
        }
    }
}
