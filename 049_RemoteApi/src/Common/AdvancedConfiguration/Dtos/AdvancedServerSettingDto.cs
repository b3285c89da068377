using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.AdvancedConfiguration.Dtos
{
    /// <summary>
    /// One advanced setting of a server, by name, with its value.
    /// </summary>
    [DataContract]
    public class AdvancedServerSettingDto : Dto
    {
        public AdvancedServerSettingDto(Guid serverId, string setting, string value)
            : base(serverId)
        {
            Setting = setting;
            Value = value;
        }

        [DataMember]
        public string Setting { get; private set; }

        [DataMember]
        public string Value { get; private set; }
    }
}
