/*
 * Runs the search-and-add workflow for auxiliary devices in three steps: discovery under a
 * progress dialog, a selection dialog, then an add request to the device facade under a second
 * progress dialog. If discovery yields null, or the dialog is not confirmed, the workflow stops
 * and nothing is added. After the add, the names of the successful results are merged with the
 * existing device names for the invalid-result report. Only the successful devices are handed to
 * the addDevices callback. The host-name choice from the dialog is written back to the application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class SearchAuxDevicesCommand : AuxCommandBase
    {
        private readonly ISearchAuxDeviceService auxService;
        private readonly IDiscoveredAuxDeviceService discoveredAuxDeviceService;
        /// <summary>
        /// This is a delegate rather than a list, so the names are read fresh each time: once when
        /// the dialog opens and again when the add results are handled.
        /// </summary>
        private readonly Func<IEnumerable<string>> existingDeviceNames;
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Receives only the devices whose add result was successful.
        /// </summary>
        private readonly Action<IEnumerable<AuxDevice>> addDevices;

        /// <summary>
        /// Resolves the view service, device facade and progress service from ServiceLocator, then
        /// delegates to the full constructor.
        /// </summary>
        public SearchAuxDevicesCommand(ViewModelBase owner, Action<IEnumerable<AuxDevice>> addDevices, ISearchAuxDeviceService auxService, IDiscoveredAuxDeviceService discoveredAuxDeviceService, Func<IEnumerable<string>> existingDeviceNames)
            : this(ServiceLocator.Get<IViewService>(), owner, ServiceLocator.Get<IDeviceFacade>(), ServiceLocator.Get<IProgressService>(), addDevices, auxService, discoveredAuxDeviceService, existingDeviceNames)
        {
            this.discoveredAuxDeviceService = discoveredAuxDeviceService;
        }

        public SearchAuxDevicesCommand(IViewService viewService, ViewModelBase owner, IDeviceFacade deviceFacade, IProgressService progressService, Action<IEnumerable<AuxDevice>> addDevices, ISearchAuxDeviceService auxService, IDiscoveredAuxDeviceService discoveredAuxDeviceService, Func<IEnumerable<string>> existingDeviceNames)
            : base(viewService, owner)
        {
            // Only addDevices is null-checked; the other dependencies are stored as given.
            Parameter.RequiresNotNull(addDevices);

            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.addDevices = addDevices;
            this.auxService = auxService;
            this.discoveredAuxDeviceService = discoveredAuxDeviceService;
            this.existingDeviceNames = existingDeviceNames;
        }

        public override bool CanExecute(object parameter) => true;

        /// <summary>
        /// The task is passed to FailOnFaulted instead of being awaited, so Execute returns before
        /// the workflow finishes.
        /// </summary>
        public override void Execute(object parameter) => ExecuteAsync().FailOnFaulted();

        /// <summary>
        /// Each step runs only after the previous one completes, and a null from discovery or the
        /// dialog ends the workflow early.
        /// </summary>
        internal async Task ExecuteAsync()
        {
            Log.Info("ControlEvent - Search for aux devices.");
            var discoveredDevices = await DiscoverAuxDevicesAsync();
            if (discoveredDevices == null)
                return;

            var devices = OpenAuxDeviceSearchDialog(discoveredDevices);
            if (devices == null)
                return;

            await AddAuxDevicesAsync(devices.Item1, devices.Item2);
        }

        /// <summary>
        /// The progress model's cancellation token is passed through to the search, so cancelling
        /// the progress dialog reaches StartSearchAsync.
        /// </summary>
        private Task<IList<DiscoveredAuxiliaryDeviceDto>> DiscoverAuxDevicesAsync()
        {
            return progressService.ShowProgressAsync(Owner, (model, ct) =>
            {
                model.Title = Properties.Resources.AuxiliaryDevices_Discovery_Title;
                model.Message = Properties.Resources.AuxiliaryDevices_Discovery;
                model.AddErrorMessage<Exception>(Properties.Resources.AuxiliaryDevices_Discovery_Failed);

                return DiscoverAuxDevicesAsync(ct);
            });
        }

        /// <summary>
        /// Waits for the search to finish, then copies the service's Devices into a new list, so
        /// the dialog works on a snapshot.
        /// </summary>
        private async Task<IList<DiscoveredAuxiliaryDeviceDto>> DiscoverAuxDevicesAsync(System.Threading.CancellationToken ct)
        {
            await auxService.StartSearchAsync(ct);
            return auxService.Devices.ToList();
        }

        /// <summary>
        /// Returns the checked devices paired with the host-name choice, or null when ShowDialog
        /// returns false or null.
        /// </summary>
        private Tuple<IEnumerable<DiscoveredAuxDeviceViewModel>, bool> OpenAuxDeviceSearchDialog(IEnumerable<DiscoveredAuxiliaryDeviceDto> devices)
        {
            var viewModel = new AuxDeviceSearchDialogViewModel(devices, false, Client.Properties.Settings.Default.UseHostNameWhenPossible, true, auxService, discoveredAuxDeviceService, existingDeviceNames());
            if (ViewService.ShowDialog<AuxDeviceSearchDialog>(Owner, viewModel) == true)
            {
                // Sets the in-memory default settings so the next search opens with this choice;
                // Save is not called here.
                Client.Properties.Settings.Default.UseHostNameWhenPossible = viewModel.UseHostNameWhenPossible;
                return new Tuple<IEnumerable<DiscoveredAuxDeviceViewModel>, bool>(viewModel.CheckedDevices, viewModel.UseHostNameWhenPossible);
            }
            return null;
        }

        private async Task AddAuxDevicesAsync(IEnumerable<DiscoveredAuxDeviceViewModel> devices, bool useHostName)
        {
            var allResults = await progressService.ShowProgressAsync(Owner,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.AuxiliaryDevices_Add_Title;
                    model.Message = Properties.Resources.AuxiliaryDevices_Add;
                    model.AddErrorMessage<Exception>(Properties.Resources.AuxiliaryDevices_Add_Failed);

                    // The host-name choice is applied per request during conversion, before
                    // anything is sent to the device facade.
                    IEnumerable<AddAuxDeviceRequestDto> requests = Converter.ToAddAuxDeviceRequestDtos(devices, useHostName);
                    IEnumerable<AddAuxDeviceResultDto> results = await deviceFacade.AddAuxDevicesAsync(requests, ct);

                    return Converter.ToAuxDeviceOperationResults(results);
                });

            // When the progress call yields null, no report is shown and no devices are added.
            if (allResults != null)
            {
                HandleAddResults(allResults);
            }
        }

        /// <summary>
        /// The combined name list is built before the report, so it already includes devices added
        /// in this run.
        /// </summary>
        private void HandleAddResults(IEnumerable<AuxDeviceOperationResult> allResults)
        {
            var allDeviceNames = GetAllDeviceNames(allResults);
            ShowInvalidIfNeeded(allResults, allDeviceNames);

            var successfulDevices = GetSuccessfulDevices(allResults);
            addDevices(successfulDevices);
        }

        /// <summary>
        /// Example: existing names ["Cam A"] with results X (successful) and Y (failed) give ["Cam
        /// A", "X"].
        /// </summary>
        private IEnumerable<string> GetAllDeviceNames(IEnumerable<AuxDeviceOperationResult> allResults)
        {
            var allNames = new List<string>(existingDeviceNames());
            var deviceNames = GetDeviceNamesOfSuccessful(allResults);
            allNames.AddRange(deviceNames);
            return allNames;
        }

        private static IEnumerable<string> GetDeviceNamesOfSuccessful(IEnumerable<AuxDeviceOperationResult> allResults)
        {
            // Evaluated right away by AddRange in GetAllDeviceNames.
            return allResults.Where(result => result.IsSuccessful).Select(result => result.AuxDevice.Name);
        }

        private static IEnumerable<AuxDevice> GetSuccessfulDevices(IEnumerable<AuxDeviceOperationResult> results)
        {
            // Returns a deferred query, which the addDevices callback evaluates when it enumerates
            // it.
            return results.Where(result => result.IsSuccessful).Select(result => result.AuxDevice);
        }
    }
}
