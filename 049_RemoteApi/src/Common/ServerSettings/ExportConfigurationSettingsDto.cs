using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// The server's defaults for exports: whether audio is included.
    /// </summary>
    [DataContract]
    public class ExportConfigurationSettingsDto : Dto
    {
        public ExportConfigurationSettingsDto(bool includeAudioDefaultValue)
        {
            IncludeAudioDefaultValue = includeAudioDefaultValue;
        }

        [DataMember]
        public bool IncludeAudioDefaultValue { get; private set; }
    }
}
