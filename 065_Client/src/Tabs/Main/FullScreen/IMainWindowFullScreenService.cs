/*
 * Controls full screen for the main window with open, close and toggle, a state flag, and an event
 * for each transition. ToggleFullScreen returns a bool.
 */
using System;

namespace Client.Tabs.Main.FullScreen
{
    public interface IMainWindowFullScreenService
    {
        event EventHandler<EventArgs> FullScreenOpened;

        event EventHandler<EventArgs> FullScreenClosed;

        bool IsFullScreenMode { get; }

        void OpenFullScreen();

        void CloseFullScreen();

        bool ToggleFullScreen();
    }
}
