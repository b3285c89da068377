namespace Client.Recording.WorkspaceRecordings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Client.Application.ApplicationWindow;
    using Client.Application.Hotkeys;
    using Client.Properties;
    using Telvonex.Core.DependencyInjection;
    using Client.Recording.Bookmarks;
    using Client.Recording.WorkspaceRecordings.Playback;

    /// <summary>
    /// What callers use of <see cref="RecordingsHotkeyFunctions"/>.
    /// </summary>
    public interface IRecordingsHotkeyFunctions : Client.Application.Hotkeys.IHotkeysFunctions
    {
        IList<HotkeyFunctionDO> GetHotkeyFunctions();

        IList<HotkeyDO> GetDefaultHotkeys();
    }
}
