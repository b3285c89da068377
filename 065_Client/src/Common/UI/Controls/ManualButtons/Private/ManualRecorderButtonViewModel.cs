/*
 * Drives a manual-recording toggle button for one camera and can offer a bookmark dialog after
 * recording starts. On load it subscribes to camera-cache events and reads the current manual
 * recording state. If the server's user permission cache exists, it also works out permission,
 * recorder availability and visibility. OnUnloaded removes the subscriptions, so load and unload
 * must be paired. The command starts or stops recording depending on the camera's current manual
 * state. After a start it may poll until recording reaches Started, then open a non-modal bookmark
 * dialog whose OK button saves the bookmark behind a progress display.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Cache.Bookmark;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Views.Tab.Playback.Bookmark;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Storage.Management;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerSettings;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace Client.Common.UI.Controls.ManualButtons.Private
{
    // Manual recording class
    public class ManualRecorderButtonViewModel : ViewModelBase, IManualRecorderButtonViewModel
    {
        // External dependencies
        private readonly IManualRecorderService manualRecorderService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly ICacheService cacheService;
        private readonly IStorageInformationService storageInformationService;
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;
        private readonly IBookmarkFacade bookmarkFacade;
        private readonly IBookmarkCacheService bookmarkCacheService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly Func<BookmarkDialogParameters, IBookmarkDialogViewModel> bookmarkDialogProvider;
        private readonly IDispatcherService dispatcherService;
        private readonly ITimeConfigurationFacade timeConfigurationFacade;

        /// <summary>
        /// Set only in OnLoadedAsync from live-video permission and manual recording access; it
        /// stays false when the permission cache is missing, which keeps the button hidden.
        /// </summary>
        private bool canRecordVideo;

        public ManualRecorderButtonViewModel(IManualRecorderService manualRecorderService,
            ICameraCacheService cameraCacheService,
            ICacheService cacheService,
            IStorageInformationService storageInformationService,
            ICameraRecordingStorageService cameraRecordingStorageService,
            IBookmarkFacade bookmarkFacade,
            IBookmarkCacheService bookmarkCacheService,
            IViewService viewService,
            IProgressService progressService,
            Func<BookmarkDialogParameters, IBookmarkDialogViewModel> bookmarkDialogProvider,
            IDispatcherService dispatcherService,
            ITimeConfigurationFacade timeConfigurationFacade)
        {
            this.manualRecorderService = manualRecorderService;
            this.cameraCacheService = cameraCacheService;
            this.cacheService = cacheService;
            this.storageInformationService = storageInformationService;
            this.cameraRecordingStorageService = cameraRecordingStorageService;

            // The command's whole behaviour lives in ToggleManualRecordingAsync.
            RecordingCommand = new RelayCommandAsync(ToggleManualRecordingAsync);

            this.bookmarkFacade = bookmarkFacade;
            this.bookmarkCacheService = bookmarkCacheService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bookmarkDialogProvider = bookmarkDialogProvider;
            this.dispatcherService = dispatcherService;
            this.timeConfigurationFacade = timeConfigurationFacade;
        }

        /// <summary>
        /// Must be set before OnLoadedAsync; the load path, the event handlers and visibility all
        /// dereference it without a null check.
        /// </summary>
        public CameraModel Camera { get; set; }

        public ICommand RecordingCommand { get; }

        public string ManualRecordToolTip
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public bool IsRecording
        {
            get { return Get<bool>(); }
            // Setting this also swaps the tooltip, so a true value shows the stop text and false
            // shows the start text.
            set
            {
                Set(value);
                ManualRecordToolTip = value ? Resources.Stop_manual_recording : Resources.Start_manual_recording;
            }
        }

        public bool IsRecordingButtonVisible
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsRecordingButtonEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public void ReevaluateVisibility()
        {
            UpdateRecordingButtonVisibility();
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            cameraCacheService.RecordingStateChanged += OnRecordingStateChanged;
            cameraCacheService.TelvonexRecorderNetworkStateChanged += OnTelvonexRecorderStateChangedEvent;

            // PartlyStopped counts as recording, so the button offers to stop in that state too.
            var recordingState = Camera.RecordingStates.ManualRecordingState;
            IsRecording = recordingState == RecordingState.Started ||
                          recordingState == RecordingState.PartlyStopped;

            var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(Camera.ServerId);
            // Without a permission cache, the enabled and visible flags are not touched and keep
            // their earlier values.
            if (userPermissionCache != null)
            {
                // Order matters: the button is enabled first, the recorder check may then disable
                // it, and visibility is computed last from canRecordVideo.
                IsRecordingButtonEnabled = true;
                canRecordVideo = userPermissionCache.Permissions.CanAccessLiveVideo && (Camera?.UserPrivileges?.HasManualRecordingAccess ?? false);
                await CheckIfTelvonexRecorderAndAvailableAsync();
                UpdateRecordingButtonVisibility();
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            cameraCacheService.RecordingStateChanged -= OnRecordingStateChanged;
            cameraCacheService.TelvonexRecorderNetworkStateChanged -= OnTelvonexRecorderStateChangedEvent;
        }

        private async Task ToggleManualRecordingAsync()
        {
            // A camera without an Id cannot be addressed on the server, so the click does nothing.
            if (Camera?.Id == null)
            {
                return;
            }

            var recordingState = Camera.RecordingStates.ManualRecordingState;
            // Only NotStarted and Stopped start a recording; any other state, such as Started or
            // PartlyStopped, leads to a stop.
            if (recordingState == RecordingState.NotStarted ||
                recordingState == RecordingState.Stopped)
            {
                Log.Info("Start manual recording. Camera ID = {0}.", Camera);

                await manualRecorderService.StartAsync(Camera.ServerId, Camera.Id.Value);

                // The bookmark is only offered on the start path, and only when the camera
                // requests it and the user may edit bookmarks.
                if (Camera.CreateBookmarkOnRecord)
                {
                    var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(Camera.ServerId);
                    var canEditBookmarks = userPermissionCache?.Permissions?.CanEditBookmarks ?? false;

                    if (canEditBookmarks)
                    {
                        await WaitForRecordingStartedAndHandleBookmarkAsync();
                    }
                    else
                    {
                        Log.Info("User does not have EditBookmarks permission, skipping bookmark dialog for camera {0}", Camera);
                    }
                }
            }
            else
            {
                Log.Info("Stop manual recording. Camera ID = {0}.", Camera);

                await manualRecorderService.StopAsync(Camera.ServerId, Camera.Id.Value);
            }
        }

        /// <summary>
        /// Polls the camera model every 200 ms for up to 5 seconds, about 25 checks. On timeout it
        /// only logs a warning and no bookmark dialog is shown. The calling command stays awaiting
        /// for the whole wait.
        /// </summary>
        private async Task WaitForRecordingStartedAndHandleBookmarkAsync()
        {
            // Wait for the recording state to actually change to Started before adding a bookmark.
            // The server processes the recording command asynchronously, so we need to wait for
            // the initializing to complete.
            var startTime = DateTime.UtcNow;
            const double timeoutSeconds = 5.0;

            while ((DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                if (Camera.RecordingStates.ManualRecordingState == RecordingState.Started)
                {
                    // The dialog window is created inside AddBookmarkAsync, so it is dispatched to
                    // the UI thread.
                    await dispatcherService.DispatchOnUIThreadAsync(() => AddBookmarkAsync());
                    return;
                }

                // Wait a bit before checking again
                await Task.Delay(200);
            }

            Log.Warn("Timeout waiting for manual recording to start for camera {0}", Camera);
        }

        /// <summary>
        /// The event arguments are not inspected, so a change on any camera just re-reads this
        /// camera's own manual state.
        /// </summary>
        private void OnRecordingStateChanged(object sender, RecordingStateChangedEventArgs e)
        {
            var manualRecordingState = Camera.RecordingStates.ManualRecordingState;
            IsRecording = manualRecordingState == RecordingState.PartlyStopped || manualRecordingState == RecordingState.Started;
        }

        private void OnTelvonexRecorderStateChangedEvent(object sender, TelvonexRecorderChangedEventArgs e)
        {
            // The recorder event can cover many cameras; only events that include this camera
            // change the enabled state.
            if (e.Cameras.Contains(Camera))
            {
                // Enabled only when the network status is Normal, the disk is available and the
                // recorder is not in maintenance mode.
                IsRecordingButtonEnabled = e.NetworkStatus == NetworkStatus.Normal && e.IsDiskAvailable && !e.IsInMaintenanceMode;
            }
        }

        private async Task CheckIfTelvonexRecorderAndAvailableAsync()
        {
            try
            {
                // Null means the camera does not record to an Telvonex recorder, so the enabled state
                // is left as set on load.
                var storageIdDto = await cameraRecordingStorageService.TryGetTelvonexRecorderAsync(Client.Common.Cameras.Data.DtoDOConverter.ConvertToCameraIdDto(Camera), System.Threading.CancellationToken.None);

                if (storageIdDto != null)
                {
                    // Disables the button while the availability query runs; if that query throws,
                    // the button stays disabled and only a warning is logged.
                    IsRecordingButtonEnabled = false;
                    IsRecordingButtonEnabled = await storageInformationService.IsTelvonexRecorderAvailableAsync(storageIdDto);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get storage status for {Camera}");
            }
        }

        private void UpdateRecordingButtonVisibility()
        {
            // Visible only when the camera's privileges allow manual recording, canRecordVideo is
            // true and the camera's manual recording rule is enabled.
            IsRecordingButtonVisible = (Camera.UserPrivileges?.HasManualRecordingAccess ?? false) &&
                                       canRecordVideo &&
                                       Camera.IsManualRecordingRuleEnabled;
        }

        private async Task AddBookmarkAsync()
        {
            try
            {
                // Get server UTC time for accurate bookmark timing (independent of client timezone)
                // Fall back to client time if the call fails (e.g., for test devices)
                var bookmarkTimeUtc = DateTime.UtcNow;
                try
                {
                    if (timeConfigurationFacade != null)
                    {
                        bookmarkTimeUtc = await timeConfigurationFacade.GetServerUtcTimeAsync(Camera.ServerId, System.Threading.CancellationToken.None);
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to get server UTC time for bookmark, falling back to client time: {ex.Message}");
                }

                // Avoids clashing with any cached bookmark name; for a camera named Lobby that
                // already has a "Lobby" bookmark, the suggestion becomes "Lobby (2)".
                var bookmarkName = GetUniqueName(bookmarkCacheService.Bookmarks.Select(b => b.Name).ToList(), Camera.Name);

                var dialogParameters = new BookmarkDialogParameters(
                    Camera.Id,
                    Camera.ServerId,
                    bookmarkName,
                    Camera.Name,
                    bookmarkTimeUtc,
                    false,
                    false,
                    true);

                // The dialog view model comes from an injected factory, so each bookmark gets its
                // own instance.
                var dialogViewModel = bookmarkDialogProvider(dialogParameters);
                CreateNonModalWindow(dialogParameters, dialogViewModel);
            }
            finally
            {
                // Runs even when building the dialog throws, so focus is still handed back to the
                // owner window.
                SetFocusOnWindow();
            }
        }

        private void CreateNonModalWindow(BookmarkDialogParameters parameters, IBookmarkDialogViewModel dialogViewModel)
        {
            var dialog = new BookmarkDialog();

            // OK closes the dialog only when validation passes and SaveBookmarkAsync has returned;
            // if validation fails, the dialog stays open for correction.
            dialogViewModel.OkCommand = new RelayCommandAsync(async () =>
            {
                if (dialogViewModel.Validate())
                {
                    await SaveBookmarkAsync(parameters, dialogViewModel);
                    dialog.Close();
                }
            });

            dialogViewModel.CancelCommand = new RelayCommand(() => dialog.Close());

            dialog.DataContext = dialogViewModel;
            // Falls back to the application's main window when this view has no owner window.
            dialog.Owner = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;

            dialog.Show();
        }

        private async Task SaveBookmarkAsync(BookmarkDialogParameters parameters, IBookmarkDialogViewModel dialogViewModel)
        {
            // The bookmark time is the one captured when the dialog opened, not the moment OK was
            // pressed; name, description and lock come from the user's edits.
            var bookmark = new BookmarkDto(parameters.ServerId)
            {
                CameraId = parameters.CameraId,
                Time = parameters.Time,
                Description = dialogViewModel.Description,
                Name = dialogViewModel.Name,
                RecordingLock = dialogViewModel.RecordingLock
            };

            await progressService.ShowProgressWithTelemetryAsync(
                this,
                (model, ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Add;
                    // Any exception from the add call is reported with the generic bookmark-add
                    // error text.
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);

                    return bookmarkFacade.AddBookmarkAsync(bookmark, ct);
                },
                UserInteractionTelemetryResources.AddBookmark);
        }

        /// <summary>
        /// Matching uses List.Contains, so it is exact and case-sensitive. Numbering starts at 2
        /// and goes up until a free name is found. For example, if "Cam" and "Cam (2)" exist, the
        /// result is "Cam (3)".
        /// </summary>
        private static string GetUniqueName(List<string> existingNames, string baseName)
        {
            if (!existingNames.Contains(baseName))
            {
                return baseName;
            }

            var counter = 2;
            string newName;

            do
            {
                newName = $"{baseName} ({counter})";
                counter++;
            }
            while (existingNames.Contains(newName));

            return newName;
        }

        private void SetFocusOnWindow()
        {
            // Queued rather than run at once, so focus moves after the UI work that is already
            // pending.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                View?.FindOwner()?.Focus();
            });
        }
    }
}
