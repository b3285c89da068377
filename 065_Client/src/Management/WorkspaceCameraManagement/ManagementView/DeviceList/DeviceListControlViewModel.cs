using CA.Core.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using Client.Application.Hotkey.Settings;
using Client.Management.CameraManagementTab.Hotkey;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using Client.Views.Navigation.Hotkey;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    /// <summary>
    /// Device list control viewmodel
    /// </summary>
    public class DeviceListControlViewModel : ViewModelBase
    {
        private readonly IDeviceCache deviceCache;
        private readonly ICommandManagerService commandManagerService;
        private readonly ICameraManagementHotkeyService cameraManagementHotkeyService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// View model for device list.
        /// </summary>
        /// <param name="isCameraNamesColumnVisible">True: column shown. False: column hidden.</param>
        /// <param name="isManufacturerColumnVisible">True if Manufacturer column should be visible. False if not.</param>
        /// <param name="isHttpsColumnVisible">True if HTTPS column should be visible. False if not.</param>
        /// <param name="isDotxColumnVisible">True if 8021x column should be visible. False if not.</param>
        /// <param name="isSecurityMenuVisible">True if the Security menu should be visible. False if not.</param>
        /// <param name="isBackupRestoreEnabled">True if the device supports backup and restore functionality..</param>
        public DeviceListControlViewModel(bool isCameraNamesColumnVisible, bool isManufacturerColumnVisible, bool isHttpsColumnVisible, bool isDotxColumnVisible, bool isSecurityMenuVisible, bool isBackupRestoreEnabled)
            : this(isCameraNamesColumnVisible, isManufacturerColumnVisible, isHttpsColumnVisible, isDotxColumnVisible, isSecurityMenuVisible, isBackupRestoreEnabled, new DeviceListCommandsProxy(), ServiceLocator.Get<IDeviceCache>(), ServiceLocator.Get<IDeviceListCommandProvider>(), ServiceLocator.Get<ICommandManagerService>(), ServiceLocator.Get<ICameraManagementHotkeyService>(), ServiceLocator.Get<IDispatcherService>())
        {
        }
       
        /// <summary>
        /// View model for device list.
        /// </summary>
        /// <param name="isCameraNamesColumnVisible">True: column shown. False: column hidden.</param>
        /// <param name="isManufacturerColumnVisible">True if Manufacturer column should be visible. False if not.</param>
        /// <param name="isHttpsColumnVisible">True if HTTPS column should be visible. False if not.</param>
        /// <param name="isDotxColumnVisible">True if 8021x column should be visible. False if not.</param>
        /// <param name="isSecurityMenuVisible">True if the Security menu should be visible. False if not.</param>
        /// <param name="isBackupRestoreEnabled">True if the device supports backup and restore functionality.</param>
        public DeviceListControlViewModel(bool isCameraNamesColumnVisible, bool isManufacturerColumnVisible, bool isHttpsColumnVisible, bool isDotxColumnVisible, bool isSecurityMenuVisible, bool isBackupRestoreEnabled, DeviceListCommandsProxy deviceListCommandsProxy, IDeviceCache deviceCache, IDeviceListCommandProvider commandProvider, ICommandManagerService commandManagerService, ICameraManagementHotkeyService cameraManagementHotkeyService,
            IDispatcherService dispatcherService)
        {
            // Only these three arguments are checked. The remaining services are used later
            // without a null check: the hotkey service on load, the dispatcher on a hotkey, and
            // the command manager on collection changes.
            Parameter.RequiresNotNull(deviceListCommandsProxy);
            Parameter.RequiresNotNull(deviceCache);
            Parameter.RequiresNotNull(commandProvider);

            this.deviceCache = deviceCache;
            this.commandManagerService = commandManagerService;
            this.cameraManagementHotkeyService = cameraManagementHotkeyService;
            this.dispatcherService = dispatcherService;

            IsCameraNamesColumnVisible = isCameraNamesColumnVisible;
            // Sorts by name when the camera names column is shown, and by MAC address otherwise,
            // so the sort key always refers to data that is shown.
            SortString = isCameraNamesColumnVisible ? "SortableName" : "MacAddress";
            IsManufacturerColumnVisible = isManufacturerColumnVisible;
            IsHttpsColumnVisible = isHttpsColumnVisible;
            IsDotxColumnVisible = isDotxColumnVisible;
            IsSecurityMenuVisible = isSecurityMenuVisible;

            // Subscribes before reading the current state, so that a change between the two steps
            // is not missed. The visibility is then set from the current value because the event
            // reports only later changes.
            this.deviceCache.IsCommunicatingWithAnyServerChanged += IsCommunicatingWithAnyServerChanged;
            ProgressVisibility = deviceCache.IsCommunicatingWithAnyServer
                ? Visibility.Visible
                : Visibility.Collapsed;

            // These handlers are attached before ShowAllDevices, so that the filter and the
            // selected text are in place before the commands are created.
            Devices.CollectionChanged += OnDeviceCollectionChanged;
            
            // The selected count in the text depends on the selection, so it is rebuilt whenever
            // the selection changes.
            Devices.SelectedChanged += (sender, e) => UpdateSelectedDevicesText();
            
            // Sets the initial filter. Filter and SelectedDevicesText have no value until this
            // runs.
            ShowAllDevices();

            CreateCommands(commandProvider, deviceListCommandsProxy, isBackupRestoreEnabled, isSecurityMenuVisible);
        }

        /// <summary>
        /// Command for change DateTime
        /// </summary>
        public ICommand DateTimeCommand { get; private set; }

        /// <summary>
        /// Command for change or refresh IP-settings
        /// </summary>
        public ICommand IPSettingsCommand { get; private set; }

        /// <summary>
        /// Command for reload
        /// </summary>
        public ICommand ReloadCommand { get; private set; }

        /// <summary>
        /// Command for restart device
        /// </summary>
        public ICommand RestartCommand { get; private set; }

        /// <summary>
        /// Command for restore device to previus saved configuration
        /// </summary>
        public ICommand RestoreCommand { get; private set; }

        /// <summary>
        /// Command for reset device to factory
        /// </summary>
        public ICommand FactoryResetCommand { get; private set; }

        /// <summary>
        /// Command for set device password
        /// </summary>
        public ICommand SetPasswordCommand { get; private set; }

        /// <summary>
        /// Command for add user to device
        /// </summary>
        public ICommand AddUserCommand { get; private set; }

        /// <summary>
        /// Command for remove user from device
        /// </summary>
        public ICommand RemoveUserCommand { get; private set; }

        /// <summary>
        /// Command for list users
        /// </summary>
        public ICommand ListUsersCommand { get; private set; }

        /// <summary>
        /// Command for upgrade device firmware
        /// </summary>
        public ICommand UpgradeFirmwareCommand { get; private set; }

        /// <summary>
        /// True if the Camera names column is visible.
        /// </summary>
        public bool IsCameraNamesColumnVisible { get; private set; }

        /// <summary>
        /// True if the Manufacturer column should be visible.
        /// </summary>
        public bool IsManufacturerColumnVisible { get; set; }

        /// <summary>
        /// True if the Https column should be visible.
        /// </summary>
        public bool IsHttpsColumnVisible { get; set; }

        /// <summary>
        /// True if the 802x column should be visible.
        /// </summary>
        public bool IsDotxColumnVisible { get; set; }

        /// <summary>
        /// True if the Security menu should be visible.
        /// </summary>
        public bool IsSecurityMenuVisible { get; set; }

        #region Commands

        /// <summary>
        /// Command for installing a camera application on the selected devices.
        /// </summary>
        public ICommand InstallAcapCommand { get; private set; }

        /// <summary>
        /// Command for creating a restore point. It is null unless backup and restore is enabled.
        /// </summary>
        public ICommand CreateRestorePointCommand { get; private set; }

        /// <summary>
        /// Command for reporting the selected devices' information.
        /// </summary>
        public ICommand DeviceReportingCommand { get; private set; }

        /// <summary>
        /// Command for saving the configuration of the selected devices to a file.
        /// </summary>
        public ICommand SaveConfigurationCommand { get; private set; }

        /// <summary>
        /// Command for configuring the selected devices.
        /// </summary>
        public ICommand DeviceConfigurationCommand { get; private set; }

        /// <summary>
        /// Command for the certificate inventory. It is null unless the Security menu is shown.
        /// </summary>
        public ICommand CertificateInventoryCommand { get; private set; }

        /// <summary>
        /// Command for choosing the profile of the certificate authority to use for choosing a digital certificate.
        /// </summary>
        public ICommand Dot1XSettingsCommand { get; private set; }

        /// <summary>
        /// Command that starts the workflow for installing either a CA signed or a self-signed client certificate or chain.
        /// </summary>
        public ICommand InstallCSCertificatesCommand { get; private set; }

        /// <summary>
        /// Command for deleting a client certificate or chain.
        /// </summary>
        public ICommand DeleteCertificatesCommand { get; private set; }

        /// <summary>
        /// Command for collecting data for devices.
        /// </summary>
        public ICommand CollectDataCommand { get; private set; }

        /// <summary>
        /// Command for enabling HTTPS on devices.
        /// </summary>
        public ICommand HttpsEnableCommand { get; private set; }

        #endregion

        /// <summary>
        /// Sorting value
        /// </summary>
        public string SortString { get; private set; }

        /// <summary>
        /// Collection of devices
        /// </summary>
        public ObservableDeviceCollection Devices
        {
            // The list is the shared collection owned by the device cache and is not a copy.
            // Changes to it are seen by every user of the cache.
            get { return deviceCache.Devices; }
        }

        /// <summary>
        /// Collection of selected devices
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get
            {
                // The selection belongs to the shared device collection, so it is the same
                // selection wherever that collection is shown.
                return Devices.SelectedItems;
            }
        }

        /// <summary>
        /// Filter function for devices
        /// </summary>
        public Predicate<object> Filter
        {
            // Uses the base class property store so that setting a new predicate raises a change
            // notification and the view filters again.
            get { return Property(() => Filter); }
            private set { Property(() => Filter, value); }
        }

        /// <summary>
        /// Specifies whether the spinner activity is visible while connecting camera
        /// </summary>
        public Visibility ProgressVisibility
        {
            get { return Get<Visibility>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Text showing how many devices pass the filter and how many are selected, with the group
        /// name when one is set.
        /// </summary>
        public string SelectedDevicesText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Registers for hotkey events.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is attached only while the view is loaded, so hotkeys do not act on a
            // list that is not shown. OnUnloaded removes it again.
            cameraManagementHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        /// <summary>
        /// Unregisters from hotkey events.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Removes the handler attached in OnLoaded, so that loading the view again does not
            // attach it twice and run each hotkey command twice.
            cameraManagementHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        internal void ShowAllDevices()
        {
            // Null group name together with an always-true predicate shows every device with the
            // text format that has no title.
            ShowDevices(null, d => true);
        }

        internal void ShowDevicesWithWarnings()
        {
            // A device is shown if it has an error now or has had warnings.
            ShowDevices(Resources.Group_WarningsErrors, device => device.HasDeviceError || device.HadDeviceWarnings);
        }

        /// <summary>
        /// Shows only the devices whose server and id appear in deviceIds, under the given group
        /// name. The ids are copied into a map once, so the filter does not enumerate deviceIds
        /// again.
        /// </summary>
        internal void ShowDevices(string tagName, IEnumerable<IdDto> deviceIds)
        {
            var devicesOnServer = ToDictionary(deviceIds);
            ShowDevices(tagName, device => IsDeviceInDictionary(device, devicesOnServer));
        }

        /// <summary>
        /// Every command receives the same parameter object, which reads Devices.SelectedDevices
        /// when it is asked. Commands therefore act on the selection at the time they run, not at
        /// the time they were created.
        /// </summary>
        private void CreateCommands(IDeviceListCommandProvider commandProvider, DeviceListCommandsProxy deviceListCommandsProxy, bool isBackupRestoreEnabled, bool isSecurityMenuVisible)
        {
            var deviceSelectionCommandParameters = new DeviceSelectionCommandParameters(this, () => Devices.SelectedDevices);

            DateTimeCommand = commandProvider.ProvideDateTimeCommand(deviceSelectionCommandParameters);
            IPSettingsCommand = commandProvider.ProvideAssignIPCommand(deviceSelectionCommandParameters);
            ReloadCommand = commandProvider.ProvideReloadCommand(deviceSelectionCommandParameters);
            RestartCommand = commandProvider.ProvideRestartCommand(deviceSelectionCommandParameters);
            FactoryResetCommand = commandProvider.ProvideFactoryResetCommand(deviceSelectionCommandParameters);
            SetPasswordCommand = commandProvider.ProvideSetPasswordCommand(deviceSelectionCommandParameters);
            AddUserCommand = commandProvider.ProvideAddUserCommand(deviceSelectionCommandParameters);
            RemoveUserCommand = commandProvider.ProvideRemoveUserCommand(deviceSelectionCommandParameters);
            ListUsersCommand = commandProvider.ProvideListUsersCommand(deviceSelectionCommandParameters);
            UpgradeFirmwareCommand = commandProvider.ProvideUpgradeCommand(deviceSelectionCommandParameters);
            InstallAcapCommand = commandProvider.ProvideInstallApplicationCommand(deviceSelectionCommandParameters);
            SaveConfigurationCommand = commandProvider.ProvideSaveConfigurationCommand(deviceSelectionCommandParameters);
            DeviceConfigurationCommand = commandProvider.ProvideDeviceConfigurationCommand(deviceSelectionCommandParameters);
            Dot1XSettingsCommand = commandProvider.ProvideDot1XSettingsCommand(deviceSelectionCommandParameters);
            InstallCSCertificatesCommand = commandProvider.ProvideInstallCSCertificatesCommand(deviceSelectionCommandParameters);
            DeleteCertificatesCommand = commandProvider.ProvideDeleteCertificatesCommand(deviceSelectionCommandParameters);
            CollectDataCommand = commandProvider.CollectDataCommands(deviceSelectionCommandParameters);
            HttpsEnableCommand = commandProvider.ProvideHttpsEnableCommand(deviceSelectionCommandParameters);

            // Restore point and restore commands exist only when backup and restore is enabled.
            // Otherwise they stay null, and null is also what gets stored in the proxy below.
            if (isBackupRestoreEnabled)
            {
                CreateRestorePointCommand = commandProvider.ProvideCreateRestorePointCommand(deviceSelectionCommandParameters);
                RestoreCommand = commandProvider.ProvideRestoreCommand(deviceSelectionCommandParameters);
                // Devices with backup and restore save the Acm Factory Reset Command.
                deviceListCommandsProxy.AcmFactoryResetCommand = FactoryResetCommand;
            }
            else
            {
                // Acs device commands.
                deviceListCommandsProxy.AcsFactoryResetCommand = FactoryResetCommand;
            }

            // The certificate inventory command is created only when the Security menu is shown.
            // Otherwise it stays null.
            if (isSecurityMenuVisible)
            {
                CertificateInventoryCommand = commandProvider.ProvideCertificateInventoryCommand(deviceSelectionCommandParameters);
                deviceListCommandsProxy.CertificateInventoryCommand = CertificateInventoryCommand;
                deviceListCommandsProxy.CombinedSettingsCommand = commandProvider.ProvideCombinedSettingsCommand(deviceSelectionCommandParameters);
            }

            // save the commands so that the access control can since available in the menu bar.
            deviceListCommandsProxy.DateTimeCommand = DateTimeCommand;
            // These proxy assignments run after all commands are created, so that the stored
            // values are the final ones, null where a command was not created.
            deviceListCommandsProxy.IPSettingsCommand = IPSettingsCommand;
            deviceListCommandsProxy.ReloadCommand = ReloadCommand;
            deviceListCommandsProxy.RestartCommand = RestartCommand;
            deviceListCommandsProxy.FactoryResetCommand = FactoryResetCommand;
            deviceListCommandsProxy.SetPasswordCommand = SetPasswordCommand;
            deviceListCommandsProxy.AddUserCommand = AddUserCommand;
            deviceListCommandsProxy.RemoveUserCommand = RemoveUserCommand;
            deviceListCommandsProxy.ListUsersCommand = ListUsersCommand;
            deviceListCommandsProxy.UpgradeFirmwareCommand = UpgradeFirmwareCommand;
            deviceListCommandsProxy.InstallAcapCommand = InstallAcapCommand;
            deviceListCommandsProxy.CreateRestorePointCommand = CreateRestorePointCommand;
            deviceListCommandsProxy.SaveConfigurationCommand = SaveConfigurationCommand;
            deviceListCommandsProxy.DeviceConfigurationCommand = DeviceConfigurationCommand;
            deviceListCommandsProxy.RestoreCommand = RestoreCommand;
            deviceListCommandsProxy.Dot1XSettingsCommand = Dot1XSettingsCommand;
            deviceListCommandsProxy.InstallCSCertificatesCommand = InstallCSCertificatesCommand;
            deviceListCommandsProxy.DeleteCertificatesCommand = DeleteCertificatesCommand;
            deviceListCommandsProxy.CollectDataCommand = CollectDataCommand;
            deviceListCommandsProxy.HttpsEnableCommand = HttpsEnableCommand;
        }

        /// <summary>
        /// Groups device ids by server so that a lookup costs two hash checks instead of a scan of
        /// the id list. Duplicate ids on the same server collapse into one entry. An empty input
        /// gives an empty map, which hides every device. The value is the same as the key and only
        /// serves as a set.
        /// </summary>
        private static IDictionary<ServerId, IDictionary<int, int>> ToDictionary(IEnumerable<IdDto> deviceIds)
        {
            Dictionary<ServerId, IDictionary<int, int>> deviceIdMap = new Dictionary<ServerId, IDictionary<int, int>>();
            foreach (IdDto d in deviceIds)
            {
                // The raw server id from the transfer object is cast to ServerId so that it can be
                // compared with DeviceViewModel.ServerId in IsDeviceInDictionary.
                ServerId serverId = (ServerId)d.ServerId;
                if (!deviceIdMap.ContainsKey(serverId))
                {
                    deviceIdMap[serverId] = new Dictionary<int, int>();
                }

                deviceIdMap[serverId][d.Id] = d.Id;
            }

            return deviceIdMap;
        }

        private static bool IsDeviceInDictionary(DeviceViewModel device, IDictionary<ServerId, IDictionary<int, int>> devicesOnServer)
        {
            // Both the server and the device id must match. The same numeric id on another server
            // does not count as a match.
            return devicesOnServer.ContainsKey(device.ServerId) && devicesOnServer[device.ServerId].ContainsKey(device.DeviceId.Id);
        }

        /// <summary>
        /// Applies a filter that defines which devices are shown.
        /// </summary>
        /// <param name="isDeviceVisible">A predicate that defines which devices are visible.</param>
        private void ShowDevices(string groupName, Predicate<DeviceViewModel> isDeviceVisible)
        {
            // The group name is stored before the filter is replaced so that the text update below
            // reads the matching name. Null means no group title is shown.
            selectedGroupName = groupName;
            // The filter takes plain objects from the view, so anything that is not a
            // DeviceViewModel reaches the predicate as null. Predicates must handle null input or
            // only be used with device items.
            Filter = o => isDeviceVisible(o as DeviceViewModel);

            // Must update this since the filter changed.
            UpdateSelectedDevicesText();
        }

        private string selectedGroupName;

        private void UpdateSelectedDevicesText()
        {
            // A null group name chooses the text format without a title. ShowAllDevices passes
            // null, while the warnings view and server views pass a name.
            if (selectedGroupName == null)
            {
                // Counts only devices that pass the current filter, while the selected count
                // covers all selected items. With 10 devices, 4 passing the filter and 2 selected,
                // the text is built from 4 and 2.
                SelectedDevicesText = Resources.Device_SelectedDevices.FormatUI(Devices.Count(device => Filter(device)), Devices.SelectedItems.Count);
            }
            else
            {
                SelectedDevicesText = Resources.Device_SelectedDevicesWithTitle.FormatUI(selectedGroupName, Devices.Count(device => Filter(device)), Devices.SelectedItems.Count);
            }
        }
       
        /// <summary>
        /// Keeps the busy indicator in step with the device cache. It is visible while any server
        /// is being contacted.
        /// </summary>
        private void IsCommunicatingWithAnyServerChanged(object sender, EventArgs e)
        {
            ProgressVisibility = deviceCache.IsCommunicatingWithAnyServer
                                     ? Visibility.Visible
                                     : Visibility.Collapsed;
        }

        private void OnDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The listed count changes when devices are added or removed, so the text is rebuilt
            // here.
            UpdateSelectedDevicesText();

            // Invalidate query suggested so that the menu items are properly enabled/disabled.
            commandManagerService.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Runs the command that matches the hotkey name on the UI thread, because the hotkey event
        /// may be raised from elsewhere and the commands touch bound state. Every call uses a null
        /// check, so a hotkey for a command that was never created (for example restore when backup
        /// and restore is off) does nothing. Names not listed in the switch are ignored.
        /// </summary>
        private void OnHotkeyTriggered(object sender, HotkeyNavigateEventArgs e)
        {
            // A hotkey command already seems to be enabled when focus is set somewhere in the app (instead of the button), hence no need to check enabled.
            // explicitly.
            dispatcherService.DispatchOnUIThread(() =>
            {
                switch (e.Name)
                {
                    case HotkeyName.DeviceAssigIPAddresses: DeviceListCommands.IPSettingsCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceCreateRestorePoint: DeviceListCommands.CreateRestorePointCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRestoreToPreviousTime: DeviceListCommands.RestoreCommand?.Execute(null);
                        break;

                    // Factory reset comes in two forms: the Acs command, stored when backup and
                    // restore is off, and the Acm command, stored when it is on. The Acs form is
                    // tried first and the Acm form is used only when no Acs form is set.
                    case HotkeyName.DeviceRestoreToFactorySettings:
                        if (DeviceListCommands.AcsFactoryResetCommand != null)
                        {
                            DeviceListCommands.AcsFactoryResetCommand.Execute(null);
                        }
                        else
                        {
                            DeviceListCommands.AcmFactoryResetCommand?.Execute(null);
                        }
                        break;

                    case HotkeyName.DeviceConfigure: DeviceListCommands.DeviceConfigurationCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceCreateConfigurationFile: DeviceListCommands.SaveConfigurationCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceSetPassword: DeviceListCommands.SetPasswordCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceAddUser: DeviceListCommands.AddUserCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRemoveUser: DeviceListCommands.RemoveUserCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceListUsers: DeviceListCommands.ListUsersCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceUpgradeFirmware: DeviceListCommands.UpgradeFirmwareCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceSetDateAndTime: DeviceListCommands.DateTimeCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRestart: DeviceListCommands.RestartCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceInstallCameraApplication: DeviceListCommands.InstallAcapCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceCollectData: DeviceListCommands.CollectDataCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceReload: DeviceListCommands.ReloadCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceEnterAddress: DeviceListCommands.EditDevicesEndpointCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceEnterCredentials: DeviceListCommands.EditCredentialsCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceTag: DeviceListCommands.TagCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRemove: DeviceListCommands.RemoveCommand?.Execute(null);
                        break;
                }
            });
        }
    }
}
