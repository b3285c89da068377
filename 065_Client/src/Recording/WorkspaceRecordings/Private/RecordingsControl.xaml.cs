/*
 * Code-behind for the recordings workspace. It fetches its services from the service locator,
 * hands view models to the search, smart search and bookmark panels, and routes snapshot, export,
 * selection-marker, smart search, zoom/pan/tilt, full-screen and track commands to the embedded
 * playbackControl. Recording searches start from four places: view navigation, workspace
 * selection, bookmark selection and PlaybackRequest messages. Each one ends in
 * recordingSearchService.SearchAsync. The two flags hasBeenLoadedOnce and hasViewChanged are
 * shared between navigation, workspace selection and server changes, and they decide whether
 * selecting the workspace again re-navigates to the selected layout item.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.LiveView.FullScreen;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Recording.Bookmarks;
using Client.Recording.Recordings;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.Playback.Private.Expandables;
using Client.Recording.WorkspaceRecordings.Searcher;
using Client.Recording.WorkspaceRecordings.SearchPanel;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using Client.Recording.WorkspaceRecordings.Timeline;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using Client.LiveView.FullScreen.Private;

namespace Client.Recording.WorkspaceRecordings.Private
{
    [SingleInstance]
    public sealed partial class RecordingsControl : IRecordingsControl, IWorkspaceControl
    {
        /// <summary>
        /// Routed commands bound from the XAML. Their Executed and CanExecute handlers are the
        /// private methods further down that take ExecutedRoutedEventArgs and
        /// CanExecuteRoutedEventArgs.
        /// </summary>
        public static readonly RoutedCommand MoveToTimeCommand = new RoutedCommand();
        public static readonly RoutedCommand PlaybackSnapshotCommand = new RoutedCommand();
        public static readonly RoutedCommand ToggleSmartSearchCommand = new RoutedCommand();
        public static readonly RoutedCommand DisableSmartSearchCommand = new RoutedCommand();
        /// <summary>
        /// Unlike its siblings, this command is created with a name and an owner type.
        /// </summary>
        public static readonly RoutedCommand StartPlaybackCommand = new RoutedCommand("StartPlaybackCommand", typeof(RecordingsControl));
        public static readonly RoutedCommand SetViewStateCurrentTimeCommand = new RoutedCommand();
        public static readonly RoutedCommand FullScreenCommand = new RoutedCommand();

        private readonly IRecordingsControlViewModel recordingsControlViewModel;
        private readonly ISelectionMarkerService selectionMarkerService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IRecordingSearchControlViewModel recordingSearchControlViewModel;
        private readonly ISmartSearchResultService smartSearchResultService;
        private readonly IBookmarksResultService bookmarksResultService;
        private readonly IFullScreenService fullScreenService;
        private readonly IRecordingSearchService recordingSearchService;
        private readonly IViewNavigationService viewNavigationService;
        private readonly IViewFrameService viewFrameService;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IViewService viewService;

        /// <summary>
        /// Set on the first user-triggered selection of this workspace, which then navigates to the
        /// selected layout item. It is cleared again when the selected server becomes
        /// ServerId.Empty, so the next selection navigates again.
        /// </summary>
        private bool hasBeenLoadedOnce;
        /// <summary>
        /// Set when a navigation happens while this workspace is not selected. A later user
        /// selection then re-navigates, unless a playback request is in progress.
        /// </summary>
        private bool hasViewChanged;

        public RecordingsControl()
        {
            InitializeComponent();

            selectionMarkerService = ServiceLocator.Get<ISelectionMarkerService>();
            recordingsControlViewModel = ServiceLocator.Get<IRecordingsControlViewModel>();
            selectedWorkspaceService = ServiceLocator.Get<ISelectedWorkspaceService>();
            recordingSearchControlViewModel = ServiceLocator.Get<IRecordingSearchControlViewModel>();
            smartSearchResultService = ServiceLocator.Get<ISmartSearchResultService>();
            bookmarksResultService = ServiceLocator.Get<IBookmarksResultService>();
            cacheService = ServiceLocator.Get<ICacheService>();
            fullScreenService = ServiceLocator.Get<IFullScreenService>();
            serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
            // The subscription happens right after the service is fetched, so a server change to
            // ServerId.Empty can reset hasBeenLoadedOnce.
            serverSelectionService.SystemSelectedServerChanged += OnSelectedServerChanged;
            recordingSearchService = ServiceLocator.Get<IRecordingSearchService>();
            viewNavigationService = ServiceLocator.Get<IViewNavigationService>();
            viewFrameService = ServiceLocator.Get<IViewFrameService>();
            viewService = ServiceLocator.Get<IViewService>();

            // The search panel, the smart search panel, the bookmark buttons and the bookmarks list get
            // their view models and command from the service locator, as the workspace's view model holds none.
            searchControl.DataContext = recordingSearchControlViewModel;
            smartSearchContent.Content = ServiceLocator.Get<ISmartSearchControlViewModel>();
            addBookmarkButton.Command = ServiceLocator.Get<IAddBookmarkCommand>();
            bookmarksButton.DataContext = ServiceLocator.Get<ExpandableToolBarViewModel>();
            bookmarksControl.DataContext = ServiceLocator.Get<BookmarksControlViewModel>();

            // Playback requests from anywhere in the client reach HandlePlaybackRequest, which
            // switches to this workspace and searches for the requested recordings.
            ServiceLocator.Get<IEventMessenger>().Subscribe<PlaybackRequest>(HandlePlaybackRequest);

            // A no-op handler, so the event always has at least one subscriber.
            ContentChanged += (a, b) => { };

            viewNavigationService.ViewNavigated += OnViewNavigated;

            // Start first search which will only load the list of cameras for the filter panel
            NavigateToLayoutItem(viewNavigationService.SelectedLayoutItem);

            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;
        }

        #region Interface support methods and properties

        public event EventHandler ContentChanged;

        object IWorkspaceControl.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Casts the injected interface to the concrete view model, because members such as
        /// IsEnabled, CanExecuteToggleSmartSearch and the track commands are used from the class.
        /// </summary>
        private RecordingsControlViewModel RecordingsControlViewModel => (RecordingsControlViewModel)recordingsControlViewModel;

        /// <summary>
        /// Keyboard or API entry point for snapshots. Unlike the routed command handler, it passes
        /// false so no folder is opened afterwards.
        /// </summary>
        public bool PlaybackSnapshot()
        {
            if (CanExecutePlaybackSnapshot())
            {
                ExecutePlaybackSnapshot(false);
                return true;
            }

            return false;
        }

        public PlaybackControl GetActivePlaybackControl()
        {
            // Returns the playback control only while the application's main window is active.
            // Otherwise it returns null, and export, selection markers and bookmarks do nothing.
            return System.Windows.Application.Current?.MainWindow?.IsActive == true
                ? GetPlaybackControl()
                : null;
        }

        public PlaybackControl GetPlaybackControl()
        {
            return playbackControl;
        }

        public bool RefreshRecordingSearch()
        {
            // Runs the search panel's SearchOrCancelCommand with a null parameter. It returns
            // false, and does nothing, when the command cannot execute.
            if (recordingSearchControlViewModel.SearchOrCancelCommand.CanExecute(null))
            {
                recordingSearchControlViewModel.SearchOrCancelCommand.Execute(null);
                return true;
            }

            return false;
        }

        public bool ToggleSelectionMarkers()
        {
            // DateTime.MaxValue and DateTime.MinValue count as "no clock position", just like
            // null. Export must also be allowed for every selected camera before a marker is
            // toggled at the current clock position.
            if (playbackControl.ClockPosition != null && playbackControl.ClockPosition.Value != DateTime.MaxValue && playbackControl.ClockPosition.Value != DateTime.MinValue && IsExportAllowed())
            {
                var pos = playbackControl.ClockPosition.Value;
                selectionMarkerService.ToggleSelectionMarkers(pos);
                return true;
            }

            return false;
        }

        #endregion

        #region Private methods and eventhandling

        #region Smart Search

        /// <summary>
        /// Routed command handler, also called with null arguments from the parameterless
        /// ToggleSmartSearch. Playback is paused when smart search ends up enabled, so the paused
        /// frame is the one searched.
        /// </summary>
        public void ToggleSmartSearch(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ToggleSmartSearch");
            var activePlayback = GetPlaybackControl();
            if (activePlayback != null)
            {
                var vm = (IPlaybackControlViewModel)activePlayback.DataContext;
                vm.ToggleSmartSearch();

                if (vm.IsSmartSearchEnabled)
                {
                    activePlayback.Pause();
                }


            }
        }

        /// <summary>
        /// Turns smart search off only when it is on, pausing playback. The smart search values on
        /// the workspace view model are cleared in every case where a playback control exists.
        /// </summary>
        public void DisableSmartSearch(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - DisableSmartSearch");
            var activePlayback = GetPlaybackControl();
            if (activePlayback != null)
            {
                var playbackControlViewModel = (IPlaybackControlViewModel)activePlayback.DataContext;

                if (playbackControlViewModel.IsSmartSearchEnabled)
                {
                    playbackControlViewModel.ToggleSmartSearch();
                    activePlayback.Pause();
                }

                var vm = (RecordingsControlViewModel)DataContext;
                vm.RemoveSmartSearchValues();
            }
        }

        /// <summary>
        /// Starts the smart search view model's toggle-search task without awaiting it, and always
        /// returns true.
        /// </summary>
        public static bool SmartSearchSearch()
        {
            var smartSearchControlViewModel = ServiceLocator.Get<ISmartSearchControlViewModel>();
            smartSearchControlViewModel.ExecuteToggleSearchAsync().FailOnFaulted();
            return true;
        }

        public bool ToggleSmartSearch()
        {
            // Goes through the view model's CanExecuteToggleSmartSearch first, so callers get
            // false instead of a toggle when it is not allowed.
            if (RecordingsControlViewModel.CanExecuteToggleSmartSearch())
            {
                ToggleSmartSearch(null, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Zoom in current view
        /// </summary>
        /// <returns>True if zoom is possible</returns>
        public bool ZoomIn()
        {
            // Short-circuits to false when there is no playback control or no current view page.
            // Otherwise it returns the view frame view model's own result. The pan, tilt and
            // restore methods below follow the same pattern.
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.ZoomIn();
        }

        /// <summary>
        /// Zoom out current view
        /// </summary>
        /// <returns>True if zoom is possible</returns>
        public bool ZoomOut()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.ZoomOut();
        }

        public bool RestoreZoom()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.RestoreZoom();
        }

        /// <summary>
        /// Pan left in current view
        /// </summary>
        /// <returns>True if pan is possible</returns>
        public bool PanLeft()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.PanLeft();
        }

        /// <summary>
        /// Pan right in current view
        /// </summary>
        /// <returns>True if pan is possible</returns>
        public bool PanRight()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.PanRight();
        }

        /// <summary>
        /// Tilt up in current view
        /// </summary>
        /// <returns>True if tilt is possible</returns>
        public bool TiltUp()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.TiltUp();
        }

        /// <summary>
        /// Tilt down in current view
        /// </summary>
        /// <returns>True if tilt is possible</returns>
        public bool TiltDown()
        {
            return playbackControl != null && playbackControl.CurrentViewPageViewModel != null && playbackControl.CurrentViewPageViewModel.ViewFrameViewModel.TiltDown();
        }

        #endregion

        #region Export / Snapshot

        public void ExecutePlaybackSnapshot(bool openFolder)
        {
            var activePlayback = GetPlaybackControl();
            if (activePlayback == null)
            {
                return;
            }

            // Only the selected playback inside the playback control takes the snapshot. If
            // nothing is selected, nothing happens.
            var playback = activePlayback.GetSelectedPlayback();
            if (playback != null)
            {
                playback.TakeSnapshot(openFolder);
            }
        }

        private void OnExportClick(object sender, RoutedEventArgs e)
        {
            ExecuteExportRecordings(sender, null);
        }

        public void ExecuteExportRecordings(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - start export");
            // Uses the active-window check, so export does nothing while the main window is
            // inactive.
            var playbackControl = GetActivePlaybackControl();
            if (playbackControl == null)
            {
                return;
            }
            // Playback is paused while the message box or export runs, and resumed afterwards only
            // if it was playing before. This happens on all three branches.
            var wasPlaying = playbackControl.IsPlaying;
            if (playbackControl.IsPlaying)
            {
                playbackControl.TogglePlayPause();
            }

            if (!playbackControl.HasRecordings)
            {
                // The resource text holds literal backslash-n pairs, and Replace turns them into
                // real line breaks for the message box.
                viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Properties.Resources.NoRecordingsSelected.Replace(@"\n", "\n"), Properties.Resources.Export, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (!IsExportAllowed())
            {
                viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Properties.Resources.ExportNotAllowed, Properties.Resources.Export, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                playbackControl.ExportRecordings();
            }

            if (wasPlaying)
            {
                playbackControl.TogglePlayPause();
            }
        }

        private void OnToggleSelectionMarkersClick(object sender, RoutedEventArgs e)
        {
            ExecuteToggleSelectionMarkers(sender, null);
        }

        public void ExecuteToggleSelectionMarkers(object sender, ExecutedRoutedEventArgs e)
        {
            var playbackControl = GetActivePlaybackControl();
            if (playbackControl == null)
            {
                return;
            }

            // Pauses playback only when no interval is selected yet. When an interval already
            // exists, playback keeps its current state.
            if (selectionMarkerService.SelectedInterval == null && playbackControl.IsPlaying)
            {
                playbackControl.TogglePlayPause();
            }


            if (!IsExportAllowed())
            {
                viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Properties.Resources.ExportNotAllowed, Properties.Resources.Export, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The same "no clock position" rule as ToggleSelectionMarkers. Here it is checked
            // separately so the user gets a message instead of a silent false.
            if (playbackControl.ClockPosition == null || playbackControl.ClockPosition.Value == DateTime.MaxValue || playbackControl.ClockPosition.Value == DateTime.MinValue)
            {
                viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Properties.Resources.NoRecordingsSelected.Replace(@"\n", "\n"), Properties.Resources.Export, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Repeats the position and permission checks, then toggles the marker at the current
            // clock position.
            ToggleSelectionMarkers();
        }

        #endregion

        #region Fullscreen

        private void CanExecuteFullScreen(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable fullscreen if playabackcontrol has recordings
            e.CanExecute = playbackControl.HasRecordings;
            // Marks the query handled so it stops routing further up the element tree.
            e.Handled = true;
        }

        private void ExecuteFullScreen(object sender, ExecutedRoutedEventArgs e)
        {
            fullScreenService.OpenFullScreen();
        }

        #endregion

        private void ExecuteMoveToTime(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null || !(e.Parameter is SmartSearchResult))
            {
                Log.Info("ControlEvent - start playback from time failed. No given time.");
                return;
            }

            var result = (SmartSearchResult)e.Parameter;

            // The smart search result times are converted to UTC before the timeline moves, as in
            // every other MoveTimelineToTime call here.
            playbackControl.MoveTimelineToTime(result.StartTime.ToUniversalTime(), result.EndTime.ToUniversalTime());
        }

        private void CanExecuteMoveToTime(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the workspace view model is not enabled, the query is left unhandled and keeps
            // routing, so this control does not decide it.
            if (RecordingsControlViewModel.IsEnabled)
            {
                if (e != null && e.Parameter is SmartSearchResult)
                {
                    var result = (SmartSearchResult)e.Parameter;
                    var cameraRecordings = playbackControl.GetCameraRecordings(result.CameraId.DatabaseId);
                    // The command is enabled only if the timeline holds recordings for the
                    // result's camera and the result's start time falls inside them. A
                    // non-SmartSearchResult parameter leaves CanExecute at its default of false,
                    // but the query is still marked handled.
                    e.CanExecute = cameraRecordings != null && cameraRecordings.IsTimeInRecording(result.StartTime);
                }

                e.Handled = true;
            }
        }

        private void HandlePlaybackRequest(PlaybackRequest request)
        {
            // Message callbacks are synchronous, so the async handler is started without awaiting
            // it and FailOnFaulted is attached to its task.
            HandlePlaybackRequestAsync(request).FailOnFaulted();
        }

        private async Task HandlePlaybackRequestAsync(PlaybackRequest request)
        {
            var recordingSequenceTime = request.Recordings.DateTime;

            // Makes this workspace the selected one before searching, so the results appear in the
            // recordings workspace.
            selectedWorkspaceService.SelectedWorkspace = RecordingsControlViewModel;

            try
            {
                // Set before the search. OnSelectedWorkspaceChanged reads it and skips its
                // re-navigation, which would otherwise start a layout-item search over this one.
                playbackControl.WasPlaybackEventRequested = true;
                // A null sequence time is passed on as null, and any other time is converted to
                // UTC. For example, a local time at UTC+2 of 14:00 becomes 12:00 UTC.
                await recordingSearchService.SearchAsync(request.ServerId, request.Recordings.Ids, recordingSequenceTime == null ? recordingSequenceTime : recordingSequenceTime.Value.ToUniversalTime());
            }
            catch (UnauthorizedRecordingException ex)
            {
                Log.Info(ex);
                DisplayUnauthorizedException();
            }
        }

        private void DisplayUnauthorizedException()
        {
            Log.Info("ControlEvent - DisplayUnauthorizedException");
            viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, Properties.Resources.Recording_Unauthorized_Access, Properties.Resources.PlaybackTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Nothing happens without recordings. If there are more cameras than
        /// RecordingSelectionContainer.MaxCameraCount, the user is told, but navigation still goes
        /// ahead.
        /// </summary>
        private bool StartPlayback(RecordingSelectionContainer selection)
        {
            Log.Info("Start playback");
            if (selection.HasRecordings)
            {
                if (selection.HasMoreThanMaximumCameras)
                {
                    Log.Info("Only {0}-playback allowed.", RecordingSelectionContainer.MaxCameraCount);
                    ShowMaxCameraInPlaybackMessage();
                }

                // Navigate to given cameras
                playbackControl.NavigateToRecordings(selection.Recordings.Select(recording => recording.Camera.Id));

                // Navigate timeline to given time
                var playbackTime = selection.IsPositionSet && selection.StartTime != DateTime.MinValue ? selection.StartTime.ToUniversalTime() : selection.StartPositionOfFirstRecording.ToUniversalTime();
                playbackControl.MoveTimelineToTime(playbackTime.ToUniversalTime(),
                                                   selection.EndPositionOfLastRecording.ToUniversalTime());

                playbackControl.LastPlaybackPosition = null; // To ensure starting playback when we navigate
                return true;
            }

            return false;
        }

        private void ShowMaxCameraInPlaybackMessage()
        {
            // Regex.Unescape turns escape sequences stored in the resource text into real
            // characters before the maximum camera count is formatted into it.
            var message = string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Properties.Resources.Playback_OnlyNPlayback), RecordingSelectionContainer.MaxCameraCount);

            viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, message, Properties.Resources.RecordingSearchTitle, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        #region Can Execute Commands

        private bool CanAddBookmark()
        {
            var playbackControl = GetActivePlaybackControl();
            // Requires an active main window, a visible control, and the playback control's own
            // check.
            return playbackControl != null && IsVisible && playbackControl.CanExecuteAddBookmark();
        }

        private void ExecutePlaybackSnapshot(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Snapshot in live view");
            // The routed command passes true, so the snapshot folder is opened. The public
            // PlaybackSnapshot passes false.
            ExecutePlaybackSnapshot(true);
        }

        private void CanExecuteToggleSmartSearch(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RecordingsControlViewModel.CanExecuteToggleSmartSearch();
            e.Handled = true;
        }

        private void CanExecutePlaybackSnapshot(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExecutePlaybackSnapshot();
            e.Handled = true;
        }

        private bool CanExecutePlaybackSnapshot()
        {
            var activePlayback = GetPlaybackControl();

            if (activePlayback == null)
            {
                return false;
            }

            var playback = activePlayback.GetSelectedPlayback();

            // A selected playback must exist, and both the playback control and that playback must
            // allow a snapshot.
            return playback != null && activePlayback.CanExecuteSnapshot() && playback.CanTakeSnapshot();
        }

        private void ExecuteNextTrack(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteNextTrack. Parameter {0}", e.Parameter);
            // Track navigation is forwarded to the workspace view model's commands, with the
            // routed parameter passed through unchanged.
            RecordingsControlViewModel.NextTrackCommand.Execute(e.Parameter);
        }

        private void CanExecuteNextTrack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RecordingsControlViewModel.NextTrackCommand.CanExecute(e.Parameter);
        }

        private void ExecutePreviousTrack(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecutePreviousTrack. Parameter {0}", e.Parameter);
            RecordingsControlViewModel.PreviousTrackCommand.Execute(e.Parameter);
        }

        private void CanExecutePreviousTrack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RecordingsControlViewModel.PreviousTrackCommand.CanExecute(e.Parameter);
        }

        private void CanExecuteSetViewStateCurrentTimeCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true; // this action can always be performed
        }

        private void ExecuteSetViewStateCurrentTimeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - ExecuteSetViewStateCurrentTimeCommand");
            // Stores the playback control's current playback position in the view model's view
            // state.
            RecordingsControlViewModel.SetViewStateCurrentPlaybackTime(playbackControl.CurrentPlaybackPosition);
        }

        #endregion

        #region EventHandling

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The subscriptions are paired with OnUnloaded, so bookmark and smart search
            // selections are handled only while the control is loaded.
            smartSearchResultService.SmartSearchResultSelected += OnSmartSearchResultSelected;
            bookmarksResultService.BookmarkSelected += OnBookmarkSelected;
        }

        private void OnSelectedWorkspaceChanged(object sender, WorkspaceChangedEventArgs e)
        {
            // Ignored unless this workspace is the newly selected one and the user made the
            // change. Programmatic selections, such as the one in HandlePlaybackRequestAsync,
            // never re-navigate.
            if (!selectedWorkspaceService.IsSelected(RecordingsControlViewModel))
            {
                return;
            }
            if (!e.IsTriggeredByUser)
            {
                return;
            }
            // The first user selection always navigates to the selected layout item. Later
            // selections navigate only when the view changed while away and no playback request is
            // pending. For example, a user changes layout in live view, then opens recordings:
            // hasViewChanged is true, so the navigation runs and the flag is cleared.
            if (!hasBeenLoadedOnce)
            {
                hasBeenLoadedOnce = true;
                viewNavigationService.Navigate(viewNavigationService.SelectedLayoutItem, null);
            }
            else if (hasViewChanged && !playbackControl.WasPlaybackEventRequested)
            {
                viewNavigationService.Navigate(viewNavigationService.SelectedLayoutItem, null);
                hasViewChanged = false;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the handlers attached in OnLoaded, so repeated load and unload cycles do
            // not add duplicate subscriptions.
            smartSearchResultService.SmartSearchResultSelected -= OnSmartSearchResultSelected;
            bookmarksResultService.BookmarkSelected -= OnBookmarkSelected;
        }

        private void OnViewNavigated(object sender, ViewNavigatedEventArgs e)
        {
            NavigateToLayoutItem(e.LayoutItem);
        }

        private void NavigateToLayoutItem(LayoutItem layoutItem)
        {
            // While this workspace is selected, a navigation searches straight away for the new
            // layout item's cameras.
            if (selectedWorkspaceService.IsSelected(RecordingsControlViewModel))
            {
                SearchForRecordings(layoutItem);
            }
            else if (!hasViewChanged)
            {
                hasViewChanged = true;
                recordingSearchService.SearchAsync(System.Linq.Enumerable.Empty<CameraId>()).FailOnFaulted();
            }
        }

        private void SearchForRecordings(LayoutItem layoutItem)
        {
            // A null layout item or a group view frame starts no search.
            if (layoutItem == null || layoutItem.ViewFrame is GroupViewFrame)
            {
                return;
            }

            // Camera ids are first looked up on the currently selected server.
            var cameraIds = viewFrameService.GetCameraIdsOnFirstLayer(layoutItem, serverSelectionService.SelectedServerId).ToList();

            // If that finds none and the frame is a single camera, the search runs against the
            // camera's own server instead. For example, a camera from another server yields an
            // empty list on the selected server, so the search runs on the camera's
            // CameraServerId.
            if (!cameraIds.Any() && layoutItem.ViewFrame is CameraViewFrame)
            {
                var externalServer = ((CameraViewFrame)layoutItem.ViewFrame).CameraServerId;
                var cameraIdsOnExternalServer = viewFrameService.GetCameraIdsOnFirstLayer(layoutItem, externalServer);
                recordingSearchService.SearchAsync(cameraIdsOnExternalServer, externalServer).FailOnFaulted();
            }
            else
            {
                recordingSearchService.SearchAsync(cameraIds, serverSelectionService.SelectedServerId).FailOnFaulted();
            }
        }

        private void OnBookmarkSelected(object sender, BookmarkEventArgs e)
        {
            // An empty Ids list is the default. When the bookmark has a non-zero sequence id, only
            // that sequence is searched.
            var recordingsList = new RecordingsList { Ids = new List<int>() };
            if (e.BookmarkDto.RecordingSequenceId != 0)
            { // If there is a sequence ID we only want to search for that sequence
                recordingsList.Ids.Add(e.BookmarkDto.RecordingSequenceId);
            }
            // Converted to local time here, because HandlePlaybackRequestAsync converts it back to
            // UTC.
            recordingsList.DateTime = e.BookmarkDto.Time.ToLocalTime();

            var playbackRequest = new PlaybackRequest((ServerId)e.BookmarkDto.ServerId, recordingsList);

            // Bookmarks take the same path as external playback requests: they select this
            // workspace and search.
            HandlePlaybackRequest(playbackRequest);
        }

        private void OnSmartSearchResultSelected(object sender, SmartSearchEventArgs e)
        {
            // Moves the timeline to the selected smart search result's start and end times,
            // converted to UTC.
            playbackControl.MoveTimelineToTime(e.SmartSearchResult.StartTime.ToUniversalTime(), e.SmartSearchResult.EndTime.ToUniversalTime());
        }

        private bool IsExportAllowed()
        {
            var serverId = serverSelectionService.SelectedServerId;

            // Without a selected server, export is never allowed.
            if (serverId == ServerId.Empty)
            {
                return false;
            }

            var cameraCache = cacheService.GetCache<ICameraCache>(serverId);

            var selectedCameras = playbackControl.Timeline.SelectedCameras;

            // Export is allowed unless a selected camera is in the server's camera cache and its
            // user privileges prevent export. Cameras missing from the cache do not block export,
            // and an empty selection allows it.
            return !selectedCameras.Any(
                camera =>
                {
                    var cameraId = new CameraId(camera.Id, serverId);
                    var cameraModel = cameraCache.FindById(cameraId);
                    return cameraModel != null && cameraModel.UserPrivileges.IsExportPrevented;
                });
        }

        private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs selectedServerChangedEventArgs)
        {
            // Only a change to no server resets hasBeenLoadedOnce, so the next user selection of
            // this workspace navigates again as if it were the first.
            if (selectedServerChangedEventArgs.NewServerId == ServerId.Empty)
            {
                hasBeenLoadedOnce = false;
            }
        }

        #endregion

        #endregion
    }
}
