/*
 * Wraps the bookmark facade's remote calls on the current server and turns communication and
 * timeout failures into logged warnings with a fallback result: an empty list, a failed add or
 * update result, or false for removal. AddBookmarkAsync and UpdateBookmarkAsync return the task
 * without awaiting it, so their handlers cover only failures thrown while starting the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks.Private
{
    /// <summary>
    /// Do not implement dialogs in this class, since this is used from the auto complete feature. If a dialog is show at the wrong time, the autocomplete
    /// may lock the UI.
    /// </summary>
    internal class BookmarksRemoteCaller : IBookmarksRemoteCaller
    {
        /// <summary>
        /// Injected through the constructor and shared by all four methods; each call is directed
        /// to the current server with OnCurrentServer.
        /// </summary>
        private readonly IRemoteCaller<IBookmarkFacade> remoteCaller;

        public BookmarksRemoteCaller(IRemoteCaller<IBookmarkFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }

        /// <summary>
        /// Because the call is awaited, failures during the remote call are caught too and yield
        /// an empty list.
        /// </summary>
        public async Task<IEnumerable<BookmarkDto>> GetBookmarksAsync()
        {
            try
            {
                return await remoteCaller.CallAsync(facade => facade.GetBookmarksAsync()).OnCurrentServer();
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to get bookmarks. {0}", ex);
                // Communication or timeout failures give an empty list, never an
                // exception, so the autocomplete caller always gets a result.
                return Enumerable.Empty<BookmarkDto>();
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to get bookmarks. {0}", ex);
                return Enumerable.Empty<BookmarkDto>();
            }
        }

        public Task<AddBookmarkResultDto> AddBookmarkAsync(BookmarkDto bookmark, CancellationToken ct)
        {
            try
            {
                // The token goes both to the facade method and to the remote caller; a failure
                // after the task has started is not caught here and surfaces when the caller
                // awaits the returned task.
                return remoteCaller.CallAsync(facade => facade.AddBookmarkAsync(bookmark, ct), ct).OnCurrentServer();
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to add bookmarks. {0}", ex);
                // The fallback result carries the bookmark that was passed in together with false,
                // so the caller still gets a result for the same bookmark.
                return TaskEx.FromResult(new AddBookmarkResultDto(bookmark, false));
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to add bookmarks. {0}", ex);
                return TaskEx.FromResult(new AddBookmarkResultDto(bookmark, false));
            }
        }

        public Task<UpdateBookmarkResultDto> UpdateBookmarkAsync(BookmarkDto bookmark, CancellationToken ct)
        {
            try
            {
                // Unlike the add call, the token reaches only the remote caller; the facade's
                // UpdateBookmarkAsync is called with the bookmark alone.
                return remoteCaller.CallAsync(facade => facade.UpdateBookmarkAsync(bookmark), ct).OnCurrentServer();
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to edit bookmarks. {0}", ex);
                return TaskEx.FromResult(new UpdateBookmarkResultDto(bookmark, false));
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to edit bookmarks. {0}", ex);
                return TaskEx.FromResult(new UpdateBookmarkResultDto(bookmark, false));
            }
        }

        public async Task<bool> RemoveBookmarksAsync(IEnumerable<IdDto> bookmarkIds, CancellationToken ct)
        {
            try
            {
                // The call's result is awaited only for completion; true is returned whenever it
                // finishes without throwing.
                await remoteCaller.CallAsync(facade => facade.RemoveBookmarksAsync(bookmarkIds, ct), ct).OnCurrentServer();
                return true;
            }
            catch (ServerConcurrencyException cex)
            {
                // Concurrency conflicts, communication errors and timeouts all yield false after a
                // warning, so the return value alone does not tell the caller which one happened.
                Log.Warn("Failed to remove bookmarks. {0}", cex);
                return false;
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to remove bookmarks. {0}", ex);
                return false;
            }
            catch (TimeoutException ex)
            {
                Log.Warn("Failed to remove bookmarks. {0}", ex);
                return false;
            }
        }

    }
}
