/*
 * Shows bookmarks on a playback timeline and lets the user jump between, add, edit and delete
 * them. The constructor wires commands to private async handlers, and the same commands back a
 * context menu. Each handler asks the user through a BookmarkDialog or a message box, runs the
 * server call inside a progress dialog, and then gives focus back to the owner window. Timeline
 * state comes from the TimelineViewModel passed to SetTimelineViewModel, and bookmark icons come
 * from the inherited Icons. StreamControllers must be assigned before navigating or adding,
 * because those paths use it without a null check.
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
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Bookmark;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Recordings.SmartSearch;
using Client.Views.Navigation.Playback.Bookmarks;
using Client.Views.Navigation.Playback.Bookmarks.Private;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.Video.Recording;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    /// <summary>
    /// Icons, MenuItems, TimelineViewModel and View are not declared here and are inherited from
    /// the base class, which is built with the bookmark cache service. Bookmarks are matched to the
    /// playhead by exact time equality throughout.
    /// </summary>
    internal class BookmarkControlViewModel : BookmarkTimelineModuleBase, IBookmarkControlViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;
        private readonly IBookmarkFacade bookmarkFacade;
        /// <summary>
        /// One factory serves both adding and editing. The BookmarkDialogParameters it receives
        /// decide which kind of dialog model it produces.
        /// </summary>
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider;

        public BookmarkControlViewModel(IDispatcherService dispatcherService, IViewService viewService, IProgressService progressService,
         Client.Common.Cache.Bookmark.IBookmarkCacheService bookmarkCacheService, IBookmarkFacade bookmarkFacade,
         Func<BookmarkDialogParameters, IBookmarkDialogViewModel> addBookmarkDialogProvider, ICameraRecordingStorageFacade cameraRecordingStorageFacade) : base(bookmarkCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bookmarkFacade = bookmarkFacade;
            this.addBookmarkDialogProvider = addBookmarkDialogProvider;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;

            this.SelectedItems = new ObservableCollection<object>();

            // GoTo, Edit and Delete take an explicit BookmarkInfo parameter when one is given, and
            // otherwise fall back to the first selected item. GoTo is only enabled for an explicit
            // bookmark or for exactly one selected item.
            this.AddCommand = new RelayCommandAsync(AddBookmarkAsync, CanAddBookmark);
            this.GoToCommand = new RelayCommand(o => GoToBookmark(o as BookmarkInfo ?? SelectedItems.FirstOrDefault() as BookmarkInfo), o => o is BookmarkInfo || SelectedItems.Count == 1);
            this.EditCommand = new RelayCommandAsync(o => EditBookmarkAsync(o as BookmarkInfo ?? SelectedItems.FirstOrDefault() as BookmarkInfo), CanEditBookmark);
            this.DeleteCommand = new RelayCommandAsync(o => DeleteBookmarksAsync(o as BookmarkInfo ?? SelectedItems.FirstOrDefault() as BookmarkInfo), CanDeleteBookmark);

            // All three menu entries reuse the command instances, so their enabled state follows
            // the CanAddBookmark, CanEditBookmark and CanDeleteBookmark checks.
            var bookmarkCategory = new MenuItemViewModel(Resources.Bookmark_Title);
            bookmarkCategory.Items.Add(new MenuItemViewModel(Resources.Bookmark_Add_Title, AddCommand));
            bookmarkCategory.Items.Add(new MenuItemViewModel(Resources.Bookmark_Edit_Title, EditCommand));
            bookmarkCategory.Items.Add(new MenuItemViewModel(Resources.Delete_Bookmark, DeleteCommand));
            this.MenuItems.Add(bookmarkCategory);

        }

        public ICommand AddCommand { get; }
        public ICommand GoToCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand EditCommand { get; }
        public IAggregatedStreamController StreamControllers { get; set; }
        /// <summary>
        /// Set while GoToBookmark moves the position. It is cleared later on the dispatcher, not at
        /// the end of the jump.
        /// </summary>
        public bool IsJumping { get; set; }
        public string FilterOnString { get => Get<string>(); set => Set(value); }
        public bool IsBookmarkListOpen { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Holds plain objects from the list view. Edit and delete cast the entries to
        /// BookmarkInfo.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get => Get<ObservableCollection<object>>(); set => Set(value); }

        public void SetTimelineViewModel(ITimelineViewModel timelineViewModel)
        {
            this.TimelineViewModel = timelineViewModel;
        }

        /// <summary>
        /// Sorts the bookmarks by ascending time and picks the first one strictly after the
        /// playhead, wrapping to the earliest when none is later. For example, with bookmarks at
        /// 10:00 and 10:05 and the playhead at 10:05, no bookmark is strictly later, so it jumps to
        /// 10:00.
        /// </summary>
        public void GotoNextBookmark()
        {
            var icons = this.Icons;
            var timelineViewModel = this.TimelineViewModel;
            if (!icons.Any() ||
                (timelineViewModel == null) ||
                (timelineViewModel.Cameras == null))
            {
                return;
            }

            var bookmarkInfoList = icons.Cast<BookmarkInfo>().OrderBy(b => b.Time).ToList();
            if (!bookmarkInfoList.Any())
            {
                return;
            }

            var nextBookmark = bookmarkInfoList.FirstOrDefault(b => b.Time > timelineViewModel.Position) ?? bookmarkInfoList.FirstOrDefault();
            Log.Info("Go to next bookmark");

            this.GoToBookmark(nextBookmark);
        }

        /// <summary>
        /// Mirrors GotoNextBookmark. It sorts by descending time, takes the first bookmark strictly
        /// before the playhead, and wraps to the latest when none is earlier.
        /// </summary>
        public void GotoPreviousBookmark()
        {
            var icons = this.Icons;
            var timelineViewModel = this.TimelineViewModel;
            if (!icons.Any() ||
                (timelineViewModel == null) ||
                (timelineViewModel.Cameras == null))
            {
                return;
            }

            var bookmarkInfoList = icons.Cast<BookmarkInfo>().OrderByDescending(b => b.Time).ToList();
            if (!bookmarkInfoList.Any())
            {
                return;
            }

            var nextBookmark = bookmarkInfoList.FirstOrDefault(b => b.Time < timelineViewModel.Position) ?? bookmarkInfoList.FirstOrDefault();

            Log.Info("Go to previous bookmark");

            this.GoToBookmark(nextBookmark);
        }

        /// <summary>
        /// The stream controllers are moved first, then the timeline, then the camera selection is
        /// changed. A null bookmark is only logged.
        /// </summary>
        private void GoToBookmark(BookmarkInfo bookmark)
        {
            if (bookmark == null)
            {
                Log.Debug("No bookmark to go to");
                return;
            }

            Log.Info("Go to bookmark: {0}", bookmark);
            try
            {
                this.IsJumping = true;

                // Set Aggregated controller position
                this.StreamControllers.UtcPosition = bookmark.Time;

                // Set Timeline position
                this.TimelineViewModel.Position = bookmark.Time;

                // Camera selection is changed only when the timeline shows more than one camera.
                // The bookmark's camera id is compared to each timeline camera after both are
                // converted to DbId.
                if (this.TimelineViewModel.Cameras?.Count() > 1)
                {
                    // Select matching camera for bookmark
                    var camera = this.TimelineViewModel.Cameras.FirstOrDefault(c => (DbId)new CameraId(c) == (DbId)bookmark.CameraId);

                    Log.Info("Selecting camera of the bookmark: {0}", camera);

                    // Enforce refetch events
                    TimelineViewModel.SelectCamera(null);
                    TimelineViewModel.SelectCamera(camera);
                }
            }
            finally
            {
                // This runs in finally, so IsJumping is reset even if a step throws. Queuing it at
                // ContextIdle keeps it true until the dispatcher has handled the higher-priority
                // work caused by the position changes.
                this.dispatcherService.BeginDispatchOnUIThread(() => this.IsJumping = false, DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Without a parameter, edits the bookmark whose time equals the playhead exactly. Only
        /// name, description and recording lock come from the dialog; id, version, camera, creation
        /// date, time and sequence are copied from the existing bookmark.
        /// </summary>
        private async Task EditBookmarkAsync(BookmarkInfo bookmark)
        {
            var bookmarkToEdit = bookmark ?? Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position);

            if (bookmarkToEdit == null)
            {
                Log.Debug("No bookmark to edit");
                return;
            }

            Log.Info("Edit bookmark: {0}", bookmarkToEdit);

            // The selection is cleared before the dialog opens, whether or not the edit is
            // confirmed.
            this.SelectedItems.Clear();

            var dialogViewModel = this.addBookmarkDialogProvider(await GetDialogParametersAsync(bookmarkToEdit));
            if (this.viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) == true)
            {
                var result = await this.progressService.ShowProgressAsync(this, async (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Update;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Update_Failed);

                    var bookmarkDto = new BookmarkDto(bookmarkToEdit.ServerId, bookmarkToEdit.Id, bookmarkToEdit.Version)
                    {
                        CameraId = bookmarkToEdit.CameraId.DatabaseId,
                        Name = dialogViewModel.Name,
                        Description = dialogViewModel.Description,
                        RecordingLock = dialogViewModel.RecordingLock,
                        CreationDate = bookmarkToEdit.CreationDate,
                        Time = bookmarkToEdit.Time,
                        RecordingSequenceId = bookmarkToEdit.SequenceId
                    };

                    return await this.bookmarkFacade.UpdateBookmarkAsync(new ServerIdDto(bookmarkToEdit.CameraId.ServerId), bookmarkDto, ct);
                });

                // A null result skips the check. A non-null result whose IsBookmarkUpdated is
                // false shows the failure message.
                if (result != null)
                {
                    if (!result.IsBookmarkUpdated)
                    {
                        this.viewService.ShowMessageBox(this, Resources.Bookmark_Update_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }

            // Reached whether the dialog was confirmed or cancelled.
            this.SetFocusOnWindow();
        }

        private async Task DeleteBookmarksAsync(BookmarkInfo bookmark)
        {
            List<BookmarkInfo> bookmarksToDelete;
            // With the list open, the selection decides what is deleted, with the parameter and
            // then the bookmark exactly at the position as fallbacks; with it closed, the
            // parameter or the bookmark exactly at the position is used.
            if (IsBookmarkListOpen)
            {
                bookmarksToDelete = (SelectedItems.Any() ? SelectedItems.Cast<BookmarkInfo>().ToList() : new List<BookmarkInfo> { bookmark ?? Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position) });
            }
            else
            {
                bookmarksToDelete = bookmark != null
                    ? new List<BookmarkInfo> { bookmark }
                    : new List<BookmarkInfo> { Icons.Cast<BookmarkInfo>().FirstOrDefault(b => b.Time == TimelineViewModel?.Position) };
            }

            this.SelectedItems.Clear();

            // The singular warning text is used when exactly one entry is in the list.
            var result = this.viewService.ShowMessageBox(this, bookmarksToDelete.Count == 1 ? Resources.Bookmark_DeleteWarning_Single : Resources.Bookmark_DeleteWarning, Resources.Bookmark_Title, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            Log.Info("Deleting {0} bookmarks", bookmarksToDelete.Count);

            await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.Bookmark_Title;
                model.Message = Resources.Bookmark_Remove;
                model.AddErrorMessage<Exception>(Resources.Bookmark_Remove_Failed);

                // Only bookmarks that have an Id are sent to the server. If none qualify, the
                // progress body returns without calling RemoveBookmarksAsync.
                var bookmarkIdDtos = bookmarksToDelete
                    .Where(b => b.Id.HasValue)
                    .Select(b => new IdDto(b.CameraId.ServerId, b.Id.Value))
                    .ToList();

                if (!bookmarkIdDtos.Any())
                {
                    return;
                }

                await this.bookmarkFacade.RemoveBookmarksAsync(bookmarkIdDtos, ct);
            });

            // Not reached when the user cancels the warning, because the method returns earlier.
            this.SetFocusOnWindow();
        }

        /// <summary>
        /// Pauses playback if it was playing, and resumes it in finally on every exit path,
        /// including cancel and errors. It never resumes playback that was already paused.
        /// </summary>
        private async Task AddBookmarkAsync(object parameter)
        {
            var wasPaused = this.StreamControllers.IsPaused;
            try
            {
                if (!wasPaused)
                {
                    this.StreamControllers.Pause(true);
                }

                // The object overload of GetDialogParametersAsync is chosen here because the
                // parameter is typed object. A null result means no single camera could be found,
                // so nothing is added.
                var bookmarkParameters = await GetDialogParametersAsync(parameter);
                if (bookmarkParameters == null)
                {
                    return;
                }

                var dialogViewModel = this.addBookmarkDialogProvider(bookmarkParameters);

                Log.Info("Adding bookmark {0}", bookmarkParameters.BookmarkName);

                // Any dialog result other than true, including null, counts as cancel.
                var cancel = this.viewService.ShowDialog<BookmarkDialog>(this, dialogViewModel) != true;
                if (cancel)
                {
                    return;
                }

                // A new bookmark carries only the server id, without a bookmark id or version. A
                // missing sequence id is sent as 0.
                var bookmark = new BookmarkDto(bookmarkParameters.ServerId)
                {
                    CameraId = bookmarkParameters.CameraId,
                    Time = bookmarkParameters.Time,
                    Description = dialogViewModel.Description,
                    Name = dialogViewModel.Name,
                    RecordingSequenceId = bookmarkParameters.SequenceId ?? 0,
                    RecordingLock = dialogViewModel.RecordingLock
                };

                var result = await this.progressService.ShowProgressAsync(this, (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Add;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);

                    return this.bookmarkFacade.AddBookmarkAsync(bookmark, ct);
                });

                // A null result skips reporting. A non-null result with IsBookmarkAdded false is
                // logged and shown as a failure.
                if (result != null)
                {
                    if (!result.IsBookmarkAdded)
                    {
                        Log.Info("Bookmark failed to be added: {0}", bookmark);
                        this.viewService.ShowMessageBox(this, Resources.Bookmark_Add_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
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
                    this.StreamControllers.Play(true, false);
                }
            }

            // Skipped on the early returns inside try, since the method exits after finally runs.
            this.SetFocusOnWindow();
        }

        /// <summary>
        /// True for an explicit bookmark, or for exactly one selected item while the list is open.
        /// Otherwise it is true only when the parameter is null and some bookmark's time equals the
        /// playhead exactly.
        /// </summary>
        private bool CanEditBookmark(object parameter)
        {
            if (parameter is BookmarkInfo || (this.IsBookmarkListOpen && this.SelectedItems.Count == 1))
            {
                return true;
            }

            return (parameter == null) && this.Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time == TimelineViewModel?.Position);
        }

        /// <summary>
        /// Same as CanEditBookmark, except that any non-empty selection with the list open is
        /// enough.
        /// </summary>
        private bool CanDeleteBookmark(object parameter)
        {
            if ((parameter is BookmarkInfo) || (this.IsBookmarkListOpen && this.SelectedItems.Any()))
            {
                return true;
            }

            return (parameter == null) && this.Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time == TimelineViewModel?.Position);
        }

        /// <summary>
        /// Events and smart-search results are always allowed. Otherwise a single camera must be
        /// resolvable, and that camera must not already have a bookmark at exactly the playhead.
        /// For example, if camera A has a bookmark at 10:00 and the playhead sits at 10:00, adding
        /// is disabled until the playhead moves.
        /// </summary>
        private bool CanAddBookmark(object parameter)
        {
            if (parameter is EventModel || parameter is SmartSearchResultModel)
            {
                return true;
            }

            var camera = this.GetCameraForBookmark();
            if (camera == null)
            {
                return false;
            }

            if (this.Icons.Cast<BookmarkInfo>().Any(bookmark => bookmark.Time.Equals(TimelineViewModel?.Position) && bookmark.CameraId.ServerId == camera.ServerId
                                                                         && bookmark.CameraId.DatabaseId == camera.Id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The camera comes from the event model when one is given, and otherwise from
        /// GetCameraForBookmark. The proposed name is built by GetUniqueName from the existing
        /// bookmark names and the camera name.
        /// </summary>
        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(object model)
        {
            var eventModel = model as RecordingEventModelBase;
            var camera = eventModel != null ? eventModel.Camera : this.GetCameraForBookmark();

            if (camera == null)
            {
                return null;
            }

            var bookmarkName = Icons.Cast<BookmarkInfo>().Select(bookmark => bookmark.Name).GetUniqueName(camera.Name);

            // For events, the context-menu time is used, or the playhead if that is null. The
            // smart-search start is used only when the model is not an event. Everything else uses
            // the playhead.
            var positionTime = eventModel != null
                ? TimelineViewModel.GetDateTimePositionOfContextMenu() ?? this.TimelineViewModel.Position
                : (model is SmartSearchResultModel searchResult
                    ? searchResult.Start
                    : TimelineViewModel.Position);

            // Sequences are used only when the camera has an id and IsUsingAcrAsync reports false.
            // A camera without an id never uses a sequence.
            var useSequence = camera.Id == null ? false : !(await cameraRecordingStorageFacade.IsUsingAcrAsync(new IdDto(camera.ServerId, camera.Id.Value), CancellationToken.None));
            return new BookmarkDialogParameters(camera.Id, camera.ServerId, null, bookmarkName, camera.Name, positionTime, useSequence);
        }

        /// <summary>
        /// EditBookmarkAsync passes a BookmarkInfo, so overload resolution picks this version,
        /// which carries the existing bookmark's identity, version and lock state into the dialog.
        /// </summary>
        private async Task<BookmarkDialogParameters> GetDialogParametersAsync(BookmarkInfo bookmark)
        {
            var useSequence = !(await cameraRecordingStorageFacade.IsUsingAcrAsync(new IdDto(bookmark.CameraId.ServerId, bookmark.CameraId.DatabaseId), CancellationToken.None));
            return new BookmarkDialogParameters(bookmark.Id, bookmark.Version, bookmark.CameraId.DatabaseId, new ServerId((Guid)bookmark.CameraId.ServerId),
                bookmark.SequenceId, bookmark.Name, bookmark.Description, bookmark.Name, bookmark.Time, bookmark.IsRecordingLocked, useSequence);
        }

        /// <summary>
        /// Looks at the selected cameras, or at all timeline cameras when none is selected, and
        /// keeps those with at least one current event. It returns a camera only when exactly one
        /// qualifies. Two cameras with events give null, which disables adding.
        /// </summary>
        private CameraModel GetCameraForBookmark()
        {
            var timelineViewModel = this.TimelineViewModel;
            if (timelineViewModel?.Cameras == null)
            {
                return null;
            }

            var selectedCameras = timelineViewModel.SelectedCameras.Any() ? timelineViewModel.SelectedCameras.ToList() : timelineViewModel.Cameras.ToList();
            var cameraList = timelineViewModel.CurrentEvents
                .Where(p => selectedCameras.Contains(p.Key) && p.Value.Any())
                .ToDictionary(p => p.Key, p => p.Value);

            if (cameraList.Count == 1)
            {
                return cameraList.First().Key;
            }

            return null;
        }

        /// <summary>
        /// Focus is queued on the UI thread, so it runs after the dialog or message box has closed.
        /// A null View or owner is skipped.
        /// </summary>
        private void SetFocusOnWindow()
        {
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                this.View?.FindOwner()?.Focus();
            });
        }
    }
}
