/*
 * Declares the internal playback control panel. It holds a close command, the aggregated stream
 * controller and timeline, bookmark and export modules, playback rate choices, a selected date and
 * a jump-to-position call.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Navigation.Playback.Private
{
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

        DateTime? SelectedDate { get; set; }

        /// <summary>
        /// pauseDuringJump defaults to true, so a plain call asks for a pause while jumping; pass
        /// false to avoid that pause.
        /// </summary>
        void GoToPosition( DateTime pos, bool pauseDuringJump = true );
    }
}
