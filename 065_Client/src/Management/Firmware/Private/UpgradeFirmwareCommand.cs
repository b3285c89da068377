/*
 * Runs the firmware upgrade flow for the selected devices. The selection is split into devices the
 * filter service accepts and the rest, and the rejected ones are reported through the
 * invalid-device service. After a maintenance warning, the upgrade dialog opens. Rows that are
 * enabled, checked and have a selected firmware become UpgradeInfo entries. These are converted to
 * UpgradeDto and passed to the facade inside a telemetry-tracked progress dialog. A download task
 * is registered with the job scheduler before the facade call, and it is unregistered again if
 * that call fails with a non-fatal exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Firmware;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Jobs;
using Client.Application.Settings;
using Client.Common.Firmware;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Firmware.Private.UI;
using Client.Management.Firmware.Private.Upgrade;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;
using DeviceViewModel = Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel;
using FirmwareSource = WindowsClientApi.DeviceHandling.UpgradeFirmware.FirmwareSource;

namespace Client.Management.Firmware.Private
{
    internal class UpgradeFirmwareCommand : DeviceSelectionWithoutErrorsCommandBase, IUpgradeFirmwareCommand
    {
        private readonly IViewService viewService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IDeviceFilterService filterService;
        private readonly IProgressService progressService;
        private readonly IClientJobScheduler jobScheduler;
        private readonly IUpgradeFirmwareFacade upgradeFirmwareFacade;
        private readonly Func<IEnumerable<ManageableDeviceDto>, UpgradeFirmwareDialogViewModel> dialogProvider;
        private readonly Func<IReadOnlyList<UpgradeInfo>, DownloadFirmwareFilesTask> taskProvider;
        /// <summary>
        /// When true, CanExecute returns true without consulting the base class's selection checks.
        /// </summary>
        private readonly bool alwaysEnabled;

        public UpgradeFirmwareCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IInvalidDeviceService invalidDeviceService,
            IDeviceFilterService filterService,
            IProgressService progressService,
            IClientJobScheduler jobScheduler,
            IUpgradeFirmwareFacade upgradeFirmwareFacade,
            Func<IEnumerable<ManageableDeviceDto>, UpgradeFirmwareDialogViewModel> dialogProvider,
            Func<IReadOnlyList<UpgradeInfo>, DownloadFirmwareFilesTask> taskProvider,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            bool alwaysEnabled = false)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.viewService = viewService;
            this.invalidDeviceService = invalidDeviceService;
            this.filterService = filterService;
            this.progressService = progressService;
            this.jobScheduler = jobScheduler;
            this.upgradeFirmwareFacade = upgradeFirmwareFacade;
            this.dialogProvider = dialogProvider;
            this.taskProvider = taskProvider;
            this.alwaysEnabled = alwaysEnabled;
        }

        public override void Execute(object parameter)
        {
            // SupportsFirmwareUpgrade is passed to the filter as the per-device predicate, and
            // every selected device not returned counts as invalid.
            var validDevices = filterService.GetVapixOrVapixWopDevicesWithStatusOK(SelectedDevices, invalidDeviceService.SupportsFirmwareUpgrade);
            var invalidDevices = SelectedDevices.Except(validDevices);

            // The last argument says whether any valid device remains, and a false result ends the
            // command before any warning or dialog.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices.Select(d => ToInvalidDeviceViewModel(d)), validDevices.Any()))
            {
                return;
            }

            // Because && short-circuits, the maintenance warning is only asked for when there is
            // at least one valid device, and it is told whether exactly one is involved.
            if (validDevices.Any() && ShowMaintenanceWarning(validDevices.Count == 1))
            {
                Log.Info("ControlEvent - UpgradeFirmwareCommand: {0} devices", validDevices.Count);
                // Execute cannot await, so the returned task is started here and CrashOnFaulted is
                // attached to handle a fault.
                ShowUpgradeFirmwareAsync(validDevices.Select(deviceViewModel => deviceViewModel.Device).ToList()).CrashOnFaulted();
            }
        }

        public async Task ShowUpgradeFirmwareAsync(IList<ManageableDeviceDto> devices)
        {
            var model = dialogProvider(devices);
            // GetValueOrDefault turns a null dialog result into false, so closing the dialog
            // without confirming upgrades nothing.
            if (viewService.ShowDialog<UpgradeFirmwareDialog>(Owner, model).GetValueOrDefault())
            {
                // Only groups that are enabled, checked and have a firmware chosen are kept; for
                // example, three groups with one unchecked give two upgrades. ToList fixes this
                // set once, so the download task and the facade receive the same entries.
                var upgrades = Converter.ToUpgradeInfo(model.DeviceGroups.Where(model => model.IsEnabled && model.IsChecked && model.SelectedFirmware != null)).ToList();

                await progressService.ShowProgressWithTelemetryAsync(Owner, async (model, ct) =>
                {
                    model.Title = Resources.UpgradeFirmwareDialog_Title;
                    model.Message = Resources.UpgradeFirmwareCommand_UpgradingFirmware;
                    // Any exception escaping the lambda is mapped to the generic failure message.
                    model.AddErrorMessage<Exception>(Resources.UpgradeFirmwareDialog_Failed);

                    var downloadTask = taskProvider(upgrades);
                    // Registration comes before the facade call because the facade is given this
                    // task's TaskId.
                    jobScheduler.RegisterClientTask(downloadTask);
                    try
                    {
                        await upgradeFirmwareFacade.UpgradeFirmwareAsync(upgrades.Select(Convert).ToList(), downloadTask.TaskId, ct);
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        // On a non-fatal failure the task is removed so the scheduler does not
                        // keep it. The bare throw rethrows the original exception so the progress
                        // service can still show the failure message. On success the task stays
                        // registered.
                        jobScheduler.UnRegisterClientTask(downloadTask);
                        throw;
                    }
                }, UserInteractionTelemetryResources.UpgradingFirmware);
            }
        }

        public override bool CanExecute(object parameter)
        {
            return alwaysEnabled || base.CanExecute(parameter);
        }

        private InvalidDeviceViewModel ToInvalidDeviceViewModel(DeviceViewModel device)
        {
            // A device that supports upgrading was rejected for its state, so its own status is
            // shown; otherwise the unsupported-operation text replaces it.
            var status = invalidDeviceService.SupportsFirmwareUpgrade(device) ? device.Status : Resources.CameraManagement_UnsupportedOperation;
            return new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress, status);
        }

        private static UpgradeDto Convert(UpgradeInfo upgrade)
        {
            FirmwareSource firmwareSource = GetFirmwareSource(upgrade);

            var firmwareUpgradeTypeDto = GetServerFirmwareUpgradeType(upgrade.FirmwareUpgradeType);
            var firmwareId = upgrade.Firmware.FirmwareInfoDto.FirmwareId;

            // A web-store download needs a firmware id. This exception is raised while the DTO
            // list is built inside the progress lambda, so it also takes the
            // unregister-and-rethrow path and cancels the whole batch.
            if (upgrade.FirmwareStatus == WindowsClientApi.DeviceHandling.Firmware.Dtos.FirmwareStatusDto.Downloadable && firmwareId == null)
                throw new FirmwareFileParser.FirmwareException("Firmware id is null for firmware with Downloadable status.");

            return new UpgradeDto((Guid)upgrade.ServerId, upgrade.DeviceId, upgrade.FirmwareId, upgrade.Firmware.FirmwareVersion.ToString(),
                                  upgrade.Firmware.FirmwareInfoDto.HardwareIds, upgrade.IsLatestVersionInTrack, upgrade.Firmware.LocalPath,
                                  upgrade.Firmware.FirmwareInfoDto.DownloadPath, upgrade.FirmwareStatus, firmwareSource, firmwareUpgradeTypeDto, firmwareId);
        }

        private static FirmwareSource GetFirmwareSource(UpgradeInfo upgrade)
        {
            // Downloadable maps to WebStore and Local maps to Local; every other status is treated
            // as already downloaded.
            return upgrade.FirmwareStatus switch
            {
                WindowsClientApi.DeviceHandling.Firmware.Dtos.FirmwareStatusDto.Downloadable => FirmwareSource.WebStore,
                WindowsClientApi.DeviceHandling.Firmware.Dtos.FirmwareStatusDto.Local => FirmwareSource.Local,
                _ => FirmwareSource.Downloaded,
            };
        }

        private static FirmwareUpgradeTypeDto GetServerFirmwareUpgradeType(FirmwareUpgradeType clientFirmwareUpgradeType)
        {
            // Only Standard and FactoryDefault are mapped, and any other value fails through the
            // asserter instead of sending an undefined type to the server.
            return clientFirmwareUpgradeType switch
            {
                FirmwareUpgradeType.Standard => FirmwareUpgradeTypeDto.StandardUpgrade,
                FirmwareUpgradeType.FactoryDefault => FirmwareUpgradeTypeDto.FactoryDefault,
                _ => throw Asserter.FailException("Unknown upgrade type {0}", clientFirmwareUpgradeType),
            };
        }
    }
}
