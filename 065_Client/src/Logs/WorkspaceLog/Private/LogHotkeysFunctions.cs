/*
 * Registered as a single instance that offers no hotkey functions and no default hotkeys, since
 * each method returns a new empty list on every call.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkeys;

namespace Client.Logs.WorkspaceLog.Private
{
    [SingleInstance]
    public class LogHotkeysFunctions : ILogHotkeysFunctions, IHotkeysFunctions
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
