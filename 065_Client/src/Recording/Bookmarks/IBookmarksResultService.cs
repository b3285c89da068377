/*
 * Declares playback start for a BookmarkDto and a BookmarkSelected event carrying bookmark event
 * arguments.
 */
using System;

using JetBrains.Annotations;

using WindowsClientApi.Video.Bookmarks;



namespace Client.Recording.Bookmarks
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IBookmarksResultService
    {
        event EventHandler<BookmarkEventArgs> BookmarkSelected;

        void StartPlayback(BookmarkDto bookmarkDto);
    }
}
