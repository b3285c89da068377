/*
 * Declares what playback hotkeys act on. It covers play/pause, go-to-event and step commands,
 * playback rate choices with the current rate, and forward and backward step times. It also
 * exposes the timeline, bookmark, bodyworn metadata and export modules.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Navigation.Playback
{
    public interface IPlaybackHotkeyControl
    {
        bool IsActive { get; }

        ICommand PlayPauseCommand { get; }

        ICommand GoToEventCommand { get; }

        ICommand StepCommand { get; }
        
        IConcurrentObservableCollection<double> PlaybackRates { get; }

        double PlaybackRate { get; set; }

        int StepForwardTime { get; }

        int StepBackwardTime { get; }

        ITimelineViewModel TimelineViewModel { get; }

        IBookmarkControlViewModel BookmarkControlViewModel{ get; }
        
        IBodywornMetadataControlViewModel BodywornMetadataControlViewModel { get; }

        IExportTimelineModule ExportTimelineModule { get; }

        /// <summary>
        /// Step is offered as a method beside StepCommand, matching
        /// IAggregatedStreamController.Step, where the count is documented as frames.
        /// </summary>
        void Step( int steps );
    }
}
