#region

using System;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    [DataContract]
    public class LogSettingsDto : Dto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogSettingsDto"/> class.
        /// </summary>
        /// <param name="daysToKeepLogs"> The days to keep logs. </param>
        public LogSettingsDto(int daysToKeepLogs)
        {
            // No range check, so a zero or negative count is kept as given.
            DaysToKeepLogs = daysToKeepLogs;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogSettingsDto"/> class.
        /// </summary>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        /// <param name="daysToKeepLogs">
        /// The days to keep logs.
        /// </param>
        public LogSettingsDto(Guid serverId, int daysToKeepLogs)
            : base(serverId)
        {
            // The same value rule applies here; the private setter is still filled on
            // deserialization.
            DaysToKeepLogs = daysToKeepLogs;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogSettingsDto"/> class with the log-to-file choices of the
        /// server settings page.
        /// </summary>
        public LogSettingsDto(Guid serverId, int daysToKeepLogs, bool isLogAuditToFileEnabled,
            bool isLogEventsToFileEnabled, bool isLogAlarmsToFileEnabled)
            : this(serverId, daysToKeepLogs)
        {
            IsLogAuditToFileEnabled = isLogAuditToFileEnabled;
            IsLogEventsToFileEnabled = isLogEventsToFileEnabled;
            IsLogAlarmsToFileEnabled = isLogAlarmsToFileEnabled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogSettingsDto"/> class.
        /// </summary>
        private LogSettingsDto()
        {
        }

        /// <summary>
        /// Gets or sets DaysToKeepLogs.
        /// </summary>
        [DataMember]
        public int DaysToKeepLogs { get; private set; }

        [DataMember]
        public bool IsLogAuditToFileEnabled { get; private set; }

        [DataMember]
        public bool IsLogEventsToFileEnabled { get; private set; }

        [DataMember]
        public bool IsLogAlarmsToFileEnabled { get; private set; }
    }
}
