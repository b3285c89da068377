using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.DateAndTime.Ntp
{
    /// <summary>
    /// The NTP settings of one device: whether NTP is on, where its servers come from, whether the server itself is
    /// its primary or secondary NTP server, and how far its clock is from the server's.
    /// </summary>
    [DataContract]
    public class DeviceNtpSettingsDto : Dto
    {
        public DeviceNtpSettingsDto(
            Guid serverId,
            IdDto deviceId,
            bool? isTimeSyncWarningsEnabled,
            bool isEnabled,
            TimeSpan? deviceTimeDifference,
            DateTime? deviceUtcTime,
            NtpSourceDto ntpSource,
            bool? supportsMultipleServers,
            bool useServerAsPrimaryNtp,
            bool useServerAsSecondaryNtp,
            bool? optOutAutomaticTimeZone)
            : base(serverId)
        {
            DeviceId = deviceId;
            IsTimeSyncWarningsEnabled = isTimeSyncWarningsEnabled;
            IsEnabled = isEnabled;
            DeviceTimeDifference = deviceTimeDifference;
            DeviceUtcTime = deviceUtcTime;
            NtpSource = ntpSource;
            SupportsMultipleServers = supportsMultipleServers;
            UseServerAsPrimaryNtp = useServerAsPrimaryNtp;
            UseServerAsSecondaryNtp = useServerAsSecondaryNtp;
            OptOutAutomaticTimeZone = optOutAutomaticTimeZone;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public bool? IsTimeSyncWarningsEnabled { get; private set; }

        [DataMember]
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// The device's clock minus the server's; null when the device was not asked.
        /// </summary>
        [DataMember]
        public TimeSpan? DeviceTimeDifference { get; private set; }

        [DataMember]
        public DateTime? DeviceUtcTime { get; private set; }

        [DataMember]
        public NtpSourceDto NtpSource { get; private set; }

        [DataMember]
        public bool? SupportsMultipleServers { get; private set; }

        [DataMember]
        public bool UseServerAsPrimaryNtp { get; private set; }

        [DataMember]
        public bool UseServerAsSecondaryNtp { get; private set; }

        [DataMember]
        public bool? OptOutAutomaticTimeZone { get; private set; }
    }
}
