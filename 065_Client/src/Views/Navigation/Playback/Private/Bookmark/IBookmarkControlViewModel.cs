/*
 * Describes the bookmark control: its timeline is get-only, so SetTimelineViewModel is the way to
 * supply it; it also exposes stream controllers, add, edit and delete commands, and next and
 * previous bookmark jumps with an IsJumping flag.
 */
using Client.Common.UI.Controls.TimeLine;
using System.Windows.Input;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    internal interface IBookmarkControlViewModel
    {
        ITimelineViewModel TimelineViewModel { get; }

        IAggregatedStreamController StreamControllers { get; set; }

        bool IsJumping { get; } 
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand DeleteCommand { get; }
            

        void SetTimelineViewModel(ITimelineViewModel timelineViewModel);
        void GotoNextBookmark();
        void GotoPreviousBookmark();
    }
}
