/*
 * Edits the auxiliary devices that the selection delegate yields. It builds edit request DTOs for
 * them, fetches each device's stored username behind a progress indicator, and lets the user
 * change them in a dialog. If the dialog is confirmed, it sends the edits and splits the results
 * into the SuccessfulResults and FailedResults events. When showInvalidDevices is true, failed
 * results also open an invalid-results dialog. That dialog hosts a nested instance of this
 * command, whose events update the dialog's list.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Devices;
using Client.Common.Logging;
using Client.Common.Telemetering;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Telemetry;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class EditAuxDeviceCommand : ICommand
    {
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Evaluated again on every CanExecute and at the start of ExecuteAsync, so the command
        /// always acts on the current selection rather than a captured one.
        /// </summary>
        private readonly Func<IEnumerable<AuxDeviceViewModel>> selectedDevices;
        /// <summary>
        /// When true, failures open the invalid-results dialog; the nested command built for that
        /// dialog passes false, so editing from it never opens a second invalid-results dialog.
        /// </summary>
        private readonly bool showInvalidDevices;

        public event EventHandler<AuxDevicesOperationResultEventArgs> SuccessfulResults;
        public event EventHandler<AuxDevicesOperationResultEventArgs> FailedResults;

        /// <summary>
        /// Convenience constructor that resolves every service from the ServiceLocator and forwards
        /// to the full constructor.
        /// </summary>
        public EditAuxDeviceCommand(IViewModelBase owner, Func<IEnumerable<AuxDeviceViewModel>> selectedDevices, bool showInvalidDevices) :
            this(
                Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IViewService>(),
                owner,
                Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IDeviceFacade>(),
                Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IProgressService>(),
                Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IDeviceCacheService>(),
                Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IDevelopmentFeatures>(),
                selectedDevices,
                showInvalidDevices)
        {
        }

        public EditAuxDeviceCommand(IViewService viewService, IViewModelBase owner, IDeviceFacade deviceFacade, IProgressService progressService, IDeviceCacheService deviceCacheService, IDevelopmentFeatures developmentFeatures, Func<IEnumerable<AuxDeviceViewModel>> selectedDevices, bool showInvalidDevices)
        {
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));
            Parameter.RequiresNotNull(viewService, nameof(viewService));
            Parameter.RequiresNotNull(owner, nameof(owner));

            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.deviceCacheService = deviceCacheService;
            this.developmentFeatures = developmentFeatures;
            this.selectedDevices = selectedDevices;
            this.showInvalidDevices = showInvalidDevices;
            ViewService = viewService;
            Owner = owner;
        }

        protected IViewService ViewService { get; private set; }
        protected IViewModelBase Owner { get; private set; }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute on its own
        /// triggers; this class never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is ignored; the command is enabled whenever the delegate yields at
            // least one device.
            return selectedDevices().Any();
        }

        public void Execute(object parameter)
        {
            ExecuteAsync().CrashOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            Log.Info("ControlEvent - Edit aux devices.");

            var selectedAuxDevices = selectedDevices()
                .Select(selectedDevice => selectedDevice.AuxDevice)
                .ToList();

            var devices = Converter.ToEditAuxDeviceRequestDtos(selectedAuxDevices);
            
            await progressService.ShowProgressAsync(Owner, async (_, ct) =>
            {
                // Only devices that have an Id are queried. For example, devices with Ids 5 and
                // null on server 1 produce a single request, for (1, 5).
                var devicesIds = selectedAuxDevices.Where(x => x.Id.HasValue).Select(x => new IdDto(x.ServerId, x.Id!.Value)).ToList();
                var deviceUsernames = await deviceFacade.GetDeviceUsernamesAsync(devicesIds, ct);

                foreach (var device in devices)
                {
                    // A username matches on both server id and aux entity id; if the facade
                    // returns null, every device falls through to the warning and an empty
                    // username.
                    var deviceUsername = deviceUsernames?.FirstOrDefault(x => x.DeviceId.ServerId == device.ServerId && x.DeviceId.Id == device.AuxDeviceEntity.Id);
                    if(deviceUsername == null)
                    {
                        Log.Warn($"Could not find device username for device {device.AuxDeviceEntity.Id}");
                    }
                    
                    // An empty string rather than null is set, so the dialog always receives a
                    // username value.
                    device.DeviceCredentialsDto.Username = deviceUsername?.Username ?? string.Empty;
                }
            });
            
            // The dialog opens only after the username lookup's progress scope has finished; a
            // null return means the user did not confirm, and nothing is sent.
            var editAuxDeviceRequestDtosToUpdate = OpenEditDevicesDialog(devices);

            if (editAuxDeviceRequestDtosToUpdate != null)
                await UpdateDevicesAsync(editAuxDeviceRequestDtosToUpdate);
        }

        protected virtual void OnSuccessfulResults(AuxDevicesOperationResultEventArgs e)
        {
            RaiseEvent(SuccessfulResults, e);
        }

        protected virtual void OnFailedResults(AuxDevicesOperationResultEventArgs e)
        {
            RaiseEvent(FailedResults, e);
        }

        private IEnumerable<EditAuxDeviceRequestDto> OpenEditDevicesDialog(IEnumerable<EditAuxDeviceRequestDto> auxDevices)
        {
            var viewModel = new AuxDeviceDialogViewModel(auxDevices, ViewService, deviceCacheService, developmentFeatures);
            var result = ViewService.ShowDialog<AuxDeviceDialog>(Owner, viewModel);

            // Only an explicit true counts as confirmation; false or null from ShowDialog both
            // return null. ToList snapshots the edited collection.
            return result == true ? viewModel.AuxDevices.ToList() : null;
        }

        private async Task UpdateDevicesAsync(IEnumerable<EditAuxDeviceRequestDto> editAuxDeviceRequestDtos)
        {
            Parameter.RequiresNotNull(editAuxDeviceRequestDtos, nameof(editAuxDeviceRequestDtos));

            // A null result from the progress call skips all result handling, so neither event is
            // raised.
            var editResult = await progressService.ShowProgressWithTelemetryAsync(Owner, async (model, ct) =>
            {
                model.Title = Client.Properties.Resources.OtherDevices_Update_Title;
                model.Message = Client.Properties.Resources.OtherDevices_Update;
                model.AddErrorMessage<Exception>(Client.Properties.Resources.OtherDevices_Update_Failed);
                // The request list is materialized once before being passed to the facade.
                return Converter.ToAuxDeviceOperationResults(await deviceFacade.EditAuxDevicesAsync(editAuxDeviceRequestDtos.ToList(), ct));
            }, UserInteractionTelemetryResources.UpdatingOtherDevices);

            if (editResult != null)
                HandleAddOrUpdateResults(editResult);
        }

        private void HandleAddOrUpdateResults(IEnumerable<AuxDeviceOperationResult> allResults)
        {
            // These queries are lazy, so Any and each later enumeration re-run the filter over
            // allResults.
            var successfulResults = allResults.Where(result => result.IsSuccessful);
            if (successfulResults.Any())
                OnSuccessfulResults(new AuxDevicesOperationResultEventArgs(successfulResults));

            var failedResults = allResults.Where(result => !result.IsSuccessful);
            if (failedResults.Any())
            {
                // Zero Ids and versions are cleared on the failed results before subscribers see
                // them in the event.
                failedResults.ToList().ForEach(ResetIdAndVersionIfZero);
                OnFailedResults(new AuxDevicesOperationResultEventArgs(failedResults));
            }

            // The invalid-results dialog is shown only after both events have been raised.
            if (showInvalidDevices)
                ShowInvalidIfNeeded(allResults);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
                handler(this, e);
        }

        private void ShowInvalidIfNeeded(IEnumerable<AuxDeviceOperationResult> results)
        {
            var invalidResultVMs = GetInvalidResultViewModels(results);

            if (invalidResultVMs.Any())
            {
                var viewModel = new InvalidAuxDeviceResultsControlViewModel(invalidResultVMs);
                // The nested command reads its selection from the dialog's selected invalid
                // devices, so its CanExecute follows what the user picks there.
                var editCommand = new EditAuxDeviceCommand(Owner,
                    () => viewModel.SelectedInvalidDevices,
                    showInvalidDevices: false);

                // Devices that now succeed drop out of the dialog's list, and those that still
                // fail have their entries refreshed.
                editCommand.SuccessfulResults += (sender, e) => viewModel.RemoveResults(e.Results);
                editCommand.FailedResults += (sender, e) => viewModel.UpdateResults(e.Results);
                viewModel.EditCommand = editCommand;

                ViewService.ShowDialog<InvalidResultsDialog>(Owner, 
                                                             new InvalidResultsDialogViewModel(viewModel));
            }
        }

        /// <summary>
        /// Clears the Id and version only when both are 0. For example, Id 0 with version 0 becomes
        /// null and null, while Id 0 with version 3 is left unchanged.
        /// </summary>
        private static void ResetIdAndVersionIfZero(AuxDeviceOperationResult result)
        {
            if (result.AuxDevice.Id == 0 && result.AuxDevice.DeviceVersion == 0)
            {
                result.AuxDevice.Id = null;
                result.AuxDevice.DeviceVersion = null;
            }
        }

        /// <summary>
        /// Builds one view model per failed result; ToList makes the Any check and the dialog view
        /// model share the same list.
        /// </summary>
        private static IList<InvalidAuxResultViewModel> GetInvalidResultViewModels(IEnumerable<AuxDeviceOperationResult> results)
        {
            return results.Where(result => !result.IsSuccessful)
                          .Select(result => new InvalidAuxResultViewModel(result.AuxDevice, result.Result))
                          .ToList();
        }
    }
}
