/*
 * Declares adding, updating and deleting bookmarks on one server, each with an owner window. Add
 * and update return bool, and delete takes a list.
 */
using System.Collections.Generic;
using System.Windows;

using Telvonex.ClientCommunication.Servers;

using WindowsClientApi.Video.Bookmarks;



namespace Client.Recording.Bookmarks
{
    public interface IBookmarkManagement
    {
        bool AddBookmark(Window owner, ServerId serverId, BookmarkDto bookmarkDto);
        bool UpdateBookmark(Window owner, ServerId serverId, BookmarkDto bookmarkDto);
        void DeleteBookmark(Window owner, ServerId serverId, IList<BookmarkDto> bookmarks);
    }
}
