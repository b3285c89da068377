/*
 * Per-screen monitor settings: it lists the screens, records or removes the layout item tied to a
 * screen, and returns its id.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public interface IMonitorSettingsService
    {
        IEnumerable<Screen> Screens { get; }

        void UpdateSettings(Screen screen, LayoutItem layoutItem);

        void RemoveSetting(Screen screen);

        /// <summary>
        /// Maps a screen to an integer layout item id.
        /// </summary>
        int GetLayoutItemId(Screen screen);
    }
}
