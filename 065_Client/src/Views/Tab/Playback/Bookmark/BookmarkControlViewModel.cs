/*
 * Backs the bookmark controls of the playback timeline: it adds, edits and deletes bookmarks and
 * jumps to them, from the bookmark list, the context menu or next/previous navigation. Each
 * command receives a parameter that may be a list of objects, a single BookmarkInfo or something
 * else. The command resolves that parameter to a bookmark, and if that fails it falls back to
 * SelectedItems and then to a bookmark icon lying exactly at the timeline position. Dialog results
 * are turned into DTOs and sent through the bookmark facade inside a progress window, and
 * afterwards focus is handed back to the owning window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Recordings.SmartSearch;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Views.Tab.Playback.Bookmark
{
    /// <summary>
    /// The can-execute predicates are evaluated against Icons, TimelineViewModel and the list
    /// state, and the three of them share the same hidden-recording guard.
    /// </summary>
    internal class BookmarkControlViewModel :
        BookmarkTimelineModuleBase,
        IBookmarkControlViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;
        private readonly IBookmarkFacade bookmarkFacade;
        /// <summary>
        /// Builds the dialog view model from BookmarkDialogParameters. Both adding and editing use
        /// it, so the parameters decide whether the dialog starts empty or prefilled.
        /// </summary>
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider;

        public BookmarkControlViewModel(
            IDispatcherService dispatcherService,
            IViewService viewService,
            IProgressService progressService,
            IBookmarkCacheService bookmarkCacheService,
            IBookmarkFacade bookmarkFacade,
            Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider,
            ICameraRecordingStorageFacade cameraRecordingStorageFacade)
            : base(bookmarkCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bookmarkFacade = bookmarkFacade;
            this.addBookmarkDialogProvider = addBookmarkDialogProvider;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
            // Assigned before the commands are built because the GoTo predicate reads
            // SelectedItems.Count.
            SelectedItems = new ObservableCollection<object>();

            AddCommand = new RelayCommandAsync(AddBookmarkAsync, CanAddBookmark);
            // GoTo is enabled for a single BookmarkInfo parameter or for exactly one selected
            // item. A list parameter on its own does not enable it, even though GoToBookmark can
            // resolve one.
            GoToCommand = new RelayCommand(
                GoToBookmark,
                o => o is BookmarkInfo || SelectedItems.Count == 1);
            EditCommand = new RelayCommandAsync(EditBookmarkAsync, CanEditBookmark);
            DeleteCommand = new RelayCommandAsync(DeleteBookmarksAsync, CanDeleteBookmark);

            // Every entry of the menu is bound to one of the commands above, so each entry is
            // enabled or disabled by that command's predicate.
            var menuItem = new MenuItemViewModel(Resources.Bookmark_Title);
            menuItem.Items.Add(new MenuItemViewModel(Resources.Bookmark_Add_Title, UserInteractionTelemetryResources.BookmarksAdd, AddCommand));
            menuItem.Items.Add(new MenuItemViewModel(Resources.Bookmark_Edit_Title, UserInteractionTelemetryResources.BookmarksEdit, EditCommand));
            menuItem.Items.Add(new MenuItemViewModel(Resources.Delete_Bookmark, UserInteractionTelemetryResources.BookmarksRemove, DeleteCommand));

            MenuItems.Add(menuItem);
        }

        public ICommand AddCommand { get; }

        public ICommand GoToCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand EditCommand { get; }

        /// <summary>
        /// Dereferenced without a null check in GoToBookmark and AddBookmarkAsync, so it must be
        /// assigned before those commands run.
        /// </summary>
        public IAggregatedStreamController StreamControllers { get; set; }

        /// <summary>
        /// True while GoToBookmark moves the stream and timeline positions. It is cleared later
        /// through the dispatcher, not right away.
        /// </summary>
        public bool IsJumping { get; set; }

        public string FilterOnString
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsBookmarkListOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Items picked in the bookmark list. Edit and Delete clear it before they show their
        /// dialogs, so after either command nothing is left selected.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        /// <summary>
        /// Sorts the icons ascending by time and picks the first one strictly after the position,
        /// and if none is later it wraps to the earliest. For example, with bookmarks at 10:00 and
        /// 10:05 and the position at 10:05, nothing is strictly later, so it jumps to 10:00.
        /// </summary>
        public void GotoNextBookmark()
        {
            if (!Icons.Any() || TimelineViewModel?.Cameras == null)
            {
                return;
            }

            var sortedIcons = Icons
                .Cast<BookmarkInfo>()
                .OrderBy(b => b.Time)
                .ToList();

            if (!sortedIcons.Any())
            {
                return;
            }

            var nextBookmark = sortedIcons.FirstOrDefault(b => b.Time > TimelineViewModel.Position)
                                ?? sortedIcons.FirstOrDefault();

            Log.Info("Go to next bookmark");

            GoToBookmark(nextBookmark);
        }

        /// <summary>
        /// Mirror of GotoNextBookmark: sorted descending, it takes the first bookmark strictly
        /// before the position and otherwise wraps around to the latest one.
        /// </summary>
        public void GotoPreviousBookmark()
        {
            if (!Icons.Any() || TimelineViewModel?.Cameras == null)
            {
                return;
            }

            var sortedIcons = Icons
                .Cast<BookmarkInfo>()
                .OrderByDescending(b => b.Time)
                .ToList();

            if (!sortedIcons.Any())
            {
                return;
            }

            var nextBookmark = sortedIcons.FirstOrDefault(b => b.Time < TimelineViewModel.Position)
                               ?? sortedIcons.FirstOrDefault();

            Log.Info("Go to previous bookmark");

            GoToBookmark(nextBookmark);
        }

        /// <summary>
        /// Resolves the target in a fixed order: the first BookmarkInfo in a list parameter, then
        /// the parameter itself, then the first selected item.
        /// </summary>
        private void GoToBookmark(object parameter)
        {
            var bookmark = (parameter as IList<object>)?.OfType<BookmarkInfo>().FirstOrDefault() ??
                           parameter as BookmarkInfo ??
                           SelectedItems.FirstOrDefault() as BookmarkInfo;

            if (bookmark is null)
            {
                Log.Debug("No bookmark to go to");
                return;
            }

            Log.Info("Go to bookmark: {0}", bookmark);

            try
            {
                // The stream is repositioned before the timeline, and IsJumping covers both
                // assignments as well as the camera selection below.
                IsJumping = true;
                StreamControllers.UtcPosition = bookmark.Time;
                TimelineViewModel.Position = bookmark.Time;

                // With several cameras on the timeline, the selection is first cleared and then
                // set to the bookmark's camera. If no camera matches the bookmark's CameraId,
                // SelectCamera is called with null twice and the selection is simply left cleared.
                if (TimelineViewModel.Cameras?.Count() > 1)
                {
                    var camera = TimelineViewModel.Cameras.FirstOrDefault(c => new CameraId(c) == bookmark.CameraId);
                    Log.Info("Selecting camera of the bookmark: {0}", camera);
                    TimelineViewModel.SelectCamera(null);
                    TimelineViewModel.SelectCamera(camera);
                }
            }
            finally
            {
                // Clearing the flag is queued at ContextIdle, so it stays set until
                // higher-priority dispatcher work caused by the jump has run. The finally block
                // makes sure this happens even when a step above throws.
                dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    IsJumping = false;
                }, DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Resolves the bookmark like GoToBookmark does. It also accepts a last fallback: any icon
        /// whose time equals the timeline position exactly.
        /// </summary>
        private async Task EditBookmarkAsync(object parameter)
        {
            var bookmarkToEdit = (parameter as IList<object>)?.OfType<BookmarkInfo>().FirstOrDefault() ??
                        parameter as BookmarkInfo ??
                        SelectedItems?.FirstOrDefault() as BookmarkInfo ??
                        Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position);

            if (bookmarkToEdit is null)
            {
                Log.Debug("No bookmark to edit");
                return;
            }

            Log.Info("Edit bookmark: {0}", bookmarkToEdit);

            SelectedItems.Clear();
            // Uses the BookmarkInfo overload, so the dialog is prefilled and flagged uneditable
            // when the camera's recorder cannot be obtained.
            var dialogViewModel = addBookmarkDialogProvider(await GetDialogParametersAsync(bookmarkToEdit));
            // ShowDialog returns a nullable bool, and only an explicit true leads to the update.
            if (viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) == true)
            {
                var result = await progressService.ShowProgressWithTelemetryAsync(
                    this,
                    (model, ct) =>
                    {
                        model.Title = Resources.Bookmark_Title;
                        model.Message = Resources.Bookmark_Update;
                        model.AddErrorMessage<Exception>(Resources.Bookmark_Update_Failed);

                        // Server id, id, version, camera, creation date and time are copied from
                        // the existing bookmark. Only name, description and recording lock come
                        // from the dialog.
                        var updatedBookmark = new BookmarkDto(bookmarkToEdit.ServerId, bookmarkToEdit.Id, bookmarkToEdit.Version)
                        {
                            CameraId = bookmarkToEdit.CameraId.DatabaseId,
                            Name = dialogViewModel.Name,
                            Description = dialogViewModel.Description,
                            RecordingLock = dialogViewModel.RecordingLock,
                            CreationDate = bookmarkToEdit.CreationDate,
                            Time = bookmarkToEdit.Time
                        };
                        return bookmarkFacade.UpdateBookmarkAsync(new WindowsClientApi.Common.ServerManagement.ServerIdDto(bookmarkToEdit.CameraId.ServerId), updatedBookmark, ct);
                    },
                    UserInteractionTelemetryResources.UpdatingBookmark);

                // The failure box appears only when a result comes back and reports that nothing
                // was updated. A null result shows nothing.
                if (result != null && !result.IsBookmarkUpdated )
                {
                    viewService.ShowMessageBoxWithTelemetry(
                        this,
                        Resources.Bookmark_Update_Failed,
                        Resources.Bookmark_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        UserInteractionTelemetryResources.FailedToUpdateBookmark);
                }
            }
            // Runs whether or not the dialog was confirmed.
            SetFocusOnWindow();
        }

        private async Task DeleteBookmarksAsync(object parameter)
        {
            var firstBookmark = (parameter as IList<object>)?.OfType<BookmarkInfo>().FirstOrDefault() ??
                        parameter as BookmarkInfo ??
                        SelectedItems?.FirstOrDefault() as BookmarkInfo;

            // With the list open and no selection, deletes the resolved bookmark or the icon at
            // the position. With the list open and a selection, deletes every selected item. With
            // the list closed, deletes the resolved bookmark or the icon at the position. The
            // single-item lists can hold null when nothing matches.
            var bookmarksToDelete = IsBookmarkListOpen
                ? (!SelectedItems.Any() ? new List<BookmarkInfo> { firstBookmark ?? Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position) } : SelectedItems.Cast<BookmarkInfo>().ToList())
                : (firstBookmark != null
                    ? new List<BookmarkInfo> { firstBookmark }
                    : new List<BookmarkInfo> { Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position) });

            // Cleared before the confirmation box, so cancelling also leaves the selection empty.
            SelectedItems.Clear();

            // A count of one picks the singular warning text, and any other count picks the plural
            // one.
            if (viewService.ShowMessageBoxWithTelemetry(
                this,
                bookmarksToDelete.Count == 1
                    ? Resources.Bookmark_DeleteWarning_Single
                    : Resources.Bookmark_DeleteWarning,
                Resources.Bookmark_Title,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveBookmark) != MessageBoxResult.OK)
            {
                return;
            }

            Log.Info("Deleting {0} bookmarks", bookmarksToDelete.Count);

            await progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Remove;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Remove_Failed);

                    // Only bookmarks that have an Id are sent. For example, with three selected
                    // and one lacking an Id, two IdDto values go to the facade.
                    var bookmarksToDeleteIds =
                        bookmarksToDelete.Where(b => b.Id.HasValue)
                            .Select(b => new WindowsClientApi.Common.IdDto(b.CameraId.ServerId, b.Id.Value))
                            .ToList();

                    // When no bookmark has an Id, the progress callback ends without calling the
                    // facade.
                    if (!bookmarksToDeleteIds.Any())
                    {
                        return;
                    }

                    await bookmarkFacade.RemoveBookmarksAsync(bookmarksToDeleteIds, ct);
                },
                UserInteractionTelemetryResources.RemovingBookmark);

            // Not reached when the confirmation is cancelled, because that path returns earlier.
            SetFocusOnWindow();
        }

        /// <summary>
        /// Pauses playback while the dialog is open. The finally block resumes it only if this
        /// method was the one that paused it, and this holds for the early returns too.
        /// </summary>
        private async Task AddBookmarkAsync(object parameter)
        {
            var wasPaused = StreamControllers.IsPaused;
            try
            {
                if (!wasPaused)
                {
                    StreamControllers.Pause(true);
                }

                // A null result means no single camera could be determined. The method returns
                // without a dialog, and playback is still resumed by finally.
                var initialDialogArgs = await GetDialogParametersAsync(parameter);
                if (initialDialogArgs == null)
                {
                    return;
                }

                var dialogViewModel = addBookmarkDialogProvider(initialDialogArgs);
                Log.Info("Adding bookmark {0}", initialDialogArgs.BookmarkName);

                // Only a false result stops here. Any other result goes on to create the bookmark.
                if (viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) == false)
                {
                    return;
                }

                // The new DTO carries only the server id in its constructor. Camera and time come
                // from the computed parameters, and the text fields and lock come from the dialog.
                var bookmark = new BookmarkDto(initialDialogArgs.ServerId)
                {
                    CameraId = initialDialogArgs.CameraId,
                    Time = initialDialogArgs.Time,
                    Description = dialogViewModel.Description,
                    Name = dialogViewModel.Name,
                    RecordingLock = dialogViewModel.RecordingLock,
                };

                var result = await progressService.ShowProgressWithTelemetryAsync(
                    this,
                    (model, ct) =>
                    {
                        model.Title = Resources.Bookmark_Title;
                        model.Message = Resources.Bookmark_Add;
                        model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);
                        return bookmarkFacade.AddBookmarkAsync(bookmark, ct);
                    },
                    UserInteractionTelemetryResources.AddingBookmark);

                // A null result from the progress window produces neither a message nor a log
                // entry.
                if (result != null)
                {
                    if (!result.IsBookmarkAdded)
                    {
                        Log.Info("Bookmark failed to be added: {0}", bookmark);
                        viewService.ShowMessageBoxWithTelemetry(
                            this,
                            Resources.Bookmark_Add_Failed,
                            Resources.Bookmark_Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            UserInteractionTelemetryResources.FailedToAddBookmark);
                    }
                    else
                    {
                        Log.Info("Added bookmark: {0}", bookmark);
                    }
                }
            }
            finally
            {
                if (!wasPaused)
                {
                    StreamControllers.Play(true);
                }
            }

            // Skipped on both early returns inside the try, because those return straight after
            // finally runs.
            SetFocusOnWindow();
        }

        /// <summary>
        /// Disabled over a hidden event, recording or position. Enabled for a resolvable bookmark
        /// parameter, for exactly one list selection while the list is open, or for an icon exactly
        /// at the timeline position.
        /// </summary>
        private bool CanEditBookmark(object parameter)
        {
            if (IsHiddenRecording(parameter))
            {
                return false;
            }

            var bookmark = (parameter as IList<object>)?.OfType<BookmarkInfo>().FirstOrDefault() ??
                           parameter as BookmarkInfo;

            if (bookmark is not null || (IsBookmarkListOpen && SelectedItems.Count == 1))
            {
                return true;
            }

            return bookmark == null && Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time == TimelineViewModel?.Position);
        }

        /// <summary>
        /// Same rules as CanEditBookmark, except that any number of selected items is allowed while
        /// the list is open.
        /// </summary>
        private bool CanDeleteBookmark(object parameter)
        {
            if (IsHiddenRecording(parameter))
            {
                return false;
            }

            var bookmark = (parameter as IList<object>)?.OfType<BookmarkInfo>().FirstOrDefault() ??
                           parameter as BookmarkInfo;

            if (bookmark is not null || (IsBookmarkListOpen && SelectedItems.Any()))
            {
                return true;
            }

            return bookmark == null && Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time == TimelineViewModel?.Position);
        }

        /// <summary>
        /// Disabled over hidden material. Always enabled for recording events and smart search
        /// results. Otherwise it needs a single camera with recordings and no existing bookmark at
        /// that camera and time.
        /// </summary>
        private bool CanAddBookmark(object parameter)
        {
            if (IsHiddenRecording(parameter))
            {
                return false;
            }

            if ((parameter as IList<object>)?.Where(o => o is RecordingEventModelBase or SmartSearchResultModel).Any() ??
                parameter is RecordingEventModelBase or SmartSearchResultModel)
            {
                // User has rightclicked on either a recording event or a selected smart search event, 
                // so we can add a bookmark here
                return true;
            }

            // Null when zero or several cameras currently have recordings. In that case adding is
            // possible only through an event parameter.
            var camera = GetCameraForBookmark();
            if (camera is null)
            {
                return false;
            }

            // Currently bookmark icons are added for every camera, hence check if there is one for the
            // combo camera/time
            if (Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time.Equals(TimelineViewModel?.Position) &&
                                                           bookmark.CameraId.ServerId == camera.ServerId &&
                                                           bookmark.CameraId.DatabaseId == camera.Id))
            {
                // A matching icon means the same camera, identified by server id and database id,
                // already has a bookmark at this exact position.
                return false;
            }

            return true;
        }

        /// <summary>
        /// An EventModel in the parameter takes precedence over a RecordingModel. Only when neither
        /// is present does the check fall back to the current recordings.
        /// </summary>
        private bool IsHiddenRecording(object parameter)
        {
            var list = parameter as IList<object>;

            var eventModel = list?.OfType<EventModel>().FirstOrDefault() ??
                             parameter as EventModel;
            if (eventModel != null)
            {
                return eventModel.IsHidden;
            }

            var recordingModel = list?.OfType<RecordingModel>().FirstOrDefault() ??
                                 parameter as RecordingModel;

            if (recordingModel != null)
            {
                return recordingModel.IsHidden;
            }

            return IsPositionInHiddenRecording();
        }

        /// <summary>
        /// True when any current recording of any camera is hidden, not only one under the
        /// position.
        /// </summary>
        private bool IsPositionInHiddenRecording()
        {
            return TimelineViewModel?.CurrentRecordings != null &&
                   TimelineViewModel.CurrentRecordings.Values.Any(recordings => recordings.Any(r => r.IsHidden));
        }

        /// <summary>
        /// Takes the camera from a RecordingEventModelBase parameter when one is present, and
        /// otherwise from GetCameraForBookmark. Returns null when neither yields a camera.
        /// </summary>
        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(object model)
        {
            var recordingEventModelBase = (model as IList<object>)?.OfType<RecordingEventModelBase>().FirstOrDefault() ??
                                          model as RecordingEventModelBase;
            var camera = recordingEventModelBase != null ?
                          recordingEventModelBase.Camera :
                          GetCameraForBookmark();

            if (camera == null)
            {
                return null;
            }

            // The proposed name is derived from the camera name and the names of the existing
            // bookmark icons.
            var bookmarkName = Icons.Cast<BookmarkInfo>()
                .Select(bookmark => bookmark.Name)
                .GetUniqueName(camera.Name);

            // An event uses the context-menu position, or the timeline position if there is none.
            // A smart search result uses its start, but only when it is the parameter itself
            // rather than an item in a list. Anything else uses the timeline position.
            DateTime position;
            if (recordingEventModelBase != null)
            {
                position = TimelineViewModel.GetDateTimePositionOfContextMenu() ?? TimelineViewModel.Position;
            }
            else if (model is SmartSearchResultModel smartSearchResult)
            {
                position = smartSearchResult.Start;
            }
            else
            {
                position = TimelineViewModel.Position;
            }

            // The lookup runs with CancellationToken.None, so it cannot be cancelled from here.
            var telvonexRecorder = await cameraRecordingStorageFacade.TryGetTelvonexRecorderAsync(DtoDOConverter.ConvertToCameraIdDto(camera), CancellationToken.None);

            // A camera without an Id is never flagged as unreachable, whatever the lookup returns.
            var isTelvonexRecorderUnreachable = camera.Id.HasValue
                                            && telvonexRecorder == null;

            return new BookmarkDialogParameters(camera.Id, camera.ServerId, bookmarkName, camera.Name, position, isTelvonexRecorderUnreachable, true, false);
        }

        /// <summary>
        /// Here a null recorder alone marks the recorder as unreachable, with no Id check. That
        /// flag is passed on as the uneditable flag.
        /// </summary>
        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(BookmarkInfo bookmark)
        {
            var telvonexRecorder = await cameraRecordingStorageFacade.TryGetTelvonexRecorderAsync(new WindowsClientApi.Video.Cameras.CameraIdDto(bookmark.CameraId.ServerId, bookmark.CameraId.DatabaseId), CancellationToken.None);
            var isTelvonexRecorderUnreachable = telvonexRecorder == null;

            //if bookmark is locked and telvonex recorder is unreachable, the bookmark cannot be removed or unlocked
            var isBookmarkUneditable = isTelvonexRecorderUnreachable;

            return new BookmarkDialogParameters(
                          bookmark.Id,
                          bookmark.Version,
                          bookmark.CameraId.DatabaseId,
                          new ServerId(bookmark.CameraId.ServerId),
                          bookmark.Name,
                          bookmark.Description,
                          bookmark.Name,
                          bookmark.Time,
                          bookmark.IsRecordingLocked,
                          isBookmarkUneditable,
                          true,
                          false);
        }

        /// <summary>
        /// The candidates are the selected cameras, or all cameras when none are selected. The
        /// method returns the one candidate that has non-empty current recordings. For example,
        /// with two unselected cameras that both have recordings, the result is null.
        /// </summary>
        private CameraModel GetCameraForBookmark()
        {
            if (TimelineViewModel?.Cameras == null)
            {
                return null;
            }

            var selectedCameras = !TimelineViewModel.SelectedCameras.Any() ? TimelineViewModel.Cameras.ToList() : TimelineViewModel.SelectedCameras.ToList();
            var recordingsForSelectedCameras =
                TimelineViewModel.CurrentRecordings
                    .Where(p => selectedCameras.Contains(p.Key) &&
                                p.Value.Any())
                    .ToDictionary(p => p.Key, p => p.Value);

            if (recordingsForSelectedCameras.Count == 1)
            {
                return recordingsForSelectedCameras.First().Key;
            }

            return null;
        }

        /// <summary>
        /// Queued on the UI thread. When the view or its owner is null, nothing gets focus.
        /// </summary>
        private void SetFocusOnWindow()
        {
            dispatcherService.BeginDispatchOnUIThread(() => View?.FindOwner()?.Focus());
        }
    }
}
