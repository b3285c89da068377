/*
 * Runs the restore-device action for the selected devices. It splits them into valid and invalid
 * devices and lets the invalid-device service report the invalid ones and decide whether to go on.
 * It then fetches restore point groups under a progress dialog and passes them through the group
 * filter service's ConvertAndRemoveEmptyGroups and Merge. The result is shown in a restore wizard
 * that shares one WizardState with this command. When the wizard closes with true, the Ok restore
 * points it selected become RestoreDeviceDto values. These go to the restore service under a
 * second progress dialog, whose lambda receives the cancellation token.
 */
namespace Client.Management.RestorePoint.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.RestorePoint.RestoreWizard;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
    using Properties;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    internal class RestoreDeviceCommand : DeviceSelectionWithoutErrorsCommandBase, IRestoreDeviceCommand
    {
        private readonly IRestorePointService restorePointService;
        private readonly IRestoreDeviceService restoreDeviceService;
        private readonly IRestorePointGroupFilterService groupFilterService;
        private readonly IProgressService progressService;
        private readonly IDeviceFilterService filterService;
        private readonly Func<WizardState, IRestoreDeviceWizardDialogViewModel> wizardProvider;
        private readonly IInvalidDeviceService invalidDeviceService;

        public RestoreDeviceCommand(
            IViewService viewService,
            Client.Application.Settings.IGeneralUserSettings generalUserSettings,
            IRestorePointService restorePointService,
            IRestoreDeviceService restoreDeviceService,
            IRestorePointGroupFilterService groupFilterService,
            IProgressService progressService,
            IDeviceFilterService filterService,
            Func<WizardState, IRestoreDeviceWizardDialogViewModel> wizardProvider,
            IInvalidDeviceService invalidDeviceService,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.restorePointService = restorePointService;
            this.filterService = filterService;
            this.wizardProvider = wizardProvider;
            this.invalidDeviceService = invalidDeviceService;
            this.restoreDeviceService = restoreDeviceService;
            this.groupFilterService = groupFilterService;
            this.progressService = progressService;
        }

        /// <summary>
        /// Only the device checks run synchronously. The fetch, wizard and restore are started
        /// without awaiting, so Execute returns while that work still runs.
        /// </summary>
        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Restore device");

            // A device is valid when the filter service accepts it, with IsFullySupported as the
            // check. ExecuteAsync takes the result as an IList.
            var validDevices = this.filterService.GetOkVapixDevices(this.SelectedDevices, this.invalidDeviceService.IsFullySupported);

            // Except compares with default equality and yields each remaining device once. It is
            // lazy, so it is worked out whenever the receiver enumerates it.
            var inValidDevices = this.SelectedDevices.Except(validDevices);

            // A false answer from the invalid-device service stops the command. The last argument
            // tells it whether any valid device remains.
            if (!this.invalidDeviceService.ShowInvalidDevices(this.Owner, inValidDevices, validDevices.Any()))
            {
                return;
            }

            // Even when the user agreed to go on, nothing more is done unless at least one valid
            // device exists.
            if (!validDevices.Any())
            {
                return;
            }

            this.ExecuteAsync(validDevices).FailOnFaulted();
        }

        /// <summary>
        /// Fetches groups, shows the wizard, then restores. It returns early on a null fetch
        /// result, on no groups left, or on a dialog result other than true.
        /// </summary>
        private async Task ExecuteAsync(IList<DeviceViewModel> validDevices)
        {
            var devices = await this.GetRestorePointGroupsAsync(validDevices);
            // A null from the progress call ends the command without any further message.
            if (devices == null)
            {
                return;
            }

            var restorePointGroups = this.groupFilterService.ConvertAndRemoveEmptyGroups(devices, validDevices);
            restorePointGroups = this.groupFilterService.Merge(restorePointGroups);

            // If filtering and merging leave no group, the user gets a warning message box instead
            // of an empty wizard.
            if (!restorePointGroups.Any())
            {
                this.ViewService.ShowMessageBox(
                    this.Owner,
                    Resources.RestoreDeviceCommand_NoRestorePointsMessage,
                    Resources.RestoreDevice_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // The same WizardState object goes to the wizard and is read again after the dialog
            // closes, so the wizard's selections are picked up from it.
            var wizardState = new WizardState(restorePointGroups, validDevices);
            var wizard = this.wizardProvider(wizardState);
            var restoreDevice = this.ViewService.ShowDialog<RestoreDeviceWizardDialog>(this.Owner, wizard);

            // ShowDialog yields a nullable bool. Only an explicit true starts the restore, so
            // false and null both skip it.
            if (restoreDevice == true)
            {
                // Only restore points whose diff status is Ok are restored. Selected restore
                // points with any other status are dropped here.
                await this.RestoreDeviceAsync(wizardState.SelectedRestorePoints.Where(device => device.StatusCodeDto == RestorePointDiffResultCodeDto.Ok));
            }
        }

        private async Task<IEnumerable<RestorePointGroupDto>> GetRestorePointGroupsAsync(IEnumerable<DeviceViewModel> devices)
        {
            return await this.progressService.ShowProgressAsync(
                this.Owner,
                async (model, ct) =>
                {
                    model.Title = Resources.RestoreDevice_Title;
                    model.Message = Resources.RestoreDeviceCommand_RetrievingRestorePoints;
                    model.AddErrorMessage<Exception>(Resources.RestoreDeviceCommand_FailedToRetrieveRestorePoints);

                    // Only the device IDs are sent to the restore point service.
                    var idDtos = devices.Convert(device => device.DeviceId);
                    return await this.restorePointService.ListRestorePointGroupsAsync(idDtos, ct);
                });
        }

        /// <summary>
        /// Builds one RestoreDeviceDto per restore point and hands all of them to the restore
        /// service in a single call.
        /// </summary>
        private async Task RestoreDeviceAsync(IEnumerable<RestorePointDiffViewModel> selectedRestorePointForDevices)
        {
            await this.progressService.ShowProgressAsync(
                this.Owner,
                async (model, ct) =>
                {
                    model.Title = Resources.RestoreDevice_Title;
                    model.Message = Resources.RestoreDevice_RestoringDevices;
                    model.AddErrorMessage<Exception>(Resources.RestoreDevice_Failed);

                    // Each DTO carries the device ID, the restore point ID, the supported types
                    // and the list of item IDs. ToList builds the IList the service requires.
                    var restoreDeviceDtos = selectedRestorePointForDevices.Select(restorePoint => new RestoreDeviceDto(
                                restorePoint.DeviceId,
                                restorePoint.RestorePointId.Id,
                                restorePoint.SupportedTypes,
                                restorePoint.RestorePointItems.Select(item => item.Id).ToList())).ToList();
                    await this.restoreDeviceService.RestoreDeviceAsync(restoreDeviceDtos, ct);
                });
        }
    }
}
