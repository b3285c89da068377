/*
 * Backs a device list view. It exposes the device cache's device collection, a filter predicate
 * that picks which devices are shown, a summary text with the shown and selected counts, a
 * progress flag, and the device commands. Every command comes from the command provider and reads
 * the current selection only when it runs; the same instances are then copied onto the commands
 * proxy. Choosing a group (all devices, devices with warnings, or a given set of ids) only
 * replaces the filter and the group name and rebuilds the summary text; collection and selection
 * changes also rebuild it. While the view is loaded, hotkeys run commands on the UI thread, and
 * the filter text is kept in step with the configuration filter service.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using System.Windows.Controls;
using System.Windows;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using System.Windows.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Management.DeviceManagement.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public class DeviceListControlViewModel : ViewModelBase
    {
        private readonly IDeviceCache deviceCache;

        private readonly ICommandManagerService commandManagerService;
        private readonly ICameraManagementHotkeyService cameraManagementHotkeyService;
        private readonly IDispatcherService dispatcherService;
        private readonly Client.Configuration.Tab.IConfigurationFilterService configurationFilterService;

        /// <summary>
        /// Title of the current group for the summary text. Null means all devices, which selects
        /// the untitled summary format.
        /// </summary>
        private string selectedGroupName;

        public DeviceListControlViewModel(bool isCameraNamesColumnVisible, bool isManufacturerColumnVisible, bool isHttpsColumnVisible, bool isDotxColumnVisible, DeviceListCommandsProxy deviceListCommandsProxy, IDeviceCache deviceCache, IDeviceListCommandProvider commandProvider, ICommandManagerService commandManagerService, ICameraManagementHotkeyService cameraManagementHotkeyService, IDispatcherService dispatcherService, Client.Configuration.Tab.IConfigurationFilterService configurationFilterService)
        {
            // These three are used inside the constructor itself, so they are checked before
            // anything else runs.
            Parameter.RequiresNotNull(deviceListCommandsProxy);
            Parameter.RequiresNotNull(deviceCache);
            Parameter.RequiresNotNull(commandProvider);

            this.deviceCache = deviceCache;
            this.commandManagerService = commandManagerService;
            this.cameraManagementHotkeyService = cameraManagementHotkeyService;
            this.dispatcherService = dispatcherService;
            this.configurationFilterService = configurationFilterService;

            IsCameraNamesColumnVisible = isCameraNamesColumnVisible;

            // When the camera names column is not showed, sort by MAC address instead
            SortString = isCameraNamesColumnVisible ? "SortableName" : "MacAddress";

            IsManufacturerColumnVisible = isManufacturerColumnVisible;
            IsHttpsColumnVisible = isHttpsColumnVisible;
            IsDotxColumnVisible = isDotxColumnVisible;

            // Subscribing before reading the current flag means a change that happens in between
            // still reaches ShowProgress.
            this.deviceCache.IsCommunicatingWithAnyServerChanged += IsCommunicatingWithAnyServerChanged;
            ShowProgress = this.deviceCache.IsCommunicatingWithAnyServer;

            // Devices reads through to the cache on every access, so these handlers attach to
            // whatever collection the cache returns.
            Devices.CollectionChanged += OnDeviceCollectionChanged;

            // A selection change only alters the selected count, so only the summary text is
            // rebuilt.
            Devices.SelectedChanged += delegate { UpdateSelectedDevicesText(); };

            // Sets the first filter (every device) and the first summary text.
            // UpdateSelectedDevicesText calls Filter, so the filter must be set before any text
            // update.
            ShowAllDevices();

            CreateCommands(commandProvider, deviceListCommandsProxy);
        }

        /// <summary>
        /// Convenience form: it resolves every service from ServiceLocator and gives the commands a
        /// new DeviceListCommandsProxy that only this instance fills.
        /// </summary>
        public DeviceListControlViewModel(bool isCameraNamesColumnVisible, bool isManufacturerColumnVisible, bool isHttpsColumnVisible, bool isDotxColumnVisible) : this(isCameraNamesColumnVisible, isManufacturerColumnVisible, isHttpsColumnVisible, isDotxColumnVisible, new DeviceListCommandsProxy(), ServiceLocator.Get<IDeviceCache>(), ServiceLocator.Get<IDeviceListCommandProvider>(), ServiceLocator.Get<ICommandManagerService>(), ServiceLocator.Get<ICameraManagementHotkeyService>(), ServiceLocator.Get<IDispatcherService>(), ServiceLocator.Get<Client.Configuration.Tab.IConfigurationFilterService>()) { }

        public ICommand ReplaceDeviceCommand { get; private set; }
        public ICommand IPSettingsCommand { get; private set; }
        public ICommand ReloadCommand { get; private set; }
        public ICommand RestartCommand { get; private set; }
        public ICommand RestoreCommand { get; private set; }
        public ICommand FactoryResetCommand { get; private set; }
        public ICommand SetPasswordCommand { get; private set; }
        public ICommand AddUserCommand { get; private set; }
        public ICommand RemoveUserCommand { get; private set; }
        public ICommand ListUsersCommand { get; private set; }
        public ICommand UpgradeFirmwareCommand { get; private set; }

        /// <summary>
        /// Set only at construction, because SortString is derived from it there and is not
        /// recomputed.
        /// </summary>
        public bool IsCameraNamesColumnVisible { get; private set; }
        public bool IsManufacturerColumnVisible { get; set; }
        public bool IsHttpsColumnVisible { get; set; }
        public bool IsDotxColumnVisible { get; set; }

        public ICommand InstallAcapCommand { get; private set; }
        public ICommand SaveConfigurationCommand { get; private set; }
        public ICommand DeviceConfigurationCommand { get; private set; }
        public ICommand Dot1XSettingsCommand { get; private set; }
        public ICommand CollectDataCommand { get; private set; }
        public ICommand HttpsEnableOrDisableCommand { get; private set; }
        public ICommand ViewCertificatesCommand { get; private set; }
        public ICommand SwitchCommunicationModeToIpCommand { get; set; }
        public ICommand SwitchCommunicationModeToHostnameCommand { get; set; }
        public ICommand ChangeConnectionInformationCommand { get; set; }
        public ICommand ChangeConnectionCredentialsCommand { get; set; }
        public ICommand SetConfigurationAdvancedCommand { get; private set; }

        public string SortString { get; private set; }

        /// <summary>
        /// No copy is kept: the cache's collection is returned each time.
        /// </summary>
        public ObservableDeviceCollection Devices { get { return deviceCache.Devices; } }

        /// <summary>
        /// Same collection as Devices.SelectedItems, so its Count is the selected count shown in
        /// the summary text.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get { return Devices.SelectedItems; } }

        /// <summary>
        /// Predicate that the view applies to list items as objects. ShowDevices replaces it as a
        /// whole whenever the group changes.
        /// </summary>
        public Predicate<object> Filter
        {
            get { return Property(() => Filter); }
            private set { Property(() => Filter, value); }
        }

        /// <summary>
        /// Mirrors deviceCache.IsCommunicatingWithAnyServer, set at construction and on every
        /// change event from the cache.
        /// </summary>
        public bool ShowProgress
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public string SelectedDevicesText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public string FilterText
        {
            get { return Get<string>(); }
            // Besides storing the value, the setter writes through to the configuration filter
            // service, so the service holds the latest text entered here.
            set
            {
                Set(value);
                configurationFilterService.FilterText = value;
            }
        }

        /// <summary>
        /// On load the text is pulled from the service, which may have changed while this view was
        /// unloaded. Assigning FilterText also writes it straight back.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Hotkeys are handled only while the view is loaded; OnUnloaded removes the same
            // handler.
            cameraManagementHotkeyService.HotkeyTriggered += OnHotkeyTriggered;
            FilterText = configurationFilterService.FilterText;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraManagementHotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
            // Pushes the final text to the service once more before the view goes away.
            configurationFilterService.FilterText = FilterText;
        }

   

        /// <summary>
        /// A null group name selects the untitled summary format, and the predicate accepts every
        /// device.
        /// </summary>
        internal void ShowAllDevices()
        {
            ShowDevices(groupName: null, device => true);
        }

        /// <summary>
        /// Shows devices with a current error or a past warning, under the warnings/errors group
        /// title.
        /// </summary>
        internal void ShowDevicesWithWarnings()
        {
            ShowDevices(Resources.Group_WarningsErrors, device => device.HasDeviceError || device.HadDeviceWarnings);
        }

        /// <summary>
        /// Builds the lookup once, so the filter (which runs per item) does two dictionary lookups
        /// instead of scanning deviceIds each time.
        /// </summary>
        internal void ShowDevices(string tagName, IEnumerable<IdDto> deviceIds)
        {
            IDictionary<ServerId, IDictionary<int, int>> devicesOnServer = ToDictionary(deviceIds);
            ShowDevices(tagName, device => IsDeviceInDictionary(device, devicesOnServer));
        }

        /// <summary>
        /// Builds each command from the provider with one shared parameter object, then copies the
        /// same instances onto the proxy, so code holding the proxy runs exactly these commands.
        /// </summary>
        private void CreateCommands(IDeviceListCommandProvider commandProvider, DeviceListCommandsProxy deviceListCommandsProxy)
        {
            // The selection is passed as a delegate, so each command reads Devices.SelectedDevices
            // when it runs, not the selection at construction time.
            var deviceSelectionCommandParameters = new DeviceSelectionCommandParameters(this, () => Devices.SelectedDevices);
            ReplaceDeviceCommand = commandProvider.ProvideReplaceDeviceCommand(deviceSelectionCommandParameters);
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
            Dot1XSettingsCommand = commandProvider.ProvideDot1XEnableOrDisableCommand(deviceSelectionCommandParameters);
            CollectDataCommand = commandProvider.CollectDataCommands(deviceSelectionCommandParameters);
            HttpsEnableOrDisableCommand = commandProvider.ProvideHttpsEnableOrDisableCommand(deviceSelectionCommandParameters);
            ViewCertificatesCommand = commandProvider.ProvideViewCertificatesCommand(deviceSelectionCommandParameters);
            SwitchCommunicationModeToIpCommand = commandProvider.ProvideSwitchCommunicationModeToIpCommand(deviceSelectionCommandParameters);
            SwitchCommunicationModeToHostnameCommand = commandProvider.ProvideSwitchCommunicationModeToHostnameCommand(deviceSelectionCommandParameters);
            ChangeConnectionInformationCommand = commandProvider.ProvideChangeConnectionInformationCommand(deviceSelectionCommandParameters);
            ChangeConnectionCredentialsCommand = commandProvider.ProvideChangeConnectionCredentialsCommand(deviceSelectionCommandParameters);
            SetConfigurationAdvancedCommand = commandProvider.ProvideSetConfigurationAdvancedCommand(deviceSelectionCommandParameters);

            deviceListCommandsProxy.ReplaceDeviceCommand = ReplaceDeviceCommand;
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
            deviceListCommandsProxy.SaveConfigurationCommand = SaveConfigurationCommand;
            deviceListCommandsProxy.DeviceConfigurationCommand = DeviceConfigurationCommand;
            deviceListCommandsProxy.Dot1XSettingsCommand = Dot1XSettingsCommand;
            deviceListCommandsProxy.CollectDataCommand = CollectDataCommand;
            deviceListCommandsProxy.HttpsEnableOrDisableCommand = HttpsEnableOrDisableCommand;
            deviceListCommandsProxy.ViewCertificatesCommand = ViewCertificatesCommand;
            deviceListCommandsProxy.SwitchCommunicationModeToIpCommand = SwitchCommunicationModeToIpCommand;
            deviceListCommandsProxy.SwitchCommunicationModeToHostnameCommand = SwitchCommunicationModeToHostnameCommand;
            deviceListCommandsProxy.ChangeConnectionInformationCommand = ChangeConnectionInformationCommand;
            deviceListCommandsProxy.ChangeConnectionCredentialsCommand = ChangeConnectionCredentialsCommand;
            deviceListCommandsProxy.SetConfigurationAdvancedCommand = SetConfigurationAdvancedCommand;
        }

        /// <summary>
        /// Groups the ids by server. Example: (server 1, id 5), (1, 7), (2, 5) gives {1: {5, 7}, 2:
        /// {5}}, so a device with id 7 on server 2 is not matched.
        /// </summary>
        private static IDictionary<ServerId, IDictionary<int, int>> ToDictionary(IEnumerable<IdDto> deviceIds)
        {
            var devicesOnServer = new Dictionary<ServerId, IDictionary<int, int>>();
            foreach (IdDto deviceId in deviceIds)
            {
                var serverId = (ServerId)deviceId.ServerId;
                if (!devicesOnServer.TryGetValue(serverId, out IDictionary<int, int> deviceIdsOnServer))
                {
                    deviceIdsOnServer = new Dictionary<int, int>();
                    devicesOnServer[serverId] = deviceIdsOnServer;
                }
                // The inner dictionary acts as a set keyed by device id. The value repeats the
                // key, and a duplicate id just overwrites itself.
                deviceIdsOnServer[deviceId.Id] = deviceId.Id;
            }

            return devicesOnServer;
        }

        /// <summary>
        /// A device matches only when its server and its id on that server were both in the given
        /// list. An unknown server stops the check before the inner lookup.
        /// </summary>
        private static bool IsDeviceInDictionary(DeviceViewModel device, IDictionary<ServerId, IDictionary<int, int>> devicesOnServer)
        {
            return devicesOnServer.ContainsKey(device.ServerId) && devicesOnServer[device.ServerId].ContainsKey(device.DeviceId.Id);
        }

        private void ShowDevices(string groupName, Predicate<DeviceViewModel> isDeviceVisible)
        {
            // Must be stored before the text update, because UpdateSelectedDevicesText picks its
            // format from it.
            selectedGroupName = groupName;
            // Wraps the typed predicate for the view's object-based filter. Items are cast with
            // as, so an item that is not a DeviceViewModel reaches the predicate as null.
            Filter = o => isDeviceVisible(o as DeviceViewModel);

            UpdateSelectedDevicesText();
        }

        /// <summary>
        /// Counts shown devices by running Filter over the whole collection on each call. The
        /// selected count is not filtered, so it includes selected devices the filter hides.
        /// Example: 10 devices, 4 matching, 2 selected, with a group name set, formats
        /// Device_SelectedDevicesWithTitle with (name, 4, 2).
        /// </summary>
        private void UpdateSelectedDevicesText()
        {
            if (selectedGroupName != null)
            {
                SelectedDevicesText =
                    Resources.Device_SelectedDevicesWithTitle.FormatUI(selectedGroupName,
                        Devices.Count(device => Filter(device)), Devices.SelectedItems.Count);
            }
            else
            {
                SelectedDevicesText = Resources.Device_SelectedDevices.FormatUI(
                    Devices.Count(device => Filter(device)), Devices.SelectedItems.Count);
            }
        }

        private void IsCommunicatingWithAnyServerChanged(object sender, EventArgs e)
        {
            ShowProgress = deviceCache.IsCommunicatingWithAnyServer;
        }

        private void OnDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedDevicesText();
            // Adding or removing devices can change whether commands can run, so the command
            // manager service is asked to re-query them.
            commandManagerService.InvalidateRequerySuggested();
        }

        private void OnHotkeyTriggered(object sender, Application.Hotkey.HotkeyEventArgs e)
        {
            // Whatever thread raised the event, the command runs on the UI thread through the
            // dispatcher service.
            dispatcherService.DispatchOnUIThread(() => {
                // Each listed hotkey name runs the matching command from DeviceListCommands with a
                // null parameter. The ?. skips a command that is not set, and a name that is not
                // listed does nothing.
                switch(e.Name)
                {
                    case HotkeyName.DeviceAssigIPAddresses:
                        DeviceListCommands.IPSettingsCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRestoreToFactorySettings:
                        DeviceListCommands.FactoryResetCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceConfigure:
                        DeviceListCommands.DeviceConfigurationCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceCreateConfigurationFile:
                        DeviceListCommands.SaveConfigurationCommand?.Execute(null);
                        break;
                    case HotkeyName.DeviceSetPassword:
                        DeviceListCommands.SetPasswordCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceAddUser:
                        DeviceListCommands.AddUserCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRemoveUser:
                        DeviceListCommands.RemoveUserCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceListUsers:
                        DeviceListCommands.ListUsersCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceUpgradeFirmware:
                        DeviceListCommands.UpgradeFirmwareCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceRestart:
                        DeviceListCommands.RestartCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceInstallDeviceApplication:
                        DeviceListCommands.InstallAcapCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceCollectData:
                        DeviceListCommands.CollectDataCommand?.Execute(null);
                        break;

                    case HotkeyName.DeviceReload:
                        DeviceListCommands.ReloadCommand?.Execute(null);
                        break;
                    case HotkeyName.DeviceTag:
                        DeviceListCommands.TagCommand?.Execute(null);
                        break;
                };
            });
        }
    }
}
