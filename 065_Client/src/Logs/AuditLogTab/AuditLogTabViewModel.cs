/*
 * Backs the audit log tab, showing audit entries from AuditLogService either as a live feed or as
 * search results, and exporting the shown list to a text file. NavigatedTo subscribes to the
 * search control's and the service's events and rebuilds AuditList for the current mode;
 * NavigatedFrom removes exactly those subscriptions, so the two must stay paired. Every change to
 * AuditList is dispatched to the UI thread, and each handler drops events that belong to the other
 * mode, judged by IsInLiveLogsMode. A search owns a CancellationTokenSource in cts, which a cancel
 * from the search control triggers.
 */
namespace Client.Logs.AuditLogTab
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    using Client.Application.Settings;
    using Client.Common.UI.Controls.DateTimePicker;
    using Client.Logs.Private;
    using Client.Logs.Private.UI;
    using Client.Logs.WorkspaceLog;
    using LiveLogsModeChangedEventArgs = Client.Logs.Private.LiveLogsModeChangedEventArgs;
    using LogModel = Client.Logs.LogModel;
    using Client.Properties;
    using Client.Tabs;

    using Microsoft.Win32;
    using Telvonex.Core;

    internal class AuditLogTabViewModel : TabViewModelBase
    {
        /// <summary>
        /// The audit log service.
        /// </summary>
        private readonly AuditLogService auditLogService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IProgressService progressService;
        private readonly ILogExporter logExporter;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Replaced at the start of each search and cancelled by OnSearchCanceled; it is null until
        /// the first search, which is why the cancel uses a null-conditional call.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Initializes a new instance of the AuditLogTabViewModel class.
        /// </summary>
        public AuditLogTabViewModel(
            AuditLogService auditLogService,
            IGeneralUserSettings generalUserSettings,
            IProgressService progressService,
            ILogExporter logExporter,
            LogSearchViewModel logSearchViewModel,
            IDispatcherService dispatcherService)
        {
            this.auditLogService = auditLogService;
            this.generalUserSettings = generalUserSettings;
            this.progressService = progressService;
            this.logExporter = logExporter;
            this.dispatcherService = dispatcherService;

            this.LogSearchViewModel = logSearchViewModel;

            this.ExportAuditsCommand = new RelayCommandAsync(this.ExecuteExportAuditsAsync);

            // Copies the search control's mode at construction so the mode is set before the first
            // NavigatedTo.
            this.IsInLiveLogsMode = this.LogSearchViewModel.IsInLiveLogsMode;

            // Starts empty; it is filled from the service when the tab is navigated to.
            this.AuditList = new ObservableCollection<LogModel>();
            this.Name = Resources.AuditLogTabViewModel_Name_Audit_Logs;
        }

        public LogSearchViewModel LogSearchViewModel { get; }

        /// <summary>
        /// Gets or sets the audit list.
        /// </summary>
        public ObservableCollection<LogModel> AuditList
        {
            // The property is kept in the base class's Get/Set store under its own name; handlers
            // either edit this collection in place or swap in a new one.
            get =>
                this.Get<ObservableCollection<LogModel>>(nameof(this.AuditList));
            set =>
                this.Set(value, nameof(this.AuditList));
        }

        /// <summary>
        /// Gets the command to execute when the user clicks the export audits button.
        /// </summary>
        public ICommand ExportAuditsCommand { get; private set; }

        public bool IsInLiveLogsMode
        {
            get => this.Get<bool>(nameof(this.IsInLiveLogsMode));
            set => this.Set(value, nameof(this.IsInLiveLogsMode));
        }

        public override void NavigatedTo()
        {
            this.LogSearchViewModel.SearchStarted += this.OnSearchStartedFromControl;
            this.LogSearchViewModel.SearchCanceled += this.OnSearchCanceled;
            this.LogSearchViewModel.LiveLogsModeChanged += this.OnLiveLogsModeChanged;

            this.auditLogService.LiveLogAdded += this.LogAdded;
            this.auditLogService.LiveLogRemoved += this.LogRemoved;
            this.auditLogService.SearchResultReset += this.OnSearchResultResetFromService;
            this.auditLogService.SearchResults += this.OnSearchResults;

            // The mode is read again here because LiveLogsModeChanged events raised while the tab
            // was navigated away were not received.
            this.IsInLiveLogsMode = this.LogSearchViewModel.IsInLiveLogsMode;

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // The ObservableCollection constructor copies the service's list, so later edits
                // to AuditList do not change the service's list.
                this.AuditList = this.IsInLiveLogsMode ? new ObservableCollection<LogModel>(this.auditLogService.GetLiveLogList()) : new ObservableCollection<LogModel>(this.auditLogService.GetSearchLogList());
            });
        }

        public override void NavigatedFrom()
        {
            this.LogSearchViewModel.SearchStarted -= this.OnSearchStartedFromControl;
            this.LogSearchViewModel.SearchCanceled -= this.OnSearchCanceled;
            this.LogSearchViewModel.LiveLogsModeChanged -= this.OnLiveLogsModeChanged;

            this.auditLogService.LiveLogAdded -= this.LogAdded;
            this.auditLogService.LiveLogRemoved -= this.LogRemoved;
            this.auditLogService.SearchResultReset -= this.OnSearchResultResetFromService;
            this.auditLogService.SearchResults -= this.OnSearchResults;
        }

        /// <summary>
        /// Removes the entry from the shown list only in live mode; during a search the removal is
        /// ignored.
        /// </summary>
        private void LogRemoved(object sender, LiveLogEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (this.IsInLiveLogsMode == false)
                {
                    return;
                }

                this.AuditList.Remove(e.Log);
            });
        }

        private void LogAdded(object sender, LiveLogEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (this.IsInLiveLogsMode == false)
                {
                    return;
                }

                // Inserting at index 0 keeps the newest live entry at the top of the list.
                this.AuditList.Insert(0, e.Log);
            });
        }

        /// <summary>
        /// Appends each batch of search results in the order received; batches that arrive while in
        /// live mode are dropped.
        /// </summary>
        private void OnSearchResults(object sender, SearchResultsEventArgs<LogModel> e)
        {
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (this.IsInLiveLogsMode)
                {
                    return;
                }

                foreach (var item in e.Results)
                {
                    this.AuditList.Add(item);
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

                // The old collection is emptied before being replaced by a fresh copy of the
                // service's current search list.
                this.AuditList.Clear();
                this.AuditList = new ObservableCollection<LogModel>(this.auditLogService.GetSearchLogList());
            });
        }

        private void OnSearchCanceled(object sender, EventArgs e)
        {
            this.cts?.Cancel();
            // IsSearching is cleared at once on cancel; OnSearchStartedAsync clears it again when
            // the search call returns.
            this.LogSearchViewModel.IsSearching = false;
        }

        private void OnLiveLogsModeChanged(object sender, LiveLogsModeChangedEventArgs e)
        {
            // The mode is set before the rebuild is dispatched, so handlers queued after this one
            // already see the new mode.
            this.IsInLiveLogsMode = e.IsInLiveLogsMode;

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.AuditList = e.IsInLiveLogsMode ? new ObservableCollection<LogModel>(this.auditLogService.GetLiveLogList()) : new ObservableCollection<LogModel>(this.auditLogService.GetSearchLogList());
            });
        }

        private void OnSearchStartedFromControl(object sender, EventArgs e)
        {
            // The search task is not awaited; its faults are handed to FailOnFaulted.
            this.OnSearchStartedAsync().FailOnFaulted();
        }

        private async Task OnSearchStartedAsync()
        {
            // A fresh source for each search, so a cancel only reaches the search that is running.
            this.cts = new CancellationTokenSource();

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                this.AuditList.Clear();
            });

            // The selected interval is converted to UTC before it is sent to the service.
            var interval = this.LogSearchViewModel.DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();
            // Failures that IsNotFatal accepts are logged at info level and do not skip the
            // clean-up below.
            try
            {
                await this.auditLogService.SearchAsync(interval, this.cts.Token);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Log search failed, {0}", ex);
            }

            // Reached whether the search succeeded or failed, so the search control never stays in
            // the searching state.
            this.LogSearchViewModel.IsSearching = false;

            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // After the search the list is rebuilt from the service's list for the current
                // mode, replacing whatever the result handlers appended.
                this.AuditList = this.IsInLiveLogsMode ? new ObservableCollection<LogModel>(this.auditLogService.GetLiveLogList()) : new ObservableCollection<LogModel>(this.auditLogService.GetSearchLogList());
            });
        }

        /// <summary>
        /// Shows a save dialog starting in the last export folder; only when ShowDialog returns
        /// true is the folder stored in the settings and the export started, with user and computer
        /// included and category left out.
        /// </summary>
        private async Task ExecuteExportAuditsAsync()
        {
            Log.Info("ControlEvent - export audits clicked");

            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = this.generalUserSettings.ExportLogsPath,
                FileName = Resources.AuditExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter =
                            Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true
            };

            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                this.generalUserSettings.ExportLogsPath = Path.GetDirectoryName(saveFileDialog.FileName);

                // ToList takes a snapshot, so entries added to or removed from AuditList during
                // the export do not change what is written.
                await this.StartExportLogsTaskAsync(this.AuditList.ToList(), saveFileDialog.FileName, true, false);
            }
        }

        /// <summary>
        /// Exports logs to text file with chosen columns
        /// </summary>
        /// <param name="items">
        /// Selected logs
        /// </param>
        /// <param name="filePath">
        /// Path to text file
        /// </param>
        /// <param name="includeUser">
        /// If true: include username and computer name for each log
        /// </param>
        /// <param name="includeCategory">
        /// If true: include category for each log
        /// </param>
        private async Task StartExportLogsTaskAsync(IList<LogModel> items, string filePath, bool includeUser, bool includeCategory)
        {
            // The lambda converts the entries to LogInfo and writes them with the progress
            // service's token; it returns true only after ExportLogListAsync finishes, and that
            // value lands in exported.
            bool exported = await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.Export;
                model.Message = Resources.ExportingLogs;
                model.AddErrorMessage<Exception>(Resources.ExportingLogs_Failed);

                IEnumerable<LogInfo> logInfoList = items.ToLogInfoList();

                await this.logExporter.ExportLogListAsync(filePath, includeUser, includeCategory, logInfoList, ct);

                return true;
            });

            if (exported)
            {
                // The dialog is owned by the window that holds this view, or by the application's
                // main window if no view or owner is found.
                Window owner = this.View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
                this.logExporter.AskOpenExportFolder(owner, filePath);
            }
        }
    }
}
