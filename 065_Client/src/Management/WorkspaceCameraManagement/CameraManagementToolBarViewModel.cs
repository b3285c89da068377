/*
 * Toolbar view model for camera management. The constructor builds five device commands from
 * injected factories and makes the search and add commands read the selected server only when they
 * need it. It also sets the visibility of the manage-devices buttons. While the toolbar is loaded,
 * it listens to the hotkey service and runs the command that matches each hotkey name, so OnLoaded
 * and OnUnloaded must be called in pairs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Client.Application.ApplicationWindow;
using Client.Application.Hotkey.Settings;
using Client.Application.Workspace;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.CameraManagementTab.Hotkey;
using Client.Management.RestorePoint;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.DeviceReporting;
using Client.Views.Navigation.Hotkey;

namespace Client.Management.WorkspaceCameraManagement
{
    public class CameraManagementToolBarViewModel : ToolBarViewModelBase, ICameraManagementToolBarViewModel
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICameraManagementHotkeyService cameraManagementHotkeyService;

        public CameraManagementToolBarViewModel(
            ISelectedWorkspaceService selectedWorkspaceService, 
            IServerSelectionService serverSelectionService,
            Func<Telvonex.UI.Mvvm.IViewModelBase, IReplaceDeviceCommand> replaceDeviceCommandProvider,
            Func<Telvonex.UI.Mvvm.IViewModelBase, Func<Client.Configuration.Application.Settings.DialogConfiguration.IDialogSettings>, IDeviceReportCommand> deviceReportCommandProvider,
            Func<DeviceSearchCommandParameters, IDeviceSearchCommand> deviceSearchProvider,
            ICameraManagementHotkeyService cameraManagementHotkeyService,
            bool isManageDevicesButtonsVisible)
            : base(selectedWorkspaceService)
        {
            // These two are checked before the constructor uses them.
            Parameter.RequiresNotNull(serverSelectionService);
            Parameter.RequiresNotNull(deviceSearchProvider);

            this.serverSelectionService = serverSelectionService;
            this.cameraManagementHotkeyService = cameraManagementHotkeyService;

            // The lambda reads SelectedServerId when the command runs, so the command follows
            // later server changes rather than keeping the server selected at construction.
            var deviceSearchCommandParameters = new DeviceSearchCommandParameters(this, () => SelectedServerId, false);
            AddDevicesCommand = deviceSearchProvider(deviceSearchCommandParameters);

            var deviceSearchCommandForAutoIPParameters = new DeviceSearchCommandParameters(this, () => SelectedServerId, true);
            // Uses the same factory as AddDevicesCommand and differs only in the true flag passed
            // in the parameters.
            AddDevicesFromIPRangeCommand = deviceSearchProvider(deviceSearchCommandForAutoIPParameters);

            AddDeviceFromAddressCommand = new AddDeviceCommand(this, () => SelectedServerId);

            this.ReplaceCommand = replaceDeviceCommandProvider(this);
            // The settings are passed as a delegate, so they are read when the command asks for
            // them rather than at construction.
            this.DeviceReportCommand = deviceReportCommandProvider(this, () => DeviceListControl.Settings);
            // Set from the constructor flag, and the public setter allows it to be changed later.
            this.ManageDevicesButtonsVisibility = isManageDevicesButtonsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public ICommand AddDevicesCommand { get; }

        public ICommand AddDevicesFromIPRangeCommand { get; }

        public ICommand AddDeviceFromAddressCommand { get; }

        public ICommand ReplaceCommand { get; }

        public ICommand DeviceReportCommand { get; }

        public Visibility ManageDevicesButtonsVisibility
        {
            get { return this.Property(() => ManageDevicesButtonsVisibility); }
            set { this.Property(() => ManageDevicesButtonsVisibility, value); }
        }

        /// <summary>
        /// Reads through to the selection service on each access, with no caching.
        /// </summary>
        private ServerId SelectedServerId => this.serverSelectionService.SelectedServerId;

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Each OnLoaded needs a matching OnUnloaded. Two loads without an unload would
            // subscribe twice and run each hotkey's command twice.
            this.cameraManagementHotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Detaching here stops hotkeys from running commands while the toolbar is unloaded.
            this.cameraManagementHotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
        }

        private void OnHotkeyTriggered(object sender, HotkeyNavigateEventArgs e)
        {
            // Hotkey names not listed below are ignored, and each command is executed with a null
            // parameter.
            switch (e.Name)
            {
                case HotkeyName.DeviceAdd:
                    this.AddDevicesCommand.Execute(null);
                    break;
                case HotkeyName.DeviceAddFromIPRange:
                    this.AddDevicesFromIPRangeCommand.Execute(null);
                    break;
                case HotkeyName.DeviceAddFromAddress:
                    this.AddDeviceFromAddressCommand.Execute(null);
                    break;
                case HotkeyName.DeviceReplace:
                    this.ReplaceCommand.Execute(null);
                    break;
                case HotkeyName.DeviceCreateReport:
                    this.DeviceReportCommand.Execute(null);
                    break;
            }
        }
    }
}
