using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.CameraConfiguration.Validators;
using Client.Properties;

namespace Client.Views.Tab.Playback.Bookmark;
/// <summary>
/// Backs the add/edit bookmark dialog and loads a cached snapshot of the bookmark time when that is
/// enabled.
/// </summary>
internal class BookmarkDialogViewModel : DialogViewModelBase, IBookmarkDialogViewModel
{
    private readonly IRecordingInformationSnapshotService bookmarkSnapshotService;
    private readonly bool isEditing;
    private readonly DateTime bookmarkTime;
    private readonly int? cameraId;
    private readonly ServerId serverId;
    private ICommand? cancelCommand;
    private ICommand? okCommand;

    public BookmarkDialogViewModel(
        BookmarkDialogParameters parameters,
        IRecordingInformationSnapshotService bookmarkSnapshotService)
    {
        this.bookmarkSnapshotService = bookmarkSnapshotService;

        // Add or edit mode depends only on whether a bookmark id was given. The mode selects the
        // title.
        isEditing = parameters.BookmarkId.HasValue;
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

        // Name must pass TextValidator, and Resources.Bookmark_Validate_Name is the message shown
        // when it fails.
        RegisterValidators(
            () => Name,
            new TextValidator(Resources.Bookmark_Validate_Name));
    }

    public int? BookmarkId { get; }

    public int? Version { get; }

    /// <summary>
    /// Returns the bookmark dialog title.
    /// </summary>
    public string Title => isEditing ? Resources.Bookmark_Edit_Title : Resources.Bookmark_Add_Title;

    /// <summary>
    /// Gets or sets the name of the bookmark.
    /// </summary>
    /// <value>
    /// The bookmark name.
    /// </value>
    public string Name
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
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
    /// Gets the time in local time for the bookmark.
    /// </summary>
    public string Time => bookmarkTime.ToLocalTime().ToLongTimeString();

    /// <summary>
    /// Gets the date in local time for the bookmark.
    /// </summary>
    public string Date => bookmarkTime.ToLocalTime().ToShortDateString();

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

    /// <summary>
    /// Gets or sets if the lock bookmark should be visible.
    /// </summary>
    public bool ShowLockBookmark
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets if showing the bookmark snapshot is enabled.
    /// </summary>
    public bool ShowSnapshot
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool UseCustomPosition { get; }

    /// <summary>
    /// Gets or sets the cancel command.
    /// </summary>
    /// <value>
    /// The cancel command.
    /// </value>
    public ICommand CancelCommand
    {
        // With no command set, each read builds a new command that closes the dialog with a false
        // result. It does nothing while DialogResultCommand is null.
        get => cancelCommand ?? new RelayCommand(() => DialogResultCommand?.Execute(false));
        set => cancelCommand = value;
    }

    public ICommand OkCommand
    {
        // Uses the base OK behaviour unless a caller has supplied its own command.
        get => okCommand ?? base.OkCommand;
        set => okCommand = value;
    }

    /// <summary>
    /// The fetch is not cancellable, so it completes even if the dialog closes first. Snapshot can
    /// be null when there is no camera id or no image.
    /// </summary>
    public override async Task OnLoadedAsync()
    {
        if (ShowSnapshot)
        {
            IsLoadingSnapshot = true;
            var snapshot = await bookmarkSnapshotService.GetSnapshotAsync(cameraId, serverId, bookmarkTime, CancellationToken.None);
            IsLoadingSnapshot = false;
            Snapshot = snapshot;
        }
    }
}
