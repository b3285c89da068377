using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Bookmarks
{
    /// <summary>
    /// Bookmarks are stored per server.
    /// </summary>
    [ServiceContract]
    public interface IBookmarkFacade
    {
        /// <summary>
        /// Adds the specified bookmark
        /// </summary>
        /// <param name="bookmark">The bookmark to add</param>
        /// <param name="ct">Cancellation</param>
        Task<AddBookmarkResultDto> AddBookmarkAsync(BookmarkDto bookmark, CancellationToken ct);

        /// <summary>
        /// Removes the specified bookmark
        /// </summary>
        /// <param name="bookmark">Ids of the bookmark to remove</param>
        /// <param name="ct">Cancellation</param>
        Task RemoveBookmarksAsync(IEnumerable<IdDto> bookmark, CancellationToken ct);

        /// <summary>
        /// Updates an existing bookmark
        /// </summary>
        /// <param name="serverId">Id of server the server the bookmark belongs to</param>
        /// <param name="bookmark">The bookmark to update</param>
        /// <param name="ct">Cancellation</param>
        Task<UpdateBookmarkResultDto> UpdateBookmarkAsync(ServerIdDto serverId, BookmarkDto bookmark, CancellationToken ct);
        
        /// <summary>
        /// Retrieves all bookmarks for the specified servers
        /// </summary>
        /// <param name="serverId">Server to get the bookmarks from</param>
        /// <param name="ct">Cancellation</param>
        Task<IEnumerable<BookmarkDto>> GetBookmarksAsync(ServerIdDto serverId, CancellationToken ct);
    }

    /// <summary>
    /// Kind of change made to an item; None is the default.
    /// </summary>
    [DataContract]
    public enum ModificationType
    {
        [EnumMember]
        None,

        [EnumMember]
        Add,

        [EnumMember]
        Update,

        [EnumMember]
        Delete
    }
}
