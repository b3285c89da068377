/*
 * Backs a configuration item that lists auxiliary devices and lets the user edit or remove the
 * selected ones through a device facade. Editing converts the selected view models to request DTOs
 * and fetches their usernames under a progress display. It then opens the edit dialog and sends
 * the edited DTOs, refreshing the matching local device models. Removal asks for confirmation and
 * checks whether any selected storage device blocks removal, then either removes the devices or
 * shows a warning. Failed results from either flow open an invalid-results dialog whose edit
 * command retries them and shrinks or refreshes that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Configuration.Tab.TabView;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;

namespace Client.Management.Edit
{
    internal class DeviceConfigurationViewModel : DeviceConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDeviceFacade deviceFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly IStorageFacade storageFacade;

        public override string HelpTopic => "t10129373";

        public override string AutomationId => "other_devices_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.OtherDevices;

        public override string Title => Resources.DeviceConfigurationViewModel_Title;

        public override string ToolTip => Resources.Configuration_OtherDevices_Infotext;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.AuxDeviceConfiguration;

        /// <summary>
        /// Local device list; edit and remove results are matched against it by the pair of server
        /// id and device id.
        /// </summary>
        public IAuxDeviceConcurrentObservableCollection Devices
        {
            get => Get<IAuxDeviceConcurrentObservableCollection>();
            set => Set(value);
        }

        /// <summary>
        /// Holds untyped items that the edit and remove flows cast to DeviceViewModel, so every
        /// element must be of that type or the cast throws.
        /// </summary>
        public ObservableCollection<object> SelectedDevices
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public ICommand RemoveDevicesCommand
        {
            get => Get<ICommand>();
            set => Set(value);
        }

        public ICommand EditDevicesCommand
        {
            get => Get<ICommand>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscription is paired with the Unsubscribe in OnUnloaded.
            Devices.Subscribe();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            Devices.Unsubscribe();
            // Clearing the selection means a later load starts with nothing selected.
            SelectedDevices.Clear();
        }

        private async Task EditDevicesAsync()
        {
            Log.Info("ControlEvent - Editing aux devices");

            var selectedDevices = SelectedDevices.Cast<DeviceViewModel>();
            // The first ToList materializes the device models before conversion, and the second
            // makes the converted list reused by the DTO conversion and the HTTPS snapshot below.
            var selectedAuxDevices = selectedDevices.Select(selectedDevice => selectedDevice.Device).ToList().Select(Converter.ToAuxDevice).ToList();
            var devices = Converter.ToEditAuxDeviceRequestDtos(selectedAuxDevices);

            // Snapshots the HTTPS port of each selected device that has an id and an HTTPS
            // security mode before editing, for the retry command of the invalid-results dialog; a
            // device with id 7 on port 443 gives an entry (7, 443).
            var previousWorkingHttpsConfigurations = selectedAuxDevices
                .Where(x => x.Id.HasValue && x.DeviceConnection.SecurityMode.IsHttps())
                .Select(x => new PreviousWorkingHttpsConfiguration(x.Id!.Value, x.DeviceConnection.HttpsPort)).ToList();

            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                // Devices without an id are left out of the username request and so always end up
                // with an empty username.
                var devicesIds = selectedAuxDevices.Where(x => x.Id.HasValue).Select(x => new IdDto(x.ServerId, x.Id!.Value)).ToList();

                var usernames = await deviceFacade.GetDeviceUsernamesAsync(devicesIds, ct);

                foreach (var device in devices)
                {
                    // Matches on both server id and entity id; a null username list is handled the
                    // same as no match.
                    var username = usernames?.FirstOrDefault(x => x.DeviceId.ServerId == device.ServerId && x.DeviceId.Id == device.AuxDeviceEntity.Id);
                    if (username is null)
                    {
                        Log.Warn($"Could not find device username for device {device.AuxDeviceEntity.Id}");
                    }

                    // A missing username becomes an empty string rather than null in the DTO shown
                    // by the dialog.
                    device.DeviceCredentialsDto.Username = username?.Username ?? string.Empty;
                }
            });

            // The dialog opens only after the progress display has finished; a null return means
            // the user cancelled, so nothing is sent.
            var editedDevices = OpenEditDevicesDialog(devices);

            if (editedDevices is not null)
            {
                await UpdateDevicesAsync(editedDevices, previousWorkingHttpsConfigurations);
            }
        }

        private async Task UpdateDevicesAsync(IEnumerable<EditAuxDeviceRequestDto> auxDevices, IReadOnlyList<PreviousWorkingHttpsConfiguration> previousWorkingHttpsConfigurations)
        {
            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.OtherDevices_Update_Title;
                model.Message = Resources.OtherDevices_Update;
                model.AddErrorMessage<Exception>(Resources.OtherDevices_Update_Failed);

                var editedDeviceResult = await deviceFacade.EditAuxDevicesAsync(auxDevices.ToList(), ct);
                var convertedResults = Converter.ToAuxDeviceOperationResults(editedDeviceResult);

                foreach (var operationResult in convertedResults)
                {
                    if (operationResult.IsSuccessful)
                    {
                        // Only successful results touch local state; a result with no matching
                        // view model is skipped.
                        var deviceViewModel = Devices.FirstOrDefault(d => d.Device.Id == operationResult.AuxDevice.Id &&
                                                                          d.Device.ServerId == operationResult.AuxDevice.ServerId);

                        deviceViewModel?.Device?.Update(Converter.ToDeviceModel(operationResult.AuxDevice, deviceViewModel.Device));
                    }
                }

                // All converted results are passed on, and the method keeps only the unsuccessful
                // ones.
                ShowInvalidResultIfNeeded(model, convertedResults, previousWorkingHttpsConfigurations);
            }, UserInteractionTelemetryResources.UpdatingOtherDevices);
        }

        private IEnumerable<EditAuxDeviceRequestDto>? OpenEditDevicesDialog(IEnumerable<EditAuxDeviceRequestDto> devices)
        {
            var vm = new AuxDeviceDialogViewModel(devices, null);
            var dialogResult = viewService.ShowDialog<AuxDeviceDialog>(this, vm);

            // ShowDialog returns a nullable bool, so both false and null count as cancel.
            if (dialogResult == true)
            {
                return vm.AuxDevices.ToList();
            }

            return null;
        }

        private async Task RemoveDevicesAsync()
        {
            // Nothing is queried or removed unless the user confirms.
            if (!ShowRemoveWarning())
            {
                return;
            }

            // Reads Id.Value directly, so every selected device is expected to have an id.
            var selectedDevices = SelectedDevices.Cast<DeviceViewModel>().Select(d => new IdDto(d.Device.ServerId, d.Device.Id!.Value)).ToList();

            // Declared outside the progress callback so the warning can be shown after the
            // progress display has closed.
            bool showStorageWarning = false;
            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.OtherDevices_Remove_Title;
                model.Message = Resources.OtherDevices_Remove;
                model.AddErrorMessage<Exception>(Resources.OtherDevices_Remove_Failed);
                // If any selected storage blocks removal, no selected device is removed at all,
                // including those that are not storage.
                showStorageWarning = await ShouldShowStorageWarningAsync(selectedDevices);

                if (!showStorageWarning)
                {
                    var removeResult = await deviceFacade.RemoveDevicesAsync(selectedDevices, ct);
                    var convertedResults = Converter.ToAuxDeviceOperationResults(removeResult);
                    // Successfully removed devices are dropped from the selection.
                    RemoveRemovedDevicesFromSelection(convertedResults);
                    // No HTTPS snapshot is passed because removal retries do not need one.
                    ShowInvalidResultIfNeeded(model, convertedResults, null);
                }
            }, UserInteractionTelemetryResources.RemovingOtherDevices);

            if (showStorageWarning)
            {
                ShowDialogOkWarning(Resources.Configuration_OtherDevices_RemoveStorageCameraReference);
            }
        }

        private bool ShowRemoveWarning()
        {
            var messageResult = MessageBoxResult.Yes;
            // The message box is shown through the dispatcher on the UI thread; its default button
            // is No, so only an explicit Yes confirms removal.
            dispatcherService.DispatchOnUIThread(() =>
            {
                messageResult = viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.RemoveCommand_Warning,
                    Resources.OtherDevices_Remove_Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    MessageBoxResult.No,
                    UserInteractionTelemetryResources.RemoveOtherDevice);
            });
            return messageResult == MessageBoxResult.Yes;
        }

        private async Task<bool> ShouldShowStorageWarningAsync(List<IdDto> selectedDevices)
        {
            // Returns only the storage entities among the selected devices.
            var storagesSelected = await storageFacade.GetTelvonexRecorderStorageEntitiesAsync(selectedDevices);

            bool showStorageHasRecordingCamerasWarning = false;
            foreach (var storageDevice in storagesSelected)
            {
                // Every storage is checked; the loop does not stop at the first blocked one, and
                // the method returns true if any of them blocks removal.
                bool removalAllowed = await deviceFacade.IsStorageDeviceRemovalAllowedAsync(new IdDto(storageDevice.ServerId, storageDevice.Id!.Value));

                if (!removalAllowed)
                {
                    showStorageHasRecordingCamerasWarning = true;
                }
            }

            return showStorageHasRecordingCamerasWarning;
        }

        private void RemoveRemovedDevicesFromSelection(IList<AuxDeviceOperationResult> convertedResults)
        {
            // Failed removals stay selected, so the user can try them again.
            foreach (var result in convertedResults.Where(r => r.IsSuccessful))
            {
                var deviceViewModel = Devices.FirstOrDefault(d => d.Device.ServerId == result.AuxDevice.ServerId && d.Device.Id == result.AuxDevice.Id);
                if (deviceViewModel is not null)
                {
                    SelectedDevices.Remove(deviceViewModel);
                }
            }
        }

        private void ShowInvalidResultIfNeeded(IProgressViewModel model, IEnumerable<AuxDeviceOperationResult> failedResults, IReadOnlyList<PreviousWorkingHttpsConfiguration>? previousWorkingHttpsConfigurations)
        {
            // Receives all operation results and turns only the unsuccessful ones into rows.
            var invalidResultViewModels = failedResults.Where(result => result.IsSuccessful is false)
                                                       .Select(result => new InvalidAuxResultViewModel(result.AuxDevice, result.Result))
                                                       .ToList();

            // With no failures no dialog is shown, and the progress display is left as it is.
            if (!invalidResultViewModels.Any())
            {
                return;
            }

            var invalidResultsViewModel = new InvalidAuxDeviceResultsControlViewModel(invalidResultViewModels);

            // The command edits whatever rows are selected in the invalid-results dialog at the
            // moment it runs; successful retries remove rows, and failed retries update them.
            var editCommand = new EditAuxDeviceCommand(this, () => invalidResultsViewModel.SelectedInvalidDevices, false, previousWorkingHttpsConfigurations);
            editCommand.SuccessfulResults += (_, e) => { invalidResultsViewModel.RemoveResults(e.Results); };
            editCommand.FailedResults += (_, e) => { invalidResultsViewModel.UpdateResults(e.Results); };

            invalidResultsViewModel.EditCommand = editCommand;

            // The progress display is hidden before the modal dialog opens so the two do not
            // overlap.
            model.Hide();
            viewService.ShowDialog<InvalidResultsDialog>(this, new InvalidResultsDialogViewModel(invalidResultsViewModel));
        }

        private void ShowDialogOkWarning(string message)
        {
            // Uses the application's main window as the owner rather than this view model.
            viewService.ShowMessageBoxWithTelemetry(
                Application.Current.MainWindow,
                message,
                Resources.RecordingStorageSettings_RemoveStorage_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveStorage);
        }
    }
}
