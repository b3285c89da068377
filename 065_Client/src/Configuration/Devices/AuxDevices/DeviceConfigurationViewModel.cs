/*
 * Backs the configuration page that lists auxiliary devices and lets the user edit or remove the
 * selected ones. Editing converts the selected rows to request DTOs, fills in usernames from the
 * server, and shows the edit dialog. If the user confirms, it sends the edits and updates the
 * matching rows in place. Removal first fetches recorder storage records to choose a confirmation
 * text, then re-checks whether each storage device may be removed before calling the server.
 * Failed results from either path open a dialog in which those devices can be edited again. The
 * device collection is subscribed only between OnLoaded and OnUnloaded.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;

namespace Client.Configuration.Devices.AuxDevices;

internal class DeviceConfigurationViewModel : DeviceConfigurationItemBase
{
    private readonly IViewService viewService;
    private readonly IProgressService progressService;
    private readonly IDeviceFacade deviceFacade;
    private readonly IDispatcherService dispatcherService;
    private readonly IStorageFacade storageFacade;
    private readonly IDevelopmentFeatures developmentFeatures;

    public DeviceConfigurationViewModel(IViewService viewService, IProgressService progressService, IDeviceFacade deviceFacade, IDispatcherService dispatcherService, IStorageFacade storageFacade, IDevelopmentFeatures developmentFeatures, IAuxDeviceConcurrentObservableCollection devices)
        : base(viewService)
    {
        this.viewService = viewService;
        this.progressService = progressService;
        this.deviceFacade = deviceFacade;
        this.dispatcherService = dispatcherService;
        this.storageFacade = storageFacade;
        this.developmentFeatures = developmentFeatures;
        Devices = devices;
        SelectedDevices = new ObservableCollection<object>();
        // Both commands are enabled only while something is selected; UpdateButtons asks WPF's
        // CommandManager to re-query these predicates when the selection changes.
        EditDevicesCommand = new RelayCommandAsync(EditDevicesAsync, () => SelectedDevices.Any());
        RemoveDevicesCommand = new RelayCommandAsync(RemoveDevicesAsync, () => SelectedDevices.Any());
    }

    public override string HelpTopic => "other-devices";
    public override string AutomationId => "other_devices_config_item";
    public override string TelemetryName => UserInteractionTelemetryResources.OtherDevices;
    public override string Title => Properties.Resources.DeviceConfigurationViewModel_Title;
    public override string ToolTip => Properties.Resources.Configuration_OtherDevices_Infotext;
    public override ConfigureItemId NavigationId => ConfigureItemId.Devices;

    public IAuxDeviceConcurrentObservableCollection Devices { get => Get<IAuxDeviceConcurrentObservableCollection>(); set => Set(value); }
    public ObservableCollection<object> SelectedDevices { get => Get<ObservableCollection<object>>(); set => Set(value); }
    public ICommand RemoveDevicesCommand { get => Get<ICommand>(); set => Set(value); }
    public ICommand EditDevicesCommand { get => Get<ICommand>(); set => Set(value); }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // The selection handler and the device subscription are attached here and detached in
        // OnUnloaded, so the two calls must stay paired.
        SelectedDevices.CollectionChanged += UpdateButtons;
        Devices.Subscribe();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        SelectedDevices.CollectionChanged -= UpdateButtons;
        Devices.Unsubscribe();
        // Both collections are emptied on unload, so the next load starts with no stale rows or
        // selection.
        SelectedDevices.Clear();
        Devices.Clear();
    }

    /// <summary>
    /// Cast throws if any selected item is not a DeviceViewModel. The request DTOs are built before
    /// the progress view opens, and the username loop fills them in place, so the dialog receives
    /// the completed list.
    /// </summary>
    private async Task EditDevicesAsync()
    {
        Log.Info("ControlEvent - Editing aux devices");

        var auxDevicesToEdit = SelectedDevices.Cast<DeviceViewModel>()
            .Select(selectedDevice => selectedDevice.Device)
            .ToList();
        List<AuxDevice> selectedAuxDevices = auxDevicesToEdit.Select(Converter.ToAuxDevice).ToList();
        IReadOnlyList<EditAuxDeviceRequestDto> devices = Converter.ToEditAuxDeviceRequestDtos(selectedAuxDevices);

        await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
        {
            model.Title = Properties.Resources.DeviceConfigurationViewModel_Title;
            model.Message = Properties.Resources.Devices_Update;
            model.AddErrorMessage<Exception>(Properties.Resources.Devices_Update_Failed);

            // Devices without an Id are left out of the username lookup; they then find no match
            // below and end up with an empty username.
            var deviceIds = selectedAuxDevices.Where(x => x.Id.HasValue).Select(x => new IdDto(x.ServerId, x.Id!.Value)).ToList();
            IReadOnlyList<DeviceUsernameDto> deviceUsernames = await deviceFacade.GetDeviceUsernamesAsync(deviceIds, ct);

            foreach (var device in devices)
            {
                // A username matches only when both the server id and the device id agree; a null
                // result list is treated as no match.
                DeviceUsernameDto? deviceUsername = deviceUsernames?.FirstOrDefault(x => x.DeviceId.ServerId == device.ServerId && x.DeviceId.Id == device.AuxDeviceEntity.Id);
                if (deviceUsername == null)
                {
                    Log.Warn($"Could not find device username for device {device.AuxDeviceEntity.Id}");
                }

                // A missing username becomes an empty string rather than null, after the warning
                // above is logged.
                device.DeviceCredentialsDto.Username = deviceUsername?.Username ?? string.Empty;
            }
        }, UserInteractionTelemetryResources.EditDevice);

        var updatedDevices = OpenEditDevicesDialog(devices);

        if (updatedDevices != null)
        {
            await UpdateDevicesAsync(updatedDevices);
        }
    }

    /// <summary>
    /// Only successful results update rows. Each row is found by id plus server id, and its
    /// existing model is updated in place from the returned device. A result whose row is no longer
    /// listed is skipped, and failures are handed to ShowInvalidResultIfNeeded.
    /// </summary>
    private async Task UpdateDevicesAsync(IEnumerable<EditAuxDeviceRequestDto> auxDevices)
    {
        await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
        {
            model.Title = Properties.Resources.OtherDevices_Update_Title;
            model.Message = Properties.Resources.OtherDevices_Update;
            model.AddErrorMessage<Exception>(Properties.Resources.OtherDevices_Update_Failed);

            IEnumerable<EditAuxDeviceResultDto> editAuxDevices = await deviceFacade.EditAuxDevicesAsync(auxDevices.ToList(), ct);
            IList<AuxDeviceOperationResult> convertedResults = Converter.ToAuxDeviceOperationResults(editAuxDevices);

            foreach (AuxDeviceOperationResult operationResult in convertedResults)
            {
                if (operationResult.IsSuccessful)
                {
                    DeviceViewModel? modifyDevice = Devices.FirstOrDefault(d =>
                        d.Device.Id == operationResult.AuxDevice.Id && d.Device.ServerId == operationResult.AuxDevice.ServerId);
                    modifyDevice?.Device?.Update(Converter.ToDeviceModel(operationResult.AuxDevice, modifyDevice.Device));
                }
            }

            ShowInvalidResultIfNeeded(model, convertedResults);
        }, UserInteractionTelemetryResources.UpdatingOtherDevices);
    }

    /// <summary>
    /// Returns a snapshot of the dialog's devices only when ShowDialog returns true; false or null
    /// gives null, and the caller then sends nothing.
    /// </summary>
    private IEnumerable<EditAuxDeviceRequestDto>? OpenEditDevicesDialog(IEnumerable<EditAuxDeviceRequestDto> devices)
    {
        var viewModel = new AuxDeviceDialogViewModel(devices, developmentFeatures);
        if (viewService.ShowDialog<AuxDeviceDialog>(this, viewModel) == true)
        {
            return viewModel.AuxDevices.ToList();
        }

        return null;
    }

    private async Task RemoveDevicesAsync()
    {
        // Id!.Value throws for a selected device that has no Id.
        List<IdDto> selectedDevices = SelectedDevices.Cast<DeviceViewModel>().Select(d => new IdDto((Guid)d.Device.ServerId, d.Device.Id!.Value)).ToList();

        IReadOnlyList<StorageRecordDto>? telvonexRecorders = null;

        await progressService.ShowProgressAsync(this, async (model, _) =>
        {
            model.Title = Properties.Resources.OtherDevices_Remove_Title;
            model.Message = Properties.Resources.OtherDevices_Remove;
            model.AddErrorMessage<Exception>(Properties.Resources.OtherDevices_Remove_Failed);

            // This call only chooses the warning text. If it throws, telvonexRecorders stays null and
            // removal is abandoned below.
            telvonexRecorders = await storageFacade.GetTelvonexRecorderStorageRecordsAsync(selectedDevices);
        });

        // Whether any recorder storage records came back chooses which confirmation text is shown;
        // only a Yes answer continues.
        if (telvonexRecorders == null || !ShowRemoveWarning(telvonexRecorders.Any()))
        {
            return;
        }

        // This is set inside the progress callback and read after it finishes, so the OK warning
        // is shown once the progress view is done.
        var showStorageWarning = false;

        await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
        {
            model.Title = Properties.Resources.OtherDevices_Remove_Title;
            model.Message = Properties.Resources.OtherDevices_Remove;
            model.AddErrorMessage<Exception>(Properties.Resources.OtherDevices_Remove_Failed);

            // When any storage device may not be removed, nothing is removed at all and the server
            // remove call is skipped.
            showStorageWarning = await ShouldShowStorageWarningAsync(selectedDevices);
            if (!showStorageWarning)
            {
                IList<AuxDeviceOperationResult>? convertedResults = Converter.ToAuxDeviceOperationResults(await deviceFacade.RemoveDevicesAsync(selectedDevices, ct));

                // Successful removals are dropped from the selection, which raises
                // CollectionChanged and re-evaluates the command buttons.
                RemoveRemovedDevicesFromSelection(convertedResults!);
                ShowInvalidResultIfNeeded(model, convertedResults!);
            }
        }, UserInteractionTelemetryResources.RemovingOtherDevices);

        if (showStorageWarning)
        {
            ShowDialogOkWarning(Properties.Resources.Configuration_OtherDevices_RemoveStorageCameraReference);
        }
    }

    /// <summary>
    /// Shows the Yes/No message box through the UI dispatcher, with No as the default button, and
    /// returns true only when the result is Yes.
    /// </summary>
    private bool ShowRemoveWarning(bool hasTelvonexRecorder)
    {
        MessageBoxResult messageResult = MessageBoxResult.Yes;
        dispatcherService.DispatchOnUIThread(() =>
        {
            messageResult = viewService.ShowMessageBoxWithTelemetry(this,
                hasTelvonexRecorder
                    ? Properties.Resources.RemoveCommand_Warning_S30
                    : Properties.Resources.RemoveCommand_Warning,
                Properties.Resources.OtherDevices_Remove_Title, MessageBoxButton.YesNo,
                MessageBoxImage.Warning, MessageBoxResult.No, UserInteractionTelemetryResources.RemoveOtherDevice);
        });

        return messageResult == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Fetches the storage records again and asks the server about each one; the loop does not stop
    /// early, so every record is checked, and one disallowed record is enough to return true.
    /// </summary>
    private async Task<bool> ShouldShowStorageWarningAsync(List<IdDto> selectedDevices)
    {
        IReadOnlyList<StorageRecordDto>? storageRecords = await storageFacade.GetTelvonexRecorderStorageRecordsAsync(selectedDevices);

        var showStorageHasRecordingCamerasWarning = false;
        foreach (StorageRecordDto record in storageRecords)
        {
            // Id!.Value throws for a storage record that has no Id.
            if (!await deviceFacade.IsStorageDeviceRemovalAllowedAsync(new IdDto(record.ServerId, record.Id!.Value)))
            {
                showStorageHasRecordingCamerasWarning = true;
            }
        }

        return showStorageHasRecordingCamerasWarning;
    }

    /// <summary>
    /// Matches by server id and device id against the listed rows; successful results with no
    /// listed row are ignored.
    /// </summary>
    private void RemoveRemovedDevicesFromSelection(IList<AuxDeviceOperationResult> convertedResults)
    {
        foreach (AuxDeviceOperationResult result in convertedResults.Where(r => r.IsSuccessful))
        {
            var removedDevice = Devices.FirstOrDefault(d => d.Device.ServerId == result.AuxDevice.ServerId && d.Device.Id == result.AuxDevice.Id);
            if (removedDevice != null)
            {
                SelectedDevices.Remove(removedDevice);
            }
        }
    }

    /// <summary>
    /// Takes all results and keeps only the unsuccessful ones; when there are none it returns
    /// without hiding the progress view.
    /// </summary>
    private void ShowInvalidResultIfNeeded(IProgressViewModel model, IEnumerable<AuxDeviceOperationResult> failedResults)
    {
        var invalidResults = failedResults
            .Where(result => !result.IsSuccessful)
            .Select(result => new InvalidAuxResultViewModel(result.AuxDevice, result.Result))
            .ToList();

        if (!invalidResults.Any())
        {
            return;
        }

        var viewModel = new InvalidAuxDeviceResultsControlViewModel(invalidResults);
        // The retry command edits whichever invalid devices are selected in the results view.
        // Devices it fixes are removed from the list, and devices that fail again have their
        // results updated.
        var command = new EditAuxDeviceCommand(this, () => viewModel.SelectedInvalidDevices, showInvalidDevices: false);
        command.SuccessfulResults += (_, e) => viewModel.RemoveResults(e.Results);
        command.FailedResults += (_, e) => viewModel.UpdateResults(e.Results);
        viewModel.EditCommand = command;

        // The progress view is hidden before the modal results dialog opens.
        model.Hide();

        var invalidResultsDialog = new InvalidResultsDialogViewModel(viewModel);
        viewService.ShowDialog<InvalidResultsDialog>(this, invalidResultsDialog);
    }

    private void ShowDialogOkWarning(string message)
    {
        // The application's main window is used as the owner here instead of this view model.
        viewService.ShowMessageBoxWithTelemetry(
            System.Windows.Application.Current.MainWindow, message, Properties.Resources.RecordingStorageSettings_RemoveStorage_Title,
            MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveStorage);
    }

    private void UpdateButtons(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CommandManager.InvalidateRequerySuggested();
    }
}
