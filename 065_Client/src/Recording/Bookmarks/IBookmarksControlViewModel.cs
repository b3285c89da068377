using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Telvonex.UI.Mvvm;



namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// Bookmark list shown beside playback.
    /// </summary>
    public interface IBookmarksControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        ReadOnlyObservableCollection<IBookmarkViewModel> Bookmarks { get; }

        /// <summary>
        /// Collection of selected bookmarks.
        /// </summary>
        /// <remarks>
        /// Do not use SelectedItems to identify what is selected, as this collection follows the order that items have been selected
        /// in the viewmodel, and not the actual order in the ui (i.e: later items can come before first when scanning over this enumeration)
        /// </remarks>
        IEnumerable<IBookmarkViewModel> SelectedBookmarks { get; }

        /// <summary>
        /// Bound to the view's multi-selection; order follows selection, not display.
        /// </summary>
        ObservableCollection<object> SelectedItems { get; }

        /// <summary>
        /// Set by the view so clicks can extend the selection.
        /// </summary>
        bool IsModifierKeyPressed { get; set; }
    }
}
