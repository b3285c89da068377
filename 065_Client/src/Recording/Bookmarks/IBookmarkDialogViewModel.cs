using System.ComponentModel;

using Telvonex.UI.Mvvm;



namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// Dialog for creating or editing a bookmark.
    /// </summary>
    public interface IBookmarkDialogViewModel : IDialogViewModelBase, IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The id of an existing bookmark, or null if the bookmark dialog was created for a new bookmark.
        /// </summary>
        int? BookmarkId { get; }

        /// <summary>
        /// The bookmark version, or null if the dialog hasn't been initialized yet.
        /// </summary>
        int? Version { get; }

        /// <summary>
        /// Name, Description and RecordingLock are copied to the bookmark when saving.
        /// </summary>
        string Name { get; }
        string Description { get; }
        /// <summary>
        /// When true, the recording around the bookmark is kept.
        /// </summary>
        bool RecordingLock { get; }
    }
}
