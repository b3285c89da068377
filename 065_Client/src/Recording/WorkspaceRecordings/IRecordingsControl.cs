/*
 * Declares the recordings workspace control. It has a content-changed event, access to the active
 * or a playback control, and routed-command handlers for export and selection markers. It also has
 * bool-returning actions for snapshot, search refresh, smart search, zoom, pan and tilt.
 */
using System;
using System.Windows.Input;
using Client.Application.Workspace;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings
{
    public interface IRecordingsControl : IWorkspaceControl
    {
        event EventHandler ContentChanged;
        PlaybackControl GetActivePlaybackControl();
        PlaybackControl GetPlaybackControl();
        void ExecuteExportRecordings(object sender, ExecutedRoutedEventArgs e);
        bool PlaybackSnapshot();
        bool RefreshRecordingSearch();
        bool ToggleSelectionMarkers();
        void ExecuteToggleSelectionMarkers(object sender, ExecutedRoutedEventArgs e);
        bool ToggleSmartSearch();
        bool ZoomIn();
        bool ZoomOut();
        bool RestoreZoom();
        bool PanLeft();
        bool PanRight();
        bool TiltUp();
        bool TiltDown();
    }
}
