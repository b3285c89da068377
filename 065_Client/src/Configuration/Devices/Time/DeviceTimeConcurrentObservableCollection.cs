/*
 * Builds per-device time-synchronization view models for the devices of the selected server.
 * LoadAsync first asks the facade for the server's UTC time and then requests NTP settings for the
 * given devices. Each settings result is turned into a DeviceTimeViewModel and passed to the
 * callback as it arrives. The NTP source in a result decides the mapping: a manual source gives a
 * Static entry with a primary server, a secondary server and a host list, a DHCP source gives a
 * DHCP entry built from the advertised servers, and any other source gives an entry flagged as an
 * error. UpdateItem copies refreshed values onto an existing item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using Client.Common.Cache;
using Client.Common.Cache.Devices;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.Common;
using Client.Management.Common.Devices;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerSettings;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;
using Log = Telvonex.Core.Logging.Log;

namespace Client.Configuration.Devices.Time
{
    public class DeviceTimeConcurrentObservableCollection : DeviceConcurrentObservableBaseCollection<DeviceTimeViewModel>
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ITimeConfigurationFacade timeConfigurationFacade;
        private readonly Func<DeviceModel, IDeviceToolTipViewModel> toolTipProvider;

        public DeviceTimeConcurrentObservableCollection(
            IDeviceCacheService deviceCacheService,
            ICacheService cacheService,
            IServerInformationService serverInformationService,
            ITimeConfigurationFacade timeConfigurationFacade,
            Func<DeviceModel, IDeviceToolTipViewModel> toolTipProvider,
            ServerId selectedServerId)
            : base(deviceCacheService, cacheService, selectedServerId)
        {
            this.serverInformationService = serverInformationService;
            this.timeConfigurationFacade = timeConfigurationFacade;
            this.toolTipProvider = toolTipProvider;
        }

        /// <summary>
        /// Results come back through RemoteResults, so the callback can run once for each returned
        /// device. Awaiting WhenPostedAsync keeps the method from finishing before those callbacks
        /// have been posted. Cancellation and non-fatal failures are logged and swallowed, so the
        /// caller sees a normal completion and keeps whatever items already arrived.
        /// </summary>
        internal override async Task LoadAsync(IReadOnlyList<DeviceModel> deviceModels, Action<DeviceTimeViewModel> callback, CancellationToken ct)
        {
            try
            {
                // The server time is read once, and that same value is passed into every view
                // model built during this call.
                var serverUtcTime = await timeConfigurationFacade.GetServerUtcTimeAsync((ServerIdDto)SelectedServerId, ct);
                var remoteResult = new RemoteResults<DeviceNtpSettingsDto>(dto =>
                {
                    var item = ToDeviceTimeViewModel(dto, deviceModels, serverUtcTime);
                    callback(item);
                });

                // Each device is identified by the pair of its server Guid and its device id,
                // which is the same pair used later to match results back to devices.
                await timeConfigurationFacade.GetDeviceNtpSettingsAsync(deviceModels.Select(d => new WindowsClientApi.Common.IdDto((Guid)d.ServerId, d.Id.Value)).ToList(), remoteResult, ct);

                await remoteResult.WhenPostedAsync(ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Cancelled fetching of device NTP settings");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to fetch device NTP settings: {ex}");
            }
        }

        /// <summary>
        /// The old instance keeps its identity and only these settings-derived values are
        /// overwritten. Anything not listed here, such as the device or the server time, keeps its
        /// old value.
        /// </summary>
        internal override void UpdateItem(DeviceTimeViewModel oldItem, DeviceTimeViewModel newItem)
        {
            oldItem.NtpSettings = newItem.NtpSettings;
            oldItem.IsEnabled = newItem.IsEnabled;
            oldItem.NtpSource = newItem.NtpSource;
            oldItem.PrimaryNtpServer = newItem.PrimaryNtpServer;
            oldItem.SecondaryNtpServer = newItem.SecondaryNtpServer;
            oldItem.IsTimeSyncWarningsEnabled = newItem.IsTimeSyncWarningsEnabled;
            oldItem.NtpServers = newItem.NtpServers;
            oldItem.OptOutAutomaticTimeZone = newItem.OptOutAutomaticTimeZone;
            oldItem.HasError = newItem.HasError;
        }

        private DeviceTimeViewModel ToDeviceTimeViewModel(DeviceNtpSettingsDto dto, IReadOnlyList<DeviceModel> deviceModels, DateTime serverUtcTime)
        {
            // The result is matched by rebuilding the request's id pair for each device. If no
            // device matches, deviceModel stays null and is passed on as it is.
            var deviceModel = deviceModels.FirstOrDefault(d => new WindowsClientApi.Common.IdDto((Guid)d.ServerId, d.Id.Value) == dto.DeviceId);
            // Flags that are missing from the result default to false.
            var isEnabled = dto?.IsEnabled ?? false;
            var isTimeSyncWarningsEnabled = dto?.IsTimeSyncWarningsEnabled ?? false;
            var optOutAutomaticTimeZone = dto?.OptOutAutomaticTimeZone ?? false;
            switch (dto?.NtpSource)
            {
                case NtpManualSourceDto manual:
                    return ToDeviceTimeViewModel(dto, deviceModel, isEnabled, manual, serverUtcTime, isTimeSyncWarningsEnabled, optOutAutomaticTimeZone);
                case NtpDhcpSourceDto dhcp:
                    return ToDeviceTimeViewModel(dto, deviceModel, isEnabled, dhcp, serverUtcTime, isTimeSyncWarningsEnabled, optOutAutomaticTimeZone);
                // Any other source type, or a missing one, yields an entry with no source type, no
                // servers, an empty host list and the error flag set.
                default:
                    return new DeviceTimeViewModel(serverInformationService, toolTipProvider, deviceModel, isEnabled, null, null, null, new List<string>(), dto, serverUtcTime, isTimeSyncWarningsEnabled, optOutAutomaticTimeZone, true);
            }
        }

        private DeviceTimeViewModel ToDeviceTimeViewModel(DeviceNtpSettingsDto dto, DeviceModel device, bool isEnabled, NtpManualSourceDto manualSource, DateTime serverUtcTime, bool isTimeSyncWarningsEnabled, bool optOutAutomaticTimeZone)
        {
            // Only the first two manual servers become primary and secondary. With one server the
            // secondary is null, and with none both are null.
            var primaryNtpServer = ToNtpServerModel(device, manualSource.ManualServers.FirstOrDefault());
            var secondaryNtpServer = ToNtpServerModel(device, manualSource.ManualServers.Skip(1).FirstOrDefault());

            // The host list keeps entries that are NtpManualServerDto but not NtpAcsServerDto. For
            // example, servers [manual a, ACS b, manual c] give the hosts [a, c].
            var hosts = manualSource.ManualServers
                .Where(x => x is NtpManualServerDto)
                .Where(x => x is not NtpAcsServerDto)
                .Select(x => x.HostName).ToList();
            return new DeviceTimeViewModel(serverInformationService, toolTipProvider, device, isEnabled, NtpSourceType.Static, primaryNtpServer, secondaryNtpServer, hosts, dto, serverUtcTime, isTimeSyncWarningsEnabled, optOutAutomaticTimeZone, false);
        }

        private DeviceTimeViewModel ToDeviceTimeViewModel(DeviceNtpSettingsDto dto, DeviceModel device, bool isEnabled, NtpDhcpSourceDto dhcpSource, DateTime serverUtcTime, bool isTimeSyncWarningsEnabled, bool optOutAutomaticTimeZone)
        {
            // Advertised entries are wrapped as NtpManualServerDto, so ToNtpServerModel turns them
            // into manual models. The full advertised list is also passed on unchanged as the host
            // list.
            var primaryNtpServer = ToNtpServerModel(device, dhcpSource.AdvertisedServers.Select(s => new NtpManualServerDto(s)).FirstOrDefault());
            var secondaryNtpServer = ToNtpServerModel(device, dhcpSource.AdvertisedServers.Select(s => new NtpManualServerDto(s)).Skip(1).FirstOrDefault());

            return new DeviceTimeViewModel(serverInformationService, toolTipProvider, device, isEnabled, NtpSourceType.DHCP, primaryNtpServer, secondaryNtpServer, dhcpSource.AdvertisedServers, dto, serverUtcTime, isTimeSyncWarningsEnabled, optOutAutomaticTimeZone, false);
        }

        /// <summary>
        /// A null or unrecognized server returns null, which is how an absent primary or secondary
        /// reaches the view model. For an ACS server, the name of the device's server is looked up
        /// and stays null when no server information is available.
        /// </summary>
        private NtpServerModel ToNtpServerModel(DeviceModel device, NtpServerDto ntpServer)
        {
            switch (ntpServer)
            {
                case NtpManualServerDto manualNtpServer:
                    return new NtpManualServerModel(manualNtpServer.HostName);
                case NtpAcsServerDto acsNtpServer:
                    return new NtpAcsServerModel(acsNtpServer.HostName, serverInformationService.TryGetServerInformation(device.ServerId)?.Name);
                default:
                    return null;
            }
        }
    }
}
