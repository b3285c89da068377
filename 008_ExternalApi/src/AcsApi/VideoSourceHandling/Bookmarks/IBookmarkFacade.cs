using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.Bookmarks.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.VideoSourceHandling.Bookmarks
{
    /// <summary>
    /// ACS external API operations related to bookmark handling task.
    /// </summary>
    [ServiceContract]
    public interface IBookmarkFacade
    {
        /// <summary>
        /// Add a bookmark for a specified camera.
        /// </summary>
        /// <remarks>
        /// Bookmarks are read-only, use <see cref="UpdateBookmarkAsync"/> and <see cref="RemoveBookmarkAsync"/> instead.
        /// </remarks>
        /// <param name="cameraId">The camera to add the bookmark for.</param>
        /// <param name="time">Represents the time stamp the bookmark should refer to. If no timestamp is provided, then the current
        /// wall clock time is assumed.</param>
        /// <param name="name">Name of the bookmark.</param>
        /// <param name="description">Description of the bookmark.</param>
        /// <param name="ct">Cancel the request.</param>
        [HttpPost]
        Task<BookmarkIdDto> AddBookmarkAsync(CameraIdDto cameraId, DateTime? time, string name, string description, CancellationToken ct);

        /// <summary>
        /// Updates an existing bookmark.
        /// </summary>
        /// <param name="bookmarkId">Bookmark to be updated.</param>
        /// <param name="name">New name of bookmark.</param>
        /// <param name="description">New description of bookmark.</param>
        [HttpPost]
        Task UpdateBookmarkAsync(BookmarkIdDto bookmarkId, string name, string description);

        /// <summary>
        /// Removes a bookmark.
        /// </summary>
        /// <param name="bookmarkId">Bookmark identifier.</param>
        [HttpPost]
        Task RemoveBookmarkAsync(BookmarkIdDto bookmarkId);

        /// <summary>
        /// Gets the specified bookmark.
        /// </summary>
        /// <remarks>
        /// Bookmarks are read-only, use <see cref="UpdateBookmarkAsync"/> and <see cref="RemoveBookmarkAsync"/> instead.
        /// </remarks>
        /// <param name="bookmarkId">Bookmark identifier.</param>
        /// <returns>The bookmark.</returns>
        [HttpGet]
        [HttpPost]
        Task<BookmarkDto> GetBookmarkAsync(BookmarkIdDto bookmarkId);

        /// <summary>
        /// Gets a list of bookmarks for a given set of cameras, contained in a given interval of time.
        /// </summary>
        /// <remarks>
        /// Bookmarks are read-only, use <see cref="UpdateBookmarkAsync"/> and <see cref="RemoveBookmarkAsync"/> instead.
        /// </remarks>
        /// <param name="cameraIds">The list of cameras for which to retrieve bookmarks.</param>
        /// <param name="interval">Only return bookmarks whose start time is within the interval.</param>
        /// <param name="range">
        /// A range describing the bookmarks to be included in the result. If you want to page through the results, then
        /// you maintain the state of the range over potentially several calls on this function. So for the first call you
        /// would pass in a range object with From set to 0, and To to some integer, like 10, to fetch the first 10 results.
        /// Then for the next call From would equal 10 and To would be 20 to get the second page with 10 results.
        /// If all results are required in one call, then the hint property on the client can help for providing the total
        /// size of the candidate items to include. If this limitation has been reached, then a tooManyOperationsHint can
        /// be provided by the server.
        /// </param>
        [HttpGet]
        [HttpPost]
        Task<GetBookmarksResponseDto> GetBookmarksAsync(IReadOnlyList<CameraIdDto> cameraIds, IntervalDto interval, RangeDto range, CancellationToken ct);
    }
}
