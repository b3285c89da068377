/*
 * Shows either live logs or log search results in one Logs collection, and IsInLiveLogsMode
 * decides which source is shown. OnLoaded subscribes to the search control and the aggregated log
 * service and then fills Logs. OnUnloaded stops any search and removes those same handlers, so the
 * two calls must stay paired. Live add and remove events change Logs only in live mode, and search
 * batches and resets change it only in search mode. A mode switch or a finished search rebuilds
 * the list from the service. The commands act on the AlarmLogModel entries in SelectedItems, and
 * export and acknowledge run inside progress dialogs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using CA.Core.ApplicationSettings;
using Client.Application.Alarms;
using Client.Application.Settings;
using Client.Common;
using Client.Logs.Private.UI;
using Client.Logs.WorkspaceLog;
using Client.Properties;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Logs.LogTab
{
	internal class LogTabViewModel : TabViewModelBase
	{
        private readonly IViewService viewService;
		private readonly IRecordingActionService recordingActionService;
		private readonly IAlarm alarmHandling;
		private readonly IAlarmFacade alarmFacade;
		private readonly IGeneralUserSettings generalUserSettings;
		private readonly IProgressService progressService;
	    private readonly ILogExporter logExporter;
		private readonly IAggregatedLogService aggregatedLogService;
		/// <summary>
		/// Token source for the running search. It stays null until the first search, each new
		/// search replaces it, and OnSearchCanceled cancels it.
		/// </summary>
		private CancellationTokenSource cts;

		public LogTabViewModel(IViewService viewService, IRecordingActionService recordingActionService,
			IAlarm alarmHandling, IAlarmFacade alarmFacade, IGeneralUserSettings generalUserSettings, IProductInformation productInformation, IProgressService progressService, ILogExporter logExporter, IAggregatedLogService aggregatedLogService, LogSearchViewModel logSearchViewModel)
        {
            this.viewService = viewService;
			this.recordingActionService = recordingActionService;
			this.alarmHandling = alarmHandling;
			this.alarmFacade = alarmFacade;
			this.generalUserSettings = generalUserSettings;
			this.progressService = progressService;
			this.logExporter = logExporter;
			this.aggregatedLogService = aggregatedLogService;
			LogSearchViewModel = logSearchViewModel;

			// Copied once from the search control here. After this, only LiveLogsModeChanged
			// updates it.
			IsInLiveLogsMode = LogSearchViewModel.IsInLiveLogsMode;

			Logs = new ConcurrentObservableCollection<ILogModel>();
			SelectedItems = new ObservableCollection<object>();

            ExportCommand = new RelayCommandAsync(ExportAsync);
			AcknowledgeCommand = new RelayCommandAsync(AcknowledgeAsync, CanAcknowledge);
            GotoRecordingsCommand = new RelayCommand(GoToRecordings, CanGoToRecordings);
			ProcedureCommand = new RelayCommandAsync(OpenProcedureAsync, CanOpenProcedure);

            // The recordings action is shown only for the PhysicalSecurity product and is
            // collapsed for any other product.
            RecordingVisibility = productInformation.TelvonexProduct == TelvonexProduct.PhysicalSecurity ? Visibility.Visible : Visibility.Collapsed;

            Name = Resources.NewTabItem_Logs;
			TabIconTemplateKey = IconKeys.LogIconTemplate;
		}

		public override TabIdentifier Identifier => TabIdentifier.Logs;

		public override string HelpIdentifier => "log_page.html";

		public override void OnNavigatedTo()
		{
			base.OnNavigatedTo();
			// Sets the end to midnight at the start of tomorrow, local time, so entries from
			// earlier today fall inside the interval. For example, opening the tab at 15:30 gives
			// an end at 00:00 the next day.
			LogSearchViewModel.DateTimeIntervalSelectorViewModel.EndDate = DateTime.Now.Date + TimeSpan.FromDays(1);
		}

		public override void OnLoaded()
		{
			LogSearchViewModel.SearchStarted += OnSearchStartedFromControl;
			LogSearchViewModel.SearchCanceled += OnSearchCanceled;
			LogSearchViewModel.LiveLogsModeChanged += OnLiveLogsModeChanged;

			aggregatedLogService.LiveLogAdded += LogAdded;
			aggregatedLogService.LiveLogRemoved += LogRemoved;
			aggregatedLogService.SearchResultReset += OnSearchResultResetFromService;
			aggregatedLogService.SearchResults += OnSearchResults;

			// Runs after subscribing, so Logs matches the service's current list for the active
			// mode when the tab loads.
			ResetLogs();
		}

	    public override void OnUnloaded()
		{
			// Stops the search before the handlers are removed, so a search does not keep running
			// after the tab is unloaded.
			LogSearchViewModel.StopSearching();
			LogSearchViewModel.SearchStarted -= OnSearchStartedFromControl;
			LogSearchViewModel.SearchCanceled -= OnSearchCanceled;
			LogSearchViewModel.LiveLogsModeChanged -= OnLiveLogsModeChanged;

			aggregatedLogService.LiveLogAdded -= LogAdded;
			aggregatedLogService.LiveLogRemoved -= LogRemoved;
			aggregatedLogService.SearchResultReset -= OnSearchResultResetFromService;
			aggregatedLogService.SearchResults -= OnSearchResults;
		}

        public LogSearchViewModel LogSearchViewModel { get; }

		public ICommand ExportCommand { get; }
		public ICommand GotoRecordingsCommand { get; }
		public ICommand ProcedureCommand { get; }
		public ICommand AcknowledgeCommand { get; }

		public Visibility RecordingVisibility
		{
			get { return Get<Visibility>(); }
			set { Set(value); }
		}

		public bool IsInLiveLogsMode
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		public IConcurrentObservableCollection<ILogModel> Logs
		{
			get { return Get<ConcurrentObservableCollection<ILogModel>>(); }
			set { Set(value); }
		}

		public ObservableCollection<object> SelectedItems
		{
			get { return Get<ObservableCollection<object>>(); }
			set { Set(value); }
		}


		private void ResetLogs()
		{
			// Picks the source list by mode. Clear followed by AddRange replaces the contents
			// instead of merging them.
			var logs = IsInLiveLogsMode ? aggregatedLogService.GetLiveLogList() : aggregatedLogService.GetSearchLogList();
			Logs.Clear();
			Logs.AddRange(logs);
		}

		private void LogRemoved(object sender, LiveLogEventArgs<ILogModel> e)
		{
			if (!IsInLiveLogsMode)
				return;

			Logs.Remove(e.Log);
		}

		private void LogAdded(object sender, LiveLogEventArgs<ILogModel> e)
		{
			if (!IsInLiveLogsMode)
				return;

			// Inserts at index 0, so the newest live entry appears first.
			Logs.Insert(0, e.Log);
		}

		private void OnSearchResults(object sender, SearchResultsEventArgs<ILogModel> e)
		{
			if (IsInLiveLogsMode)
				return;

			// Results arrive in batches and are appended in arrival order. ResetLogs is what
			// clears them.
			Logs.AddRange(e.Results);
		}

		private void OnSearchResultResetFromService(object sender, EventArgs e)
		{
			if (IsInLiveLogsMode)
				return;

			ResetLogs();
		}

		private void OnSearchCanceled(object sender, EventArgs e)
		{
			// Cancels the running search and clears IsSearching right away, without waiting for
			// the search task to finish.
			cts?.Cancel();
			LogSearchViewModel.IsSearching = false;
		}

		private void OnLiveLogsModeChanged(object sender, LiveLogsModeChangedEventArgs e)
		{
			IsInLiveLogsMode = e.IsInLiveLogsMode;
			ResetLogs();
		}

		private void OnSearchStartedFromControl(object sender, EventArgs e)
		{
			// The event handler cannot await, so the task starts here and FailOnFaulted is
			// attached instead of an await.
			OnSearchStartedAsync().FailOnFaulted();
		}

		private async Task OnSearchStartedAsync()
		{
			// Cancels and disposes the previous source before creating a new one, so starting a
			// search stops any earlier one.
			cts?.Cancel();
			cts?.Dispose();
			cts = new CancellationTokenSource();

			// The selected interval is converted to UTC before it is passed to the service.
			var searchInterval = LogSearchViewModel.DateTimeIntervalSelectorViewModel.SelectedInterval.ToUniversalTime();

			try
			{
				// Task.Run moves the search off the calling thread, so the UI stays responsive
				// while the service works.
				await Task.Run(() => aggregatedLogService.SearchAsync(searchInterval, cts.Token));
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				// Failures that IsNotFatal accepts are logged at Info level and swallowed. Any
				// other exception propagates out of the task.
				Log.Info("Log search failed, {0}", ex);
			}

			// Reached after success or after a swallowed failure. In both cases the list is
			// rebuilt from whatever the service now holds.
			LogSearchViewModel.IsSearching = false;
			ResetLogs();
		}

		private async Task ExportAsync()
		{
			Log.Info("ControlEvent - export audits clicked");
			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				InitialDirectory = generalUserSettings.ExportLogsPath,
				FileName = Resources.LogExportDefaultName + ".txt",
				DefaultExt = "txt",
				Filter = Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
				RestoreDirectory = true
			};

			var dialogResult = dialog.ShowDialog();

			if (dialogResult != true)
				return;

			// Stores the chosen folder so the next export dialog opens there.
			generalUserSettings.ExportLogsPath = Path.GetDirectoryName(dialog.FileName);

			// ToList takes a snapshot of the entries shown at click time, in either mode. Later
			// changes to Logs do not affect the export.
			await StartExportLogsTaskAsync(Logs.ToList(), dialog.FileName);
		}

		private async Task StartExportLogsTaskAsync(IList<ILogModel> items, string filePath)
		{
			// The lambda returns true only when the export completes. Exceptions are reported with
			// the registered error message.
			var wasSuccessful = await progressService.ShowProgressAsync((IViewModelBase) this, async (model, ct) =>
			{
				model.Title = Resources.Export;
				model.Message = Resources.ExportingLogs;
				model.AddErrorMessage<Exception>(Resources.ExportingLogs_Failed);
				var logs = items.ToLogInfoList();
				await logExporter.ExportLogListAsync(filePath, true, true, true, logs, ct);
				return true;
			});

			if (wasSuccessful)
			{
				// Uses the main window as the owner when there is no view or no owner can be
				// found.
				var owner = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
				logExporter.AskOpenExportFolder(owner, filePath);
			}
		}

		private bool CanAcknowledge()
		{
			// Enabled when at least one selected entry is an alarm that is not yet acknowledged.
			return SelectedItems.Any(i => i is AlarmLogModel && !((AlarmLogModel)i).Acknowledged);
		}

		private bool CanOpenProcedure()
		{
			// Requires exactly one selected entry. That entry must be an alarm with a procedure.
			if (SelectedItems.Count != 1)
				return false;

			var alarm = SelectedItems.FirstOrDefault() as AlarmLogModel;

			return alarm?.AlarmProcedure != null;
		}

		private bool CanGoToRecordings()
		{
			return SelectedItems.Any(i => i is AlarmLogModel && ((AlarmLogModel)i).Recordings.HasRecordings);
		}

		private async Task AcknowledgeAsync()
		{
			// Entries that are not alarms are ignored. The DTOs are built before the progress
			// dialog opens.
			var alarms = SelectedItems.Where(i => i is AlarmLogModel).Cast<AlarmLogModel>().ToList();
			var alarmDtos = alarms.Select(alarm => alarm.ConvertToAlarmDto()).ToList();

			var wasSuccessful = await progressService.ShowProgressAsync((IViewModelBase) this, async (model, ct) =>
			{
				model.Title = Resources.AcknowledgeAlarms_Title;
				model.Message = Resources.AcknowledgeAlarms_Description;
				model.AddErrorMessage<Exception>(Resources.AcknowledgeAlarms_Failed);
				await alarmFacade.AcknowledgeAlarmsAsync(alarmDtos, ct);
				return true;
			});

			// The local Acknowledged flags are set only after success, and only in search mode.
			if (!wasSuccessful || LogSearchViewModel.IsInLiveLogsMode)
				return;

			alarms.ForEach(alarm => alarm.Acknowledged = true);
		}

		private async Task OpenProcedureAsync()
		{
			Log.Info("Alarm procedure - clicked.");
			// Uses the first selected entry and returns quietly if it is not an alarm.
			if (!(SelectedItems.FirstOrDefault() is AlarmLogModel alarm))
				return;

			// Maps the log entry into an AlarmModel. Message and Title come from the original
			// description and title, and Sender comes from ServerName.
			var alarmModel = new AlarmModel(alarm.Id, alarm.Version, alarm.ServerId)
			{
				Acknowledged = alarm.Acknowledged,
				AlarmKeyValues = alarm.AlarmKeyValues,
				AlarmProcedure = alarm.AlarmProcedure,
				AlarmType = alarm.AlarmType,
				Message = alarm.OriginalDescription,
				Recordings = alarm.Recordings,
				Sender = alarm.ServerName,
				Timestamp = alarm.Timestamp,
				Title = alarm.OriginalTitle
			};

			await alarmHandling.ShowAlarmProcedureAsync(View.FindOwner(), alarm.ServerId, alarmModel, true);
		}

		private void GoToRecordings()
		{
			// Get camera recordings
			var alarm = SelectedItems.Where(o => o is AlarmLogModel).Cast<AlarmLogModel>().ToList();
			// Creates one pair per camera id, each with its alarm's timestamp. For example, an
			// alarm with three cameras yields three pairs.
			var tuples = alarm.SelectMany(a => a.CameraIds.Select(id => new Tuple<CameraId, DateTime>(id, a.Timestamp))).ToList();

			var allowed = recordingActionService.OpenActionTab(tuples);

			// A refused request shows an information message box, and nothing else happens.
			if (allowed == false)
			{
				viewService.ShowMessageBox(this, Resources.Playback_NoPermission, Resources.AlarmLogControlViewModel_GotoRecordings, MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}
	}
}
