using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// Whether the server sets itself as the NTP server of its devices.
    /// </summary>
    [DataContract]
    public class TimeConfigurationSettingsDto
    {
        public TimeConfigurationSettingsDto(bool isDeviceNtpConfigurationEnabled)
        {
            IsDeviceNtpConfigurationEnabled = isDeviceNtpConfigurationEnabled;
        }

        [DataMember]
        public bool IsDeviceNtpConfigurationEnabled { get; private set; }
    }
}
