/*
 * Base for the bookmark commands: keeps the bookmarks service and reports whether any row in its
 * list is selected, which is the test Edit and Remove use for CanExecute.
 */
using System.Linq;

namespace Client.Recording.Bookmarks.Private.Commands
{
    public abstract class BookmarkCommandBase
    {
        private readonly IBookmarksService bookmarksService;

        protected BookmarkCommandBase(IBookmarksService bookmarksService)
        {
            this.bookmarksService = bookmarksService;
        }

        protected IBookmarksService BookmarksService
        {
            get { return bookmarksService; }
        }

        protected bool IsAnyBookmarkSelected()
        {
            return (this.BookmarksService.Bookmarks.Any(b => b.IsSelected));
        }
    }
}
