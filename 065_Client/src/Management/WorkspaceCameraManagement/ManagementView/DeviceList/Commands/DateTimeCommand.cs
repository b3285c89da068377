/*
 * Command that sets date and time on the selected devices. Execute narrows the selection to
 * connectable Vapix devices and lets the invalid device service and a maintenance warning stop the
 * flow. It then starts SetDateTimeAsync without awaiting it. That method reads the current
 * settings under a progress dialog, shows the settings dialog and, on confirmation, starts one
 * set-settings job per server. Every server call goes through the date time facade inside
 * progressService, which also supplies the cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Common.UI;
using Client.Management.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.DateTimeSettings;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DateAndTime;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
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
            Parameter.RequiresNotNull(filterService, "filterService");

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.dateTimeSettingsFacade = dateTimeSettingsFacade;
            this.progressService = progressService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // Devices that fail the filter are passed separately to the invalid device service,
            // along with whether any usable device remains. A false return from it aborts the
            // command.
            var connectableVapixDevices = filterService.GetConnectableVapixDevices(SelectedDevices);
            var devicesOtherThanVapixDevices = SelectedDevices.Except(connectableVapixDevices);
            if (!invalidDeviceService.ShowInvalidDevices(Owner, devicesOtherThanVapixDevices, connectableVapixDevices.Any()))
            {
                return;
            }

            // The flag passed to the warning is true when exactly one device is usable. A false
            // answer also aborts the command.
            if (!ShowMaintenanceWarning(connectableVapixDevices.Count == 1))
            {
                return;
            }

            // Execute is synchronous, so the task is handed to FailOnFaulted rather than awaited.
            // With no usable devices, nothing is started.
            if (connectableVapixDevices.Any())
            {
                SetDateTimeAsync(connectableVapixDevices.Select(deviceViewModel => deviceViewModel.Device)).FailOnFaulted();
            }
        }

        private async Task SetDateTimeAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            Log.Info(string.Format("ControlEvent - Set date and time on {0} devices", devices.Count()));

            // There's a caching issue that causes huge delays the first time a device element is retrieved
            // after a while.
            // Clearing the cache fixes the problem.
            TimeZoneInfo.ClearCachedData();

            DateTimeSettingsDto dateTimeSettings;
            // For one device, the full settings are read from its server. For several devices, the
            // settings are built from local values plus the servers' time zones.
            if (devices.Count() == 1)
            {
                dateTimeSettings = await GetDateTimeSettingsAsync(devices.First());
            }
            else
            {
                dateTimeSettings = await GetDateTimeSettingsAsync(devices);
            }

            // A null result ends the flow before any dialog is shown.
            if (dateTimeSettings == null)
            {
                return;
            }

            DateTimeSettingsDialogViewModel dateTimeSettingsDialog = new DateTimeSettingsDialogViewModel(dateTimeSettings);
            // When the dialog returns true, the same settings object given to the dialog view
            // model is the one that gets saved. A false or null result discards it.
            var result = ViewService.ShowDialog<DateTimeSettingsDialog>(Owner, dateTimeSettingsDialog);
            if (result == true)
            {
                await SetDateTimeSettingsAsync(devices, dateTimeSettings);
            }
        }

        private Task<DateTimeSettingsDto> GetDateTimeSettingsAsync(ManageableDeviceDto device)
        {
            // The facade call runs inside the progress dialog. The dialog sets the title, the
            // message and the error text for any Exception, and passes its cancellation token on.
            return progressService.ShowProgressAsync(Owner, (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_RetrievingTimeSettingsFromServer;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedToGetDateTimeSettings);

                return dateTimeSettingsFacade.GetDateTimeSettingsAsync(device.ServerId, device.Id.Value, ct);
            });
        }

        private Task<DateTimeSettingsDto> GetDateTimeSettingsAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            return progressService.ShowProgressAsync(Owner, async (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_RetrievingTimeSettingsFromServer;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedToGetDateTimeSettings);

                // Distinct keeps one time zone request per server, even when several selected
                // devices share that server.
                var servers = devices.Select(device => device.ServerId).Distinct();

                // Get time zones. If there are multiple time zones, don't return a time zone for the server.
                List<Task<string>> timeZoneTasks = new List<Task<string>>();
                foreach (var server in servers)
                {
                    // Cancellation is checked before each request starts. Requests that have
                    // already started keep the same token.
                    ct.ThrowIfCancellationRequested();
                    timeZoneTasks.Add(dateTimeSettingsFacade.GetTimeZoneAsync(server, ct));
                }

                // Time zones come back as serialized strings, are rebuilt as TimeZoneInfo values
                // and are deduplicated. For example, if devices on two servers both report the
                // same zone, the list has one entry and that zone becomes ServerTimeZone. If the
                // two zones differ, the list has two entries and ServerTimeZone stays null.
                var timeZones = (await TaskEx.WhenAll(timeZoneTasks))
                    .Select(TimeZoneInfo.FromSerializedString)
                    .Distinct()
                    .ToList();
                var serverTimeZone = timeZones.Count() == 1 ? timeZones.First() : null;

                // Apart from the device ids and the server time zone, the defaults come from this
                // machine: its local time zone and DST support, the current local time, and no
                // synchronization.
                return new DateTimeSettingsDto
                {
                    Devices = devices.Select(device => device.Id.Value).ToList(),
                    TimeZone = TimeZoneInfo.Local,
                    ServerTimeZone = serverTimeZone,
                    SynchronizationMode = SynchronizationModeDto.NoSync,
                    UseDst = TimeZoneInfo.Local.SupportsDaylightSavingTime,
                    // When servers have multiple time zones we assume that they don't use DST since there's no way to
                    // select one server time zone.
                    ServerUseDst = (serverTimeZone != null && serverTimeZone.SupportsDaylightSavingTime),
                    ManualDateTime = DateTime.Now
                };
            });
        }

        private Task SetDateTimeSettingsAsync(IEnumerable<ManageableDeviceDto> devices, DateTimeSettingsDto settingsDto)
        {
            return progressService.ShowProgressAsync(Owner, (model, ct) =>
            {
                model.Title = Resources.CameraManagement_DateTime_Title;
                model.Message = Resources.CameraManagement_SavingTimeSettings;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_DateTime_FailedSet);

                // Devices are grouped by server so that each server gets one job. For example,
                // devices A and B on server 1 and device C on server 2 produce two jobs, with ids
                // [A, B] and [C].
                var servers = devices.GroupBy(item => (ServerId)item.ServerId).Select(serverDevices => serverDevices);
                List<Task> tasks = new List<Task>();
                foreach (var server in servers)
                {
                    // Every field except the device list is copied unchanged from the settings
                    // that came back from the dialog.
                    var serverSettings = new DateTimeSettingsDto(
                       server.Select(device => device.Id.Value).ToList(),
                       settingsDto.SynchronizationMode,
                       settingsDto.TimeZone,
                       settingsDto.ServerTimeZone,
                       settingsDto.UseDst,
                       settingsDto.ServerUseDst,
                       settingsDto.DeviceDateTime,
                       settingsDto.ServerDateTime,
                       settingsDto.ManualDateTime,
                       settingsDto.ManualNtpServer);
                    Task task = dateTimeSettingsFacade.StartSetDateTimeSettingsJobAsync((ServerIdDto)server.Key, serverSettings, ct);
                    tasks.Add(task);
                }

                // The progress dialog stays over the combined task of all the job starts.
                return TaskEx.WhenAll(tasks);
            });
        }
    }
}
