/*
 * Presents one bookmark as a list row. Most properties read straight from the held BookmarkDto,
 * while CameraName is looked up in the camera cache of the server selected when the row was built.
 * The row re-raises every property change in three cases: when that cache first flushes, on each
 * later flush while the row is loaded, and when UpdateBookmarkData swaps in new data.
 * OnLoadedAsync fetches the snapshot for the bookmark's camera and time into the thumbnail and
 * subscribes to flushes, and OnUnloaded unsubscribes. Editing opens a dialog and sends the changed
 * fields through the bookmarks service, and playing marks the row selected and starts playback.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.Cache;
using Client.Recording.FrameGrabber;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks.Private
{
    internal class BookmarkViewModel : ViewModelBase, IBookmarkViewModel
    {
        private readonly IBookmarkSnapshotService bookmarkSnapshotService;
        private readonly IBookmarksResultService bookmarksResultService;
        private readonly IBookmarksService bookmarksService;
        private readonly IViewService viewService;
        private readonly IThumbnailViewModel thumbnailViewModel;
        private readonly ICameraCache cameraCache;
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider;
        private readonly ICommandManagerService commandManagerService;

        /// <summary>
        /// UpdateBookmarkData replaces this object whole, and EditBookmarkAsync changes it field by
        /// field. Every data property reads it on each get, so nothing derived from it is cached.
        /// </summary>
        private BookmarkDto bookmarkData;

        public BookmarkViewModel(
            BookmarkDto bookmarkData,
            IBookmarkSnapshotService bookmarkSnapshotService,
            ICacheService cacheService,
            IServerSelectionService serverSelectionService,
            IBookmarksResultService bookmarksResultService,
            IBookmarksService bookmarksService,
            IViewService viewService,
            IThumbnailViewModel thumbnailViewModel,
            Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider, 
            ICommandManagerService commandManagerService)
        {
            this.bookmarkData = bookmarkData;
            this.bookmarkSnapshotService = bookmarkSnapshotService;
            this.bookmarksResultService = bookmarksResultService;
            this.bookmarksService = bookmarksService;
            this.viewService = viewService;
            this.thumbnailViewModel = thumbnailViewModel;
            this.addBookmarkDialogProvider = addBookmarkDialogProvider;
            this.commandManagerService = commandManagerService;
            // The cache belongs to the server selected at construction, not to
            // bookmarkData.ServerId, so CameraName only finds cameras of that server.
            this.cameraCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);

            this.EditCommand = new RelayCommandAsync(this.EditBookmarkAsync);
            this.IsEnabled = true;

            this.PlayBookmarkCommand = new RelayCommand(this.PlayBookmarkRecording);
            // CameraName returns an empty string until the cache holds the camera, so once the
            // first flush completes, all bindings are told to re-read. This runs whether or not
            // the view has loaded.
            this.cameraCache.WaitForFirstFlushAsync().ContinueWith((antecedentTask) => NotifyAllPropertiesChanged()).FailOnFaulted();
        }

        public ICommand EditCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        public ICommand PlayBookmarkCommand { get; private set; }

        public IThumbnailViewModel ThumbnailViewModel
        {
            get { return this.thumbnailViewModel; }
        }

        public bool IsEnabled
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public bool IsSelected
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public int Id
        {
            get { return bookmarkData.Id.Value; }
        }

        public Guid ServerId
        {
            get { return this.bookmarkData.ServerId; }
        }

        public string Title
        {
            get { return this.bookmarkData.Name; }
        }

        public string Description
        {
            get { return this.bookmarkData.Description; }
        }

        public string CameraName
        {
            get
            {
                // A camera missing from the cache gives an empty name rather than null, and that
                // empty name also flows into the edit dialog parameters.
                var camera = cameraCache.FindById(new CameraId(bookmarkData.CameraId, new ServerId(bookmarkData.ServerId)));
                return camera == null ? String.Empty : camera.Name;
            }
        }

        public bool RecordingLock
        {
            get { return this.bookmarkData.RecordingLock; }
        }

        public string ShortTimeText
        {
            get { return this.LocalDateTime.ToShortTimeString(); }
        }

        public DateTime LocalDateTime
        {
            // ToLocalTime treats a Time of unspecified kind as UTC and leaves one already of local
            // kind unchanged.
            get { return this.bookmarkData.Time.ToLocalTime(); }
        }

        public string ShortDateText
        {
            get { return this.LocalDateTime.ToShortDateString(); }
        }

        public string DateTimeText
        {
            // The invariant culture only governs the join. Each part uses the current culture, so
            // the text is the short time, a space, then the short date.
            get { return String.Format(CultureInfo.InvariantCulture, "{0} {1}", this.ShortTimeText, this.ShortDateText); }
        }

        public override async Task OnLoadedAsync()
        {
            this.ThumbnailViewModel.IsLoading = true;

            // No cancellation token is passed, so the fetch runs to completion even after the row
            // unloads.
            BitmapSource thumbnail = await this.bookmarkSnapshotService.GetSnapshotAsync(this.bookmarkData.CameraId, new ServerId(this.bookmarkData.ServerId), this.bookmarkData.Time, System.Threading.CancellationToken.None);
            this.ThumbnailViewModel.SetThumbnail(thumbnail);

            // The subscription is made only after the snapshot arrives, so flushes during the
            // fetch raise no notifications through this handler.
            this.cameraCache.FlushPerformed += OnCameraCacheFlushPerformed;
        }


        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.cameraCache.FlushPerformed -= this.OnCameraCacheFlushPerformed;
        }

        /// <summary>
        /// BookmarksService calls this for Update messages. The reference is replaced and all
        /// bindings re-read, including the derived time and date texts.
        /// </summary>
        public void UpdateBookmarkData(BookmarkDto bookmark)
        {
            this.bookmarkData = bookmark;
            this.NotifyAllPropertiesChanged();
        }

        public void EditBookmark()
        {
            // Lets EditBookmarkCommand start the asynchronous edit from a synchronous Execute
            // without awaiting it.
            EditBookmarkAsync().FailOnFaulted();
        }

        private void OnCameraCacheFlushPerformed(object sender, EventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void PlayBookmarkRecording()
        {
            // The row becomes selected before playback starts, and selection is the state that
            // Edit and Remove read in CanExecute.
            this.IsSelected = true;

            this.bookmarksResultService.StartPlayback(bookmarkData);
        }

        private async Task EditBookmarkAsync()
        {
            IBookmarkDialogViewModel bookmarkDialog = this.addBookmarkDialogProvider(this.GetDialogParameters());
            bool? dialogResult = this.viewService.ShowDialog<BookmarkDialog>(this, bookmarkDialog);
            // Only an explicit true from the dialog counts. False or null (closed without
            // confirming) leaves the data untouched.
            if (dialogResult != null && (bool)dialogResult)
            {
                // The held DTO is changed in place before the server call, so these values stay in
                // it whatever UpdateBookmarkAsync reports. The row's bindings refresh only when an
                // Update message reaches UpdateBookmarkData.
                bookmarkData.Name = bookmarkDialog.Name;
                bookmarkData.Description = bookmarkDialog.Description;
                bookmarkData.RecordingLock = bookmarkDialog.RecordingLock;
                await this.bookmarksService.UpdateBookmarkAsync(this, bookmarkData);
            }
        }

        private BookmarkDialogParameters GetDialogParameters()
        {
            // Packs the bookmark's identity, Version and current field values, together with the
            // cached camera name, for the dialog factory.
            return new BookmarkDialogParameters(
                bookmarkData.Id,
                bookmarkData.Version,
                this.bookmarkData.CameraId,
                new ServerId(this.bookmarkData.ServerId),
                this.bookmarkData.RecordingSequenceId,
                this.bookmarkData.Name,
                this.bookmarkData.Description,
                CameraName,
                this.bookmarkData.Time,
                this.bookmarkData.RecordingLock);
        }
    }
}
