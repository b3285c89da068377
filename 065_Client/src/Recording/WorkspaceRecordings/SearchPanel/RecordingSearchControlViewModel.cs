/*
 * Runs a search panel's single button, which either starts a recording search or cancels the one
 * in progress. The button's label and enabled state come from the search service's in-progress
 * flag, a local canceling flag and the interval selector's validation. Service events raise
 * notifications for all properties so the view reads them again. A search merges the selected
 * interval, in UTC, into the service's last criteria, and a finished search writes its interval
 * back to the selector in local time.
 */
namespace Client.Recording.WorkspaceRecordings.SearchPanel
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Properties;
    using Recording.WorkspaceRecordings.Searcher;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Common;
    using Common.UI.Controls.DateTimePicker;
    using Common.Cameras;

    [SingleInstance]
    public class RecordingSearchControlViewModel : ViewModelBase, IRecordingSearchControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IRecordingSearchService recordingSearchService;
        private readonly ICameraListService cameraListService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Set when a cancel is requested and cleared only in UpdateView after SearchFinished, so
        /// the button stays disabled from the cancel click until the service reports that the
        /// search has ended.
        /// </summary>
        private bool isCancelingSearch;

        public RecordingSearchControlViewModel(IViewService viewService, IRecordingSearchService recordingSearchService, IDateTimeIntervalSelectorViewModel dateTimeIntervalSelectorViewModel, ICameraListService cameraListService)
        {
            this.viewService = viewService;
            this.recordingSearchService = recordingSearchService;
            this.cameraListService = cameraListService;
            this.DateTimeIntervalSelectorViewModel = dateTimeIntervalSelectorViewModel;

            this.SearchOrCancelCommand = new RelayCommandAsync(
                this.SearchOrCancelAsync,
                this.CanSearchOrCancel);

            // Unlike the other services, this one is resolved from the service locator.
            // OnSearchFinished relies on it to run view updates on the UI thread.
            this.dispatcherService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IDispatcherService>();
            recordingSearchService.SearchStarted += this.OnSearchStarted;
            recordingSearchService.SearchFinished += this.OnSearchFinished;
            recordingSearchService.ResetSearchResult += OnResetSearch;
        }

        public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; private set; }

        public bool IsSearching => this.recordingSearchService.IsSearchInProgress;

        public string SearchButtonText
        {
            get
            {
                if (this.IsSearching)
                    return Resources.Button_Cancel;

                return Resources.Button_Search;
            }
        }

        public RelayCommandAsync SearchOrCancelCommand { get; private set; }

        /// <summary>
        /// The command is disabled while a cancel is pending or while the interval selector fails
        /// validation.
        /// </summary>
        private bool CanSearchOrCancel() => !this.isCancelingSearch && this.DateTimeIntervalSelectorViewModel.Validate();

        private async Task SearchOrCancelAsync()
        {
            Log.Info("ControlEvent - SearchOrCancelAsync()");
            // While a search runs, the button cancels it. Otherwise the end must be strictly later
            // than the start, so an interval from 10:00 to 10:00 shows the message box instead of
            // searching.
            if (this.IsSearching)
            {
                Log.Info("Canceling current search");
                this.isCancelingSearch = true;
                await this.recordingSearchService.CancelSearchAsync();
            }
            else
                if (this.DateTimeIntervalSelectorViewModel.SelectedInterval.EndDateTime > this.DateTimeIntervalSelectorViewModel.SelectedInterval.StartDateTime)
            {
                await this.PerformSearchAsync();
            }
            else
            {
                this.viewService.ShowMessageBox(this, Resources.RecordingSearch_OverlappingDateTimeInterval, Resources.RecordingSearchTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        private async Task PerformSearchAsync()
        {
            // With no selected interval, nothing is searched and no message is shown.
            if (this.DateTimeIntervalSelectorViewModel.SelectedInterval != null)
            {
                DateTimeInterval newSearchInterval = this.DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();

                // The criteria keep everything from the last search except the time range, which
                // is replaced with the UTC bounds.
                RecordingSearchCriteria recordingSearchCriteria =
                    this.recordingSearchService.LastRecordingSearchCriteria.NewDateTimeInterval(
                        newSearchInterval.StartDateTime, newSearchInterval.EndDateTime);

                var cameras = await cameraListService.TryGetCamerasAsync();
                // If the criteria name no camera, the first listed camera, identified by its id
                // and server id, is added so that the search has a target. If the camera list is
                // empty, the criteria go unchanged.
                if (recordingSearchCriteria.CameraIds.Any() == false && cameras.Any())
                {
                    CameraId cameraId = new CameraId(cameras.First().Id, cameras.First().ServerId);
                    recordingSearchCriteria = recordingSearchCriteria.AddCamera(cameraId);
                }

                await this.recordingSearchService.SearchAsync(recordingSearchCriteria);
            }
        }

        private void OnSearchStarted(object sender, EventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }

        private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
        {
            // The finished-search handler hands its work to the UI thread through the dispatcher
            // service, since UpdateView changes bound state.
            this.dispatcherService.DispatchOnUIThread(() => { this.UpdateView(e); });
        }

        private void UpdateView(SearchFinishedEventArgs e)
        {
            // Clearing the flag here re-enables the command after a cancel.
            this.isCancelingSearch = false;
            // The selector shows the interval the service actually searched, converted from UTC
            // back to local time.
            this.DateTimeIntervalSelectorViewModel.SelectedInterval = new DateTimeInterval(e.SearchStartUtc, e.SearchEndUtc).ToLocalTime();
            this.NotifyAllPropertiesChanged();
        }

        private void OnResetSearch(object sender, ResetSearchResultEventArgs e)
        {
            this.NotifyAllPropertiesChanged();
        }
    }
}
