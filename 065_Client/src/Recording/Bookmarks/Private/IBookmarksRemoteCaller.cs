namespace Client.Recording.Bookmarks.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Bookmarks;

    /// <summary>
    /// Interface for BookmarksRemoteCaller
    /// </summary>
    internal interface IBookmarksRemoteCaller
    {
        /// <summary>
        /// Gets bookmarks
        /// </summary>
        /// <returns>Bookmarks as awaitable task</returns>
        Task<IEnumerable<BookmarkDto>> GetBookmarksAsync();

        /// <summary>
        /// Add new bookmark
        /// </summary>
        /// <param name="bookmark">Bookmark to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Bookmark returned from server, as awaitable task</returns>
        Task<AddBookmarkResultDto> AddBookmarkAsync(BookmarkDto bookmark, CancellationToken ct);

        /// <summary>
        /// Update existing bookmark
        /// </summary>
        /// <param name="bookmark">Bookmark to update</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Bookmark returned from server, as awaitable task</returns>
        Task<UpdateBookmarkResultDto> UpdateBookmarkAsync(BookmarkDto bookmark, CancellationToken ct);

        /// <summary>
        /// Removes one or more bookmarks
        /// </summary>
        /// <param name="bookmarkIds">Bookmark Ids to remove</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>awaitable task</returns>
        Task<bool> RemoveBookmarksAsync(IEnumerable<IdDto> bookmarkIds, CancellationToken ct);
    }
}
