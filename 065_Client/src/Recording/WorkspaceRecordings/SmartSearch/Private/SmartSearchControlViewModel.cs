/*
 * Runs a motion search over the recordings held in SmartSearchViewState and shows progress,
 * partial results and a result count. The start command checks that a configuration is set, that
 * the camera still exists and that the search parameters are valid. It then pauses playback and
 * awaits the search service, which reports progress and clips through callbacks into the result
 * list view model. The `cts` field and the `IsSearching` setter are shared state: a new search
 * starts only when `cts` is null, and each change of `IsSearching` also switches the playback's
 * polygon overlay. Events for server, configuration, search-time, recording-search and
 * panel-expansion changes clear results, stop searches or re-run the enable command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.Settings;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata;
using Client.Recording.WorkspaceRecordings.Searcher;
using Client.Properties;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    [SingleInstance]
    public class SmartSearchControlViewModel : ViewModelBase, ISmartSearchControlViewModel
    {
        /// <summary>
        /// Result cap: when the result list reaches 150 clips, PartialResultHandler shows the final
        /// count and cancels the search. After the search ends, ShowSearchLimitWarning becomes
        /// true.
        /// </summary>
        private const int MaxSearchResultsBeforeAborting = 150;
        private readonly ISmartSearchService smartSearchService;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;
        private readonly ISmartSearchCommandWrapper smartSearchCommandWrapper;
        private readonly ISmartSearchUserSettingsHelper smartSearchUserSettingsHelper;
        private readonly ISearchParameterValidator searchParameterValidator;
        private readonly IEnableSmartSearchCommand enableSmartSearchCommand;
        private readonly IDisableSmartSearchCommand disableSmartSearchCommand;
        private readonly IDispatcherService dispatcher;
        private readonly Lazy<IRecordingsControl> recordingsControl;
        private readonly IExpandablesService expandablesService;
        /// <summary>
        /// Supplies Configuration, Recordings and the search interval. Many getters below return a
        /// neutral value when Configuration is null.
        /// </summary>
        private readonly SmartSearchViewState smartSearchViewState;

        /// <summary>
        /// Camera cache for the configured server. InitCameraCache replaces it and moves the
        /// CameraDeleted subscription with it, so CameraName and the camera-exists check use the
        /// current server.
        /// </summary>
        private ICameraCache currentCameraCache;
        /// <summary>
        /// Created in ExecuteSearchAsync and set back to null only in ExecuteToggleSearchAsync's
        /// finally block. While it is non-null, no new search starts. CancelSearch cancels it but
        /// leaves it in place.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// The overlay taken from the selected playback when a search starts. It is released when
        /// the search ends.
        /// </summary>
        private SmartSearchOverlayControl currentSmartSearchPolygon;

        public SmartSearchControlViewModel(
            SmartSearchViewState smartSearchViewState, 
            ISmartSearchService smartSearchService, 
            ICacheService cacheService,
            ISmartSearchResultListViewModel resultListViewModel, 
            IViewService viewService,
            ISmartSearchCommandWrapper smartSearchCommandWrapper,
            ISmartSearchUserSettingsHelper smartSearchUserSettingsHelper,
            ISearchParameterValidator searchParameterValidator,
            IServerSelectionService serverSelectionService,
            IEnableSmartSearchCommand enableSmartSearchCommand,
            IDisableSmartSearchCommand disableSmartSearchCommand,
            IDispatcherService dispatcher,
            Lazy<IRecordingsControl> recordingsControl,
            IRecordingSearchService recordingSearchService,
            IExpandablesService expandablesService)
        {
            // Only the view state is checked for null here; the other dependencies are stored as
            // given.
            smartSearchViewState.RequiresNotNull(nameof(smartSearchViewState));

            this.smartSearchService = smartSearchService;
            this.cacheService = cacheService;
            this.smartSearchCommandWrapper = smartSearchCommandWrapper;
            this.viewService = viewService;
            this.smartSearchViewState = smartSearchViewState;

            this.smartSearchUserSettingsHelper = smartSearchUserSettingsHelper;
            this.searchParameterValidator = searchParameterValidator;
            this.enableSmartSearchCommand = enableSmartSearchCommand;
            this.disableSmartSearchCommand = disableSmartSearchCommand;
            this.dispatcher = dispatcher;
            this.recordingsControl = recordingsControl;
            this.expandablesService = expandablesService;
            this.SmartSearchResultListViewModel = resultListViewModel;

            // These subscriptions are made once, for the life of this single instance.
            serverSelectionService.SelectedServerChanged += this.HandleSelectedServerChanged;
            smartSearchViewState.ConfigurationChanged += this.OnConfigurationChanged;
            smartSearchViewState.SearchTimeChanged += this.OnSearchTimeChanged;
            recordingSearchService.SearchFinished += this.OnSearchFinished;
            expandablesService.ExpandedItemChanged += this.OnExpandedItemChanged;

            // Must run before the first CameraName read, because that getter uses the cache. The
            // next line goes through the IsSmartSearchActive setter, so a collapsed panel already
            // runs DeactivateSmartSearch here.
            this.InitCameraCache();
            this.IsSmartSearchActive = expandablesService.IsSmartSearchExpanded;

            // Both commands share one can-execute rule: a configuration must be present.
            this.StartSearchCommand = new RelayCommandAsync(this.ExecuteToggleSearchAsync, this.CanExecuteToggleSearch);
            this.StopSearchCommand = new RelayCommand(this.CancelSearch, this.CanExecuteToggleSearch);
        }

        public ICommand StartSearchCommand { get; private set; }

        public ICommand StopSearchCommand { get; private set; }

        public ICommand NextClipCommand 
        {
            get { return this.SmartSearchResultListViewModel.NextClipCommand; } 
        }

        public ICommand PreviousClipCommand 
        { 
            get { return this.SmartSearchResultListViewModel.PreviousClipCommand; } 
        } 

        public ISmartSearchResultListViewModel SmartSearchResultListViewModel { get; private set; }

        public bool IsSearching
        {
            get
            {
                return this.Property(() => this.IsSearching);
            }

            private set
            {
                // Returns early on an unchanged value, so the overlay switch and the notifications
                // below fire only on real transitions.
                if (this.IsSearching == value)
                {
                    return;
                }

                // Only a true-to-false transition tells the result list that the search finished.
                if (this.IsSearching && !value)
                {
                    this.SmartSearchResultListViewModel.SearchFinished();
                }

                // Runs before the new value is stored, so the overlay is disabled when a search
                // starts and re-enabled when it stops.
                this.EnableDisableSmartSearchPolygon(value);

                Log.Debug("IsSearching {0}/{1}", this.IsSearching, value);
                this.Property(() => this.IsSearching, value);
                this.OnPropertiesChanged(() => this.ToggleSearchButtonText);
                this.OnPropertiesChanged(() => this.ShowSearchLimitWarning);
                this.OnPropertiesChanged(() => this.ProgressVisibility);
            }
        }

        public bool IsSmartSearchActive
        {
            get
            {
                return Get<bool>("IsSmartSearchActive");
            }

            set
            {
                // There is no equality check, so assigning the same value again re-runs activation
                // or deactivation.
                if (value)
                {
                    ActivateSmartSearch();
                }
                else
                {
                    DeactivateSmartSearch();
                }

                Set(value, "IsSmartSearchActive");
            }
        }

        public bool ShowSearchLimitWarning
        {
            get
            {
                var results = this.SmartSearchResultListViewModel.SmartSearchResults.Count;
                // True only once searching has stopped and the cap was reached. The IsSearching
                // setter raises the change notification for it.
                return !IsSearching && results >= MaxSearchResultsBeforeAborting;
            }
        }

        public int ProgressValue
        {
            get
            {
                return this.Property(() => this.ProgressValue);
            }

            private set
            {
                this.Property(() => this.ProgressValue, value);
            }
        }

        public Visibility ProgressVisibility
        {
            get
            {
                return this.IsSearching ? Visibility.Visible : Visibility.Collapsed;    
            }
        }

        public string ToggleSearchButtonText
        {
            get
            {
                return this.IsSearching ? Resources.Button_Stop : Resources.Button_Search;
            }
        }

        /// <summary>
        /// The slider is the inverse of Sensitivity: slider 0..100 maps to Sensitivity 1.0..0.0.
        /// For example, Sensitivity 0.25 gives (1 - 0.25) * 100 = 75, and the cast truncates any
        /// fraction.
        /// </summary>
        public int SensitivitySliderValue
        {
            get
            {
                if (this.smartSearchViewState.Configuration == null)
                {
                    return 0;
                }

                // Sensitivity param is 0 - 100, which is to show less pings when slided to the right
                return (int) ((1.0 - this.smartSearchViewState.Configuration.Sensitivity) * 100);
            }

            set
            {
                // Requires Configuration to be set. A slider value of 75 stores 1 - 0.75 = 0.25
                // and persists it for the configured camera id.
                this.smartSearchViewState.Configuration.Sensitivity = (1.0 - (value / 100.0));
                this.smartSearchUserSettingsHelper.SetSensitivityParameter(this.smartSearchViewState.Configuration.CameraId, this.smartSearchViewState.Configuration.Sensitivity);
                this.OnPropertiesChanged(() => this.SensitivitySliderValue);
            }
        }

        public string SearchCountText
        {
            get
            {
                return this.Property(() => this.SearchCountText);
            }

            private set
            {
                this.Property(() => this.SearchCountText, value);
            }
        }

        /// <summary>
        /// The slider is hidden when a recording of the selected camera has metadata.
        /// </summary>
        public Visibility SliderVisibility
        {
            get
            {
                return this.Get<Visibility>("SliderVisibility");
            }

            private set
            {
                this.Set(value, "SliderVisibility");
            }
        }

        public string SearchIntervalText
        {
            get
            {
                // Both ends are converted to local time and formatted with the current culture.
                return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", this.smartSearchViewState.SearchStartTime.ToLocalTime(), this.smartSearchViewState.SearchEndTime.ToLocalTime());
            }
        }

        public bool HasRecordingsToSearch 
        { 
            get 
            {
                // False when Recordings is null or empty.
                return this.smartSearchViewState.Recordings != null && this.smartSearchViewState.Recordings.Any();
            } 
        }

        public string CameraName
        {
            get
            {
                if (this.smartSearchViewState.Configuration == null)
                {
                    return string.Empty;
                }

                // Cameras are keyed by camera id plus server id and looked up in the current
                // server's cache. The getter returns an empty name if the camera is not found.
                var cameraId = new CameraId(this.smartSearchViewState.Configuration.CameraId, this.smartSearchViewState.Configuration.ServerId);
                var camera = this.currentCameraCache.FindById(cameraId);

                return camera != null ? camera.Name : string.Empty;
            }
        }

        /// <summary>
        /// Toggles the smart search.
        /// </summary>
        public async Task ExecuteToggleSearchAsync()
        {
            // Serves as both start and stop. With a running search it cancels. Otherwise it
            // validates, pauses playback, awaits the search and always resets the search state in
            // the finally block.
            Log.Info("ControlEvent - Toggled smart search.");
            if (this.smartSearchViewState.Configuration == null)
            {
                return;
            }

            // Cancels any outstanding token before the other checks. The reference stays non-null,
            // so the start branch below is skipped until the earlier run's finally clears it.
            if (cts != null)
            {
                cts.Cancel();
            }

            var cameraId = new CameraId(this.smartSearchViewState.Configuration.CameraId, this.smartSearchViewState.Configuration.ServerId);
            // A camera missing from the cache stops any search and shows a message instead of
            // starting one.
            if (this.currentCameraCache.FindById(cameraId) == null)
            {
                CancelSearch();
                this.viewService.ShowMessageBox(this, Regex.Unescape(Resources.SmartSearch_CameraDeletedMessage), Regex.Unescape(Resources.Camera_Not_Found), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (this.IsSearching)
            {
                CancelSearch();
                return;
            }
            
            // A null `cts` means no earlier run is still waiting to reach its finally block.
            if (!this.IsSearching && cts == null)
            {
                Log.Info("ControlEvent - SmartSearch started.");
                var searchParameters = this.smartSearchViewState.GetMotionSearchParameters();
                // Per the log text, the validator rejects parameters whose detection area is too
                // small. Nothing changes state before this check.
                if (!searchParameterValidator.Validate(searchParameters))
                {
                    viewService.ShowMessageBox(this, Resources.SmartSearch_InvalidDetectionArea, Resources.SmartSearch, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Log.Info("Search aborted - detection area too small.");
                    return;
                }

                // Setting this to true disables the polygon overlay before the search begins.
                this.IsSearching = true;
                this.SearchCountText = Resources.SmartSearch_Searching;

                // The first use here resolves the lazy recordings control.
                var playback = this.recordingsControl.Value.GetPlaybackControl();
                if (playback != null)
                {
                    playback.Pause();
                }

                try
                {
                    await this.ExecuteSearchAsync();
                    // Reached only when ExecuteSearchAsync returns without throwing. It rewrites
                    // the count text, which CancelSearch may have cleared after a cap stop.
                    DisplaySearchResultCount();
                }
                catch (MetadataSearchException e)
                {
                    viewService.ShowMessageBox(this, Resources.RecordingSearch_SearchError, Resources.SmartSearch, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Log.Error("Smart search failed. {0}", e);
                }
                finally
                {
                    // Reset however the search ends, so later starts are not blocked.
                    this.IsSearching = false;
                    // Clearing the source here is what allows the next start.
                    cts = null;
                }
            }
        }

        public void CancelSearch()
        {
            Log.Info("ControlEvent - SmartSearch canceled.");
            // Goes through the IsSearching setter, so the result list is told the search finished
            // and the overlay is re-enabled. `cts` is left for the running task's finally block to
            // clear.
            this.IsSearching = false;
            if (cts != null)
            {
                cts.Cancel();    
            }

            // Undoes the AllowAddClip = true that ExecuteSearchAsync sets at the start of each
            // search.
            this.SmartSearchResultListViewModel.AllowAddClip = false;
            this.SearchCountText = string.Empty;
        }

        private void ActivateSmartSearch()
        {
            // The enable command runs only when the view state has at least one recording.
            if (this.HasRecordingsToSearch)
            {
                enableSmartSearchCommand.Execute(null);
            }
        }

        private void DeactivateSmartSearch()
        {
            // Any running search is stopped before smart search is disabled.
            CancelSearch();
            disableSmartSearchCommand.Execute(null);
        }

        private bool CanExecuteToggleSearch()
        {
            return this.smartSearchViewState.Configuration != null;
        }
        
        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // Starts the async handler without awaiting it, since event handlers return void.
            this.HandleSelectedServerChangedAsync().FailOnFaulted();
        }

        private async Task HandleSelectedServerChangedAsync()
        {
            // Toggling while searching takes the cancel branch of ExecuteToggleSearchAsync. The
            // results are then cleared for the new server.
            if (this.IsSearching)
            {
                await this.ExecuteToggleSearchAsync();
            }

            this.SmartSearchResultListViewModel.ClearList();
        }
        
        private async Task ExecuteSearchAsync()
        {
            // Each search starts from an empty list with clip adding allowed and progress at 0.
            this.SmartSearchResultListViewModel.ClearList();
            this.SmartSearchResultListViewModel.AllowAddClip = true;
            this.ProgressValue = 0;
            // Only reached when `cts` was null, so no earlier source is overwritten.
            this.cts = new CancellationTokenSource();
            this.smartSearchCommandWrapper.SetViewStateCurrentTime();
            // The token is captured locally, so callbacks check this search's token even after
            // `cts` is cancelled or cleared.
            var ct = this.cts.Token;
            
            Action<int> progressSubscriber = this.ProgressSubscriber;
            // Progress callbacks go through Telvonex.Core.Threading.Progress, not System.Progress.
            Telvonex.Core.Threading.Progress<int> progressResult = new Telvonex.Core.Threading.Progress<int>(progressSubscriber);

            // Partial results carry the token, so clips that arrive after cancellation are not
            // added.
            Action<SmartSearchResult> partialResultSubscriber = (SmartSearchResult result) =>
            {
                this.PartialResultHandler(result, ct);
            };

            Telvonex.Core.Threading.Progress<SmartSearchResult> partialResult = new Telvonex.Core.Threading.Progress<SmartSearchResult>(partialResultSubscriber);

            try
            {
                // Fresh parameters are read from the view state at call time.
                await this.smartSearchService.SearchAsync(this.smartSearchViewState.GetMotionSearchParameters(), partialResult, progressResult, ct);
                Log.Info("Finished Smart search successfully");
                this.DisplaySearchResultCount();
                // On success, the count is shown and searching ends here. A SmartSearchException
                // is only logged, and the caller then still shows the count.
                this.IsSearching = false;
            }
            catch (SmartSearchException e)
            {
                Log.Error("Smart search failed! {0}", e);
            }
        }

        private void DisplaySearchResultCount()
        {
            // Formats the current list size into the count resource with invariant culture.
            this.SearchCountText = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.SmartSearch_SearchResultCount, this.SmartSearchResultListViewModel.SmartSearchResults.Count);
        }

        private void PartialResultHandler(SmartSearchResult result, CancellationToken ct)
        {
            // Stale results from a cancelled search are dropped. The limit check below still runs
            // for them against the unchanged count.
            if (!ct.IsCancellationRequested)
            {
                this.SmartSearchResultListViewModel.AddClip(result, true);
            }

            int actualResults = this.SmartSearchResultListViewModel.SmartSearchResults.Count;
            // For example, with 149 clips the 150th result brings the count to 150: the final
            // count is shown and the search is cancelled. At 12 clips, the text reads as searching
            // with 12.
            if (actualResults >= MaxSearchResultsBeforeAborting)
            {
                this.DisplaySearchResultCount();
                this.CancelSearch();
            }
            else
            {
                this.SearchCountText = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.SmartSearch_SearchingResultCount, actualResults);
            }
        }

        private void ProgressSubscriber(int progress)
        {
            this.ProgressValue = progress;
        }

        private void OnCamerasDeleted(object sender, CamerasDeletedEventArgs e)
        {
            // Cancels only when a search is running and a deleted camera has recordings in the
            // view state. A camera without an id is matched as id 0.
            if (this.IsSearching && e.Cameras.Any(c => this.smartSearchViewState.HasRecordingsFrom(c.Id.GetValueOrDefault())))
            {
                this.CancelSearch();
            }
        }

        private void RefreshSensitivitySlider()
        {
            // Does nothing until both a configuration and recordings are present.
            if (this.smartSearchViewState.Configuration == null || this.smartSearchViewState.Recordings == null)
            {
                return;
            }
            // The slider is hidden when any recording of the configured camera has metadata.
            var anyMetadataCamera = this.smartSearchViewState.Recordings.Where(r => r.Camera.Id == this.smartSearchViewState.Configuration.CameraId).Any(r => r.Recording.HasMetadata);
            this.SliderVisibility = anyMetadataCamera ? Visibility.Hidden : Visibility.Visible;

            var userSensitivity = this.smartSearchUserSettingsHelper.GetSensitivityParameter(this.smartSearchViewState.Configuration.CameraId);
            // The user's stored sensitivity is used only for a camera without metadata. Otherwise
            // the configuration's value is used. Either way, assigning through the
            // SensitivitySliderValue setter writes the value back to the configuration and
            // persists it for the camera.
            if (!anyMetadataCamera && userSensitivity.HasValue)
            {
                this.SensitivitySliderValue = (int)((1 - userSensitivity.Value) * 100);
            }
            else
            {
                this.SensitivitySliderValue = (int)((1.0 - this.smartSearchViewState.Configuration.Sensitivity) * 100);
            }
        }

        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            // The cache must be swapped before the slider refresh and the notifications, so
            // CameraName reads the new server.
            this.InitCameraCache();
            this.RefreshSensitivitySlider();

            // Re-runs the enable command for the new configuration while the panel is active and
            // recordings exist.
            if (this.HasRecordingsToSearch && this.IsSmartSearchActive)
            {
                enableSmartSearchCommand.Execute(null);
            }

            this.NotifyAllPropertiesChanged();
        }

        private void InitCameraCache()
        {
            // Detaches from the old cache first so deletions there no longer cancel searches. With
            // no configuration, the old cache reference stays but is unsubscribed.
            if (currentCameraCache != null)
            {
                currentCameraCache.CameraDeleted -= this.OnCamerasDeleted;
            }

            if (this.smartSearchViewState.Configuration != null)
            {
                currentCameraCache = cacheService.GetCache<ICameraCache>(this.smartSearchViewState.Configuration.ServerId);
                currentCameraCache.CameraDeleted += this.OnCamerasDeleted;
            }
        }

        private void OnSearchTimeChanged(object sender, EventArgs e)
        {
            // Re-enables for the new interval. The old results no longer match it, so the list is
            // cleared.
            if (this.HasRecordingsToSearch && this.IsSmartSearchActive)
            {
                enableSmartSearchCommand.Execute(null);
            }

            this.SmartSearchResultListViewModel.ClearList();
            this.NotifyAllPropertiesChanged();
        }

        private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
        {
            this.OnSearchFinishedAsync(e).FailOnFaulted();
        }

        private async Task OnSearchFinishedAsync(SearchFinishedEventArgs e)
        {
            // Results are cleared only when the recording search reports it is complete.
            if (e.IsComplete)
            {
                this.SmartSearchResultListViewModel.ClearList();
            }

            if (e.Recordings.Any() && IsSmartSearchActive)
            {
                // Wait so the slider is refreshed once data is present
                await Task.Delay(TimeSpan.FromSeconds(1));
                dispatcher.DispatchOnUIThread(() =>
                {
                    // The enable command is marshalled to the UI thread because the code after the
                    // delay may resume on another thread.
                    enableSmartSearchCommand.Execute(null);
                });
            }

            this.NotifyAllPropertiesChanged();
        }

        // If we are performing search we disable the overlay.
        private void EnableDisableSmartSearchPolygon(bool isSearching)
        {
            // Looks up the overlay only when none is held, taking it from the currently selected
            // playback. Without a playback control or a selected playback, nothing changes.
            if (this.currentSmartSearchPolygon == null)
            {
                var playbackControl = this.recordingsControl.Value.GetPlaybackControl();
                if (playbackControl == null)
                {
                    return;
                }

                var playback = playbackControl.GetSelectedPlayback();
                if (playback == null)
                {
                    return;
                }

                this.currentSmartSearchPolygon = playback.SmartSearchOverlayControl;
            }

            this.currentSmartSearchPolygon.IsEnabled = !isSearching;
            // Drops the reference when the search ends, so the next search uses whichever playback
            // is selected then.
            if (!isSearching)
            {
                this.currentSmartSearchPolygon = null;
            }
        }

        private void OnExpandedItemChanged(object sender, EventArgs e)
        {
            // Mirrors the panel's expansion into IsSmartSearchActive, whose setter activates or
            // deactivates smart search.
            this.IsSmartSearchActive = this.expandablesService.IsSmartSearchExpanded;
        }
    }
}
