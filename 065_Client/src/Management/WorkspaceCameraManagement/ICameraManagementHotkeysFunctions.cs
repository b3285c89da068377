namespace Client.Management.WorkspaceCameraManagement
{
    using System.Collections.Generic;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Hotkeys;
    using Client.Common;
    using Client.Properties;
    using KeyboardKey = System.Windows.Input.Key;
    using KeyboardModifier = System.Windows.Input.ModifierKeys;

    /// <summary>
    /// What callers use of <see cref="CameraManagementHotkeysFunctions"/>.
    /// </summary>
    public interface ICameraManagementHotkeysFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
