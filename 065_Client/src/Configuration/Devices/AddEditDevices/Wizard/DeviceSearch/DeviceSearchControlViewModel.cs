/*
 * Runs a device discovery for a wizard page, shows each found device as a checkable view model,
 * and writes the checked devices back into the wizard state. ApplyWizardDataToPageAsync takes the
 * searcher from the wizard state, then OnLoaded starts discovery unless a search was already
 * performed. Each partial result from the searcher goes through AddOrUpdateDevice, which either
 * creates a new device view model or updates and re-adds the matching one. The header checkbox,
 * the selection toggle and per-device IsCheckedChanged events all share the check state, and
 * isUpdatingCheckBoxes stops duplicate notifications during bulk changes. OnUnloaded cancels a
 * running search, and AppendToWizardData stores the checked devices.
 */
using Client.Configuration.Cameras.SetupWizard.Private;
using CA.Core.Remoting;
using CredentialsDialog = Client.Configuration.Cameras.SetupWizard.Private.AddCameras.CredentialsDialog;
namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Properties;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No need to dispose CancellationTokenSource")]
    public class DeviceSearchControlViewModel : WizardPageViewModelBase<WizardState>, IDeviceSearchControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IDeviceSearcherProvider deviceSearcherProvider;
        private readonly Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider;
        private readonly Func<CredentialsDialogParameters, ICredentialsDialogViewModel> credentialsViewModelProvider;
        private readonly ICommand checkSelectedDevicesCommand;
        private readonly ICommand checkAllDevicesCommand;
        private readonly ICommand searchAgainCommand;
        private readonly ObservableCollection<IDiscoveredDeviceViewModel> devices;
        private readonly ObservableCollection<object> selectedItems;
        /// <summary>
        /// Replaced by a new source at the start of every discovery, so only the latest search can
        /// be cancelled.
        /// </summary>
        private CancellationTokenSource cancellationSource;
        private IDeviceSearcher deviceSearcher;
        /// <summary>
        /// True only inside ToggleCheckDevices, so HandleIsCheckedChanged skips its notifications
        /// while many devices change at once.
        /// </summary>
        private bool isUpdatingCheckBoxes;
        /// <summary>
        /// The header checkbox's intended state. Each new device view model reads it through a
        /// delegate, and IsAllDevicesChecked returns it when there are no addable devices.
        /// </summary>
        private bool shouldCheckNewDevices;
        /// <summary>
        /// Copied from the wizard state; when true, OnLoaded does not start a new discovery, so
        /// returning to this page keeps the earlier results.
        /// </summary>
        private bool isSearchPerformed;

        public DeviceSearchControlViewModel(
            IViewService viewService,
            IDeviceSearcherProvider deviceSearcherProvider,
            Func<DiscoveredDeviceParameters, IDiscoveredDeviceViewModel> deviceViewModelProvider,
            Func<CredentialsDialogParameters, ICredentialsDialogViewModel> credentialsViewModelProvider)
        {
            this.viewService = viewService;
            this.deviceSearcherProvider = deviceSearcherProvider;
            this.deviceViewModelProvider = deviceViewModelProvider;
            this.credentialsViewModelProvider = credentialsViewModelProvider;

            this.devices = new ObservableCollection<IDiscoveredDeviceViewModel>();
            this.selectedItems = new ObservableCollection<object>();

            this.shouldCheckNewDevices = false;
            this.UseHostNameWhenPossible = false;

            // Search again reuses StartDiscoveryAsync, so it also clears the list and replaces the
            // cancellation source.
            this.searchAgainCommand = new RelayCommandAsync(this.StartDiscoveryAsync);
            this.checkSelectedDevicesCommand = new RelayCommand(this.ToggleCheckSelectedDevices);
            this.checkAllDevicesCommand = new RelayCommand(this.ToggleCheckAllDevices);
        }

        public override string Title
        {
            get { return Resources.DeviceSearchControlViewModel_Title; }
        }

        public bool IsSearching
        {
            get
            {
                return this.Property(() => this.IsSearching);
            }

            private set
            {
                this.Property(() => this.IsSearching, value);
                // CanSearchAgain is derived from IsSearching, so its binding must be refreshed
                // here.
                this.OnPropertiesChanged(() => this.CanSearchAgain);
            }
        }

        public bool CanSearchAgain
        {
            get { return !this.IsSearching; }
        }

        public ObservableCollection<IDiscoveredDeviceViewModel> Devices
        {
            get { return this.devices; }
        }

        public ObservableCollection<object> SelectedItems
        {
            get { return this.selectedItems; }
        }

        public string SelectedAndFoundDevicesText
        {
            get
            {
                // The first count is the checked devices and the second is all found devices,
                // including ones with errors.
                return string.Format(CultureInfo.CurrentCulture, Resources.DeviceSearchControlViewModel_SelectedAndFoundDevicesText, this.Devices.Count(device => device.IsChecked), this.Devices.Count);
            }
        }

        /// <summary>
        /// Tri-state header value computed over devices without errors only. For example, 2 of 3
        /// addable devices checked gives null (indeterminate), 3 of 3 gives true and 0 of 3 gives
        /// false.
        /// </summary>
        public bool? IsAllDevicesChecked
        {
            get
            {
                var devicesCapableOfBeingAdded = this.Devices.Where(device => !device.HasError);

                if (!devicesCapableOfBeingAdded.Any())
                {
                    // With nothing addable, this reflects the header's own toggled state, so the
                    // checkbox can still be clicked before devices arrive.
                    return this.shouldCheckNewDevices;
                }

                if (devicesCapableOfBeingAdded.All(device => !device.IsChecked))
                {
                    return false;
                }

                if (devicesCapableOfBeingAdded.All(device => device.IsChecked))
                {
                    return true;
                }

                return null;
            }
        }

        public bool UseHostNameWhenPossible
        {
            get
            {
                return this.Property(() => this.UseHostNameWhenPossible);
            }

            set
            {
                this.Property(() => this.UseHostNameWhenPossible, value);

                // Pushes the value to devices already listed; devices found later get it in
                // AddOrUpdateDevice.
                foreach (var device in this.Devices)
                {
                    device.UseHostNameWhenPossible = value;
                }
            }
        }

        public ICommand SearchAgainCommand
        {
            get
            {
                return this.searchAgainCommand;
            }
        }

        public ICommand CheckSelectedDevicesCommand
        {
            get
            {
                return this.checkSelectedDevicesCommand;
            }
        }

        public ICommand CheckAllDevicesCommand
        {
            get
            {
                return this.checkAllDevicesCommand;
            }
        }

        public override bool CanNavigateToNext
        {
            get
            {
                // Next is enabled as soon as at least one device is checked, whatever its error
                // state.
                return this.Devices.Any(device => device.IsChecked);
            }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // Must run before OnLoaded starts discovery, because StartDiscoveryAsync asserts that
            // the searcher is set.
            this.deviceSearcher = this.deviceSearcherProvider.Provide(wizardState);
            this.isSearchPerformed = wizardState.IsSearchPerformed;

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Marks the search as done, so the next ApplyWizardDataToPageAsync sets
            // isSearchPerformed and the page does not search again.
            wizardState.IsSearchPerformed = true;
            wizardState.DevicesToAdd = this.Devices.Where(deviceViewModel => deviceViewModel.IsChecked).Select(deviceViewModel => deviceViewModel.Device).ToList();
        }

        public override void OnLoaded()
        {
            Log.Debug("Loaded");

            base.OnLoaded();

            if (!this.isSearchPerformed)
            {
                // Not awaited: the page finishes loading while results stream in.
                this.StartDiscoveryAsync().FailOnFaulted();
            }
        }

        public override void OnUnloaded()
        {
            Log.Debug("Unloaded");

            base.OnUnloaded();

            // The IsSearching guard also avoids touching cancellationSource before any search has
            // created it.
            if (this.IsSearching)
            {
                this.cancellationSource.Cancel();
            }
        }

        private void ToggleCheckSelectedDevices()
        {
            Log.Info("ControlEvent - Checking selected devices capable of being added");

            // The cast requires every selected item to be a device view model.
            var selectedDevices = this.SelectedItems.Cast<IDiscoveredDeviceViewModel>().ToList();
            var devicesCapableOfBeingAdded = selectedDevices.Where(d => !d.HasError).ToList();

            if (devicesCapableOfBeingAdded.Any())
            {
                // If every selected addable device is already checked, they are all unchecked;
                // otherwise all are checked.
                var shouldBeChecked = !devicesCapableOfBeingAdded.All(device => device.IsChecked);
                this.ToggleCheckDevices(devicesCapableOfBeingAdded, shouldBeChecked);
            }
            else if (selectedDevices.Count == 1 && selectedDevices.First().HasInvalidCredentials)
            {
                // This fallback applies only when nothing selected is addable and exactly one
                // device is selected with invalid credentials; it opens the credentials dialog
                // instead of toggling.
                this.EditCredentials(selectedDevices.First());
            }
        }

        private void ToggleCheckAllDevices()
        {
            Log.Info("ControlEvent - Checking all devices capable of being added");
            
            var devicesCapableOfBeingAdded = this.Devices.Where(device => !device.HasError).ToList();

            if (!devicesCapableOfBeingAdded.Any())
            {
                // No devices capable of being added, so just update the header checkbox
                this.shouldCheckNewDevices = !this.shouldCheckNewDevices;
                this.OnPropertiesChanged(() => this.IsAllDevicesChecked);
                return;
            }

            // Same rule as for the selection. Storing it in shouldCheckNewDevices makes devices
            // discovered later follow the header.
            var shouldBeChecked = !devicesCapableOfBeingAdded.All(device => device.IsChecked);
            this.shouldCheckNewDevices = shouldBeChecked;
            this.ToggleCheckDevices(devicesCapableOfBeingAdded, shouldBeChecked);
        }

        private void ToggleCheckDevices(IEnumerable<IDiscoveredDeviceViewModel> selectedDevices, bool shouldBeChecked)
        {
            if (selectedDevices.Any())
            {
                // Per-device events are muted during the loop, and the three dependent properties
                // are raised once after it.
                this.isUpdatingCheckBoxes = true;

                foreach (var device in selectedDevices)
                {
                    device.IsChecked = shouldBeChecked;
                }

                this.OnPropertiesChanged(() => this.IsAllDevicesChecked);
                this.OnPropertiesChanged(() => this.SelectedAndFoundDevicesText);
                this.OnPropertiesChanged(() => this.CanNavigateToNext);

                this.isUpdatingCheckBoxes = false;
            }
        }

        private async Task StartDiscoveryAsync()
        {
            Log.Info("Start device discovery");
            Asserter.Requires(this.deviceSearcher != null, "Device searcher must be initialized before starting discovery.");

            // Clearing first unsubscribes the old view models before the new search adds results.
            this.ClearDevices();
            this.IsSearching = true;

            // The callback captures this search's token, so results arriving after cancellation
            // are dropped in AddOrUpdateDevice.
            this.cancellationSource = new CancellationTokenSource();
            var ct = this.cancellationSource.Token;

            // Each partial result from the searcher is handed to AddOrUpdateDevice as it arrives.
            var discoveredDevices = new RemotePartialResult<DiscoveredDevice>(
                device =>
                {
                    this.AddOrUpdateDevice(device, ct);
                });

            try
            {
                await this.deviceSearcher.DiscoverNewDevicesAsync(discoveredDevices, ct);
            }
            catch (CommunicationException exception)
            {
                // Only CommunicationException is reported to the user; other exceptions reach the
                // awaiting caller.
                this.NotifySearchFailed(exception);
            }
            finally
            {
                // Runs on success, failure and cancellation, which re-enables Search again.
                this.IsSearching = false;
            }
        }

        private void NotifySearchFailed(Exception exception)
        {
            Log.Warn("Search failed {0}", exception);

            this.viewService.ShowMessageBox(
                this, 
                Resources.DeviceSearchControlViewModel_NotifySearchFailed, 
                Resources.DeviceSearchControlViewModel_MessageTitle, 
                MessageBoxButton.OK, 
                MessageBoxImage.Error);
        }

        private void ClearDevices()
        {
            foreach (var device in this.Devices)
            {
                // Unsubscribing keeps removed view models from raising check notifications on this
                // page.
                device.IsCheckedChanged -= this.HandleIsCheckedChanged;
            }

            this.Devices.Clear();
            // Refreshes the count text so it shows the emptied list.
            this.OnPropertiesChanged(() => this.SelectedAndFoundDevicesText);
        }

        private void AddOrUpdateDevice(DiscoveredDevice foundDevice, CancellationToken ct)
        {
            // Results that arrive after the page was unloaded or the search was cancelled are
            // ignored.
            if (ct.IsCancellationRequested)
            {
                return;
            }

            Log.Debug("Add or update device - Mac address: {0}, Address: {1}:{2}, Model: {3}, Manufacturer: {4}", foundDevice.MacAddress, foundDevice.IpAddress, foundDevice.Port, foundDevice.Model, foundDevice.Manufacturer);

            // Matching uses IsSameDevice, so a device reported twice updates one entry instead of
            // adding a duplicate.
            var existingDevice = this.Devices.FirstOrDefault(device => IsSameDevice(device, foundDevice));

            if (existingDevice == null)
            {
                // The lambda reads shouldCheckNewDevices when the view model asks, not when it is
                // created, and EditCredentials lets the row open the credentials dialog.
                var deviceParameters = new DiscoveredDeviceParameters(foundDevice, this.EditCredentials, () => this.shouldCheckNewDevices);
                var deviceViewModel = this.deviceViewModelProvider(deviceParameters);
                // Balanced by the unsubscribe in ClearDevices.
                deviceViewModel.IsCheckedChanged += this.HandleIsCheckedChanged;
                deviceViewModel.UseHostNameWhenPossible = this.UseHostNameWhenPossible;
                this.Devices.Add(deviceViewModel);
                // Adding a device can change the count text, the header state and
                // CanNavigateToNext, so every property is raised.
                this.NotifyAllPropertiesChanged();
            }
            else
            {
                // Updating in place keeps the device's check state and its event subscription.
                existingDevice.Update(foundDevice);
                this.RefreshDevice(existingDevice);
            }
        }

        private static bool IsSameDevice(IDiscoveredDeviceViewModel firstDevice, DiscoveredDevice secondDevice)
        {
            // A non-blank MAC on the new result that equals the listed device's MAC is a match. A
            // blank MAC never matches this way, so the address test below decides.
            if (!string.IsNullOrWhiteSpace(secondDevice.MacAddress) && firstDevice.MacAddress == secondDevice.MacAddress)
            {
                return true;
            }

            // Without a MAC match, the same IP address, port and interface id count as one device.
            // For example, two results for the same IP address, port 80 and interface id are
            // merged.
            if (firstDevice.Device.IpAddress == secondDevice.IpAddress 
                && firstDevice.Device.Port == secondDevice.Port 
                && firstDevice.Device.InterfaceId == secondDevice.InterfaceId)
            {
                return true;
            }

            return false;
        }

        private void RefreshDevice(IDiscoveredDeviceViewModel existingDevice)
        {
            // Remove and re-add device in order to refresh view, because it isn't possible to properly notify for command properties changing
            this.Devices.Remove(existingDevice);
            // The device moves to the end of the list as a side effect.
            this.Devices.Add(existingDevice);
        }

        private void HandleIsCheckedChanged(object sender, EventArgs e)
        {
            // Bulk toggles raise these notifications themselves once the loop ends.
            if (!this.isUpdatingCheckBoxes)
            {
                this.OnPropertiesChanged(() => this.IsAllDevicesChecked);
                this.OnPropertiesChanged(() => this.SelectedAndFoundDevicesText);
                this.OnPropertiesChanged(() => this.CanNavigateToNext);
            }
        }

        private void EditCredentials(IDiscoveredDeviceViewModel selectedDevice)
        {
            Log.Info("ControlEvent - Edit credentials");

            // Passed to the dialog as a lazy query over the current list, not as a copied list.
            var devicesWithInvalidCredentials = this.devices.Where(d => d.HasInvalidCredentials);
            var credentialsParameters = new CredentialsDialogParameters(selectedDevice, devicesWithInvalidCredentials);
            var credentialsViewModel = this.credentialsViewModelProvider(credentialsParameters);

            var result = this.viewService.ShowDialog<CredentialsDialog>(this, credentialsViewModel);

            // A null dialog result counts as cancelled. The device is checked only if the dialog
            // succeeded and it no longer has an error.
            if (result.GetValueOrDefault() && !selectedDevice.HasError)
            {
                selectedDevice.IsChecked = true;
            }
        }
    }
}
