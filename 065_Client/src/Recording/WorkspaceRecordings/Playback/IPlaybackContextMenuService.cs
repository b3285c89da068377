/*
 * Declares how context menu items are built for one playback view frame.
 */
using System.Collections.Generic;

using Client.LiveView.Views.UI;



namespace Client.Recording.WorkspaceRecordings.Playback
{
    public interface IPlaybackContextMenuService
    {
        IEnumerable<MenuItemViewModelBase> CreateMenuItems(PlaybackViewFrameViewModel playbackViewFrameViewModel);
    }
}
