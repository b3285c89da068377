/*
 * Supplies the hotkey setup for the configuration workspace, which defines none: each call returns
 * a new empty list of functions or of default bindings.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkeys;

namespace Client.Configuration.Workspace.Private
{
    [SingleInstanceAttribute]
    internal class ConfigurationHotkeysFunctions : IConfigurationHotkeysFunctions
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
