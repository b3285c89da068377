namespace Client.LiveView.WorkspaceLiveView
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Hotkeys;
    using Client.Application.ViewNavigation;
    using Client.Common.Cache;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    /// <summary>
    /// What callers use of <see cref="LiveViewHotkeysFunctions"/>.
    /// </summary>
    public interface ILiveViewHotkeysFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
