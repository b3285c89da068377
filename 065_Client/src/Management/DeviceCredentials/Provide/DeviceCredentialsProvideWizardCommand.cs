/*
 * Runs the wizard that provides device credentials. It builds a WizardState from the device cache,
 * shows the wizard dialog and acts only if the dialog returns true. The chosen MethodType then
 * does one of two things. Manual opens the credential editor for the devices selected in the
 * cache. File takes user names and passwords from the wizard, applies them to devices fetched from
 * the server database, and submits those devices through the device facade under a progress
 * dialog. Results that did not succeed go into a second dialog, whose edit command lets the user
 * retry those devices and keeps the list current as retries succeed or fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using Client.Management.DeviceCredentials.Provide.Private.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Management.DeviceCredentials.Provide
{
    internal class DeviceCredentialsProvideWizardCommand : DeviceSelectionWithoutErrorsCommandBase,
        IDeviceCredentialsProvideWizardCommand
    {
        /// <summary>
        /// Builds the wizard view model around a given WizardState, so the command can read the
        /// user's choices from that same state after the dialog closes.
        /// </summary>
        private readonly Func<WizardState, IWizardDialogViewModel> wizardDialogViewModelProvider;
        private readonly IDeviceCache deviceCache;
        private readonly IProgressService progressService;
        private readonly IDeviceFacade deviceFacade;

        public DeviceCredentialsProvideWizardCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IProgressService progressService,
            IDeviceFacade deviceFacade,
            Func<WizardState, IWizardDialogViewModel> wizardDialogViewModelProvider,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDeviceCache deviceCache)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
            this.deviceCache = deviceCache;
            this.progressService = progressService;
            this.deviceFacade = deviceFacade;
        }

        /// <summary>
        /// Always returns true, so the command is enabled whatever the parameter or the current
        /// selection.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // A new state is made for every run and shared with the view model, so ExecuteAsync
            // sees the choices made in the dialog.
            var wizardState = new WizardState(this.deviceCache);
            var viewModel = this.wizardDialogViewModelProvider(wizardState);

            var result = this.ViewService.ShowDialog<WizardDialog>(this.Owner, viewModel);
            // ShowDialog yields a nullable bool; false or null (cancel or close) ends the run
            // without any change.
            if (result == true)
            {
                // The Execute pipeline has not yet been refactored to async (Active/Async etc)
                this.ExecuteAsync(wizardState).FailOnFaulted();
            }
        }

        private async Task ExecuteAsync(WizardState wizardState)
        {
            // A MethodType other than Manual or File falls through without doing anything.
            switch (wizardState.MethodType)
            {
                case MethodType.Manual:
                    var selectedDevices = this.deviceCache?.Devices?.SelectedDevices;
                    // With no cache, no selection or an empty selection, the manual path does
                    // nothing.
                    if (selectedDevices != null && selectedDevices.Count > 0)
                    {
                        var command = new EditCredentialsCommand(this.Owner, () => selectedDevices.Select(d => new WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel(d.Device)));
                        command.Execute(null);
                    }

                    break;

                case MethodType.File:
                    await this.UpdateCredentialsFromFileAsync(wizardState);
                    break;
            }
        }

        private async Task UpdateCredentialsFromFileAsync(WizardState wizardState)
        {
            // Keys each wizard entry by server id and device id. Entries without cache data,
            // without an id or with an empty server id are dropped. Two entries with the same key
            // make ToDictionary throw.
            var deviceActionDataPerIdDto = wizardState.DevicesToOperateOn
                .Where(x => x?.DeviceDataFromCache?.Id != null && x.DeviceDataFromCache.ServerId != Guid.Empty)
                .ToDictionary(
                    x => new IdDto(x.DeviceDataFromCache.ServerId, x.DeviceDataFromCache.Id),
                    x => x);
            var ids = deviceActionDataPerIdDto.Keys.ToList();

            // The database fetch is cancelled after 10 seconds plus 0.2 seconds per device; for 50
            // devices the token fires after 10 + 10 = 20 seconds.
            const double estimatedNumberOfSecondsRequiredPerDevice = 10.0;
            IEnumerable<ConfigurableDeviceDto> devicesFromDatabase;
            using (var serverDatabaseFetchTimeoutCancellationTokenSource =
                new CancellationTokenSource(
                    TimeSpan.FromSeconds(
                        estimatedNumberOfSecondsRequiredPerDevice +
                        ((0.2 * ids?.Count()) ?? 0))))
            {
                devicesFromDatabase =
                    await this.deviceFacade.GetDevicesAsync(
                        ids,
                        serverDatabaseFetchTimeoutCancellationTokenSource.Token);
            }

            // Keeps only fetched devices that match a wizard entry, then copies that entry's
            // credentials onto them. The user name is replaced only when the entry has one, while
            // the password is always overwritten, even with null.
            var devices = devicesFromDatabase
                .Where(x =>
                    x.ServerId != Guid.Empty && x.Id != null &&
                    deviceActionDataPerIdDto.ContainsKey(new IdDto(x.ServerId, x.Id.Value)))
                .Select(x =>
                {
                    var id = new IdDto(x.ServerId, x.Id.Value);
                    if (deviceActionDataPerIdDto[id].User != null)
                    {
                        x.UserName = deviceActionDataPerIdDto[id].User;
                    }

                    x.Password = deviceActionDataPerIdDto[id].Password;
                    return x;
                });

            var editDeviceRequest =
                Client.Configuration.Devices.AddEditDevices.Commands.UpdateConfigurableDevicesCommand.ToEditDeviceRequestDtos(devices);

            var editDeviceResultDtos = await this.progressService.ShowProgressAsync(
                    this.Owner,
                    (model, ct) =>
                        {
                            model.Title = Properties.Resources.Devices_Update_Title;
                            model.Message = Properties.Resources.Devices_Update;
                            model.AddErrorMessage<Exception>(Properties.Resources.Devices_Update_Failed);
                            model.RethrowExceptions = true;

                            // The flag chooses between the two facade calls; both receive the
                            // progress dialog's cancellation token ct.
                            if (wizardState.SkipUpdateIfCredentialsCannotBeVerified)
                            {
                                return this.deviceFacade.EditDevicesAsync(
                                    editDeviceRequest,
                                    ct);
                            }

                            return this.deviceFacade.EditDevicesWithoutVerificationAsync(
                                editDeviceRequest,
                                ct);
                        })
                .WhereCompleted();

            var deviceOperationResultDtos = Client.Configuration.Devices.AddEditDevices.Commands.UpdateConfigurableDevicesCommand.ToDeviceOperationResultDtos(editDeviceResultDtos);
            // HandleUpdateResults opens a dialog only for devices whose update failed.
            this.HandleUpdateResults(deviceOperationResultDtos);
        }

        private void HandleUpdateResults(IEnumerable<DeviceOperationResultDto> results)
        {
            var invalidResultViewModels = GetInvalidResultViewModels(results);

            // Nothing is shown when every device succeeded or no results came back.
            if (invalidResultViewModels.Any())
            {
                var viewModel = new InvalidCameraResultsControlViewModel(invalidResultViewModels);
                var updateCommand =
                    new EditDeviceCommand(this.Owner, () => viewModel.SelectedInvalidDevices, false);
                // Successful retries are removed from the invalid list and failed ones are
                // refreshed with their new results, so the dialog shrinks as devices are fixed.
                updateCommand.SuccessfulResults += (sender, e) => { viewModel.RemoveResults(e.Results); };
                updateCommand.FailedResults += (sender, e) => { viewModel.UpdateResults(e.Results); };
                viewModel.EditCommand = updateCommand;

                this.ViewService.ShowDialog<InvalidResultsDialog>(this.Owner,
                    new InvalidResultsDialogViewModel(viewModel));
            }
        }

        /// <summary>
        /// Maps each unsuccessful result to a view model holding its device and result. ToList runs
        /// the query once, so both Any and the dialog use the same list.
        /// </summary>
        private static IList<InvalidResultViewModel> GetInvalidResultViewModels(
            IEnumerable<DeviceOperationResultDto> results)
        {
            return results
                .Where(result => !result.IsSuccessful)
                .Select(result => new InvalidResultViewModel(result.Device, result.Result))
                .ToList();
        }
    }
}
