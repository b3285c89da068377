/*
 * Backs an alarm log tab whose list shows either live alarms or the results of a time-interval
 * search, depending on the search control's live mode. NavigatedTo subscribes to events from the
 * search control and the alarm log service, and NavigatedFrom removes the same handlers, so the
 * list only follows events while the tab is shown. Event-driven changes to AlarmList are
 * dispatched to the UI thread, and each service handler ignores events that belong to the mode not
 * currently shown. Commands acknowledge the selected alarms per server, open an alarm procedure,
 * publish a playback request for selected recordings, and export the whole list to a text file
 * behind a progress dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Alarms;
using Client.Application.Settings;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.Private.UI;
using Client.Logs.WorkspaceLog;
using Client.Recording.Recordings;
using Client.Tabs;
using Microsoft.Win32;

namespace Client.Logs.AlarmLogTab
{
    /// <summary>
    /// A view model that represents an Alarms tab in the Logs workspace.
    /// </summary>
    internal class AlarmLogTabViewModel : TabViewModelBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IAlarm alarmHandling;
        private readonly IProgressService progressService;
        private readonly ILogExporter logExporter;
        private readonly IEventMessenger eventMessenger;
        private readonly IAlarmLogService alarmLogService;

        /// <summary>
        /// Created anew by each search in OnSearchStartedAsync and cancelled by OnSearchCanceled;
        /// it stays null until the first search, which is why the cancel uses a null-conditional
        /// call.
        /// </summary>
        private CancellationTokenSource cts;

        public AlarmLogTabViewModel(IDispatcherService dispatcherService, IGeneralUserSettings generalUserSettings,
            IAlarm alarmHandling, IAlarmListControlParameters alarmListControlParameters, IProgressService progressService,
            ILogExporter logExporter, IEventMessenger eventMessenger, LogSearchViewModel logSearchViewModel, IAlarmLogService alarmLogService)
        {
            this.dispatcherService = dispatcherService;
            this.generalUserSettings = generalUserSettings;
            this.alarmHandling = alarmHandling;
            this.progressService = progressService;
            this.logExporter = logExporter;
            this.eventMessenger = eventMessenger;
            this.alarmLogService = alarmLogService;

            LogSearchViewModel = logSearchViewModel;

            AcknowledgeAlarmsCommand = new RelayCommandAsync(ExecuteAcknowledgeAlarmsAsync, CanAcknowledgeAlarms);
            AlarmProcedureCommand = new RelayCommandAsync(ExecuteAlarmProcedureAsync, CanExecuteAlarmProcedure);
            GotoRecordingsCommand = new RelayCommand(ExecuteGotoRecordings, CanExecuteGotoRecordings);
            ExportAlarmsCommand = new RelayCommandAsync(ExecuteExportAlarmsAsync);

            // Read once at construction; these flags gate CanExecuteAlarmProcedure and
            // CanExecuteGotoRecordings.
            IsAlarmProcedureSupported = alarmListControlParameters.IsAlarmProcedureSupported;
            IsAlarmRecordingSupported = alarmListControlParameters.IsAlarmRecordingSupported;

            // Initial mode is copied from the search control; afterwards it changes only through
            // OnLiveLogsModeChanged, which runs only while the tab is subscribed.
            IsInLiveLogsMode = LogSearchViewModel.IsInLiveLogsMode;
            AlarmList = new ObservableCollection<AlarmModel>();
            SelectedItems = new ObservableCollection<object>();

            Name = Properties.Resources.LogTabViewModel_Name_Alarm_Logs;
        }

        /// <summary>
        /// Gets the log search view model.
        /// </summary>
        public LogSearchViewModel LogSearchViewModel { get; }

        /// <summary>
        /// Gets or sets the selected alarms in the list.
        /// </summary>
        public ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a list of the alarms.
        /// </summary>
        public ObservableCollection<AlarmModel> AlarmList
        {
            get => Get<ObservableCollection<AlarmModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a command that acknowledge alarms.
        /// </summary>
        public ICommand AcknowledgeAlarmsCommand { get; private set; }

        /// <summary>
        /// Gets a command that open the alarm procedure.
        /// </summary>
        public ICommand AlarmProcedureCommand { get; private set; }

        /// <summary>
        /// Gets a command that goes to the selected recordings.
        /// </summary>
        public ICommand GotoRecordingsCommand { get; private set; }

        /// <summary>
        /// Gets a command that open the export alarm dialog.
        /// </summary>
        public ICommand ExportAlarmsCommand { get; private set; }

        /// <summary>
        /// Gets if the alarms has recordings.
        /// </summary>
        public bool HasSelectedRecordings { get => SelectedItems.Any(alarm => ((AlarmModel)alarm).Recordings.HasRecordings); }

        /// <summary>
        /// Gets if the alarm procedure are supported.
        /// </summary>
        public bool IsAlarmProcedureSupported { get; }

        /// <summary>
        /// Gets if the alarm recordings are supported.
        /// </summary>
        public bool IsAlarmRecordingSupported { get; }

        /// <summary>
        /// Local copy of the search control's live mode that the handlers check to decide whether a
        /// service event applies to the list on screen.
        /// </summary>
        public bool IsInLiveLogsMode
        {
            get => Get<bool>("IsInLiveLogsMode");
            set => Set(value);
        }

        /// <summary>
        /// Called when entering a tab.
        /// </summary>
        public override void NavigatedTo()
        {
            // Must stay paired with the removals in NavigatedFrom; a second NavigatedTo without a
            // NavigatedFrom would attach every handler twice and apply each event twice.
            LogSearchViewModel.SearchStarted += OnSearchStartedFromControl;
            LogSearchViewModel.SearchCanceled += OnSearchCanceled;
            LogSearchViewModel.LiveLogsModeChanged += OnLiveLogsModeChanged;

            alarmLogService.LiveLogAdded += AlarmAdded;
            alarmLogService.LiveLogRemoved += AlarmRemoved;
            alarmLogService.SearchResultReset += OnSearchResultResetFromService;
            alarmLogService.SearchResults += OnSearchResults;

            // The list is rebuilt from the service's current snapshot because events raised while
            // the tab was hidden were not received.
            dispatcherService.DispatchOnUIThread(() =>
            {
                AlarmList = IsInLiveLogsMode ? new ObservableCollection<AlarmModel>(alarmLogService.GetLiveLogList()) :
                    new ObservableCollection<AlarmModel>(alarmLogService.GetSearchLogList());
            });
        }

        /// <summary>
        /// Called when exiting a tab.
        /// </summary>
        public override void NavigatedFrom()
        {
            LogSearchViewModel.SearchStarted -= OnSearchStartedFromControl;
            LogSearchViewModel.SearchCanceled -= OnSearchCanceled;
            LogSearchViewModel.LiveLogsModeChanged -= OnLiveLogsModeChanged;

            alarmLogService.LiveLogAdded -= AlarmAdded;
            alarmLogService.LiveLogRemoved -= AlarmRemoved;
            alarmLogService.SearchResultReset -= OnSearchResultResetFromService;
            alarmLogService.SearchResults -= OnSearchResults;
        }

        private void AlarmRemoved(object sender, LiveLogEventArgs<AlarmModel> e)
        {
            // Live removals are skipped in search mode so that they never touch search results;
            // Remove does nothing if the alarm is not in the list.
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (!IsInLiveLogsMode)
                {
                    return;
                }

                AlarmList.Remove(e.Log);
            });
        }

        private void AlarmAdded(object sender, LiveLogEventArgs<AlarmModel> e)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (!IsInLiveLogsMode)
                {
                    return;
                }

                // Inserting at index 0 keeps the newest live alarm at the top.
                AlarmList.Insert(0, e.Log);
            });
        }

        private void OnSearchResults(object sender, SearchResultsEventArgs<AlarmModel> e)
        {
            // Results can arrive in several batches during one search; each batch is appended in
            // arrival order, and batches are ignored while live mode is shown.
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (IsInLiveLogsMode)
                {
                    return;
                }
                foreach (var alarm in e.Results)
                {
                    AlarmList.Add(alarm);
                }
            });
        }

        private void OnSearchResultResetFromService(object sender, EventArgs e)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (IsInLiveLogsMode)
                {
                    return;
                }

                // The old collection is cleared before being replaced with a fresh copy of the
                // service's search list.
                AlarmList.Clear();
                AlarmList = new ObservableCollection<AlarmModel>(alarmLogService.GetSearchLogList());
            });
        }

        private void OnSearchCanceled(object sender, EventArgs e)
        {
            // Cancels only the token of the most recent search; IsSearching is reset at once and
            // again when OnSearchStartedAsync finishes.
            cts?.Cancel();
            LogSearchViewModel.IsSearching = false;
        }

        private void OnLiveLogsModeChanged(object sender, LiveLogsModeChangedEventArgs e)
        {
            // The mode is updated on the calling thread before the reload is queued, so UI-thread
            // handlers queued after this see the new mode.
            IsInLiveLogsMode = e.IsInLiveLogsMode;

            dispatcherService.DispatchOnUIThread(() =>
            {
                AlarmList = IsInLiveLogsMode ? new ObservableCollection<AlarmModel>(alarmLogService.GetLiveLogList()) :
                    new ObservableCollection<AlarmModel>(alarmLogService.GetSearchLogList());

            });
        }

        private void OnSearchStartedFromControl(object sender, EventArgs e)
        {
            // The event handler is synchronous, so the search task is started without being
            // awaited.
            OnSearchStartedAsync().FailOnFaulted();
        }

        private async Task OnSearchStartedAsync()
        {
            // Each search gets its own token source, replacing the previous one, so a cancel
            // affects only the latest search.
            cts = new CancellationTokenSource();

            // The clear is queued rather than awaited; results then reach the list through
            // OnSearchResults while SearchAsync runs.
            dispatcherService.DispatchOnUIThread(() =>
            {
                AlarmList.Clear();
            });

            // The selected interval is converted to UTC before it is passed to the service.
            var interval = LogSearchViewModel.DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();

            try
            {
                // Results are delivered through the SearchResults event during this call rather
                // than returned by it.
                await alarmLogService.SearchAsync(interval, cts.Token);
            }
            catch (LogSearchException exception)
            {
                // Search failures and cancellation are logged and swallowed so the steps below
                // still run; any other exception leaves the task faulted and skips them.
                Log.Info("Alarm log search failed, {0}", exception);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Alarm log search canceled");
            }

            // Reached after success, a LogSearchException or cancellation.
            LogSearchViewModel.IsSearching = false;

            // The final reload replaces the incrementally added results with the service's list,
            // and shows the live list instead if the mode switched during the search.
            dispatcherService.DispatchOnUIThread(() =>
            {
                AlarmList = IsInLiveLogsMode ? new ObservableCollection<AlarmModel>(alarmLogService.GetLiveLogList()) :
                    new ObservableCollection<AlarmModel>(alarmLogService.GetSearchLogList());
            });
        }

        private async Task ExecuteAcknowledgeAlarmsAsync()
        {
            Log.Info("ControlEvent - Acknowledge alarms clicked");
            // Only selected alarms not yet acknowledged are sent, grouped by server; for example,
            // A1 and A3 on server S1 and A2 on S2 give two concurrent calls, S1 with [A1, A3] and
            // S2 with [A2].
            var alarms = SelectedItems.Cast<AlarmModel>().Where(alarm => !alarm.Acknowledged).ToList();
            IEnumerable<ServerId> distinctServerIds = alarms.Select(s => s.ServerId).Distinct();
            var tasks = new List<Task>();
            foreach (var serverId in distinctServerIds)
            {
                var alarmsForAServer = alarms.Where(a => a.ServerId == serverId);
                tasks.Add(ExecuteAcknowledgeAlarmsOnOneServerAsync(alarmsForAServer.ToList(), serverId));
            }
            // Waits for every server call; a failure surfaces only after all have completed.
            await Task.WhenAll(tasks);
        }

        private async Task ExecuteAcknowledgeAlarmsOnOneServerAsync(List<AlarmModel> alarms, ServerId serverId)
        {
            // The owner window falls back to the application's main window when there is no view
            // or owner; local flags are set only when the call returns true and the search control
            // is not in live mode.
            if (await alarmHandling.AcknowledgeAlarmsAsync((View?.FindOwner() ?? System.Windows.Application.Current.MainWindow), serverId, alarms)
                && !LogSearchViewModel.IsInLiveLogsMode)
            {
                alarms.ForEach(alarm => alarm.Acknowledged = true);
            }
        }

        /// <summary>
        /// Enabled when any selected item is unacknowledged; every selected item is assumed to be
        /// an AlarmModel.
        /// </summary>
        private bool CanAcknowledgeAlarms()
            => SelectedItems.Any(alarm => !((AlarmModel)alarm).Acknowledged);

        private async Task ExecuteAlarmProcedureAsync()
        {
            Log.Info("Alarm procedure - clicked.");
            // Guards an empty selection; otherwise the first selected alarm is used.
            if (SelectedItems.FirstOrDefault() is not AlarmModel alarm)
            {
                return;
            }

            await alarmHandling.ShowAlarmProcedureAsync(View?.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                               alarm.ServerId, alarm, true);
        }

        private bool CanExecuteAlarmProcedure()
        {
            // Enabled only when procedures are supported, exactly one item is selected and that
            // alarm has a procedure.
            if (IsAlarmProcedureSupported && SelectedItems.Count == 1)
            {
                var alarm = SelectedItems.FirstOrDefault() as AlarmModel;
                if (alarm?.AlarmProcedure != null)
                {
                    return true;
                }
            }

            return false;
        }

        private void ExecuteGotoRecordings()
        {
            Log.Info("Goto recordings - clicked.");

            StartPlayback();
        }

        private bool CanExecuteGotoRecordings()
            => IsAlarmRecordingSupported && HasSelectedRecordings;

        private async Task ExecuteExportAlarmsAsync()
        {
            Log.Info("ControlEvent - export alarms clicked");

            // The dialog opens in the last export folder and restores the process's current
            // directory when it closes.
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = generalUserSettings.ExportLogsPath,
                FileName = Properties.Resources.AlarmExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter = $"{Properties.Resources.FileFilter_TextFiles}|*.txt|{Properties.Resources.FileFilter_All_Files}|*.*",
                RestoreDirectory = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // Remembers the chosen folder so the next export starts there.
                generalUserSettings.ExportLogsPath = Path.GetDirectoryName(saveFileDialog.FileName);
                // Exports the whole AlarmList, not just the selection; ToList takes a snapshot so
                // later list changes do not affect the export.
                await StartExportAlarmsTaskAsync(AlarmList.ToList(), saveFileDialog.FileName);
            }
        }

        private async Task StartExportAlarmsTaskAsync(IList items, string filePath)
        {
            // The prompt to open the export folder is shown only when the progress service returns
            // true.
            if (await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.Export;
                model.Message = Properties.Resources.ExportingAlarms;
                model.AddErrorMessage<Exception>(Properties.Resources.ExportingAlarms_Failed);
                // Models are converted to AlarmInfo records before writing, and the progress
                // dialog's token is passed on to the exporter.
                IEnumerable<AlarmInfo> alarmInfos = Converter.ToAlarmInfoList(items.Cast<AlarmModel>());
                await logExporter.ExportAlarmListAsync(filePath, alarmInfos, ct);
                return true;
            }))
            {
                var window = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
                logExporter.AskOpenExportFolder(window, filePath);
            }
        }

        private void StartPlayback()
        {
            List<AlarmModel> selectedAlarms = SelectedItems.Cast<AlarmModel>().ToList();

            // Only one server's recordings can be played, so the server with the most selected
            // alarms is chosen; selecting S1, S2, S2 picks S2, and on a tie the stable sort keeps
            // the server whose alarm comes first. An empty selection yields null.
            ServerId? mostCommonServerId = selectedAlarms.GroupBy(a => a.ServerId).OrderByDescending(a => a.Count()).FirstOrDefault()?.Key;
            if (!mostCommonServerId.HasValue)
            {
                return; // no alarms are selected.
            }

            var recordingsList = GetSelectedRecordings(selectedAlarms.Where(a => a.ServerId == mostCommonServerId));
            if (recordingsList.HasRecordings)
            {
                // A request is published only when at least one recording ID was collected.
                eventMessenger.Publish(new PlaybackRequest(mostCommonServerId.Value, recordingsList));
            }
        }

        private static RecordingsList GetSelectedRecordings(IEnumerable<AlarmModel> alarms)
        {
            // IDs are merged without duplicates, keeping first-seen order; alarms A with IDs [1,
            // 2] and B with IDs [2, 3] give [1, 2, 3].
            IList<int> recordingIds = new List<int>();

            DateTime? startDate = null;

            foreach (var alarm in alarms)
            {
                // Alarms with null IDs are skipped entirely; an alarm with an empty but non-null
                // ID list still sets the start date.
                if (alarm.Recordings.Ids != null)
                {
                    foreach (var id in alarm.Recordings.Ids)
                    {
                        if (!recordingIds.Contains(id))
                        {
                            recordingIds.Add(id);
                        }
                    }

                    // The start date ends up as the timestamp of the last alarm, in enumeration
                    // order, with non-null IDs; in the example above it is B's timestamp, and it
                    // stays null when no alarm has IDs.
                    startDate = alarm.Timestamp;
                }
            }

            return new RecordingsList()
            {
                Ids = recordingIds,
                DateTime = startDate
            };
        }
    }
}
