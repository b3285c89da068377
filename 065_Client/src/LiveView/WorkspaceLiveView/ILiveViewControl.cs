/*
 * Live view workspace control that exposes the active view page and the root layout item, and
 * signals selection changes. Its commands cover presets, split-view stepping, recording, replay,
 * search, snapshots, mute, salvo stepping, hold, history navigation and PTZ zoom, pan and tilt.
 */
using System;
using Client.Application.Workspace;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView
{
    public interface ILiveViewControl : IWorkspaceControl
    {
        event EventHandler SelectionChanged;

        IViewPageViewModel ActiveViewPageViewModel { get; }
        LayoutItem RootLayoutItem { get; }

        /// <summary>
        /// Each command returns a bool, so callers can see whether it took effect.
        /// </summary>
        bool GotoPreset(int preset);
        bool GotoNextPreset();
        bool GotoPreviousPreset();
        /// <summary>
        /// Lets callers check for presets before using the preset commands.
        /// </summary>
        bool HasPreset();
        bool SplitViewNext();
        bool SplitViewPrevious();
        bool ToggleManualRecording();
        bool InstantReplay();
        bool QuickSearch();
        bool Snapshot();
        bool ToggleSplitViewSingleView();
        bool ToggleMute();
        bool SalvoNext();
        bool SalvoPrevious();
        bool ToggleHold();
        bool NavigateBack();
        bool NavigateForward();
        bool ZoomIn();
        bool ZoomOut();
        bool RestoreZoom();
        bool PanLeft();
        bool PanRight();
        bool TiltUp();
        bool TiltDown();
    }
}
