/*
 * Describes one action a plugin offers. It is identified by plugin id and action id and carries a
 * help topic id, string-to-string dictionaries for group names, group descriptions and names, a
 * group production status string, and an ordered parameter list. DataContract and DataMember mark
 * all eight properties for data-contract serialization. The constructor stores every value without
 * null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.ComponentActions.Dtos
{
    [DataContract]
    public class PluginActionDto
    {
        public PluginActionDto(
            string pluginId,
            string pluginActionId,
            string helpTopicId,
            IReadOnlyDictionary<string, string> groupNames,
            IReadOnlyDictionary<string, string> groupDescriptions,
            string groupProductionStatus,
            IReadOnlyDictionary<string, string> names,
            IReadOnlyList<PluginActionParameterDto> parameters)
        {
            PluginId = pluginId;
            PluginActionId = pluginActionId;
            HelpTopicId = helpTopicId;
            GroupNames = groupNames;
            GroupDescriptions = groupDescriptions;
            GroupProductionStatus = groupProductionStatus;
            Names = names;
            Parameters = parameters;
        }

        [DataMember]
        public string PluginId { get; }

        [DataMember]
        public string PluginActionId { get; }

        [DataMember]
        public string HelpTopicId { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> GroupNames { get; }
        
        [DataMember]
        public IReadOnlyDictionary<string, string> GroupDescriptions { get; }
        
        [DataMember]
        public string GroupProductionStatus { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }

        /// <summary>
        /// Built from either CreateEnumeration or CreateInteger on PluginActionParameterDto, or by
        /// Json.NET deserialization, because that type's constructor is private.
        /// </summary>
        [DataMember]
        public IReadOnlyList<PluginActionParameterDto> Parameters { get; }
    }
}
