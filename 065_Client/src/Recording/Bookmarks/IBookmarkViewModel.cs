/*
 * Declares one bookmark's view model: its server and bookmark ids, selection state, title,
 * description, camera name, lock flag, local time and thumbnail. EditCommand and
 * PlayBookmarkCommand serve the view, and EditBookmark edits from code. UpdateBookmarkData takes a
 * newer BookmarkDto.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Recording.FrameGrabber;

using JetBrains.Annotations;

using WindowsClientApi.Video.Bookmarks;



namespace Client.Recording.Bookmarks
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IBookmarkViewModel : IViewModelBase, INotifyPropertyChanged
    {
        Guid ServerId { get; }
        int Id { get; }
        bool IsSelected { get; }

        ICommand EditCommand { get; }
        ICommand PlayBookmarkCommand { get; }

        IThumbnailViewModel ThumbnailViewModel { get; }

        string Title { get; }
        string Description { get; }
        string CameraName { get; }
        bool RecordingLock { get; }
        DateTime LocalDateTime { get; }

        void UpdateBookmarkData(BookmarkDto bookmark);

        void EditBookmark();
    }
}
