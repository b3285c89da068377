/*
 * View model for the device management toolbar. It creates the add, add-from-IP-range,
 * add-from-address, replace and report commands, exposes whether the device management buttons are
 * shown, and lets hotkeys run the same commands. Commands that need a server receive a delegate
 * rather than a value, so they read the server currently selected in the server selection service
 * when they execute. Hotkey handling is active only between OnLoaded and OnUnloaded, where the
 * handler is attached and detached.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.DeviceManagement.Hotkey;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceReporting;
using Client.Management.RestorePoint;

namespace Client.Management.DeviceManagement.Private
{
    class CameraManagementToolBarViewModel : ViewModelBase, ICameraManagementToolBarViewModel
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICameraManagementHotkeyService cameraManagementHotkeyService;

        public CameraManagementToolBarViewModel(
            IServerSelectionService serverSelectionService,
            Func<IViewModelBase, IReplaceDeviceCommand> replaceDeviceCommandProvider,
            Func<IViewModelBase, Func<IDialogSettings>, IDeviceReportCommand> deviceReportCommandProvider,
            Func<DeviceSearchCommandParameters, IDeviceSearchCommand> deviceSearchProvider,
            ICameraManagementHotkeyService cameraManagementHotkeyService,
            bool isManageDevicesButtonsVisible)
        {
            Parameter.RequiresNotNull(serverSelectionService);
            Parameter.RequiresNotNull(deviceSearchProvider);

            this.serverSelectionService = serverSelectionService;
            this.cameraManagementHotkeyService = cameraManagementHotkeyService;
            // Both search commands come from the same provider and differ only in the third
            // parameter; true gives the IP-range variant that the DeviceAddFromIPRange hotkey
            // triggers.
            var deviceSearchSettings =
                new DeviceSearchCommandParameters(this, () => this.SelectedServerId, false);
            AddDevicesCommand = deviceSearchProvider(deviceSearchSettings);
            var deviceSearchIpRangeSettings =
                new DeviceSearchCommandParameters(this, () => this.SelectedServerId, true);
            AddDevicesFromIPRangeCommand = deviceSearchProvider(deviceSearchIpRangeSettings);
            // This command is built directly rather than through a provider, but it reads the
            // selected server through the same lazy delegate.
            AddDeviceFromAddressCommand = new AddDeviceCommand(this, () => this.SelectedServerId);
            ReplaceCommand = replaceDeviceCommandProvider(this);
            // The report command gets a delegate for the settings, so it reads
            // DeviceListControl.Settings when it runs rather than at construction.
            DeviceReportCommand = deviceReportCommandProvider(this, () => DeviceListControl.Settings);
            // Collapsed, unlike Hidden, also frees the layout space the buttons would take.
            ManageDevicesButtonsVisibility = isManageDevicesButtonsVisible
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public ICommand AddDevicesCommand { get; }
        public ICommand AddDevicesFromIPRangeCommand { get; }
        public ICommand AddDeviceFromAddressCommand { get; }
        public ICommand ReplaceCommand { get; }
        public ICommand DeviceReportCommand { get; }

        public Visibility ManageDevicesButtonsVisibility
        {
            get { return Property(() => ManageDevicesButtonsVisibility); }
            set { Property(() => ManageDevicesButtonsVisibility, value); }
        }

        /// <summary>
        /// Read on each access, so it always reflects the service's current selection.
        /// </summary>
        private ServerId SelectedServerId => serverSelectionService.SelectedServerId;

        #region Overrides of ViewModelBase

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscribing here and removing the handler in OnUnloaded keeps one handler per load.
            // Repeated loads then do not run commands twice, and the service drops its reference
            // to this view model after unload.
            cameraManagementHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraManagementHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        #endregion

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Unlisted hotkey names are ignored; matched ones call Execute directly with a null
            // parameter.
            switch (e.Name)
            {
                case Client.Application.Hotkey.Settings.HotkeyName.DeviceAdd:
                    AddDevicesCommand.Execute(null);
                    break;
                case Client.Application.Hotkey.Settings.HotkeyName.DeviceAddFromIPRange:
                    AddDevicesFromIPRangeCommand.Execute(null);
                    break;
                case Client.Application.Hotkey.Settings.HotkeyName.DeviceAddFromAddress:
                    AddDeviceFromAddressCommand.Execute(null);
                    break;
                case Client.Application.Hotkey.Settings.HotkeyName.DeviceReplace:
                    ReplaceCommand.Execute(null);
                    break;
                case Client.Application.Hotkey.Settings.HotkeyName.DeviceCreateReport:
                    DeviceReportCommand.Execute(null);
                    break;
            }
        }
    }
}
