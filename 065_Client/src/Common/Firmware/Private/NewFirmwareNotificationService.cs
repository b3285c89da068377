/*
 * Tracks which devices have newer firmware available, grouped by their server, and turns that set
 * into one notification-area message. The list is filled from every known server at Initialize and
 * refreshed per server when a server is added. A firmware-list-changed event replaces a server's
 * entries, and removal or reconnect clears them. Changes call OnMessageChanged, which raises
 * MessageRemoved when the list is empty, or MessageAdded with a count-based text and an upgrade
 * command otherwise. All access to the list goes through a lock on _devices itself.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.NotificationArea;
using Client.Management.Common.AggregatedCache;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Firmware;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices;
using static CA.Core.Properties.ResourceStringExtensions;
using static Client.Properties.ResourcesExtension;

namespace Client.Common.Firmware.Private;

[SingleInstance]
internal class NewFirmwareNotificationService : IAggregatedCache, INewFirmwareNotificationService, INotificationMessageService
{
    private readonly IEventMessenger _eventMessenger;
    private readonly IFirmwareCacheService _firmwareCacheService;
    private readonly IServerInformationService _serverInformationService;
    /// <summary>
    /// Devices with new firmware across all servers; the list doubles as the lock object guarding
    /// every read and write of itself.
    /// </summary>
    private readonly List<IdDto> _devices = new();
    private readonly IDeviceCache _deviceCache;
    private readonly Func<DeviceSelectionCommandParameters, bool, IUpgradeFirmwareCommand> _upgradeProvider;
    /// <summary>
    /// Owner view model handed to the upgrade command; set through Initialize(IViewModelBase), and
    /// it must be set before OnMessageChanged builds a command, because it is cast there without a
    /// null check.
    /// </summary>
    private IViewModelBase? _owner;

    public NewFirmwareNotificationService(
                                        IEventMessenger eventMessenger,
                                        IFirmwareCacheService firmwareCacheService,
                                        IServerInformationService serverInformationService,
                                        IDeviceCache deviceCache,
                                        Func<DeviceSelectionCommandParameters, bool, IUpgradeFirmwareCommand> upgradeProvider)
    {
        _eventMessenger = eventMessenger;
        _firmwareCacheService = firmwareCacheService;
        _serverInformationService = serverInformationService;
        _deviceCache = deviceCache;
        _upgradeProvider = upgradeProvider;
    }

    #region INotificationMessageService Interface
    public event EventHandler<MessageRemovedEventArgs>? MessageRemoved;
    public event EventHandler<MessageAddedEventArgs>? MessageAdded;
    public int Quantity
    {
        get
        {
            lock (_devices)
            {
                return _devices.Count;
            }
        }
    }

    public void Initialize(IViewModelBase o)
    {
        _owner = o;
    }

    /// <summary>
    /// Starts the initial fetch for all current servers without awaiting it, so its result reaches
    /// _devices later and raises a message only if it differs from what is listed.
    /// </summary>
    public void Initialize()
    {
        _eventMessenger.Subscribe<FirmwareListChangedEventArgs>(HandleFirmwareListChanged);
        RetrieveDeviceWithNewFirmwareAsync(_serverInformationService.GetAllServerIds().ToList()).CrashOnFaulted();
    }

    public void RetriggerCache()
    {
        OnMessageChanged();
    }
    #endregion

    #region INotificationAreaProvider Interface
    public Task AddServerAsync(ServerId serverId)
    {
        return RetrieveDeviceWithNewFirmwareAsync(new[] { serverId });
    }

    public Task RemoveServerAsync(ServerId serverId)
    {
        return Task.Run(() =>
                        {
                            bool changed;
                            lock (_devices)
                            {
                                // RemoveDevices reports whether anything was removed, so a server
                                // with no listed devices raises no event.
                                changed = RemoveDevices(serverId);
                            }

                            if (changed)
                            {
                                OnMessageChanged();
                            }
                        });
    }

    public Task NotifyServerReconnectingAsync(ServerId serverId)
    {
        lock (_devices)
        {
            return RemoveServerAsync(serverId);
        }
    }
    #endregion

    public bool HasPermission(TotalUserPermissionsDto totalPermissions)
    {
        return totalPermissions.CanManageSystem;
    }

    private void HandleFirmwareListChanged(FirmwareListChangedEventArgs args)
    {
        Guid serverId = args.ServerId;
        lock (_devices)
        {
            // The event's device list replaces this server's entries rather than merging with
            // them, so devices no longer reported drop out.
            RemoveDevices((ServerId)serverId);
            _devices.AddRange(args.Devices);
        }

        OnMessageChanged();
    }

    private async Task RetrieveDeviceWithNewFirmwareAsync(IReadOnlyList<ServerId> serverIds)
    {
        // A null result leaves the list untouched; an empty result instead clears the listed
        // servers' devices if any were present.
        IReadOnlyList<IdDto>? devices = await _firmwareCacheService.GetDevicesWithNewFirmwareAsync(serverIds);
        if (devices == null)
        {
            return;
        }

        bool hasUpdatedDevices;
        lock (_devices)
        {
            IEnumerable<IdDto> oldDevices = FindDevices(serverIds);
            // Counts as changed when the counts differ or any fetched device is not among the
            // current ones for these servers. Example: current {A,B} and fetched {A,C} have equal
            // counts, but C is new, so the servers' entries are replaced.
            hasUpdatedDevices = devices.Count() != oldDevices.Count() ||
                                devices.Any(d => !oldDevices.Contains(d));

            if (hasUpdatedDevices)
            {
                foreach (ServerId serverId in serverIds)
                {
                    RemoveDevices(serverId);
                }

                lock (_devices)
                {
                    _devices.AddRange(devices);
                }
            }
        }

        if (hasUpdatedDevices)
        {
            OnMessageChanged();
        }
    }

    private IEnumerable<IdDto> FindDevices(IEnumerable<ServerId> serverIds)
    {
        // ToList evaluates the filter once, so the Count and Contains calls on the result do not
        // each re-run it over _devices.
        return _devices.Where(device => serverIds.Any(serverId => serverId == (ServerId)device.ServerId)).ToList();
    }

    private bool RemoveDevices(ServerId serverId)
    {
        bool anyRemoved = false;
        // Matches are copied with ToList first because removing from _devices while enumerating a
        // live query over it would throw.
        foreach (IdDto device in _devices.Where(device => device.ServerId == (Guid)serverId).ToList())
        {
            _ = _devices.Remove(device);
            anyRemoved = true;
        }

        return anyRemoved;
    }

    private bool DeviceHasNewFirmware(IdDto id)
    {
        lock (_devices)
        {
            return _devices.Contains(id);
        }
    }

    private void OnMessageChanged()
    {
        int quantity = Quantity;
        if (quantity <= 0)
        {
            MessageRemoved?.Invoke(this, new MessageRemovedEventArgs(MessageTypeAndPriority.NewFirmwareVersionAvailable));

            return;
        }

        // The device selector is a delegate, so each time the command uses it, it re-checks the
        // device cache against _devices instead of using a fixed snapshot.
        IUpgradeFirmwareCommand command = _upgradeProvider(new DeviceSelectionCommandParameters(
                          (ViewModelBase)_owner!,
                          () => _deviceCache.Devices.Where(device => DeviceHasNewFirmware(device.DeviceId)).ToList()),
                      true);

        // One device gets a fixed text; two or more get the formatted text with the count, e.g. 3.
        string message = quantity == 1
                            ? Resources.NotificationAreaControlViewModel_DeviceWithNewFirmware
                            : FormatUI(Resources.NotificationAreaControlViewModel_MultipleDevicesWithNewFirmware, quantity);
        MessageAdded?.Invoke(this, new MessageAddedEventArgs(message, MessageTypeAndPriority.NewFirmwareVersionAvailable, command));
    }
}
