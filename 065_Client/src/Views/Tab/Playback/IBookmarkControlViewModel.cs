/*
 * Adds a stream controller aggregate, a jumping flag, add, edit and delete commands, and
 * next/previous bookmark navigation to the timeline module contract for bookmarks.
 */
using System.Windows.Input;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

public interface IBookmarkControlViewModel : ITimelineModule
{
    IAggregatedStreamController StreamControllers { get; set; }

    bool IsJumping { get; }

    ICommand AddCommand { get; }

    ICommand EditCommand { get; }

    ICommand DeleteCommand { get; }

    void GotoNextBookmark();

    void GotoPreviousBookmark();
}
