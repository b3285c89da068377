/*
 * Shows the progress of the recording search and lets the user cancel it. While the control is
 * loaded, it follows the search service's start, progress and finish events. Starting resets the
 * progress and sets IsSearching, progress updates the value and its maximum, and finishing clears
 * IsSearching. The cancel command passes straight through to the service.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Recording.WorkspaceRecordings.Searcher;

#endregion

namespace Client.Recording.WorkspaceRecordings
{
    [SingleInstance]
    public class SearchProgressControlViewModel : ViewModelBase, ISearchProgressControlViewModel
    {
        private readonly IRecordingSearchService recordingSearchService;

        public SearchProgressControlViewModel(IRecordingSearchService recordingSearchService)
        {
            this.recordingSearchService = recordingSearchService;
            CancelSearchCommand = new RelayCommandAsync(CancelSearchAsync);
        }

        public bool IsSearching
        {
            get => Get<bool>(nameof(IsSearching));
            private set => Set(value, nameof(IsSearching));
        }

        public int ProgressValue
        {
            get => Get<int>(nameof(ProgressValue));
            set => Set(value, nameof(ProgressValue));
        }

        public int MaximumProgress
        {
            get => Get<int>(nameof(MaximumProgress));
            set => Set(value, nameof(MaximumProgress));
        }

        public ICommand CancelSearchCommand { get; private set; }

        /// <summary>
        /// The subscriptions are tied to loading rather than to construction, so events reach this
        /// instance only between OnLoaded and OnUnloaded.
        /// </summary>
        public override void OnLoaded()
        {
            recordingSearchService.SearchFinished += SearchFinished;
            recordingSearchService.SearchStarted += SearchStarted;
            recordingSearchService.SearchProgress += SearchProgress;
            // A search may already be running before the control loads, and its SearchStarted
            // event would have been missed. Reading IsSearchInProgress here brings the flag up to
            // date.
            IsSearching = recordingSearchService.IsSearchInProgress;
        }

        public override void OnUnloaded()
        {
            recordingSearchService.SearchFinished -= SearchFinished;
            recordingSearchService.SearchStarted -= SearchStarted;
        }

        private void SearchFinished(object sender, SearchFinishedEventArgs obj)
        {
            IsSearching = false;
        }

        private void SearchStarted(object sender, SearchStartedEventArgs obj)
        {
            // The value is zeroed before a new run so that the bar does not start from the
            // previous search's count.
            ProgressValue = 0;
            IsSearching = true;
        }

        private void SearchProgress(object sender, SearchProgressEventArgs e)
        {
            // The bar's maximum is capped at the search limit. A total of 250 with a limit of 100
            // gives a maximum of 100, so 40 received shows 40 of 100. A total of 30 with a limit
            // of 100 gives a maximum of 30.
            MaximumProgress = Math.Min(e.TotalSearchResultCount, e.MaxSearchLimit);
            ProgressValue = e.ReceivedRecordingCount;
        }

        private async Task CancelSearchAsync()
        {
            await recordingSearchService.CancelSearchAsync();
        }
    }
}
