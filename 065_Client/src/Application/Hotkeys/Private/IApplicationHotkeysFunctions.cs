namespace Client.Application.Hotkeys.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.Alarms;
    using Client.Application.Hotkeys.Private.Data;
    using Client.Application.Settings;
    using Client.Application.ViewNavigation;
    using Client.Application.Workspace;
    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Common.Flyout;
    using Client.Common.UI.Controls.CameraList;
    using Client.Tabs.FullScreen;
    using Client.LiveView.Settings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.LiveView.WorkspaceLiveView.Monitor;
    using Client.Properties;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="ApplicationHotkeysFunctions"/>.
    /// </summary>
    public interface IApplicationHotkeysFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
