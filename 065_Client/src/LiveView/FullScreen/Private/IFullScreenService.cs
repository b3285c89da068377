namespace Client.LiveView.FullScreen.Private
{
    using System;
    using System.Collections.Generic;
    using Client.Application.Hotkey.Settings;
    using Client.LiveView.Views.Data;

    /// <summary>
    /// What callers use of <see cref="FullScreenService"/>.
    /// </summary>
    public interface IFullScreenService
    {
        IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        bool IsFullScreenMode { get; }

        event EventHandler<EventArgs> FullScreenOpened;

        event EventHandler<EventArgs> FullScreenClosed;

        void OpenFullScreen();

        void CloseFullScreen();

        void OpenInFullScreen(LayoutItem layoutItem);

        void ToggleFullScreen();
    }
}
