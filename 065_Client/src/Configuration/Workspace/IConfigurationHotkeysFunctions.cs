namespace Client.Configuration.Workspace
{
    using System.Collections.Generic;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Hotkeys;

    /// <summary>
    /// What callers use of <see cref="ConfigurationHotkeysFunctions"/>.
    /// </summary>
    public interface IConfigurationHotkeysFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
