namespace Client.Logs.WorkspaceLog
{
    using System.Collections.Generic;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Hotkeys;

    /// <summary>
    /// What callers use of <see cref="LogHotkeysFunctions"/>.
    /// </summary>
    public interface ILogHotkeysFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
