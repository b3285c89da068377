using System;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks.Private
{
    /// <summary>
    /// Service for handling all result services.
    /// </summary>
    [SingleInstance]
    internal class BookmarksResultService : IBookmarksResultService
    {
        /// <summary>
        /// Event to be raised when a start is requested for a bookmark
        /// </summary>
        public event EventHandler<BookmarkEventArgs> BookmarkSelected;

        /// <summary>
        /// Starts the playback.
        /// </summary>
        /// <param name="bookmarkDto">The bookmark dto.</param>
        public void StartPlayback(BookmarkDto bookmarkDto)
        {
            OnStartPlaybackRequest(new BookmarkEventArgs(bookmarkDto));
        }

        /// <summary>
        /// Triggers the Result Selected event
        /// </summary>
        /// <param name="bookmarkEventArgs">BookmarkEventArgs</param>
        private void OnStartPlaybackRequest(BookmarkEventArgs bookmarkEventArgs)
        {
            RaiseEvent(BookmarkSelected, bookmarkEventArgs);
        }

        /// <summary>
        /// Raise event
        /// </summary>
        /// <param name="handler">Event handler</param>
        /// <param name="e">EventArgs</param>
        /// <typeparam name="T">EventArgs</typeparam>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // Handlers are invoked on the calling thread; with no subscribers the request is
            // dropped.
            handler?.Invoke(this, e);
        }
    }
}
