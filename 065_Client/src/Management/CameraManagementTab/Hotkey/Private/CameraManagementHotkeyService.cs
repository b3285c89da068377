/*
 * Registers one handler per device management hotkey name in a dictionary exposed through the
 * hotkey plugin interface. Each handler packs the hotkey name and the caller's argument into a
 * HotkeyNavigateEventArgs and raises HotkeyTriggered. It then returns whether a subscriber marked
 * the event handled. The service holds no other state.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Views.Navigation.Hotkey;

namespace Client.Management.CameraManagementTab.Hotkey.Private
{
    [SingleInstance]
    internal class CameraManagementHotkeyService : ICameraManagementHotkeyService, IHotkeyPlugin
    {
        public CameraManagementHotkeyService()
        {
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();

            // Dictionary.Add throws on a duplicate key, so each name can be registered only once.
            AddHotkey(HotkeyName.DeviceAdd);
            AddHotkey(HotkeyName.DeviceAddFromAddress);
            AddHotkey(HotkeyName.DeviceAddFromIPRange);
            AddHotkey(HotkeyName.DeviceRemove);
            AddHotkey(HotkeyName.DeviceAddUser);
            AddHotkey(HotkeyName.DeviceAssigIPAddresses);
            AddHotkey(HotkeyName.DeviceCollectData);
            AddHotkey(HotkeyName.DeviceConfigure);
            AddHotkey(HotkeyName.DeviceCreateConfigurationFile);
            AddHotkey(HotkeyName.DeviceCreateReport);
            AddHotkey(HotkeyName.DeviceCreateRestorePoint);
            AddHotkey(HotkeyName.DeviceEnterAddress);
            AddHotkey(HotkeyName.DeviceEnterCredentials);
            AddHotkey(HotkeyName.DeviceInstallCameraApplication);
            AddHotkey(HotkeyName.DeviceListUsers);
            AddHotkey(HotkeyName.DeviceReload);
            AddHotkey(HotkeyName.DeviceRemoveUser);
            AddHotkey(HotkeyName.DeviceReplace);
            AddHotkey(HotkeyName.DeviceRestart);
            AddHotkey(HotkeyName.DeviceRestoreToFactorySettings);
            AddHotkey(HotkeyName.DeviceRestoreToPreviousTime);
            AddHotkey(HotkeyName.DeviceSetDateAndTime);
            AddHotkey(HotkeyName.DeviceSetPassword);
            AddHotkey(HotkeyName.DeviceTag);
            AddHotkey(HotkeyName.DeviceUpgradeFirmware);
        }

        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        public event EventHandler<HotkeyNavigateEventArgs> HotkeyTriggered;

        private void AddHotkey(HotkeyName name)
        {
            // The lambda captures name, so each entry raises the event with its own hotkey name.
            Hotkeys.Add(name, o =>
            {
                var e = new HotkeyNavigateEventArgs(name, o);
                HotkeyTriggered?.Invoke(this, e);
                // The result is whatever subscribers left in Handled. With no subscriber, the
                // event is skipped and the args keep their initial value.
                return e.Handled;
            });
        }
    }
}
