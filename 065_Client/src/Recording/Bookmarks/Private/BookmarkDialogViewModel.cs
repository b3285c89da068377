using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.Snapshots;
using Client.Configuration.Cameras.CameraConfiguration.Validators;
using Client.Properties;
using Client.Recording.FrameGrabber;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Recording.Bookmarks.Private
{
    /// <summary>
    /// ViewModel for the bookmark popup
    /// </summary>
    internal class BookmarkDialogViewModel : DialogViewModelBase, IBookmarkDialogViewModel
    {
        private readonly IBookmarkSnapshotService bookmarkSnapshotService;
        private readonly IThumbnailViewModel thumbnailViewModel;
        private readonly bool isEditing;
        private readonly DateTime bookmarkTime;
        private readonly int? cameraId;
        private readonly ServerId serverId;

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkDialogViewModel"/> class.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="bookmarkSnapshotService">The bookmark snapshot service.</param>
        /// <param name="thumbnailViewModel">The image provider.</param>
        public BookmarkDialogViewModel(
            BookmarkDialogParameters parameters,
            IBookmarkSnapshotService bookmarkSnapshotService,
            IThumbnailViewModel thumbnailViewModel)
        {
            this.bookmarkSnapshotService = bookmarkSnapshotService;
            this.thumbnailViewModel = thumbnailViewModel;

            isEditing = parameters.IsEditing;
            BookmarkId = parameters.BookmarkId;
            Version = parameters.Version;
            Name = parameters.BookmarkName;
            Description = parameters.Description;
            bookmarkTime = parameters.Time;
            cameraId = parameters.CameraId;
            serverId = parameters.ServerId;
            RecordingLock = parameters.RecordingLock;

            // The name is validated; description and lock need no validation.
            RegisterValidators(
                () => Name,
                new TextValidator(Resources.Bookmark_Validate_Name)
            );
        }

        /// <summary>
        /// Gets the bookmark id.
        /// </summary>
        public int? BookmarkId { get; private set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int? Version { get; private set; }

        /// <summary>
        /// Gets the title of the dialog, either Add or Edit.
        /// </summary>
        /// <value>The title.</value>
        public string Title => isEditing ? Resources.Bookmark_Edit_Title : Resources.Bookmark_Add_Title;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets whether a recording should be locked when creating a bookmark on the recording.
        /// </summary>
        /// <value><c>true</c> if [locked]; otherwise, <c>false</c>.</value>
        public bool RecordingLock
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the time for this bookmark formatted as string.
        /// </summary>
        public string Time => bookmarkTime.ToLocalTime().ToLongTimeString();

        /// <summary>
        /// Gets the date for this bookmark formatted as string.
        /// </summary>
        public string Date => bookmarkTime.ToLocalTime().ToShortDateString();
           
        /// <inheritdoc />
        public IThumbnailViewModel ThumbnailViewModel => thumbnailViewModel;

        /// <inheritdoc/>
        public override async Task OnLoadedAsync()
        {
            // Loading is set before the await so the thumbnail shows a busy state while the
            // snapshot is fetched or read from the cache.
            thumbnailViewModel.IsLoading = true;
            thumbnailViewModel.SetThumbnail(
                await bookmarkSnapshotService.GetSnapshotAsync(
                    cameraId,
                    serverId,
                    bookmarkTime,
                    System.Threading.CancellationToken.None));
        }
    }
}
