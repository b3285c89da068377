using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.PluginActions.Dtos
{
    /// <summary>
    /// Asks for one action of a plug-in on a server, texts in the given language.
    /// </summary>
    [DataContract]
    public class PluginActionRequestDto : Dto
    {
        public PluginActionRequestDto(Guid serverId, string pluginId, string pluginActionId, string languageCode) : base(serverId)
        {
            PluginId = pluginId;
            PluginActionId = pluginActionId;
            LanguageCode = languageCode;
        }

        [DataMember]
        public string PluginId { get; private set; }

        [DataMember]
        public string PluginActionId { get; private set; }

        [DataMember]
        public string LanguageCode { get; private set; }
    }
}
