/*
 * Holds the state of the add or edit bookmark dialog, copied once from BookmarkDialogParameters.
 * It validates the name and shows the bookmark's date and time in local time. If the parameters
 * ask for it, it loads a recording snapshot when the dialog loads.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.CameraConfiguration.Validators;
using Client.Properties;

namespace Client.Views.Tab.Playback.Bookmark.Private
{
    internal class BookmarkDialogViewModel : DialogViewModelBase, IBookmarkDialogViewModel
    {
        private readonly IRecordingInformationSnapshotService bookmarkSnapshotService;
        /// <summary>
        /// Chooses between the edit and the add title.
        /// </summary>
        private readonly bool isEditing;
        private readonly DateTime bookmarkTime;
        private readonly int? cameraId;
        /// <summary>
        /// Kept, together with cameraId and bookmarkTime, only to request the snapshot.
        /// </summary>
        private readonly Telvonex.ClientCommunication.Servers.ServerId serverId;

        public BookmarkDialogViewModel(BookmarkDialogParameters parameters,
            IRecordingInformationSnapshotService bookmarkSnapshotService)
        {
            this.bookmarkSnapshotService = bookmarkSnapshotService;

            isEditing = parameters.IsEditing;

            BookmarkId = parameters.BookmarkId;
            Version = parameters.Version;
            Name = parameters.BookmarkName;
            Description = parameters.Description;
            bookmarkTime = parameters.Time;
            cameraId = parameters.CameraId;
            serverId = parameters.ServerId;
            RecordingLock = parameters.RecordingLock;
            ShowLockBookmark = parameters.ShowLockBookmark;
            ShowSnapshot = parameters.ShowSnapshot;
            UseCustomPosition = parameters.UseCustomPosition;

            // The name is checked by a TextValidator that carries the name validation message.
            RegisterValidators(() => Name,
                new TextValidator(Resources.Bookmark_Validate_Name));
        }

        public int? BookmarkId { get; }

        public int? Version { get; }

        public string Title => isEditing ? Resources.Bookmark_Edit_Title : Resources.Bookmark_Add_Title;

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool RecordingLock
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// ToLocalTime treats a DateTime of Local kind as already local, and one of Utc or
        /// Unspecified kind as UTC.
        /// </summary>
        public string Time
        {
            get =>
                // Display in local time
                bookmarkTime.ToLocalTime().ToLongTimeString();
        }

        public string Date
        {
            get =>
                // Display in local time
                bookmarkTime.ToLocalTime().ToShortDateString();
        }

        public BitmapSource Snapshot
        {
            get => Get<BitmapSource>();
            set => Set(value);
        }

        public bool IsLoadingSnapshot
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowLockBookmark
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowSnapshot
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Read by the window to choose between lower-right placement and centering.
        /// </summary>
        public bool UseCustomPosition { get; }

        public override async Task OnLoadedAsync()
        {
            // Without ShowSnapshot no request is made and Snapshot stays unset.
            if (ShowSnapshot)
            {
                IsLoadingSnapshot = true;

                // CancellationToken.None means the request is not cancelled from here, even if the
                // dialog closes first.
                var snapshot = await bookmarkSnapshotService.GetSnapshotAsync(cameraId, serverId, bookmarkTime, CancellationToken.None);

                IsLoadingSnapshot = false;

                // The snapshot is assigned after the loading flag clears, whatever value the
                // service returned.
                Snapshot = snapshot;
            }
        }
    }
}
