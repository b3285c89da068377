/*
 * Backs a dialog that lists the auxiliary devices of one chosen server and lets the user search,
 * add, edit and remove them. On load and on every server change the list is rebuilt from the
 * device facade inside a progress display, and the discovery subscription is moved to the selected
 * server. The command objects read the live list through delegates and report back through
 * callbacks or result events that add, update or remove entries. Whenever devices are added or
 * updated, any that still use a default password raise a warning prompt.
 */
namespace Client.Configuration.Devices.AddEditDevices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.Controls.ServerSelection;
    using Client.Common.UI.Dialogs;
    using Client.Configuration.Devices.AddEditDevices.Commands;

    using Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// Provides a view model for <see cref="AuxDeviceListDialog"/>.
    /// </summary>
    public class AuxDeviceListDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Services stay in fields because the commands, the load and unload handlers and the
        /// server change handler all use them after construction.
        /// </summary>
        private readonly IViewService viewService;
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        private readonly ISearchAuxDeviceService auxService;
        private readonly IDiscoveredAuxDeviceService discoveredAuxDeviceService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuxDeviceListDialogViewModel"/> class.
        /// </summary>
        /// <param name="selectedServerId">The selected server.</param>
        /// <param name="viewService">Service handling showing of views.</param>
        /// <param name="deviceFacade">Device facade.</param>
        /// <param name="progressService">The service for displaying general server waiting progress.</param>
        /// <param name="serverSelectionViewModelProvider">Provides server selection to the view model.</param>
        /// <param name="auxService">The service for searching available aux devices.</param>
        /// <param name="discoveredAuxDeviceService">
        /// Discovered aux device service managing events connected discovery of aux devices.
        /// </param>
        public AuxDeviceListDialogViewModel(
            ServerId selectedServerId,
            IViewService viewService,
            IDeviceFacade deviceFacade,
            IProgressService progressService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            ISearchAuxDeviceService auxService,
            IDiscoveredAuxDeviceService discoveredAuxDeviceService)
        {
            this.viewService = viewService;
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            this.auxService = auxService;
            this.discoveredAuxDeviceService = discoveredAuxDeviceService;

            this.AuxDevices = new ObservableCollection<AuxDeviceViewModel>();
            // Only servers whose permission set allows camera management are offered for
            // selection.
            var serverControlParameters = new ServerSelectionControlParameters(
                selectedServerId,
                true,
                permission => permission.CanManageCameras);

            this.ServerSelection = serverSelectionViewModelProvider(serverControlParameters);
            // The handler is attached before any load happens, so a server switch always reloads
            // the list and moves the discovery subscription.
            this.ServerSelection.ServerSelectionChanged += this.SelectedServerChanged;

            // Runs last because the commands capture the services and the server selection set
            // above.
            this.CreateCommands();
        }
        
        /// <summary>
        /// Resolves every dependency from the service locator, for callers that only know the
        /// server to start with.
        /// </summary>
        public AuxDeviceListDialogViewModel(ServerId selectedServerId)
            : this(
                selectedServerId,
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>(),
                ServiceLocator.Get<DialogServerSelectionViewModelProvider>(),
                ServiceLocator.Get<ISearchAuxDeviceService>(),
                ServiceLocator.Get<IDiscoveredAuxDeviceService>())
        {
        }

        /// <summary>
        /// Gets a list of aux devices.
        /// </summary>
        public ObservableCollection<AuxDeviceViewModel> AuxDevices
        {
            get => this.Property(() => this.AuxDevices);
            private set => this.Property(() => this.AuxDevices, value);
        }

        /// <summary>
        /// Lazily evaluated, so each enumeration reflects the IsSelected flags at that moment.
        /// </summary>
        private IEnumerable<AuxDeviceViewModel> SelectedDevices => this.AuxDevices.Where(device => device.IsSelected);

        /// <summary>
        /// Gets the server selection view model.
        /// </summary>
        public IServerSelectionControlViewModel ServerSelection
        {
            get => this.Property(() => this.ServerSelection);
            private set => this.Property(() => this.ServerSelection, value);
        }

        /// <summary>
        /// Gets or sets the filter text.
        /// </summary>
        public string FilterText
        {
            get => this.Property(() => this.FilterText);
            set => this.Property(() => this.FilterText, value);
        }

        /// <summary>
        /// Gets the command for searching aux devices.
        /// </summary>
        public ICommand SearchCommand { get; private set; }

        /// <summary>
        /// Gets the command for adding an aux device.
        /// </summary>
        public AddAuxDeviceCommand AddCommand { get; private set; }

        /// <summary>
        /// Gets the command for editing aux devices.
        /// </summary>
        public AddEditAuxDeviceCommand EditCommand { get; private set; }

        /// <summary>
        /// Gets the command for removing aux devices.
        /// </summary>
        public ICommand RemoveCommand { get; private set; }

        private void CreateCommands()
        {
            this.SearchCommand = new SearchAuxDevicesCommand(
                this,
                this.AddDevices,
                this.auxService,
                this.discoveredAuxDeviceService,
                () => this.AuxDevices.Select(device => device.Name));

            this.AddCommand = new AddAuxDeviceCommand(
                this,
                () => this.ServerSelection.SelectedServerId,
                this.discoveredAuxDeviceService,
                () => this.AuxDevices.Select(device => device.Name));

            // Devices added through the command are appended locally instead of reloading the
            // whole list from the server.
            this.AddCommand.SuccessfulResults += (sender, e) =>
                {
                    this.AddDevices(e.Results.Select(result => result.AuxDevice));
                };

            this.EditCommand = new AddEditAuxDeviceCommand(
                this,
                () => this.SelectedDevices,
                true,
                () => this.AuxDevices.Select(device => device.Name));

            // Edited devices update their existing entries in place, which keeps the order and
            // selection of the list.
            this.EditCommand.SuccessfulResults += (sender, e) =>
                {
                    this.UpdateDevices(e.Results.Select(result => result.AuxDevice));
                };

            // The selected devices are turned into ids when the command asks for them, and
            // RemoveDevices is called back with the ids to drop.
            this.RemoveCommand = new RemoveAuxDevicesCommand(
                this,
                () => ToIdDtos(this.SelectedDevices),
                this.RemoveDevices);
        }

        /// <inheritdoc />
        public override async Task OnLoadedAsync()
        {
            // The list is filled before subscribing, so discovery events arrive for an already
            // populated view.
            await this.PopulateDevicesAsync();

            // A communication failure is only logged, so the dialog stays usable without live
            // discovery; other exceptions still propagate to the caller.
            try
            {
                await this.auxService.SubscribeAsync(this.ServerSelection.SelectedServerId);
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Aux discovery subscription failed. " + ex);
            }
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            // Ends the subscription opened in OnLoadedAsync or by the last server change.
            this.auxService.Unsubscribe();
        }

        /// <summary>
        /// Adds or update the provided <paramref name="auxDevices"/> depending on if the
        /// aux devices already exist in the view.
        /// </summary>
        /// <param name="auxDevices">Aux devices to be added or updated.</param>
        public void AddOrUpdateDevices(IEnumerable<AuxDevice> auxDevices)
        {
            // Materialised once, so the lookup below and the later calls work on the same items.
            var devices = auxDevices.ToList();

            // Decides per device: devices matching an existing entry by server id and device id
            // go to UpdateDevices, the rest go to AddDevices.
            var existingAuxFound = devices.ToLookup(deviceDto => this.AuxDevices.
                FirstOrDefault(device =>
                        device.AuxDevice.ServerId == deviceDto.ServerId &&
                        device.AuxDevice.Id == deviceDto.Id) != null);

            // Indexing a lookup with a key it lacks returns an empty sequence, so neither branch
            // can fail. For example, three devices where one matches an existing entry give one
            // device under true and two under false.
            if (existingAuxFound[true].Any())
            {
                this.UpdateDevices(existingAuxFound[true].ToList());
            }

            if (existingAuxFound[false].Any())
            {
                this.AddDevices(existingAuxFound[false].ToList());
            }
        }

        private void SelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The old subscription is closed before subscribing to the newly selected server.
            this.auxService.Unsubscribe();
            this.auxService.SubscribeAsync(e.SelectedServerId);

            // The reload is not awaited here; FailOnFaulted handles a faulted task.
            this.PopulateDevicesAsync().FailOnFaulted();

            // The filter is cleared because the old text referred to the previous server's
            // devices.
            this.FilterText = string.Empty;
        }

        private async Task PopulateDevicesAsync()
        {
            var devices = await this.GetAllAuxDevicesAsync();
            // Assigns a new collection rather than clearing the old one; a null result yields an
            // empty list.
            this.AuxDevices = new ObservableCollection<AuxDeviceViewModel>(
                devices?.Select(device => new AuxDeviceViewModel(device)) ??
                Enumerable.Empty<AuxDeviceViewModel>());
        }

        /// <summary>
        /// Wraps the facade call in the progress service, which passes the lambda a progress model
        /// and a cancellation token.
        /// </summary>
        private Task<IEnumerable<AuxDevice>> GetAllAuxDevicesAsync()
        {
            return this.progressService.ShowProgressAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.AuxiliaryDevices_GetAll_Title;
                    model.Message = Resources.AuxiliaryDevices_GetAll;
                    // Registers the message shown if any exception escapes the call below.
                    model.AddErrorMessage<Exception>(Resources.AuxiliaryDevices_GetAll_Failed);

                    // The selected server id is converted through its Guid into the DTO id type
                    // the facade expects.
                    var auxDeviceDto = await this.deviceFacade.GetAllAuxDevicesAsync(
                        (ServerIdDto)(Guid)this.ServerSelection.SelectedServerId,
                        ct);

                    return auxDeviceDto.Convert(Converter.ToAuxDevice);
                },
                "GetAllAuxDevicesAsync");
        }

        private void AddDevices(IEnumerable<AuxDevice> devices)
        {
            // Each device is wrapped in a new view model and appended to the end of the list.
            foreach (AuxDevice device in devices) this.AuxDevices.Add(new AuxDeviceViewModel(device));
            // Added devices are checked for default passwords right away.
            this.OpenPasswordWarningDialog(devices);
        }

        private void OpenPasswordWarningDialog(IEnumerable<AuxDevice> auxDevices)
        {
            // Only devices still using a default password are turned into entries for the warning
            // dialog.
            var dialogViewModels = auxDevices
                    .Where(auxDevice => auxDevice.HasDefaultPassword)
                    .Select(auxDevice => new InsecureDeviceViewModel(
                        (ServerId)auxDevice.ServerId,
                        auxDevice.Id,
                        auxDevice.Model,
                        auxDevice.Address));

            // Nothing is shown when no device has a default password.
            if (!dialogViewModels.Any())
            {
                return;
            }

            // The resource text is passed through Regex.Unescape, so escape sequences stored in it
            // are turned into real characters before display.
            var result = this.viewService.ShowMessageBox(
                this,
                Regex.Unescape(Resources.PasswordWarning_Device_MessageText),
                Resources.PasswordWarning_Device_MessageTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning);

            // The detailed dialog opens only if the user answers Yes; No just closes the prompt.
            if (result == MessageBoxResult.Yes)
            {
                var dialog = new PasswordWarningDialog(PasswordWarningDialogMode.Device, this.ServerSelection.SelectedServerId)
                {
                    InsecureCameras = new ObservableCollection<InsecureDeviceViewModel>(dialogViewModels)
                };

                this.viewService.ShowNonMvvmDialog(this, dialog);
            }
        }

        private void UpdateDevices(IEnumerable<AuxDevice> auxDevices)
        {
            foreach (var auxDevice in auxDevices)
            {
                // First throws when no entry matches, so every device passed in must already be in
                // the list by server id and device id; AddOrUpdateDevices ensures this by sorting
                // devices first.
                var auxDeviceViewModel = this.AuxDevices.First(device => device.AuxDevice.ServerId == auxDevice.ServerId && device.AuxDevice.Id == auxDevice.Id);
                auxDeviceViewModel.Update(auxDevice);
            }

            // Updated devices are checked again, so a device that still has a default password
            // after editing warns again.
            this.OpenPasswordWarningDialog(auxDevices);
        }

        private void RemoveDevices(IEnumerable<IdDto> deviceIds)
        {
            // Iterates over a copy, because removing from the collection while enumerating it
            // would throw.
            foreach (var deviceToRemove in this.AuxDevices.ToList())
            {
                // A device is removed when an IdDto built from its server id and device id is
                // found by Contains in the given ids.
                if (deviceIds.Contains(new IdDto(deviceToRemove.AuxDevice.ServerId, deviceToRemove.AuxDevice.Id.Value)))
                {
                    this.AuxDevices.Remove(deviceToRemove);
                }
            }
        }

        /// <summary>
        /// Uses Id.Value, so every device passed in must have an Id; a null Id throws
        /// InvalidOperationException.
        /// </summary>
        private static IEnumerable<IdDto> ToIdDtos(IEnumerable<AuxDeviceViewModel> devices) =>
            devices.Select(device => new IdDto(device.AuxDevice.ServerId, device.AuxDevice.Id.Value));
    }
}
