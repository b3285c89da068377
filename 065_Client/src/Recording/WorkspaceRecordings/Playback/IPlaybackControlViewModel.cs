/*
 * Declares playback control state: a settable view page, a smart search flag, and next and
 * previous track commands, plus a smart search toggle.
 */
using System.Windows.Input;

using Client.LiveView.Views.UI;



namespace Client.Recording.WorkspaceRecordings.Playback
{
    public interface IPlaybackControlViewModel
    {
        IViewPageViewModel ViewPageViewModel { get; set; }
        bool IsSmartSearchEnabled { get; set; }

        ICommand NextTrackCommand { get; set; }

        ICommand PreviousTrackCommand { get; set; }

        void ToggleSmartSearch();
    }
}
