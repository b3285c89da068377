/*
 * Drives the recordings workspace. It listens to the recording search service and to server
 * selection, and keeps the shared SmartSearchViewState in step with them. A search that starts
 * clears every smart-search overlay, a search that completes stores its recordings and time range,
 * and a change of server publishes an empty selection-marker event on the workspace messenger. The
 * next and previous track commands are chosen on every read: they step through smart-search
 * results while results exist, and otherwise they fall back to the playback control's own track
 * commands. The visibility of the hosting control comes in through WorkspaceVisibilityChanged.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.Workspace;
using Client.Common.Flyout;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.Private;
using Client.Recording.WorkspaceRecordings.Searcher;
using Client.Recording.WorkspaceRecordings.SmartSearch;
using Client.Recording.WorkspaceRecordings.Timeline;
using Client.Properties;
using WindowsClientApi.Video.Recording;

#endregion

namespace Client.Recording.WorkspaceRecordings
{
    [SingleInstance]
    public class RecordingsControlViewModel : ViewModelBase, IRecordingsControlViewModel
    {
        private readonly IPlaybackControlViewModel playbackControlViewModel;
        private readonly ISmartSearchOverlayService smartSearchOverlayService;
        private readonly SmartSearchViewState smartSearchViewState;
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;
        private readonly ISmartSearchResultService smartSearchResultService;
        private readonly IRecordingWorkspaceEventMessenger recordingWorkspaceEventMessenger;
        /// <summary>
        /// These two commands are built once in the constructor. NextTrackCommand and
        /// PreviousTrackCommand hand them out only while smart-search results are available.
        /// </summary>
        private readonly ICommand nextSmartSearchResultCommand;
        private readonly ICommand previousSmartSearchResultCommand;

        /// <summary>
        /// The search progress view model is only stored and exposed. The other dependencies are
        /// kept for the commands and the event handlers.
        /// </summary>
        public RecordingsControlViewModel(IServerSelectionService serverSelectionService
            , IRecordingWorkspaceEventMessenger recordingWorkspaceEventMessenger
            , ISmartSearchOverlayService smartSearchOverlayService
            , SmartSearchViewState smartSearchViewState
            , IPlaybackControlViewModel playbackControlViewModel
            , IWorkspacePermissionsCache workspacePermissionsCache
            , ISearchProgressControlViewModel searchProgressControlViewModel
            , ISmartSearchResultService smartSearchResultService
            , IRecordingSearchService recordingSearchService)
        {
            this.workspacePermissionsCache = workspacePermissionsCache;
            this.smartSearchResultService = smartSearchResultService;
            this.recordingWorkspaceEventMessenger = recordingWorkspaceEventMessenger;
            this.playbackControlViewModel = playbackControlViewModel;
            this.smartSearchOverlayService = smartSearchOverlayService;
            this.smartSearchViewState = smartSearchViewState;
            SearchProgressControlViewModel = searchProgressControlViewModel;

            // Only a complete search updates the view state, because OnSearchFinished returns
            // early for the rest. A search that starts clears the overlays straight away.
            recordingSearchService.SearchStarted += OnSearchStarted;
            recordingSearchService.SearchFinished += OnSearchFinished;
            serverSelectionService.SystemSelectedServerChanged += HandleSelectedServerChanged;

            DeleteCommand = new RelayCommand(RemoveSelectedSmartSearchPoint);

            // The method groups bind to this smartSearchResultService instance, so the commands
            // always navigate the results of that one service.
            nextSmartSearchResultCommand = new RelayCommand(smartSearchResultService.SelectNextResult);
            previousSmartSearchResultCommand = new RelayCommand(smartSearchResultService.SelectPreviousResult);
        }

        public string AutomationId => "recordings_button";

        public WorkspaceIdentifier Identifier => WorkspaceIdentifier.Recordings;

        public string Name => Resources.Workspace_Recordings;

        public bool IsAggregated => false;

        public IEnumerable<IToolBarViewModelBase> ToolBars => Enumerable.Empty<IToolBarViewModelBase>();

        public IEnumerable<IFlyoutItemViewModel> Flyouts => Enumerable.Empty<IFlyoutItemViewModel>();

        public ISearchProgressControlViewModel SearchProgressControlViewModel { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// This is computed on each get and raises no change notification of its own. A binding
        /// sees the switch between result navigation and track navigation only when it re-reads the
        /// property, for example after NotifyAllPropertiesChanged in WorkspaceVisibilityChanged.
        /// </summary>
        public ICommand NextTrackCommand => smartSearchResultService.IsSmartSearchResultsAvailable
            ? nextSmartSearchResultCommand
            : playbackControlViewModel.NextTrackCommand;

        public ICommand PreviousTrackCommand => smartSearchResultService.IsSmartSearchResultsAvailable
            ? previousSmartSearchResultCommand
            : playbackControlViewModel.PreviousTrackCommand;

        public IPlaybackControlViewModel PlaybackControlViewModel => playbackControlViewModel;

        public bool IsWorkspaceVisible
        {
            get => Get<bool>(nameof(IsWorkspaceVisible));
            set => Set(value, nameof(IsWorkspaceVisible));
        }

        public bool IsZoomingArea
        {
            get => Get<bool>(nameof(IsZoomingArea));
            set => Set(value, nameof(IsZoomingArea));
        }

        /// <summary>
        /// This reads the permissions cache on every access. Like the track commands, it depends on
        /// a later re-read to show changed permissions.
        /// </summary>
        public bool IsEnabled => workspacePermissionsCache.CurrentPermissions.CanAccessRecordedVideo;

        public void WorkspaceVisibilityChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            Log.Info("ControlEvent - WorkspaceVisibilityChanged. Visible {0}", args.NewValue);
            // args.NewValue is cast directly to bool. This is valid for IsVisibleChanged, which
            // RecordingsWorkspace wires to this handler.
            IsWorkspaceVisible = (bool)args.NewValue;
            // The computed properties have no setters that notify. Raising a change for every
            // property here is what refreshes IsEnabled and the track commands when the workspace
            // is shown or hidden.
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// There are three cases. If Recordings is null, the check falls through, and only a
        /// present ViewPageViewModel decides. If Recordings is an empty list, the toggle is
        /// disabled whatever the view page is. If Recordings is non-empty, the result again depends
        /// on ViewPageViewModel.
        /// </summary>
        public bool CanExecuteToggleSmartSearch()
        {
            if (smartSearchViewState.Recordings != null && !smartSearchViewState.Recordings.Any())
            {
                return false;
            }

            return PlaybackControlViewModel.ViewPageViewModel != null;
        }

        public void RemoveSmartSearchValues()
        {
            // The reset stores an empty list, not null. Afterwards CanExecuteToggleSmartSearch
            // returns false until a completed search fills it again.
            smartSearchViewState.Recordings = new List<RecordingViewModel>();
            // Both ends of the range are reset to DateTime.MinValue, the same value for start and
            // end.
            smartSearchViewState.SearchStartTime = DateTime.MinValue;
            smartSearchViewState.SearchEndTime = DateTime.MinValue;
        }
        /// <summary>
        /// This only records the position in the view state. It does not move playback.
        /// </summary>
        public void SetViewStateCurrentPlaybackTime(DateTime currentPlaybackTime)
        {
            smartSearchViewState.TimelinePosition = currentPlaybackTime;
        }

        private void OnSearchStarted(object sender, SearchStartedEventArgs obj)
        {
            Log.Info("ControlEvent - SearchStart");
            // The overlays are cleared when the search begins, not when it finishes. A search that
            // ends incomplete therefore leaves no overlays, but it keeps the previous recordings
            // in the view state.
            smartSearchOverlayService.RemoveAllOverlays();
        }

        private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
        {
            // An incomplete search returns before the log line, so the earlier Recordings,
            // SearchStartTime and SearchEndTime stay as they were.
            if (!e.IsComplete) { return; }
            Log.Info("ControlEvent - SearchFinish");
            UpdateSmartSearchValues(e.Recordings, e.SearchStartUtc, e.SearchEndUtc);
        }

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            Log.Info("ControlEvent - OnSelectedServerChanged");
            // Both arguments are null, so subscribers on the workspace messenger receive a
            // marker-change event that carries no markers whenever the selected server changes.
            recordingWorkspaceEventMessenger.Publish(new SelectionMarkersChangedEventArgs(null, null));
        }

        private void UpdateSmartSearchValues(IEnumerable<RecordingDto> recordingsDto, DateTime startTime, DateTime endTime)
        {
            // ToList runs the projection once. Every RecordingDto becomes one RecordingViewModel,
            // so 12 results give a list of 12, and later reads of Recordings do not query the
            // source again.
            smartSearchViewState.Recordings = recordingsDto.Select(recording => new RecordingViewModel(recording)).ToList();
            // The times stored here are the event's SearchStartUtc and SearchEndUtc values,
            // unconverted.
            smartSearchViewState.SearchStartTime = startTime;
            smartSearchViewState.SearchEndTime = endTime;
        }

        private void RemoveSelectedSmartSearchPoint()
        {
            Log.Info("ControlEvent - RemoveSelectedSmartSearchPoint");
            smartSearchOverlayService.RemoveSelectedPoint();
        }
    }
}
