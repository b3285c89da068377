/*
 * Removes every selected bookmark in one call. Execute turns the selection of the
 * BookmarksControlViewModel parameter into server-and-id pairs, awaits the service's removal
 * without blocking the caller, and shows a failure box when the service reports false. CanExecute
 * is true while any row in the service's list is selected.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Common;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks.Private.Commands
{
    public class RemoveBookmarkCommand : BookmarkCommandBase, IRemoveBookmarkCommand
    {
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;

        private readonly IViewService viewService;
        /// <summary>
        /// Null until set, in which case Owner falls back to the main window view model, created on
        /// first use through the Lazy.
        /// </summary>
        private IViewModelBase owner;

        public RemoveBookmarkCommand(Lazy<IAcsMainWindowViewModel> mainWindowViewModel, IBookmarksService bookmarksService, IViewService viewService)
            : base(bookmarksService)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.viewService = viewService;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public IViewModelBase Owner
        {
            get
            {
                return owner ?? mainWindowViewModel.Value;
            }
            set
            {
                owner = value;
            }
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // Execute can't be async, so the removal task is started and passed to FailOnFaulted
            // rather than awaited.
            RemoveBookmarksAsync(parameter).FailOnFaulted();
        }

        public bool CanExecute(object parameter)
        {
            return IsAnyBookmarkSelected();
        }

        private async Task RemoveBookmarksAsync(object parameter)
        {
            var bookmarksControlViewModel = (BookmarksControlViewModel)parameter;

            // The Select is lazy, so the pairs are only built when the removal enumerates them,
            // each taking that row's own ServerId.
            var bookmarkIds = bookmarksControlViewModel.SelectedBookmarks.Select(bookmark => new IdDto(bookmark.ServerId, bookmark.Id));
            bool bookmarkRemoved = await this.BookmarksService.RemoveBookmarksAsync(bookmarkIds);

            // List rows are removed only by BookmarksService on a Delete message, so nothing in
            // the list changes here either way.
            if (!bookmarkRemoved)
            {
                this.viewService.ShowMessageBox(Owner, Resources.Bookmark_Remove_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
