/*
 * Returns the available hotkey functions and the default hotkeys as lists.
 */
using System.Collections.Generic;

namespace Client.Application.Hotkeys
{
    public interface IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
