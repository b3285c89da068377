/*
 * Edits the single selected bookmark. Execute reads the selection from the
 * BookmarksControlViewModel passed as parameter, warns and stops when more than one row is
 * selected, and otherwise starts editing on the one row. CanExecute is true while any row in the
 * service's list is selected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Properties;

namespace Client.Recording.Bookmarks.Private.Commands
{
    public class EditBookmarkCommand : BookmarkCommandBase, IEditBookmarkCommand
    {
        private readonly IViewService viewService;

        public EditBookmarkCommand(IBookmarksService bookmarksService, IViewService viewService)
            :base(bookmarksService)
        {
            this.viewService = viewService;
        }

        /// <summary>
        /// Hooked to RequerySuggested, so WPF re-checks CanExecute on its own input events and
        /// whenever BookmarksService calls InvalidateRequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            var bookmarksControlViewModel = (BookmarksControlViewModel)parameter;
            var selectedBookmarks = bookmarksControlViewModel.SelectedBookmarks.ToList();

            if (selectedBookmarks.Count() > 1)
            {
                this.viewService.ShowMessageBox(
                    bookmarksControlViewModel, 
                    Resources.Bookmark_Edit_MultipleEditWarning,
                    Resources.EditBookmark_Title,
                    MessageBoxButton.OK, 
                    MessageBoxImage.Asterisk);

                return;
            }

            // CanExecute reads the service's list while this reads the parameter's selection, so
            // an empty selection is possible here and does nothing.
            if (selectedBookmarks.Any())
            {
                selectedBookmarks.First().EditBookmark();
            }
        }

        public bool CanExecute(object parameter)
        {
            return this.IsAnyBookmarkSelected();
        }
    }
}
