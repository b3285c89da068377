/*
 * Runs the date and time action for the devices selected in the device list. Execute narrows the
 * selection to connectable devices and lets the user review the invalid ones and a maintenance
 * warning. It then starts an asynchronous flow that it does not await. For one device that flow
 * reads the settings from the server; for several it builds defaults from the servers' time zones.
 * It shows the settings dialog on that DTO and, once the user confirms, starts one set-settings
 * job per server. Every server call runs inside a progress window that records telemetry and
 * registers an error message for exceptions.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Management.DateTimeSettings;
using Client.Properties;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DateAndTime;
using WindowsClientApi.DeviceHandling.Devices;

using TimerTask = System.Threading.Tasks.Task;

#nullable disable

namespace Client.Management.DeviceManagement.List.DeviceList.Commands;

internal class DateTimeCommand : DeviceSelectionWithoutErrorsCommandBase
{
    private readonly IDeviceFilterService filterService;
    private readonly IInvalidDeviceService invalidDeviceService;
    private readonly IDateTimeSettingsFacade dateTimeSettingsFacade;
    private readonly IProgressService progressService;

    public DateTimeCommand(
        IViewService viewService,
        IGeneralUserSettings generalUserSettings,
        IDeviceFilterService filterService,
        IInvalidDeviceService invalidDeviceService,
        DeviceSelectionCommandParameters deviceSelectionParameters,
        IDateTimeSettingsFacade dateTimeSettingsFacade,
        IProgressService progressService)
    : base(viewService, generalUserSettings, deviceSelectionParameters)
    {
        Parameter.RequiresNotNull(filterService);
        this.filterService = filterService;
        this.invalidDeviceService = invalidDeviceService;
        this.dateTimeSettingsFacade = dateTimeSettingsFacade;
        this.progressService = progressService;
    }

    public override void Execute(object parameter)
    {
        // Only devices the filter accepts as connectable go on, and the rest of the selection
        // becomes the invalid set shown to the user.
        var connectableDevices = filterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices);
        var invalidDevices = SelectedDevices.Except(connectableDevices);
        // Passes whether any connectable device remains, and a false return ends the command.
        if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, connectableDevices.Any()))
        {
            return;
        }

        // The warning is told whether exactly one device is affected, and declining it stops the
        // command here.
        if (!ShowMaintenanceWarning(connectableDevices.Count == 1))
        {
            return;
        }

        // If nothing is connectable, the flow is skipped even though both dialogs passed.
        if (connectableDevices.Any())
        {
            // The returned task is handed to CrashOnFaulted instead of being awaited, so Execute
            // returns before the dialogs and server calls finish.
            SetDateTimeAsync(connectableDevices.Select(deviceViewModel => deviceViewModel.Device)).CrashOnFaulted();
        }
    }

    /// <summary>
    /// devices is a lazy projection that is enumerated several times (Count, First, Select,
    /// GroupBy), and each pass runs the Select over the connectable list again.
    /// </summary>
    private async Task SetDateTimeAsync(IEnumerable<ManageableDeviceDto> devices)
    {
        Log.Info("ControlEvent - Set date and time on {0} devices", devices.Count());

        // Clears cached time zone data so that TimeZoneInfo.Local, used for the multi-device
        // defaults, reflects the current system setting.
        TimeZoneInfo.ClearCachedData();

        DateTimeSettingsDto settingsDto;
        // A single device gets its actual settings from the server, while several devices get
        // synthesized defaults instead.
        if (devices.Count() == 1)
        {
            settingsDto = await GetDateTimeSettingsAsync(devices.First());
        }
        else
        {
            settingsDto = await GetDateTimeSettingsAsync(devices);
        }

        // A null settings object leaves nothing to edit, so no dialog is shown.
        if (settingsDto == null)
        {
            return;
        }

        var viewModel = new DateTimeSettingsDialogViewModel(settingsDto);
        // The settingsDto later passed to SetDateTimeSettingsAsync is the same reference given to
        // this view model.
        var dialogResult = ViewService.ShowDialog<DateTimeSettingsDialog>(Owner, viewModel);
        bool wantToSave = true;
        // Only a dialog result equal to true leads to saving.
        if (dialogResult == wantToSave)
        {
            await SetDateTimeSettingsAsync(devices, settingsDto);
        }
    }

    /// <summary>
    /// Single-device path that fetches the device's current settings through the facade inside a
    /// progress window.
    /// </summary>
    private Task<DateTimeSettingsDto> GetDateTimeSettingsAsync(ManageableDeviceDto device)
    {
        return progressService.ShowProgressWithTelemetryAsync(
            Owner,
            (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_RetrievingTimeSettingsFromServer;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedToGetDateTimeSettings);
                // Casts ServerId to the facade's server id type, and Id.Value requires the device
                // to have an id.
                return dateTimeSettingsFacade.GetDateTimeSettingsAsync((ServerIdDto)device.ServerId, device.Id.Value, ct);
            },
            UserInteractionTelemetryResources.RetrievingDateAndTimeSettingsFromDevice);
    }

    /// <summary>
    /// Multi-device path that asks each server only for its time zone and builds a default settings
    /// object from it.
    /// </summary>
    private Task<DateTimeSettingsDto> GetDateTimeSettingsAsync(IEnumerable<ManageableDeviceDto> devices)
    {
        return progressService.ShowProgressWithTelemetryAsync(
            Owner,
            async (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_RetrievingTimeSettingsFromServer;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedToGetDateTimeSettings);
                // A server hosting many selected devices is queried only once.
                var serverIds = devices.Select(static device => device.ServerId).Distinct();
                var timeZoneTasks = new List<Task<string>>();
                foreach (var serverId in serverIds)
                {
                    // Checks for cancellation between requests, so a cancelled operation issues no
                    // further queries.
                    ct.ThrowIfCancellationRequested();
                    timeZoneTasks.Add(dateTimeSettingsFacade.GetTimeZoneAsync((ServerIdDto)serverId, ct));
                }

                // Deserializes and deduplicates the zones. For example, three servers that return
                // two distinct zones give a list of two.
                var timeZones = (await TaskEx.WhenAll(timeZoneTasks)).Select(TimeZoneInfo.FromSerializedString).Distinct().ToList();
                // A server zone is proposed only when all queried servers agree. Otherwise it
                // stays null and ServerUseDst becomes false.
                var serverTimeZoneInfo = timeZones.Count() == 1 ? timeZones.First() : null;
                // The defaults are this computer's local zone and clock, NTP synchronization, and
                // DST set by whether the local zone supports it.
                return new DateTimeSettingsDto
                {
                    Devices = devices.Select(static device => device.Id.Value).ToList(),
                    TimeZone = TimeZoneInfo.Local,
                    ServerTimeZone = serverTimeZoneInfo,
                    SynchronizationMode = SynchronizationModeDto.Ntp,
                    UseDst = TimeZoneInfo.Local.SupportsDaylightSavingTime,
                    ServerUseDst = serverTimeZoneInfo != null && serverTimeZoneInfo.SupportsDaylightSavingTime,
                    ManualDateTime = DateTime.Now
                };
            },
            UserInteractionTelemetryResources.RetrievingDateAndTimeSettingsFromDevice);
    }

    /// <summary>
    /// Splits the edited settings by server. Each group gets a new DTO that holds only its own
    /// device ids, with every other value copied from settingsDto.
    /// </summary>
    private Task SetDateTimeSettingsAsync(IEnumerable<ManageableDeviceDto> devices, DateTimeSettingsDto settingsDto)
    {
        return progressService.ShowProgressWithTelemetryAsync(
            Owner,
            (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_SavingTimeSettings;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedSet);
                // Grouping by ServerId means each server receives exactly one job covering all of
                // its selected devices.
                var serverDevicesGroupByServer = devices.GroupBy(static item => (ServerId)item.ServerId).Select(serverDevices => serverDevices);
                var tasks = new List<TimerTask>();
                foreach (var serverDevicesInServer in serverDevicesGroupByServer)
                {
                    var dateTimeSetting = new DateTimeSettingsDto(
                        serverDevicesInServer.Select(static device => device.Id.Value).ToList(),
                        settingsDto.SynchronizationMode,
                        settingsDto.TimeZone,
                        settingsDto.ServerTimeZone,
                        settingsDto.UseDst,
                        settingsDto.ServerUseDst,
                        settingsDto.DeviceDateTime,
                        settingsDto.ServerDateTime,
                        settingsDto.ManualDateTime,
                        settingsDto.ManualNtpServer);

                    // Casts the group key back to the facade's server id type. The tasks are
                    // collected rather than awaited one at a time, so all servers are contacted
                    // without waiting on each other.
                    TimerTask task = dateTimeSettingsFacade.StartSetDateTimeSettingsJobAsync((ServerIdDto)serverDevicesInServer.Key, dateTimeSetting, ct);
                    tasks.Add(task);
                }

                // Returns the combined task for all per-server job starts to the progress service.
                return TaskEx.WhenAll(tasks);
            },
            UserInteractionTelemetryResources.SavingDateOrTimeInDevices);
    }
}
