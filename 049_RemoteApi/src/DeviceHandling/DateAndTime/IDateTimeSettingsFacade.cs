namespace WindowsClientApi.DeviceHandling.DateAndTime
{
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Interface handling date and time device configuration on server.
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IDateTimeSettingsFacade
    {
        /// <summary>
        /// Gets a supported time zone.
        /// </summary>
        /// <param name="serverIdDto">The <see cref="ServerIdDto"/>.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A supported time zone.</returns>
        /// <remarks>
        /// This methods does not work with dual device.
        /// </remarks>
        Task<string> GetTimeZoneAsync(ServerIdDto serverIdDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts set date and time settings job.
        /// </summary>
        /// <param name="serverIdDto">The server device settings are to be set for.</param>
        /// <param name="settings">New date time settings.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <remarks>
        /// Current limitations in Image device application, sync settings can only be set for one device at a time.
        /// </remarks>
        Task StartSetDateTimeSettingsJobAsync(ServerIdDto serverIdDto, DateTimeSettingsDto settings, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets date and time settings for specified device on the server.
        /// </summary>
        /// <param name="serverIdDto">The server which device belongs to.</param>
        /// <param name="deviceId">The devices date time settings will be requested from.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns><see cref="DateTimeSettingsDto"/>.</returns>
        Task<DateTimeSettingsDto> GetDateTimeSettingsAsync(ServerIdDto serverIdDto, int deviceId, System.Threading.CancellationToken ct);
    }

    /// <summary>
    /// The method how to synchronize time.
    /// </summary>
    [DataContract]
    public enum SynchronizationModeDto
    {
        /// <summary>
        /// Synchronization using Server computer.
        /// </summary>
        [EnumMember]
        ServerComputer = 0,

        /// <summary>
        ///  Synchronization using an NTP server.
        /// </summary>
        [EnumMember]
        NtpServer = 1,

        /// <summary>
        ///  Synchronization is done manually.
        /// </summary>
        [EnumMember]
        Manual = 2,
        [EnumMember] NoSync = 3,
        [EnumMember] Ntp = 4,
        [EnumMember] SetManually = 5,
        [EnumMember] SyncWithNtp = 6,
        [EnumMember] SyncWithServer = 7,
    }
}
