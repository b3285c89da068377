using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// An action of a plug-in on a server, texts in the language asked for.
    /// </summary>
    [DataContract]
    public class GetPluginActionResponseDto : Dto
    {
        [DataMember]
        public string PluginId { get; set; }

        [DataMember]
        public string PluginActionId { get; set; }

        [DataMember]
        public string HelpTopicId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string GroupDescription { get; set; }

        [DataMember]
        public PluginActionGroupStatus PluginActionGroupStatus { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IReadOnlyList<PluginActionParameterDto> Parameters { get; set; }
    }
}
