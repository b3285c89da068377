/*
 * Adds a bookmark at the clock position of the selected playback. Execute records telemetry and
 * starts AddBookmarkAsync without waiting for it. AddBookmarkAsync first uses CanAddBookmark to
 * check that a playback control, clock position, view frame and recording exist, and shows a
 * message box if any is missing. It then pauses playback, builds BookmarkDialogParameters with a
 * unique default name and shows the bookmark dialog. On confirmation it sends a BookmarkDto built
 * from the dialog's values to the bookmarks service. The public AddBookmark makes the same checks
 * but shows no dialog: it submits the view model's initial values at once and returns whether it
 * got that far.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Common;
using Client.Common.Settings;
using Client.Properties;
using Client.Recording.WorkspaceRecordings;
using Client.Recording.WorkspaceRecordings.Playback;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// Command to add a bookmark.
    /// </summary>
    internal class AddBookmarkCommand : IAddBookmarkCommand
    {
        /// <summary>
        /// These are lazy, so the recordings control is resolved only when an add is attempted, and
        /// the main window view model only when Owner is read with no owner set.
        /// </summary>
        private readonly Lazy<IRecordingsControl> recordingsControl;
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;
        private readonly IBookmarksService bookmarksService;
        private readonly IViewService viewService;
        /// <summary>
        /// This factory is called once per add attempt, so each dialog gets a fresh view model
        /// built from that attempt's parameters.
        /// </summary>
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider;
        /// <summary>
        /// Views that expose this command set the owner. When it is null, Owner falls back to the
        /// main window view model, so message boxes and the dialog still get a parent.
        /// </summary>
        private IViewModelBase owner; 

        /// <summary>
        /// Initializes a new instance of the <see cref="AddBookmarkCommand"/> class.
        /// </summary>
        /// <param name="recordingsControl">Recordings control</param>
        /// <param name="mainWindowViewModel">Main window view model</param>
        /// <param name="bookmarksService">BookmarksService.</param>
        /// <param name="viewService">ViewService</param>
        /// <param name="addBookmarkDialogProvider">AddBookmarkViewModel</param>
        public AddBookmarkCommand(
            Lazy<IRecordingsControl> recordingsControl,
            Lazy<IAcsMainWindowViewModel> mainWindowViewModel,
            IBookmarksService bookmarksService,
            IViewService viewService,
            Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider)
        {
            this.recordingsControl = recordingsControl;
            this.mainWindowViewModel = mainWindowViewModel;
            this.bookmarksService = bookmarksService;
            this.viewService = viewService;
            this.addBookmarkDialogProvider = addBookmarkDialogProvider;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged
        {
            // This forwards to CommandManager.RequerySuggested so WPF re-queries CanExecute on its
            // usual triggers.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <inheritdoc />
        public IViewModelBase Owner
        {
            get => owner ?? mainWindowViewModel.Value;
            set => owner = value;
        }

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            // The task is not awaited, so Execute returns before the dialog closes; faults of the
            // task are handed to FailOnFaulted.
            AddBookmarkAsync().FailOnFaulted();
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            // This returning true keeps the command enabled. An unusable state is reported by
            // CanAddBookmark's message boxes when the command runs.
            return true;
        }

        /// <summary>
        /// Adds a new bookmark.
        /// </summary>
        public bool AddBookmark()
        {
            if (!CanAddBookmark())
            {
                return false;
            }

            var playbackControl = recordingsControl.Value.GetPlaybackControl();
            playbackControl.Pause();

            var parameters = GetDialogParameters();
            if (parameters == null)
            {
                return false;
            }
            var viewModel = addBookmarkDialogProvider(parameters);
            // No dialog is shown here. The view model holds the unique default name from
            // GetDialogParameters, and the save runs in the background while true is returned
            // immediately.
            bookmarksService.AddBookmarkAsync(Owner, ToBookmarkDto(viewModel)).FailOnFaulted();
            return true;
        }
        private async Task AddBookmarkAsync()
        {
            Log.Info("ControlEvent - Add bookmark");

            if (!CanAddBookmark())
            {
                return;
            }

            var playbackControl = recordingsControl.Value.GetPlaybackControl();
            // Pausing keeps ClockPosition fixed while the dialog is open. ToBookmarkDto reads the
            // position again after the dialog closes, so the pause keeps that time equal to the
            // one shown in the dialog.
            playbackControl.Pause();

            var parameters = GetDialogParameters();
            if (parameters == null)
            {
                return;
            }

            IBookmarkDialogViewModel viewModel = addBookmarkDialogProvider(parameters);

            // ShowDialog returns a nullable bool. Only an explicit true saves; false or null adds
            // nothing.
            var result = viewService.ShowDialog<Private.BookmarkDialog>(Owner, viewModel);
            if (result == true)
            {
                await bookmarksService.AddBookmarkAsync(Owner, ToBookmarkDto(viewModel));
            }
        }

        /// <summary>
        /// The checks run in the order needed to dereference safely: playback control and clock
        /// position, then the selected view frame, then its recording. Each failure is logged and
        /// shows a message, and only a missing view frame uses the dedicated no-playback message.
        /// </summary>
        private bool CanAddBookmark()
        {
            var playbackControl = recordingsControl.Value.GetPlaybackControl();
            if (playbackControl == null || !playbackControl.ClockPosition.HasValue)
            {
                Log.Info("Add bookmark failed: No playback control or clock position not set");
                ShowErrorMessage();
                return false;
            }
            
            PlaybackViewFrameControl selectedPlayback = playbackControl.GetSelectedPlayback();
            if (selectedPlayback == null)
            {
                Log.Info("Add bookmark failed: No playback view frame");
                ShowNoPlaybackErrorMessage();
                return false;
            }

            var currentRecording = selectedPlayback.CurrentRecording;
            if (currentRecording == null)
            {
                Log.Info("Add bookmark failed: No recording selected");
                ShowErrorMessage();
                return false;
            }
            
            return true;
        }

        private void ShowErrorMessage()
        {
            viewService.ShowMessageBox(
                Owner,
                Resources.AddBookmarkCommand_ErrorMessage,
                Resources.Bookmark_Add_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        private void ShowNoPlaybackErrorMessage()
        {
            viewService.ShowMessageBox(
                Owner,
                Resources.AddBookmarkCommand_NoPlaybackErrorMessage,
                Resources.Bookmark_Add_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        private BookmarkDto ToBookmarkDto(IBookmarkDialogViewModel dialogViewModel)
        {
            if (dialogViewModel == null)
            {
                return null;
            }

            // Playback state is read again after the dialog, so each step is null-checked. A
            // missing clock position or camera yields null instead of a DTO.
            var activePlaybackControl = recordingsControl?.Value?.GetActivePlaybackControl();
            var currentRecording = activePlaybackControl?.GetSelectedPlayback()?.CurrentRecording;

            if (activePlaybackControl?.ClockPosition == null || currentRecording?.Camera == null)
            {
                return null;
            }

            // Name, description and lock come from the dialog, while camera, server, sequence and
            // time come from the live playback. Edits in the dialog therefore cannot change where
            // the bookmark points.
            return new BookmarkDto(currentRecording.Camera.ServerId)
            {
                CameraId = currentRecording.Camera.Id,
                Time = activePlaybackControl.ClockPosition.Value,
                Description = dialogViewModel.Description,
                Name = dialogViewModel.Name,
                RecordingSequenceId = currentRecording.SequenceId,
                RecordingLock = dialogViewModel.RecordingLock
            };
        }

        /// <summary>
        /// This builds add-mode parameters. The short constructor leaves BookmarkId null, so
        /// IsEditing is false and the dialog shows the Add title.
        /// </summary>
        private BookmarkDialogParameters GetDialogParameters()
        {
            var parameters = recordingsControl.Value.GetActivePlaybackControl();
            var recording = parameters.GetSelectedPlayback().CurrentRecording;
            if (recording == null)
            {
                return null;
            }

            // Find a unique name
            var existingTitles = bookmarksService.Bookmarks.Select(bookmark => bookmark.Title);
            // The default name is the camera name, made unique against the titles of the existing
            // bookmarks by GetUniqueName.
            string bookmarkName = existingTitles.GetUniqueName(recording.Camera.Name);

            // The time must have DateTimeKind.Utc, otherwise the Parameter.Requires check in the
            // constructor fails.
            return new BookmarkDialogParameters(
                recording.Camera.Id,
                recording.ServerId,
                recording.SequenceId,
                bookmarkName,
                recording.Camera.Name,
                parameters.ClockPosition.Value);
        }
    }
}
