/*
 * Declares the read-only results of a bookmark dialog. The id and version are nullable, so either
 * may be absent.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Playback.Bookmarks
{
    public interface IBookmarkDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        int? BookmarkId { get; }

        int? Version { get; }

        string Name { get; }

        string Description { get; }

        bool RecordingLock { get; }
    }
}
