/*
 * Supplies the camera management workspace's hotkey functions and default hotkeys. Both methods
 * return a new empty list on every call, so this workspace registers no hotkeys.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkeys;
using Client.Common;
using Client.Properties;
using KeyboardKey = System.Windows.Input.Key;
using KeyboardModifier = System.Windows.Input.ModifierKeys;

namespace Client.Management.WorkspaceCameraManagement
{
    [SingleInstance]
    public class CameraManagementHotkeysFunctions : ICameraManagementHotkeysFunctions
    {
        public IList<HotkeyFunctionDO> GetHotkeyFunctions()
        {
            return new List<HotkeyFunctionDO>();
        }

        public IList<HotkeyDO> GetDefaultHotkeys()
        {
            return new List<HotkeyDO>();
        }
    }
}
