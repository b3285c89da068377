/*
 * Registers a fixed set of device management hotkeys as a single-instance hotkey plugin. Each
 * entry in Hotkeys is a callback that wraps its name and argument in event args, raises
 * HotkeyTriggered, and reports whether a subscriber marked the args as handled.
 */
using System;
using System.Collections.Generic;

using Telvonex.Core.DependencyInjection;

using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Management.DeviceManagement.Hotkey.Private
{
    [SingleInstance]
    internal class CameraManagementHotkeyService : ICameraManagementHotkeyService, IHotkeyPlugin
    {
        public CameraManagementHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();

            AddHotkey(HotkeyName.DeviceAddUser);
            AddHotkey(HotkeyName.DeviceAssigIPAddresses);
            AddHotkey(HotkeyName.DeviceCollectData);
            AddHotkey(HotkeyName.DeviceConfigure);
            AddHotkey(HotkeyName.DeviceCreateConfigurationFile);
            AddHotkey(HotkeyName.DeviceInstallDeviceApplication);
            AddHotkey(HotkeyName.DeviceListUsers);
            AddHotkey(HotkeyName.DeviceReload);
            AddHotkey(HotkeyName.DeviceRemoveUser);
            AddHotkey(HotkeyName.DeviceRestart);
            AddHotkey(HotkeyName.DeviceRestoreToFactorySettings);
            AddHotkey(HotkeyName.DeviceSetPassword);
            AddHotkey(HotkeyName.DeviceTag);
            AddHotkey(HotkeyName.DeviceUpgradeFirmware);
        }

        public event EventHandler<HotkeyEventArgs> HotkeyTriggered;

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        private void AddHotkey(HotkeyName name)
        {
            // Dictionary.Add throws on a duplicate key, so each name can be registered only once.
            // With no subscribers, the callback returns Handled exactly as the args were
            // constructed.
            Hotkeys.Add(name, o =>
            {
                var args = new HotkeyEventArgs(name, o);

                HotkeyTriggered?.Invoke(this, args);

                return args.Handled;
            });
        }
    }
}
