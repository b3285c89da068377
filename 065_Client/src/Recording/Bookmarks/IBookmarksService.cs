/*
 * Declares bookmark operations around a read-only observable list, all asynchronous. You can
 * refresh the list, add or update a BookmarkDto with a host view model, or remove bookmarks by id.
 * Only removal returns a bool result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Telvonex.UI.Mvvm;

using JetBrains.Annotations;

using WindowsClientApi.Common;
using WindowsClientApi.Video.Bookmarks;



namespace Client.Recording.Bookmarks
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IBookmarksService
    {
        /// <summary>
        /// List of bookmarks.
        /// </summary>
        ReadOnlyObservableCollection<IBookmarkViewModel> Bookmarks { get; }

        Task RefreshBookmarksAsync();
        Task AddBookmarkAsync(IViewModelBase host, BookmarkDto bookmark);
        Task UpdateBookmarkAsync(IViewModelBase host, BookmarkDto bookmark);
        Task<bool> RemoveBookmarksAsync(IEnumerable<IdDto> bookmarkIds);
    }
}
