using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.Bookmark
{
    /// <summary>
    /// Bookmarks from all servers.
    /// </summary>
    public interface IBookmarkCacheService : IAggregatedCacheService
    {
        IConcurrentObservableCollection<BookmarkInfo> Bookmarks { get; }

        /// <summary>
        /// Returns the bookmarks of the given cameras that fall between start and end.
        /// </summary>
        IReadOnlyList<BookmarkInfo> GetBookmarkInfoList(IReadOnlyList<CameraModel> cameras, DateTime start, DateTime end, DateTime utcNow);

        /// <summary>
        /// utcNow is passed in so that callers can supply the time, for example in tests.
        /// </summary>
        bool IsValidBookmark(IReadOnlyList<CameraModel> cameras, BookmarkInfo bookmark, DateTime start, DateTime end, DateTime utcNow); 
    }
}
