/*
 * Manages separate monitor windows for live view. It navigates them to views, layout items and
 * cameras, optionally on a given screen, and steps through views and cameras. It tracks the active
 * window, its view page and the hotspot frame. It forwards key, selection and navigation events.
 * It also opens startup screens, toggles, closes and refreshes windows, pauses, takes snapshots
 * and collects all current layout items.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Workspace;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Private.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Monitor
{
    public interface IMonitorService : INavigationWorkspace
    {
        event EventHandler<ViewNavigatedEventArgs> Navigated;

        /// <summary>
        /// The keyboard events use WPF's KeyEventHandler, so handlers receive key event arguments.
        /// </summary>
        event KeyEventHandler PreviewKeyDown;

        event KeyEventHandler KeyUp;

        event EventHandler SelectionChanged;

        /// <summary>
        /// Active and open are separate checks; a window can be open without being active.
        /// </summary>
        bool IsAnyMonitorWindowActive { get; }

        bool IsAnyMonitorWindowOpen { get; }

        /// <summary>
        /// Gets the <see cref="ViewPage"/> of the active and focused MonitorWindow
        /// </summary>
        ViewPage CurrentViewPage { get; }

        IViewPageViewModel CurrentViewPageViewModel { get; }

        IEnumerable<Screen> MonitorScreens { get; }

        HotspotViewFrameViewModel HotspotViewFrame { get; }

        Window ActiveMonitorWindow { get; }

        bool NavigateToView(ViewFrame viewFrame, Screen ownerScreen = null);

        bool NavigateToView(LayoutItem layoutItem);

        LayoutItem GetSelectedLayoutItem(Window window);

        void NavigateToNextView();

        void NavigateToPreviousView();

        void NavigateToNextCamera();

        void NavigateToPreviousCamera();

        /// <summary>
        /// Unlike NavigateToView, this takes an explicit screen and returns nothing.
        /// </summary>
        void Navigate(LayoutItem layoutItem, Screen screen);

        bool CloseActiveWindow();

        bool TakeSnapshot();

        void ToggleWindows();

        void Refresh();

        void Pause();

        /// <summary>
        /// Takes a camera model instead of a layout item; ownerScreen is optional.
        /// </summary>
        bool NavigateToCamera(Client.Common.Cameras.Data.CameraModel camera, Screen ownerScreen = null);

        bool SetToHotspot(LayoutItem layoutItem);

        void ShowStartupScreens();

        void CloseWindow(Window window, bool saveWindowInformation = false);

        IList<LayoutItem> GetAllCurrentLayoutItems();
    }
}
