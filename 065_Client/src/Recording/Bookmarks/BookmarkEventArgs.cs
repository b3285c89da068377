using System;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// EventArgs class for bookmark
    /// </summary>
    public class BookmarkEventArgs: EventArgs
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BookmarkEventArgs(BookmarkDto bookmarkDto)
        {
            // The DTO is passed through without a null check; StartPlayback passes it on as given.
            BookmarkDto = bookmarkDto;
        }

        /// <summary>
        /// BookmarkDto
        /// </summary>
        public BookmarkDto BookmarkDto { get; set; }
    }
}
