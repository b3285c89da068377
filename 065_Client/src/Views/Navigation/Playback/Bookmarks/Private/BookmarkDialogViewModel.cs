/*
 * Backs the add/edit bookmark dialog. The constructor copies a BookmarkDialogParameters into the
 * editable Name, Description and RecordingLock and into read-only fields. When OnLoadedAsync runs,
 * it fetches a preview image of the bookmarked moment through
 * IRecordingInformationSnapshotService. The stored UTC time is shown in local time, and the title
 * switches between add and edit wording based on the parameters' IsEditing.
 */
namespace Client.Views.Navigation.Playback.Bookmarks.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Cameras.CameraConfiguration.Validators;
    using Client.Properties;

    internal class BookmarkDialogViewModel : DialogViewModelBase, IBookmarkDialogViewModel
    {
        #region Private fields

        private readonly IRecordingInformationSnapshotService bookmarkSnapshotService;

        private readonly bool isEditing;

        private readonly DateTime bookmarkTime;

        private readonly int? cameraId;

        private readonly ServerId serverId;

        #endregion Private fields

        #region Constructors

        public BookmarkDialogViewModel(BookmarkDialogParameters parameters, IRecordingInformationSnapshotService bookmarkSnapshotService)
        {
            this.bookmarkSnapshotService = bookmarkSnapshotService;
            this.isEditing = parameters.IsEditing;
            this.BookmarkId = parameters.BookmarkId;
            this.Version = parameters.Version;
            this.Name = parameters.BookmarkName;
            this.Description = parameters.Description;
            this.bookmarkTime = parameters.Time;
            this.cameraId = parameters.CameraId;
            this.serverId = parameters.ServerId;
            this.RecordingLock = parameters.RecordingLock;
            this.CanLockRecording = parameters.CanLockRecording;

            // Only Name is validated, with a TextValidator carrying the bookmark-name message;
            // Description has no validator.
            this.RegisterValidators(() => this.Name, new TextValidator(Resources.Bookmark_Validate_Name));
        }

        #endregion Constructors

        #region Properties

        public int? BookmarkId { get; }

        public int? Version { get; }

        public string Title => !this.isEditing ? Resources.Bookmark_Add_Title : Resources.Bookmark_Edit_Title;

        public string Name
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool RecordingLock
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Time and Date both convert the UTC bookmark time to local time on each read and format
        /// it with the current culture's long-time and short-date patterns.
        /// </summary>
        public string Time => this.bookmarkTime.ToLocalTime().ToLongTimeString();

        public string Date => this.bookmarkTime.ToLocalTime().ToShortDateString();

        public BitmapSource Snapshot
        {
            get => this.Get<BitmapSource>();
            set => this.Set(value);
        }

        public bool IsLoadingSnapshot
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool CanLockRecording
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        #endregion Properties

        #region Public methods

        public override async Task OnLoadedAsync()
        {
            this.IsLoadingSnapshot = true;
            // CancellationToken.None means the fetch cannot be cancelled from here. The result may
            // be null, for example when BookmarkSnapshotService is given a null camera id.
            BitmapSource bitmapSource = await this.bookmarkSnapshotService.GetSnapshotAsync(this.cameraId, this.serverId, this.bookmarkTime, CancellationToken.None);
            // The loading flag drops only after the await, so it stays set for the whole fetch.
            this.IsLoadingSnapshot = false;
            this.Snapshot = bitmapSource;
        }

        #endregion Public methods
    }
}
