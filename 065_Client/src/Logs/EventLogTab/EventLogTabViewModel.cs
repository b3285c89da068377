/*
 * Backs the event log tab, which shows either a live feed of events or the results of a date-range
 * search, depending on the search control's live-logs mode. While the tab is navigated to, it
 * listens to the search control for start, cancel and mode changes. It also listens to the event
 * log service for live additions, removals, result batches and resets, and NavigatedFrom removes
 * all of these handlers. Every change to EventList is dispatched to the UI thread, and each
 * handler drops events that belong to the mode not shown. A search runs through the service with a
 * cancellation source that the cancel handler can trigger, and export writes the current list to a
 * text file the user picks, under a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Controls.Progress;
using Microsoft.Win32;
using Client.Application.Settings;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Common.UI.ValidationRules;
using Client.Logs.Private.UI;
using Client.Logs.WorkspaceLog;
using Client.Properties;
using Client.Tabs;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Client.Logs.EventLogTab
{
    internal class EventLogTabViewModel : TabViewModelBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IProgressService progressService;
        private readonly ILogExporter logExporter;
        private readonly IEventLogService eventLogService;
        /// <summary>
        /// Cancellation source of the most recent search; it is replaced on each start, cancelled
        /// by OnSearchCanceled, and stays null until the first search.
        /// </summary>
        private CancellationTokenSource cts;
        
        public EventLogTabViewModel(IDispatcherService dispatcherService, IGeneralUserSettings generalUserSettings,
            IProgressService progressService, ILogExporter logExporter, LogSearchViewModel logSearchViewModel, 
            IEventLogService eventLogService)
        {
            this.dispatcherService = dispatcherService;
            this.generalUserSettings = generalUserSettings;
            this.progressService = progressService;
            this.logExporter = logExporter;
            this.eventLogService = eventLogService;

            this.LogSearchViewModel = logSearchViewModel;
            this.ExportEventsCommand = new RelayCommandAsync(this.ExecuteExportEventsAsync);
            // Initial mode copied from the search control; later changes arrive through
            // LiveLogsModeChanged.
            this.IsInLiveLogsMode = this.LogSearchViewModel.IsInLiveLogsMode;
            this.EventList = new ObservableCollection<LogModel>();
            this.Name = Resources.NewTabItem_NewTabItem_Event_Logs;
        }

        public LogSearchViewModel LogSearchViewModel { get; }

        public ObservableCollection<LogModel> EventList
        {
            get => this.Get<ObservableCollection<LogModel>>();
            set => this.Set(value);
        }

        public ICommand ExportEventsCommand { get; private set; }

        public bool IsInLiveLogsMode
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override void NavigatedTo()
        {
            this.LogSearchViewModel.SearchStarted += this.OnSearchStartedFromControl;
            this.LogSearchViewModel.SearchCanceled += this.OnSearchCanceled;
            this.LogSearchViewModel.LiveLogsModeChanged += this.OnLiveLogsModeChanged;
            this.eventLogService.LiveLogAdded += this.LogAdded;
            this.eventLogService.LiveLogRemoved += this.LogRemoved;
            this.eventLogService.SearchResultReset += this.OnSearchResultResetFromService;
            this.eventLogService.SearchResults += this.OnSearchResults;
            // Rebuilds the list from the service's current live or search snapshot, since events
            // raised while the tab was away were not handled.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.EventList = this.IsInLiveLogsMode
                    ? new ObservableCollection<LogModel>(this.eventLogService.GetLiveLogList())
                    : new ObservableCollection<LogModel>(this.eventLogService.GetSearchLogList());
            });
        }

        public override void NavigatedFrom()
        {
            this.LogSearchViewModel.SearchStarted -= this.OnSearchStartedFromControl;
            this.LogSearchViewModel.SearchCanceled -= this.OnSearchCanceled;
            this.LogSearchViewModel.LiveLogsModeChanged -= this.OnLiveLogsModeChanged;
            this.eventLogService.LiveLogAdded -= this.LogAdded;
            this.eventLogService.LiveLogRemoved -= this.LogRemoved;
            this.eventLogService.SearchResultReset -= this.OnSearchResultResetFromService;
            this.eventLogService.SearchResults -= this.OnSearchResults;
        }

        private void LogRemoved(object sender, LiveLogEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (!this.IsInLiveLogsMode)
                {
                    return;
                }
                // Ignored outside live mode, because the list then holds search results.
                this.EventList.Remove(e.Log);
            });
        }

        private void LogAdded(object sender, LiveLogEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (!this.IsInLiveLogsMode)
                {
                    return;
                }
                // Inserted at index 0 so the newest live event appears first.
                this.EventList.Insert(0, e.Log);
            });
        }

        private void OnSearchResults(object sender, SearchResultsEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (this.IsInLiveLogsMode)
                {
                    return;
                }

                // Search results arrive in batches and are appended in order; in live mode they
                // are dropped because the list shows the live feed.
                foreach (LogModel eventLog in e.Results)  
                {
                    this.EventList.Add(eventLog);
                }
            });
        }

        private void OnSearchResultResetFromService(object sender, EventArgs e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (this.IsInLiveLogsMode)
                {
                    return;
                }

                // Clears the old collection, then swaps in a fresh one built from the service's
                // search list.
                this.EventList.Clear();
                this.EventList = new ObservableCollection<LogModel>(this.eventLogService.GetSearchLogList());
            });
        }

        private void OnSearchCanceled(object sender, EventArgs e)
        {
            // Cancels the running search, if there is one; the searching flag is reset here as
            // well as when SearchAsync returns.
            this.cts?.Cancel();
            this.LogSearchViewModel.IsSearching = false;
        }

        private void OnLiveLogsModeChanged(object sender, LiveLogsModeChangedEventArgs e)
        {
            // The mode is updated on the calling thread first, so the dispatched rebuild reads the
            // new value.
            this.IsInLiveLogsMode = e.IsInLiveLogsMode;
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.EventList = this.IsInLiveLogsMode
                    ? new ObservableCollection<LogModel>(this.eventLogService.GetLiveLogList())
                    : new ObservableCollection<LogModel>(this.eventLogService.GetSearchLogList());
            });
        }

        private void OnSearchStartedFromControl(object sender, EventArgs e)
        {
            // Event handlers cannot await, so the task is started and handed to FailOnFaulted.
            OnSearchStartedAsync().FailOnFaulted();
        }

        private async Task OnSearchStartedAsync()
        {
            this.cts = new CancellationTokenSource();
            // The selected interval is converted to UTC before it is passed to the service.
            DateTimeInterval interval = this.LogSearchViewModel.DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();
            try
            {
                await this.eventLogService.SearchAsync(interval, this.cts.Token);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal failures are logged at info level and not rethrown, so the searching
                // flag is still reset and the list refreshed below.
                Log.Info("Log search failed, {0}", ex);
            }
            this.LogSearchViewModel.IsSearching = false;
            // Rebuilds the list from the service after the search, in whichever mode is active by
            // then.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.EventList = this.IsInLiveLogsMode
                        ? new ObservableCollection<LogModel>(this.eventLogService.GetLiveLogList())
                        : new ObservableCollection<LogModel>(this.eventLogService.GetSearchLogList());
            });
        }

        private async Task ExecuteExportEventsAsync()
        {
            Log.Info("ControlEvent - export events clicked");
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = this.generalUserSettings.ExportLogsPath,
                FileName = Resources.EventExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter =
                    Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            // ShowDialog returns bool?, so only an explicit true, meaning the user confirmed,
            // continues.
            if (saveFileDialog.ShowDialog() == true)
            {
                // Remembers the chosen folder as the starting directory for the next export
                // dialog.
                this.generalUserSettings.ExportLogsPath = Path.GetDirectoryName(saveFileDialog.FileName);
                // Exports a snapshot of the shown list, with includeUser off and includeCategory
                // on.
                await this.StartExportLogsTaskAsync(this.EventList.ToList(), saveFileDialog.FileName, false, true);
            }
        }

        private async Task StartExportLogsTaskAsync(IList<LogModel> items, string filePath, bool includeUser, bool includeCategory)
        {
            // Runs the export under the progress service, which supplies the progress model and a
            // cancellation token; the lambda returns true only after ExportLogListAsync completes.
            bool exportLogsSucceeded = await this.progressService.ShowProgressAsync<bool>(this, async (model, ct) =>
            {
                model.Title = Resources.Export;
                model.Message = Resources.ExportingLogs;
                // Registers the message shown for exceptions of type Exception raised during the
                // export.
                model.AddErrorMessage<Exception>(Resources.ExportingLogs_Failed);
                IEnumerable<LogInfo> logList = items.ToLogInfoList();
                await this.logExporter.ExportLogListAsync(filePath, includeUser, includeCategory, logList, ct);
                return true;
            });

            if (exportLogsSucceeded)
            {
                // The prompt to open the folder is owned by the view's owner window, falling back
                // to the application's main window when there is no view or no owner.
                Window owner = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
                this.logExporter.AskOpenExportFolder(owner, filePath);
            }
        }
    }
}
