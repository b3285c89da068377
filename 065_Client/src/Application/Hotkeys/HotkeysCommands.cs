/*
 * Opens the hotkey dialogs and moves hotkeys between them and the stored settings, which keep each
 * HotkeyDO under its KeyPattern.PatternId. The configuration and edit dialogs work on clones, and
 * the stored values change only after a dialog returns true. A confirmed configuration replaces
 * every stored hotkey of one device, while a confirmed edit copies back only the key pattern. The
 * list dialog's rows group stored hotkeys by workspace and merge the hotkeys of one function and
 * parameter into one row. Rows for the selected server's cameras and views are added after them.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.DependencyInjection;

    using Client.Application.Hotkeys.Private;
    using Client.Application.Hotkeys.Private.Data;
    using Client.Application.Hotkeys.Private.UI;
    using Client.Application.Hotkeys.Settings;
    using Client.Application.Settings;
    using Client.Common.Cache;
    using Client.Common.Cameras.Process;
    using Client.Configuration.Application.Settings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.Common;

    /// <summary>
    /// Defines the hotkeys commands.
    /// </summary>
    public static class HotkeysCommands
    {
        #region Static Fields

        /// <summary>
        /// Resolved once, when the class is first used, and shared by every method here; the other
        /// services are looked up on each call.
        /// </summary>
        private static readonly IHotkeyClientSettings HotkeyClientSettings =
            ServiceResolver.Resolve<IHotkeyClientSettings>();

        /// <summary>
        /// Keeps the last opened list dialog, so a second request brings that dialog forward
        /// instead of opening another.
        /// </summary>
        private static HotkeyListDialog listDialog;

        #endregion

        #region Public Methods and Operators

        public static void ShowHotkeysListDialog(Window owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // A closed dialog is no longer visible, so it is replaced by a new one with freshly
            // built rows. A dialog that is still open keeps the rows it was given when it opened.
            if (listDialog == null || !listDialog.IsVisible)
            {
                listDialog = new HotkeyListDialog { Owner = owner, Hotkeys = CreateHotkeyDisplayCollection() };
                var userSettings = ServiceResolver.Resolve<IGeneralUserSettings>();
                WindowConfiguration.SetToWindow(listDialog, userSettings.HotkeysWindowConfiguration);
                listDialog.Show();
                // The saved size and position are applied before Show, and the state is then set
                // to Normal so the dialog never opens minimised or maximised.
                listDialog.WindowState = WindowState.Normal;
                // When the dialog closes, its window configuration is saved back. If GetFromWindow
                // returns null, the previous setting is kept.
                listDialog.Closing +=
                    (a, b) =>
                    userSettings.HotkeysWindowConfiguration =
                    WindowConfiguration.GetFromWindow(listDialog) ?? userSettings.HotkeysWindowConfiguration;
            }
            else
            {
                listDialog.WindowState = WindowState.Normal;
                listDialog.Focus();
            }
        }

        public static void ShowHotkeyDeviceSelection(Window owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            new HotkeyDeviceSelectionDialog { Owner = owner }.ShowDialog();
        }

        /// <summary>
        /// Opens the configuration window for the <see cref="HotkeyDO"/> collection.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="deviceType">
        /// The device to modify the settings for.
        /// </param>
        public static void ShowHotkeyConfigurationDialog(Window owner, HotkeyDeviceType deviceType)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // The dialog gets clones of the stored hotkeys for this device, so changes made in a
            // cancelled dialog never reach the settings.
            var configurationDialog = new HotkeyConfigurationDialog
                                          {
                                              DeviceType = deviceType,
                                              Hotkeys = GetHotkeys(deviceType),
                                              Owner = owner
                                          };
            // The stored hotkeys are replaced only when the dialog was confirmed.
            if (configurationDialog.ShowDialog() == true)
            {
                // All stored hotkeys of this device are removed first and the dialog's list is
                // added afterwards, so a hotkey deleted in the dialog is gone from the settings.
                RemoveHotkeys(deviceType);
                foreach (var hotkey in configurationDialog.Hotkeys)
                {
                    // Entries are keyed by PatternId. If two hotkeys share one pattern and
                    // workspace, the first in the dialog's list is kept and the later ones are
                    // dropped. A PatternId still used by another device's hotkey keeps that other
                    // hotkey.
                    if (!HotkeyClientSettings.Hotkeys.ContainsKey(hotkey.KeyPattern.PatternId))
                    {
                        HotkeyClientSettings.Hotkeys.Add(hotkey.KeyPattern.PatternId, hotkey);
                    }
                }
            }
        }

        public static void ShowAddHotkeyDialog(
            Window owner, HotkeyDeviceType deviceType, ObservableCollection<HotkeyDO> hotkeys)
        {
            // Only functions for this device or for any device are offered. The workspace list
            // holds the distinct workspaces of those functions, in the order they first appear.
            var hotkeyFunctions =
                ServiceLocator.Get<IHotkeyFunctionsService>().HotkeyFunctions.Where(
                    function => function.Device == HotkeyDeviceType.Any || function.Device == deviceType);
            var dialog =
                new AddHotkeyDialog(
                    ServiceLocator.Get<IKeyPatternHandler>(),
                    ServiceLocator.Get<IHotkeyClientSettings>(),
                    ServiceLocator.Get<IHotkeyKeyboardHandler>())
                    {
                        Owner = owner,
                        Hotkey = new HotkeyDO { DeviceType = deviceType, KeyPattern = new KeyPatternDO() },
                        Hotkeys = hotkeys,
                        IsKeyboardDevice = deviceType == HotkeyDeviceType.Keyboard,
                        IsJoystickDevice = deviceType == HotkeyDeviceType.Joystick,
                        IsJogShuttleDevice = deviceType == HotkeyDeviceType.JogShuttle,
                        IsKeypadDevice = deviceType == HotkeyDeviceType.Keypad,
                        Workspaces = new ObservableCollection<string>(hotkeyFunctions.Select(function => function.Workspace).Distinct()),
                        Functions = new ObservableCollection<HotkeyFunctionDO>(hotkeyFunctions)
                    };
            // The caller's collection is passed to the dialog as it is. This method reads no
            // dialog result and writes no settings.
            dialog.ShowDialog();
        }

        public static void ShowEditHotkeyDialog(Window owner, HotkeyDO selectedHotkey, ObservableCollection<HotkeyDO> hotkeys)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // The dialog edits a clone, so cancelling leaves selectedHotkey untouched.
            var dialog = new EditHotkeyDialog(ServiceLocator.Get<IKeyPatternHandler>(), ServiceLocator.Get<IHotkeyKeyboardHandler>())
                             {
                                    Owner = owner,
                                    Hotkey = (HotkeyDO)selectedHotkey.Clone(),
                                    Hotkeys = hotkeys
                         };

            if (dialog.ShowDialog() == true)
            {
                // Only the key pattern is copied back, as a further clone so the dialog's object
                // is not shared; any other change to the clone is discarded. Every confirmed edit
                // also sets ShouldLoadDefaultHotkeys to false.
                selectedHotkey.KeyPattern = (KeyPatternDO)dialog.Hotkey.KeyPattern.Clone();
                HotkeyClientSettings.ShouldLoadDefaultHotkeys = false;
            }
        }

        /// <summary>
        /// Restores the to default hotkeys.
        /// </summary>
        /// <param name="deviceType">
        /// The device.
        /// </param>
        /// <returns>
        /// Returns all the hotkeys to default of the specific device.
        /// </returns>
        public static ObservableCollection<HotkeyDO> RestoreToDefaultHotkeys(HotkeyDeviceType deviceType)
        {
            // Builds clones of one device's default hotkeys without touching the stored settings.
            // Storing them is left to the caller.
            var hotkeys = new ObservableCollection<HotkeyDO>();
            var defaults = ServiceLocator.Get<IHotkeyFunctionsService>().DefaultHotkeys;
            foreach (var defaultHotkey in defaults)
            {
                if (defaultHotkey.DeviceType == deviceType)
                {
                    hotkeys.Add((HotkeyDO)defaultHotkey.Clone());
                }
            }

            return hotkeys;
        }

        public static ObservableCollection<HotkeyDisplayDO> CreateHotkeyDisplayCollection()
        {
            var hotkeys = new ObservableCollection<HotkeyDisplayDO>();
            // Hotkeys whose DisplayName is null or empty are left out of the list.
            var currentHotkeys =
                HotkeyClientSettings.Hotkeys.Values.Where(hotkey => !string.IsNullOrEmpty(hotkey.DisplayName)).ToList();
            // Workspaces keep the order in which they first appear among the stored hotkeys.
            var workspaces = currentHotkeys.Select(hotkey => hotkey.HotkeyFunction.Workspace).Distinct();
            foreach (var workspace in workspaces)
            {
                // Sorting by FunctionId and then by parameter puts the hotkeys of one function and
                // parameter next to each other. AddHotkeys needs this because it merges only
                // neighbouring hotkeys.
                var selectedHotkeys =
                    currentHotkeys.Where(hotkey => hotkey.HotkeyFunction.Workspace == workspace)
                        .OrderBy(hotkey => hotkey.HotkeyFunction.FunctionId)
                        .ThenBy(hotkey => hotkey.FunctionParameter);
                AddHotkeys(selectedHotkeys, hotkeys);
            }

            // The generated rows come after every row built from stored hotkeys.
            CreateGeneratedHotkeyDisplays(hotkeys);
            return hotkeys;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a row for going to each camera and each view of the selected server. When no server
        /// is selected, nothing is added.
        /// </summary>
        private static void CreateGeneratedHotkeyDisplays(ObservableCollection<HotkeyDisplayDO> hotkeys)
        {
            var serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
            var serverId = serverSelectionService.SelectedServerId;
            if (serverId != ServerId.Empty)
            {
                var cacheService = ServiceLocator.Get<ICacheService>();
                var cameraCache = cacheService.GetCache<ICameraCache>(serverId);
                var viewCache = cacheService.GetCache<IViewCache>(serverId);
                foreach (var camera in cameraCache.List)
                {
                    // The keypad column is the camera index, the separator and the name of keypad
                    // button 13. KeyNameHelper.GetKeyName(13) returns "B", so camera index 5 shows
                    // as "5+B".
                    hotkeys.Add(
                        new HotkeyDisplayDO
                            {
                                Action = string.Format(CultureInfo.CurrentCulture,  Properties.Resources.Function_GotoCameraName, camera.Name),
                                KeypadHotkey =
                                    camera.Index + KeyPatternDO.Separator + KeyNameHelper.GetKeyName(13),
                                Workspace = Properties.Resources.Hotkeys_AllWorkspaces
                            });
                }

                foreach (var view in viewCache.ViewFrameList.Values)
                {
                    // Views with index 0 get no row. Button 12 is named "A", so view index 3 shows
                    // as "3+A".
                    if (view.ViewIndex != 0)
                    {
                        hotkeys.Add(
                           new HotkeyDisplayDO
                           {
                               Action = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Function_GotoViewName,
                                   view.Name),
                               KeypadHotkey = view.ViewIndex + KeyPatternDO.Separator + KeyNameHelper.GetKeyName(12),
                               Workspace = Properties.Resources.Hotkeys_AllWorkspaces
                           });
                    }
                }
            }
        }

        private static ObservableCollection<HotkeyDO> GetHotkeys(HotkeyDeviceType device)
        {
            // Every stored hotkey is cloned before filtering, so the returned collection shares no
            // HotkeyDO with the settings.
            var hotkeys = HotkeyClientSettings.Hotkeys.Values.Select(hotkey => (HotkeyDO)hotkey.Clone()).ToList();
            return new ObservableCollection<HotkeyDO>(hotkeys.FindAll(hotkey => hotkey.DeviceType == device));
        }

        private static void RemoveHotkeys(HotkeyDeviceType device)
        {
            // The values are copied to a list first, so the settings' collection is not changed
            // while it is being enumerated.
            var hotkeys = HotkeyClientSettings.Hotkeys.Values.ToList();
            var removeHotkeys = hotkeys.FindAll(hotkey => hotkey.DeviceType == device);
            foreach (var hotkey in removeHotkeys)
            {
                HotkeyClientSettings.Hotkeys.Remove(hotkey.KeyPattern.PatternId);
            }
        }

        /// <summary>
        /// Merges consecutive hotkeys with the same function and parameter into one row, with one
        /// column per device. The input must not be empty: First() throws on an empty
        /// sequence. Every group reaching this method has at least one hotkey.
        /// </summary>
        private static void AddHotkeys(
            IEnumerable<HotkeyDO> selectedHotkeys, ObservableCollection<HotkeyDisplayDO> hotkeys)
        {
            var currentHotkey = new HotkeyDisplayDO();

            // Every new row is added when the function or parameter changes. The final row is
            // added after the loop.
            var functionId = selectedHotkeys.First().HotkeyFunction.FunctionId;
            // The current function id and the current parameter both start from the first hotkey,
            // so the first hotkey never starts a new row.
            var currentParameter = selectedHotkeys.First().FunctionParameter;
            foreach (var hotkey in selectedHotkeys)
            {
                if (hotkey.HotkeyFunction.FunctionId != functionId)
                {
                    hotkeys.Add(currentHotkey);
                    currentHotkey = new HotkeyDisplayDO();
                    functionId = hotkey.HotkeyFunction.FunctionId;
                    currentParameter = hotkey.FunctionParameter;
                }

                // For functions that take parameters, a change of parameter also starts a new row.
                // A ViewGroupItem is compared by its CompareTo, and a CameraModel by its Name
                // against the next parameter's ToString(). Any other parameter is compared by
                // Equals.
                if (hotkey.HotkeyFunction.HasParameter)
                {
                    object value = null;
                    if (hotkey.FunctionParameter is ViewGroupItem || hotkey.FunctionParameter is Common.Cameras.Data.CameraModel)
                    {
                        value = currentParameter;
                    }

                    if (value == null && !currentParameter.Equals(hotkey.FunctionParameter))
                    {
                        hotkeys.Add(currentHotkey);
                        currentHotkey = new HotkeyDisplayDO();
                        currentParameter = hotkey.FunctionParameter;
                    }
                    else if (value is ViewGroupItem && ((ViewGroupItem)value).CompareTo(hotkey.FunctionParameter) != 0)
                    {
                        hotkeys.Add(currentHotkey);
                        currentHotkey = new HotkeyDisplayDO();
                        currentParameter = hotkey.FunctionParameter;
                    }
                    else if (value is Common.Cameras.Data.CameraModel && string.Compare(((Common.Cameras.Data.CameraModel)value).Name, hotkey.FunctionParameter.ToString(), StringComparison.CurrentCulture) != 0)
                    {
                        hotkeys.Add(currentHotkey);
                        currentHotkey = new HotkeyDisplayDO();
                        currentParameter = hotkey.FunctionParameter;
                    }
                }

                // Each hotkey overwrites Action and Workspace and fills its own device's column,
                // so a second hotkey of the same device in one row replaces the first one's
                // pattern. Example: function 4 on keyboard "Ctrl+F2" and on keypad "1+A", then
                // function 5 on keyboard "F3", gives two rows, the first with two columns filled.
                currentHotkey.Action = hotkey.DisplayName;
                currentHotkey.Workspace = hotkey.HotkeyFunction.Workspace;
                switch (hotkey.DeviceType)
                {
                    case HotkeyDeviceType.Keyboard:
                        currentHotkey.KeyboardHotkey = hotkey.KeyPattern.Pattern;
                        break;
                    case HotkeyDeviceType.Joystick:
                        currentHotkey.JoystickHotkey = hotkey.KeyPattern.Pattern;
                        break;
                    case HotkeyDeviceType.Keypad:
                        currentHotkey.KeypadHotkey = hotkey.KeyPattern.Pattern;
                        break;
                    case HotkeyDeviceType.JogShuttle:
                        currentHotkey.JogShuttleHotkey = hotkey.KeyPattern.Pattern;
                        break;
                    default:
                        // Any device value other than the four handled here, Any included, throws.
                        throw new NotSupportedException("The selected device is not supported.");
                }
            }

            hotkeys.Add(currentHotkey);
        }

        #endregion
    }
}
