/*
 * Code-behind for the dialog that configures a VirtualIO action, meaning a target device plus a
 * numbered virtual port. On load it fills the device list with devices on the dialog's server
 * whose capabilities mark them as VirtualIO devices, then selects the action's device or else the
 * first one. Port choices come from the VirtualIO cache; when that cache is empty, occupied ports
 * are first fetched from the server behind a progress display, and the cache is filled from the
 * result. Ports are one-based while the port combo box index is zero-based, so every conversion
 * adds or subtracts one. On OK the chosen device and port are written into the action model and
 * recorded in the cache as occupied.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Telemetry;

    using Client.Common;
    using Client.Common.Cache.Devices;
    using Client.Common.Telemetering;
    using Client.Configuration.Rules.RuleHandling.Data.Actions;
    using Client.Configuration.Rules.RuleHandling.Private;
    using Client.Management.Common.Devices;
    using Client.Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling;

    /// <summary>
    ///     Interaction logic for VirtualIOActionDialog.xaml
    /// </summary>
    public partial class VirtualIOActionDialog : ActionDialog
    {
        /// <summary>
        ///     The port list property.
        /// </summary>
        public static readonly DependencyProperty PortListProperty = DependencyProperty.Register(
            "InputPortList",
            typeof(ListCollectionView),
            typeof(VirtualIOActionDialog));

        /// <summary>
        ///     The VirtualIO Action property.
        /// </summary>
        public static readonly DependencyProperty VirtualIOActionProperty = DependencyProperty.Register(
            "VirtualIOAction",
            typeof(VirtualIOActionModel),
            typeof(VirtualIOActionDialog));

        /// <summary>
        ///     The Device list property.
        /// </summary>
        public static readonly DependencyProperty DeviceListProperty = DependencyProperty.Register(
            "DeviceList",
            typeof(ListCollectionView),
            typeof(VirtualIOActionDialog));

        /// <summary>
        /// Source of all devices; the dialog keeps only those on its own server that also appear in
        /// DeviceActionCapabilities.
        /// </summary>
        private readonly IDeviceCacheService deviceCacheService;

        /// <summary>
        /// Used both to fetch occupied ports from the server and to check whether the selected port
        /// is taken.
        /// </summary>
        private readonly IVirtualIOService virtualIOService;

        private readonly IProgressService progressService;

        /// <summary>
        /// Shared record of occupied ports per device; the dialog reads port lists from it and
        /// writes each confirmed choice back into it.
        /// </summary>
        private readonly IVirtualIOCacheService virtualIOCacheService;

        /// <summary>
        /// Decides whether OK replaces a previously occupied port or adds a new one, and whether
        /// OnLoaded seeds the cache with the action's current port.
        /// </summary>
        private bool isEditAction;

        /// <summary>
        /// Port the edited action held when the dialog opened, or -1 for a new action; ExecuteOk
        /// hands it to the cache so the old port can be released when the port changes.
        /// </summary>
        private int occupiedPortOnLoaded;

        /// <summary>
        ///     Initializes a new instance of the <see cref="VirtualIOActionDialog" /> class.
        /// </summary>
        /// <param name="editAction">if true the dialog is clicked with a VirtualIO action to edit.</param>
        public VirtualIOActionDialog(bool editAction)
        {
            // All services come from the service locator before InitializeComponent, so they are
            // available to any handler the XAML wires up.
            this.deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();

            this.virtualIOService = ServiceLocator.Get<IVirtualIOService>();

            this.virtualIOCacheService = ServiceLocator.Get<IVirtualIOCacheService>();

            this.progressService = ServiceLocator.Get<IProgressService>();
            this.isEditAction = editAction;
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public override ActionModel Action
        {
            get => this.VirtualIOAction;

            // A model that is not a VirtualIOActionModel sets the property to null.
            set => this.VirtualIOAction = value as VirtualIOActionModel;
        }

        /// <summary>
        ///     Gets or sets the device list.
        /// </summary>
        public ListCollectionView DeviceList
        {
            get => (ListCollectionView)this.GetValue(DeviceListProperty);

            set => this.SetValue(DeviceListProperty, value);
        }

        /// <summary>
        ///     Gets or sets the Input port list.
        /// </summary>
        public ListCollectionView InputPortList
        {
            get => (ListCollectionView)this.GetValue(PortListProperty);

            set => this.SetValue(PortListProperty, value);
        }

        /// <summary>
        ///     Gets or sets the VirtualIO Action.
        /// </summary>
        public VirtualIOActionModel VirtualIOAction
        {
            get => (VirtualIOActionModel)this.GetValue(VirtualIOActionProperty);

            set => this.SetValue(VirtualIOActionProperty, value);
        }

        /// <summary>
        ///     Gets or sets device action capability DTOs which are used to
        ///     look up the supported actions when clicking the ok button.
        /// </summary>
        public IEnumerable<DeviceActionCapabilitiesDto> DeviceActionCapabilities { get; set; }

        /// <summary>
        /// Bound to the OK command; it runs only when CanExecuteDeviceSelected allows it, so both
        /// combo boxes have a selection here.
        /// </summary>
        private void ExecuteOk(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");
            var virtualIOActionModel = (VirtualIOActionModel)this.Action;
            // Assumes a device is selected; CanExecuteDeviceSelected enables OK only when both
            // combo boxes have a selection.
            var selectedDevice = (DeviceModel)this.ComboBoxVirtualIODeviceList.SelectedItem;

            virtualIOActionModel.DeviceId = selectedDevice.Id;

            // Converts the zero-based combo index to the one-based port number; index 2 becomes
            // port 3.
            var virtualIOPort = this.ComboBoxVirtualIOPortList.SelectedIndex + 1;
            virtualIOActionModel.VirtualIOPort = virtualIOPort;
            // The cache is changed only after the bindings validate, so a rejected entry leaves
            // the recorded occupied ports untouched.
            if (Client.Common.UI.UIHelpers.DataBindingHelper.ValidateAndUpdate(
                this))
            {
                if (this.isEditAction)
                {
                    // Passes the new port together with the port held at load time, so the cache
                    // can move the occupation from the old port to the new one.
                    this.virtualIOCacheService.UpdateOccupiedPort(
                        selectedDevice.Id.Value,
                        this.ComboBoxVirtualIOPortList.SelectedIndex + 1,
                        this.occupiedPortOnLoaded);
                }
                else
                {
                    this.virtualIOCacheService.AddOccupiedPort(selectedDevice.Id.Value, virtualIOPort);
                }

                // Setting DialogResult closes the modal dialog and reports success to the caller.
                this.DialogResult = true;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs first because both port-list paths below read the device combo box's selected
            // item.
            this.PopulateDeviceListOnLoaded();
            // -1 marks that no port was occupied before for a new action; editing assumes the
            // action already has a port and a device.
            this.occupiedPortOnLoaded = this.isEditAction ? this.VirtualIOAction.VirtualIOPort.Value : -1;
            if (this.isEditAction)
            {
                // Tells the cache which port this device held before any change, so the action's
                // own port is known when the list is rebuilt.
                this.virtualIOCacheService.SetInitialDevicePort(
                    this.VirtualIOAction.DeviceId.Value,
                    this.occupiedPortOnLoaded);
            }

            // A fresh cache needs one server round trip; afterwards device switches are served
            // from memory.
            if (this.virtualIOCacheService.IsCacheEmpty())
            {
               // Not awaited, so OnLoaded returns while the fetch runs behind the progress
               // display.
               this.UpdatePortsOnDevicesAsync().CrashOnFaulted();
            }
            else
            {
                this.UpdatePortListFromMemory();
            }
        }

        private void CanExecuteDeviceSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            // A port already reported as occupied cannot be confirmed, whatever device is
            // selected.
            if (this.Action != null && this.ComboBoxVirtualIOPortList.SelectedIndex != -1
                && this.virtualIOService.IsVirtualPortOccupied(this.ComboBoxVirtualIOPortList.SelectedIndex + 1))
            {
                e.CanExecute =  false;
                return;
            }

            e.CanExecute = this.ComboBoxVirtualIODeviceList.SelectedItem != null && this.ComboBoxVirtualIOPortList.SelectedItem != null;
        }

        /// <summary>
        ///     Called when the selected device changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void ComboBoxVirtualIODeviceListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While the device list still has a pending added item, selection changes come from
            // list construction, not the user, and must not rebuild the port list.
            if (this.DeviceList.IsAddingNew)
            {
                return;
            }

            Log.Info("ControlEvent - ComboBoxVirtualIODeviceList selection changed");
            this.UpdatePortListFromMemory();
        }

        /// <summary>
        /// Rebuilds the port choices for the selected device from the cache alone, then restores
        /// the action's port, if it has one, as the selection.
        /// </summary>
        private void UpdatePortListFromMemory()
        {
            var selectedDevice = (DeviceModel)this.ComboBoxVirtualIODeviceList.SelectedItem;
            this.InputPortList = new ListCollectionView(this.virtualIOCacheService
                                                            .GetVirtualPortModelListFromCache(selectedDevice.Id.Value)
                                                            .OrderBy(s => s.Port).ToList());
            // The Port sort stays on the view, so the combo box keeps ascending port order even if
            // items are added later.
            this.InputPortList.SortDescriptions.Add(new SortDescription("Port", ListSortDirection.Ascending));
            this.InputPortList.CommitNew();
            if (this.VirtualIOAction.VirtualIOPort != null)
            {
                // Maps the one-based port back to a zero-based index; port 4 selects index 3.
                this.ComboBoxVirtualIOPortList.SelectedIndex = this.VirtualIOAction.VirtualIOPort - 1 ?? default;
            }
        }

        private void PopulateDeviceListOnLoaded()
        {
            // Starts from an empty view so the device list holds only matching devices and none
            // from an earlier load.
            this.DeviceList = new ListCollectionView(new List<object>());
            var listOfDevices =
                new ListCollectionView(this.deviceCacheService.DeviceList.Where(d => d.ServerId == this.ServerId)
                    .ToList());
            // The outer loop follows capability order, so devices appear in the order of
            // DeviceActionCapabilities; break stops at the first matching device for each
            // capability.
            foreach (var deviceActionCapabilitiesDto in this.DeviceActionCapabilities.Where(c => c.IsVirtualIODevice))
            {
                foreach (var device in listOfDevices)
                {
                    if (device is DeviceModel d && d.Id == deviceActionCapabilitiesDto.DeviceId.Id)
                    {
                        this.DeviceList.AddNewItem(device);
                        break;
                    }
                }
            }

            // Ends the pending add before selecting a device, so IsAddingNew is false and the
            // selection handler can rebuild the port list.
            this.DeviceList.CommitNew();
            this.RefreshDeviceListComboBox();
        }

        /// <summary>
        /// Prefers the device stored in the action, looked up by id on this dialog's server, and
        /// falls back to the first listed device.
        /// </summary>
        private void RefreshDeviceListComboBox()
        {
            DeviceModel selectedDeviceModel = null;
            if (this.VirtualIOAction.DeviceId.HasValue)
            {
                selectedDeviceModel = this.deviceCacheService.FindById(new DeviceId(this.VirtualIOAction.DeviceId, this.ServerId));
            }
            // When the action names no device, or the cache cannot find it, the first listed
            // device is chosen; with an empty list the selection is set to null.
            if (selectedDeviceModel == null && this.DeviceList.Count > 0)
            {
                // Set selected item.
                this.ComboBoxVirtualIODeviceList.SelectedItem = this.DeviceList.GetItemAt(0);
            }
            else
            {
                this.ComboBoxVirtualIODeviceList.SelectedItem = selectedDeviceModel;
            }
            Log.Info("ControlEvent - ComboBoxVirtualIODeviceList selection changed");
        }

        /// <summary>
        /// Loads occupied ports for all devices from the server into the cache, then builds the
        /// port list for the selected device from the cache. Any exception is reported through the
        /// progress model's registered error message.
        /// </summary>
        private async Task UpdatePortsOnDevicesAsync()
        {
            await this.progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                    {
                        model.EnableExceptionHandling = true;
                        model.Title = Properties.Resources.SelectActionsDialog_VirtualIO;
                        model.Message = Properties.Resources.VirtualIO_FetchOccupiedPortsOnDeviceProgressMessage;
                        model.AddErrorMessage<Exception>(Properties.Resources.VirtualIO_FailedToGetOccupiedPortsExceptionMessage);

                        var virtualIOActionModel = (VirtualIOActionModel)this.Action;

                        // Reads the Id property from the combo box's selected value, then matches
                        // it to a capability entry to get that device's id DTO.
                        var selectedDeviceId = PropertyExtensions.GetPropertyValue<int>(
                            this.ComboBoxVirtualIODeviceList.SelectedValue,
                            "Id");

                        IdDto deviceDtoId = this.DeviceActionCapabilities
                            .FirstOrDefault(d => d.DeviceId.Id == selectedDeviceId)?.DeviceId;
                        var occupiedPortsOnAllDevices = await this.virtualIOService.GetOccupiedPortsOnAllDevicesAsync(
                            deviceDtoId,
                            ct);
                        // Filling the cache here means later device changes are served by
                        // UpdatePortListFromMemory without another server call.
                        this.virtualIOCacheService.PopulateCache(occupiedPortsOnAllDevices);

                        // Port models are built from the selected device's occupied ports;
                        // GetVirtualPortModelList receives a list copied from the cache result.
                        var virtualPortModels = this.virtualIOService.GetVirtualPortModelList(
                            new List<int>(this.virtualIOCacheService.GetOccupiedPortsOnDevice(deviceDtoId.Id)));
                        this.InputPortList = new ListCollectionView(virtualPortModels.OrderBy(s => s.Port).ToList());
                        this.InputPortList.SortDescriptions.Add(new SortDescription("Port", ListSortDirection.Ascending));
                        this.InputPortList.CommitNew();

                        if (virtualIOActionModel.VirtualIOPort != null)
                        {
                            // Same one-based to zero-based mapping as in UpdatePortListFromMemory:
                            // port 1 selects index 0.
                            this.ComboBoxVirtualIOPortList.SelectedIndex = virtualIOActionModel.VirtualIOPort - 1 ?? default;
                            Log.Info("ControlEvent - ComboBoxPortList selection changed");
                        }
                    },
                UserInteractionTelemetryResources.AddActionButtonDialog);
        }
    }
}
