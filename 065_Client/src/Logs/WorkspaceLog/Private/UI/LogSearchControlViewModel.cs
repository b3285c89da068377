/*
 * Drives the log search panel, switching the log workspace between live logs and a search over a
 * chosen time interval. Live mode and search mode exclude each other through their setters, which
 * tell the service through SetLiveLogsMode. A search runs as an unawaited task with its own
 * cancellation source. It is cancelled by the toggle command, by returning to live mode, or by a
 * change of the selected server. IsSearching and the button and status texts show the search's
 * progress to the view.
 */
namespace Client.Logs.WorkspaceLog.Private.UI
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Controls.DateTimePicker;
    using Properties;
    using Telvonex.Core.Logging;

    /// <summary>
    /// View model for LogSearchControl.
    /// </summary>
    internal class LogSearchControlViewModel : ViewModelBase
    {
        readonly ILogWorkspaceService logWorkspaceService;
        readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Replaced at the start of each search, and CancelSearch cancels whichever source is
        /// current.
        /// </summary>
        CancellationTokenSource cts;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogSearchControlViewModel"/> class.
        /// </summary>
        public LogSearchControlViewModel(
            ILogWorkspaceService logWorkspaceService,
            IServerSelectionService serverSelectionService,
            IDateTimeIntervalSelectorViewModel dateTimeIntervalSelectorViewModel)
        {
            this.logWorkspaceService = logWorkspaceService;
            this.serverSelectionService = serverSelectionService;
            ToggleSearchCommand = new RelayCommand(ToggleSearch, CanToggleSearch);
            DateTimeIntervalSelectorViewModel = dateTimeIntervalSelectorViewModel;
            // The handler stops a running search when another server is selected, but it leaves
            // search mode on.
            serverSelectionService.SelectedServerChanged += SelectedServerChanged;
            SearchButtonText = Resources.Search;
            // Runs the live-mode setter at once, so search mode is cleared and the service is
            // switched to live logs from the start.
            IsInLiveLogsMode = true;
        }

        /// <summary>
        /// Gets the command for toggling search.
        /// </summary>
        public ICommand ToggleSearchCommand { get; private set; }

        /// <summary>
        /// Gets the model for the <see cref="DateTimeIntervalSelector"/>.
        /// </summary>
        public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether live logs mode is active or not.
        /// </summary>
        public bool IsInLiveLogsMode
        {
            get { return Get<bool>(); }
            set
            {
                // The side effects below run on every set, even when the value doesn't change.
                Set(value);

                if (value)
                {
                    IsInSearchMode = false;
                    ActivateLiveLogging();
                    // Cleared here right after cancelling, and the cancelled SearchAsync clears it
                    // again when it finishes.
                    IsSearching = false;
                }
                else
                {
                    DeactivateLiveLogging();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether search mode is active or not.
        /// </summary>
        public bool IsInSearchMode
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);

                if (value)
                {
                    // Setting live mode to false runs DeactivateLiveLogging. That false value
                    // doesn't set search mode back, so the two setters don't loop.
                    IsInLiveLogsMode = false;
                }

                // Refreshes every binding, including computed ones such as CanSelectSearchInterval
                // that have no setter of their own.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether a search is in progress or not.
        /// </summary>
        public bool IsSearching
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether a search interval can be selected or not.
        /// </summary>
        public bool CanSelectSearchInterval => IsInSearchMode && !IsSearching;

        /// <summary>
        /// Gets the search button text.
        /// </summary>
        public string SearchButtonText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets the search status text.
        /// </summary>
        public string SearchStatusText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        void ToggleSearch()
        {
            if (IsSearching)
            {
                Log.Info("ControlEvent - Cancel log search");
                CancelSearch();
            }
            else
            {
                Log.Info("ControlEvent - Start log search, interval {0} to {1}", DateTimeIntervalSelectorViewModel.SelectedInterval.StartDateTime, DateTimeIntervalSelectorViewModel.SelectedInterval.EndDateTime);
                // Fire and forget
                SearchAsync().FailOnFaulted();
            }
        }

        bool CanToggleSearch()
        {
            var selectedInterval = DateTimeIntervalSelectorViewModel.SelectedInterval;
            // A search needs search mode and an interval whose start is strictly before its end,
            // so an equal start and end keeps the button disabled.
            return IsInSearchMode && selectedInterval != null && selectedInterval.StartDateTime < selectedInterval.EndDateTime;
        }

        async Task SearchAsync()
        {
            IsSearching = true;
            SearchButtonText = Resources.Stop;
            SearchStatusText = Resources.Searching;

            // A fresh source per search means a cancel only reaches the search that is currently
            // running.
            this.cts = new CancellationTokenSource();
            try
            {
                // The selected interval is converted to UTC before it reaches the service.
                var queryInterval = DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();
                await this.logWorkspaceService.SearchAsync(queryInterval, this.cts.Token);
                SearchStatusText = Resources.SearchFinished;
            }
            catch (LogSearchException)
            {
                SearchStatusText = Resources.SearchError;
            }
            catch (OperationCanceledException)
            {
                // Reached when CancelSearch cancels the token and the service honours it.
                SearchStatusText = Resources.SearchStopped;
            }

            // Runs after a success, a search error or a cancel, and puts the button text back to
            // Search.
            IsSearching = false;
            SearchButtonText = Resources.Search;
        }

        void CancelSearch()
        {
            // Each caller checks IsSearching first, and SearchAsync creates the source before its
            // first await, so cts is set by the time this runs.
            this.cts.Cancel();
        }

        void DeactivateLiveLogging()
        {
            logWorkspaceService.SetLiveLogsMode(false);
        }

        void ActivateLiveLogging()
        {
            if (IsSearching)
            {
                CancelSearch();
            }

            logWorkspaceService.SetLiveLogsMode(true);
        }

        void SelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            if (this.IsSearching)
            {
                CancelSearch();
            }
        }
    }
}
