using WindowsClientApi.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DateAndTime
{
    /// <summary>
    /// Data transfer object class that describes the date and time settings for multiple devices.
    /// </summary>
    [DataContract]
    public class DateTimeSettingsDto : Dto
    {
        /// <summary>
        /// TimeZoneInfo is not sent directly. It travels as its serialized string, and the TimeZone
        /// properties convert it on each get and set.
        /// </summary>
        [DataMember]
        private string serializedTimeZoneInfo;

        [DataMember]
        private string serializedServerTimeZoneInfo;

        /// <summary>
        /// Gets or sets if the device/s use dst.
        /// </summary>
        [DataMember]
        public bool UseDst { get; set; }

        /// <summary>
        /// Gets or sets if the server uses dst.
        /// </summary>
        [DataMember]
        public bool ServerUseDst { get; set; }

        /// <summary>
        /// Gets or sets the devices timezone as a TimeZoneInfo object.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get
            {
                if (serializedTimeZoneInfo == null)
                {
                    return null;
                }

                // Each get parses the string again and returns a new TimeZoneInfo, so callers
                // should keep the result rather than read the property repeatedly.
                return TimeZoneInfo.FromSerializedString(serializedTimeZoneInfo);
            }

            set
            {
                if (value == null)
                {
                    // A null zone is stored as a null string so that it round-trips as null, not
                    // as an empty value that could not be parsed.
                    serializedTimeZoneInfo = null;
                }
                else
                {
                    serializedTimeZoneInfo = value.ToSerializedString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the servers timezone as a TimeZoneInfo object.
        /// </summary>
        public TimeZoneInfo ServerTimeZone
        {
            get
            {
                if (serializedServerTimeZoneInfo == null)
                {
                    return null;
                }

                // Same round trip as TimeZone, using the server's own field.
                return TimeZoneInfo.FromSerializedString(serializedServerTimeZoneInfo);
            }

            set
            {
                if (value == null)
                {
                    serializedServerTimeZoneInfo = null;
                }
                else
                {
                    serializedServerTimeZoneInfo = value.ToSerializedString();
                }
            }
        }

        /// <summary>
        /// Gets ors sets the devie id:s of the devices where the settings should be applied.
        /// </summary>
        [DataMember]
        public IList<int> Devices { get; set; }

        /// <summary>
        /// Gets the current DateTime of the device if using time synchronization.
        /// </summary>
        [DataMember]
        public DateTime DeviceDateTime { get; private set; }

        /// <summary>
        /// Gets the current DateTime of the server if using time synchronization.
        /// </summary>
        [DataMember]
        public DateTime ServerDateTime { get; private set; }

        /// <summary>
        /// Gets or sets the manual DateTime to be used.
        /// </summary>
        [DataMember]
        public DateTime ManualDateTime { get; set; }

        /// <summary>
        /// Gets or sets the synchronization mode.
        /// </summary>
        [DataMember]
        public SynchronizationModeDto SynchronizationMode { get; set; }

        /// <summary>
        /// Gets or sets the manual NTP-server to be used by the device/devices.
        /// </summary>
        [DataMember]
        public string ManualNtpServer { get; set; }

        /// <summary>
        /// Creates en instance of <see cref="DateTimeSettingsDto"/>
        /// </summary>
        /// <param name="deviceIds">The id of the device/devices to be set.</param>
        /// <param name="synchronizationMode">The synchronization mode to be used.</param>
        /// <param name="timeZone">The timezone to be used.</param>
        /// <param name="serverTimeZone">The timezone of the server.</param>
        /// <param name="useDst">Bool representing if the timezone uses dst.</param>
        /// <param name="serverUseDst">Bool representing if the servers timezone uses dst.</param>
        /// <param name="deviceDateTime">The device datetime (used when syncing).</param>
        /// <param name="serverDateTime">The servers datetime (used when synching).</param>
        /// <param name="manualDateTime">The manual datetime to be used.</param>
        /// <param name="manualNtpServer">The ntpserver to be used.</param>
        public DateTimeSettingsDto(IList<int> deviceIds, SynchronizationModeDto synchronizationMode,
            TimeZoneInfo timeZone, TimeZoneInfo serverTimeZone, bool useDst, bool serverUseDst,
            DateTime deviceDateTime, DateTime serverDateTime, DateTime manualDateTime,
            string manualNtpServer)
        {
            UseDst = useDst;
            ServerUseDst = serverUseDst;
            TimeZone = timeZone;
            ServerTimeZone = serverTimeZone;
            Devices = deviceIds;
            // DeviceDateTime and ServerDateTime have private setters and can be set only here or
            // by deserialization, because they are snapshots of the clocks taken when the object
            // is built.
            DeviceDateTime = deviceDateTime;
            ServerDateTime = serverDateTime;
            ManualDateTime = manualDateTime;
            // The DST flags are stored separately from the time zones and are not derived from
            // them, so the two can disagree.
            SynchronizationMode = synchronizationMode;
            ManualNtpServer = manualNtpServer;
        }

        /// <summary>
        /// Creates en instance of <see cref="DateTimeSettingsDto"/>
        /// </summary>
        public DateTimeSettingsDto()
        {
        }
    }
}
