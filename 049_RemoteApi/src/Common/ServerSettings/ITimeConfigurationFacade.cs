using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// Time on a server and its devices: the server's clock and Windows time service, whether the server serves NTP
    /// to its devices, and each device's NTP settings.
    /// </summary>
    [ServiceContract]
    public interface ITimeConfigurationFacade
    {
        Task<DateTime> GetServerUtcTimeAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// The largest difference between a device's clock and the server's before an alarm is raised; null when
        /// none is set.
        /// </summary>
        Task<TimeSpan?> GetAlarmMaxDifferenceAsync(ServerIdDto serverId, CancellationToken ct);

        Task<WindowsTimeServiceDto> GetWindowsTimeServiceSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task<TimeConfigurationSettingsDto> GetTimeConfigurationSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetTimeConfigurationSettingsAsync(ServerIdDto serverId, TimeConfigurationSettingsDto settings);

        /// <summary>
        /// Posts the settings of each device as they are read.
        /// </summary>
        Task GetDeviceNtpSettingsAsync(IList<IdDto> deviceIds, IRemoteResults<DeviceNtpSettingsDto> results, CancellationToken ct);

        Task SetDeviceNtpSettingsAsync(IReadOnlyList<DeviceNtpSettingsDto> settings, CancellationToken ct);
    }
}
