/*
 * Declares the playback surface that hotkeys act on. It offers play/pause, go-to-event and step
 * commands, a list of playback rates plus the current rate, and step sizes. It also exposes the
 * timeline, bookmark, body-worn metadata and export modules.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Tab.Playback;

public interface IPlaybackHotkeyControl
{
    bool IsActive { get; }

    ICommand PlayPauseCommand { get; }

    ICommand GoToEventCommand { get; }

    ICommand StepCommand { get; }

    IConcurrentObservableCollection<double> PlaybackRates { get; }

    double PlaybackRate { get; set; }

    /// <summary>
    /// Forward and backward step sizes are separate integers, so the two directions may differ.
    /// </summary>
    int StepForwardTime { get; }

    int StepBackwardTime { get; }

    ITimelineViewModel TimelineViewModel { get; }

    IBookmarkControlViewModel BookmarkControlViewModel { get; }

    IBodyWornMetadataControlViewModel BodyWornMetadataControlViewModel { get; }

    IExportTimelineModule ExportTimelineModule { get; }

    void Step(int steps);

    void GoToPosition(DateTime position);
}
