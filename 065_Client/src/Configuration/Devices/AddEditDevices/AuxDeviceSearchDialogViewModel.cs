/*
 * Backs a dialog that lists discovered auxiliary devices, with duplicates by serial number
 * removed, and lets the user check which ones to add. The discovered-device service wraps each DTO
 * in a view model, and this class subscribes to each one's PropertyChanged so that checking one
 * device in a multi-selection carries over to the rest of the selection. After every check change,
 * the tri-state IsAllDevicesChecked and DeviceCountText are recomputed. Bulk check operations
 * force devices that have errors to unchecked. Validation passes only when at least one device is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using CA.Core.Text.FormattingTools;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class AuxDeviceSearchDialogViewModel : DialogViewModelBase, IHelpSource
    {
        private readonly IDiscoveredAuxDeviceService discoveredAuxDeviceService;
        private readonly IViewService viewService;

        /// <summary>
        /// Resolves the view service through ServiceLocator and hands off to the protected
        /// constructor, which takes it as an explicit argument.
        /// </summary>
        public AuxDeviceSearchDialogViewModel(IEnumerable<DiscoveredAuxiliaryDeviceDto> devices,
            bool isAllDevicesChecked, bool useHostNameWhenPossible,
            bool onlyManageAuxDevices,
            ISearchAuxDeviceService auxService,
            IDiscoveredAuxDeviceService discoveredAuxDeviceService,
            IEnumerable<string> existingDeviceNames) :
            this(ServiceLocator.Get<IViewService>(), devices, isAllDevicesChecked, useHostNameWhenPossible, onlyManageAuxDevices, auxService, discoveredAuxDeviceService, existingDeviceNames)
        {
        }

        protected AuxDeviceSearchDialogViewModel(IViewService viewService, IEnumerable<DiscoveredAuxiliaryDeviceDto> devices,
            bool isAllDevicesChecked, bool useHostNameWhenPossible,
            bool onlyManageAuxDevices,
            ISearchAuxDeviceService auxService,
            IDiscoveredAuxDeviceService discoveredAuxDeviceService,
            IEnumerable<string> existingDeviceNames)
        {
            // Only the view service and the device list are checked here; a null
            // discoveredAuxDeviceService fails later, when the view models are created.
            Parameter.RequiresNotNull(viewService);
            Parameter.RequiresNotNull(devices);

            this.viewService = viewService;
            this.discoveredAuxDeviceService = discoveredAuxDeviceService;

            // Devices must exist before the CheckAllDevices call and before
            // UseHostNameWhenPossible is assigned, because both iterate it.
            Devices = new ObservableCollection<DiscoveredAuxDeviceViewModel>(CreateDiscoveredAuxDeviceViewModels(devices, existingDeviceNames));
            // The lambda reads the selection each time the command runs, so it always sees the
            // current SelectedItems rather than the state at construction.
            SetCredentialsCommand = new VerifyCredentialsCommand(this, auxService, () => SelectedDevices);
            CheckSelectedDevicesCommand = new RelayCommand(CheckSelectedDevices);
            CheckAllDevicesCommand = new RelayCommand(CheckAllDevices);

            Title = onlyManageAuxDevices ? Resources.AuxiliaryDevices_Discovery_Title : Resources.Devices_Discovery_Title;
            HelpIdentifier = onlyManageAuxDevices ? "AuxDeviceSearchDialog_OnlyAuxDevices" : "AuxDeviceSearchDialog_AllDevices";

            // Starting from false makes CheckAllDevices take its check branch, so every error-free
            // device is checked when isAllDevicesChecked is true.
            IsAllDevicesChecked = false;

            if (isAllDevicesChecked)
            {
                CheckAllDevices(null);
            }

            // Assigning through the property setter pushes the value to every device view model
            // via UpdateHostNameUsage.
            UseHostNameWhenPossible = useHostNameWhenPossible;

            // SelectedDevices casts every item to DiscoveredAuxDeviceViewModel, so this collection
            // may only hold device view models.
            SelectedItems = new ObservableCollection<object>();
        }

        private IEnumerable<DiscoveredAuxDeviceViewModel> CreateDiscoveredAuxDeviceViewModels(
            IEnumerable<DiscoveredAuxiliaryDeviceDto> devices, IEnumerable<string> existingDeviceNames)
        {
            // Duplicates are removed by serial number before the view models are built.
            var deviceViewModels = discoveredAuxDeviceService.CreateDiscoveredAuxDeviceViewModels(MakeDistinct(devices), existingDeviceNames);

            foreach (var deviceViewModel in deviceViewModels)
            {
                // Each subscription is what lets a user's check on one device spread to the other
                // selected devices.
                deviceViewModel.PropertyChanged += Device_PropertyChanged;
            }

            return deviceViewModels;
        }

        public ICommand SetCredentialsCommand { get; private set; }
        public ICommand CheckSelectedDevicesCommand { get; private set; }
        public ICommand CheckAllDevicesCommand { get; private set; }

        public ObservableCollection<DiscoveredAuxDeviceViewModel> Devices { get; private set; }

        public string Title { get; set; }

        public bool UseHostNameWhenPossible
        {
            get { return Property(() => UseHostNameWhenPossible); }
            set
            {
                Property(() => UseHostNameWhenPossible, value);
                UpdateHostNameUsage();
            }
        }

        public ObservableCollection<object> SelectedItems { get; private set; }

        public string DeviceCountText
        {
            get
            {
                // With 5 devices and 2 checked, this shows the checked-count text with 2; with
                // none checked, it shows the found-count text with 5.
                return CheckedDevices.Any()
                           ? StringFormat.CurrentCulture(Resources.AuxiliaryDevices_DeviceCountChecked, CheckedDevices.Count())
                           : StringFormat.CurrentCulture(Resources.AuxiliaryDevices_DeviceCountFound, Devices.Count);
            }
        }

        //True if all checkboxes are checked, 
        //False if none of the checkboxes is checked
        //null if some is checked and some isn't
        public bool? IsAllDevicesChecked
        {
            get { return Property(() => IsAllDevicesChecked); }
            private set { Property(() => IsAllDevicesChecked, value); }
        }

        internal IEnumerable<DiscoveredAuxDeviceViewModel> CheckedDevices
        {
            // The query is lazy and is evaluated again on each enumeration, so it always reflects
            // the current check states.
            get { return Devices.Where(device => device.IsChecked); }
        }

        private static IEnumerable<DiscoveredAuxiliaryDeviceDto> MakeDistinct(IEnumerable<DiscoveredAuxiliaryDeviceDto> devices)
        {
            // Distinct keeps the first DTO for each serial number, in input order.
            return devices.Distinct(new DiscoveredAuxDeviceEquilityComparer());
        }

        private IEnumerable<DiscoveredAuxDeviceViewModel> SelectedDevices
        {
            // ToList takes a snapshot, so changes to the selection during propagation don't affect
            // the loop; Cast throws if a non-device item is present.
            get { return SelectedItems.Cast<DiscoveredAuxDeviceViewModel>().ToList(); }
        }

        private void ChangeCheckedStateOnDevices(IEnumerable<DiscoveredAuxDeviceViewModel> devices, bool newCheckedState)
        {
            foreach (var device in devices)
            {
                // Unsubscribing keeps the IsChecked assignment below from re-entering
                // Device_PropertyChanged and starting another round of propagation for each
                // device.
                device.PropertyChanged -= Device_PropertyChanged;

                if (!device.HasError)
                {
                    device.IsChecked = newCheckedState;
                }
                else
                {
                    // A device with an error always ends up unchecked, whatever state was
                    // requested.
                    device.IsChecked = false;
                }
                    

                device.PropertyChanged += Device_PropertyChanged;
            }
        }

        private void UpdateHostNameUsage()
        {
            foreach (var deviceViewModel in Devices)
            {
                deviceViewModel.UseHostNameWhenPossible = UseHostNameWhenPossible;
            }
        }

        private void UpdatedIsAllDevicesChecked()
        {
            // This test runs first, so an empty list, or one whose devices all have errors, yields
            // true. With 3 devices where one has an error: two checked gives true, one checked
            // gives null.
            if (Devices.All(device => device.IsChecked || device.HasError))
            {
                IsAllDevicesChecked = true;
                return;
            }

            if (Devices.All(device => !device.IsChecked))
            {
                IsAllDevicesChecked = false;
                return;
            }

            IsAllDevicesChecked = null;
        }

        private void CheckSelectedDevices(object o)
        {
            Log.Info("ControlEvent - Checking selected devices capable of being added");

            var selectedDevices = SelectedDevices;
            // The first error-free selected device decides the toggle: if it is checked, the whole
            // selection is unchecked, otherwise checked. If every selected device has an error,
            // nothing changes.
            var firstOrDefault = selectedDevices.FirstOrDefault(d => !d.HasError);
            if (firstOrDefault != null)
            {
                ChangeCheckedStateOnDevices(selectedDevices, !firstOrDefault.IsChecked);
                UpdatedIsAllDevicesChecked();
            }
            OnPropertiesChanged(() => DeviceCountText);
        }

        private void CheckAllDevices(object o)
        {
            Log.Info("ControlEvent - Checking all devices capable of being added");
            
            // Devices with errors are filtered out here, so this operation leaves their check
            // state untouched.
            var devices = Devices.Where(device=> !device.HasError);
            // Both false and the mixed null state lead to checking all devices; only true leads to
            // unchecking all.
            if (IsAllDevicesChecked == false || IsAllDevicesChecked == null)
            {
                ChangeCheckedStateOnDevices(devices, true);
            }
            else
            {
                ChangeCheckedStateOnDevices(devices, false);
            }
            UpdatedIsAllDevicesChecked();
            OnPropertiesChanged(() => DeviceCountText);
        }

        private void Device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Bulk changes unsubscribe first, so this runs only for changes made outside
            // ChangeCheckedStateOnDevices, such as a single checkbox click.
            if (e.PropertyName == "IsChecked")
            {
                Log.Info("ControlEvent - Device checked/unchecked, investigate whether to check/uncheck other devices within the selection as well.");

                var device = (DiscoveredAuxDeviceViewModel)sender;

                var selectedDevices = SelectedDevices;
                // If the changed device is part of the selection, every selected device follows
                // its new state, except that devices with errors are set to unchecked.
                if (selectedDevices.Contains(device))
                {
                    ChangeCheckedStateOnDevices(selectedDevices, device.IsChecked);
                }

                UpdatedIsAllDevicesChecked();

                OnPropertiesChanged(() => DeviceCountText);
            }
        }

        protected override bool OnValidate()
        {
            if (CheckedDevices.Any())
            {
                return true;
            }

            // Blocks closing the dialog until at least one device is checked.
            viewService.ShowMessageBox(this, Resources.DeviceSearchDialogViewModel_NoDevicesSelected, Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }

        public string HelpIdentifier { get; private set; }

        /// <summary>
        /// Equality and hashing use SerialNumber alone, and the other DTO fields are ignored; a
        /// null DTO or a null SerialNumber throws.
        /// </summary>
        private class DiscoveredAuxDeviceEquilityComparer : EqualityComparer<DiscoveredAuxiliaryDeviceDto>
        {
            public override bool Equals(DiscoveredAuxiliaryDeviceDto x, DiscoveredAuxiliaryDeviceDto y)
            {
                return x.SerialNumber == y.SerialNumber;
            }

            public override int GetHashCode(DiscoveredAuxiliaryDeviceDto obj)
            {
                return obj.SerialNumber.GetHashCode();
            }
        }
    }
}
