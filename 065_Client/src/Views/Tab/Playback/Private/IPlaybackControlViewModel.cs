/*
 * Declares the playback control panel's view model. It has settable stream controller, timeline
 * and close command members, plus bookmark and export modules, a list of rates and the current
 * rate, and a selected date.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Tab.Playback.Private;

internal interface IPlaybackControlViewModel : INotifyPropertyChanged
{
    ICommand CloseCommand { get; set; }

    IAggregatedStreamController StreamControllers { get; set; }

    ITimelineViewModel TimelineViewModel { get; set; }

    IBookmarkControlViewModel BookmarkControlViewModel { get; }

    IExportTimelineModule ExportTimelineModule { get; }

    bool IsActive { get; set; }

    bool IsJumping { get; }

    IConcurrentObservableCollection<double> PlaybackRates { get; }

    double PlaybackRate { get; set; }

    /// <summary>
    /// The selected date is nullable and settable, while GoToPosition requires a concrete DateTime.
    /// </summary>
    DateTime? SelectedDate { get; set; }

    void GoToPosition(DateTime pos);
}
