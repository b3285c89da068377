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

        /// <summary>
        /// A setting with its default value, as the client's advanced settings hand it over (the server is the one the
        /// call goes to).
        /// </summary>
        public AdvancedServerSettingDto(string setting, string value, string defaultValue)
        {
            Setting = setting;
            Value = value;
            DefaultValue = defaultValue;
        }

        [DataMember]
        public string Setting { get; private set; }

        [DataMember]
        public string Value { get; private set; }

        [DataMember]
        public string DefaultValue { get; private set; }
    }
}
