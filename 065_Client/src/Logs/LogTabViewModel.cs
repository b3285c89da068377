/*
 * Backs a logs tab that has a live view fed by LiveLogs and a paged search over SearchLogs, which
 * queries one server over a time interval, a text filter and the chosen log types. IsInLiveMode
 * and IsInSearchMode each turn the other off when set to true. Switching to live mode or unloading
 * cancels a running search. Most commands act on SelectedItems, and several Can* predicates are
 * also called by the action methods themselves, such as CanGoToRecordings inside NavigateFrom.
 * Export writes whichever list the current mode shows to a text file, through a save dialog and a
 * progress dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Text;
using Telvonex.UI;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Application.Alarms;
using Client.Application.Help;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Common.UI.Controls.ServerSelection;
using Client.Logs;
using Client.Logs.Data;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;

using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Logs;

public class LogTabViewModel : TabViewModelBase
{
    private readonly IViewService viewService;
    private readonly IRecordingActionService recordingActionService;
    private readonly IAlarm alarmHandling;
    private readonly IAlarmFacade alarmFacade;
    private readonly IProgressService progressService;
    private readonly ILogExporter logExporter;
    private readonly IAlarmHelpService alarmHelpService;
    private readonly IHelpService helpService;
    private readonly IAlarmNavigationService alarmNavigationService;
    /// <summary>
    /// The compact-mode flag is kept in these settings rather than in the property store, so
    /// IsCompactMode reads and writes it directly.
    /// </summary>
    private readonly IGeneralClientSettings generalClientSettings;

    public LogTabViewModel(
        IViewService viewService,
        IRecordingActionService recordingActionService,
        IAlarm alarmHandling,
        IAlarmFacade alarmFacade,
        IGeneralUserSettings generalUserSettings,
        IProgressService progressService,
        ILogExporter logExporter,
        ISimpleServerSelectionControlViewModel serverSelectionControlViewModel,
        IDateTimeIntervalSelectorViewModel dateTimeIntervalSelectorViewModel,
        ISearchLogConcurrentObservableCollection searchLogs,
        ILiveLogConcurrentObservableCollection liveLogs,
        IAlarmHelpService alarmHelpService,
        IHelpService helpService,
        IAlarmNavigationService alarmNavigationService,
        IGeneralClientSettings generalClientSettings)
    {
        this.viewService = viewService;
        this.recordingActionService = recordingActionService;
        this.alarmHandling = alarmHandling;
        this.alarmFacade = alarmFacade;
        this.progressService = progressService;
        this.logExporter = logExporter;
        this.alarmHelpService = alarmHelpService;
        this.helpService = helpService;
        this.alarmNavigationService = alarmNavigationService;
        this.generalClientSettings = generalClientSettings;
        GeneralUserSettings = generalUserSettings;

        this.SearchLogs = searchLogs;
        this.LiveLogs = liveLogs;

        this.DateTimeIntervalSelectorViewModel = dateTimeIntervalSelectorViewModel;
        this.ServerSelectionViewModel = serverSelectionControlViewModel;
        // Only servers whose DTO reports CanAccessLogs are offered for selection.
        this.ServerSelectionViewModel.HasPermission = dto => dto.CanAccessLogs;

        // Runs after SearchLogs is assigned, because the IsInLiveMode setter calls
        // SearchLogs.Cancel when given true.
        this.IsInLiveMode = true;
        
        // Default SearchTypes when entering Search mode: all checked
        this.IsSearchingAlarms = true;
        this.IsSearchingAudits = true;
        this.IsSearchingEvents = true;

        // Starts as an empty collection so the Can* predicates can call Count, Any and Single
        // before the view binds a selection.
        this.SelectedItems = [];

        SearchCommand = new RelayCommandAsync(SearchAsync, CanSearch);
        // Cancel is enabled only while a search-mode query is still loading.
        CancelCommand = new RelayCommand(() => SearchLogs.Cancel(), () => IsInSearchMode && SearchLogs.IsLoading);
        ExportCommand = new RelayCommandAsync(ExportAsync);
        
        AcknowledgeCommand = new RelayCommandAsync(AcknowledgeAsync, CanAcknowledge);
        GotoRecordingsCommand = new RelayCommand(GoToRecordings, CanGoToRecordings);
        NavigateFromCommand = new RelayCommand(NavigateFrom);
        ShowHelpTopicForAlarmCommand = new RelayCommand(ShowHelpTopicForAlarm, CanShowHelpTopicForAlarm);
        ProcedureCommand = new RelayCommandAsync(OpenProcedureAsync, CanOpenProcedure);
        // Page indexes are zero-based: with NumberOfPages 3, only the ints 0, 1 and 2 enable the
        // command. The execute cast relies on CanExecute having rejected non-int parameters.
        GoToPageCommand = new RelayCommandAsync(o => SearchLogs.LoadPageAsync((int)o), o => o is int p && p >= 0 && p < SearchLogs.NumberOfPages);
        // With three pages, Page 1 gives 2 < 3, so the command is enabled; Page 2 gives 3 < 3, so
        // it is disabled. An empty result set always disables it.
        GoToNextPageCommand = new RelayCommandAsync(_ => SearchLogs.LoadNextPageAsync(), (_) => SearchLogs.NumberOfResults > 0 && SearchLogs.Page + 1 < SearchLogs.NumberOfPages);
        // Enabled only when there are results and the current page is not the first one.
        GoToPreviousPageCommand = new RelayCommandAsync(_ => SearchLogs.LoadPreviousPageAsync(), _ => SearchLogs.NumberOfResults > 0 && SearchLogs.Page - 1 >= 0);
        OpenDetailsCommand = new RelayCommand(ShowLogDetails, CanShowLogDetails);
        RecordingVisibility = Visibility.Visible;
        
        Name = Properties.Resources.NewTabItem_Logs;
        IconTemplateKey = IconKeys.LogIconTemplate;
    }


    public override TabIdentifier Identifier => TabIdentifier.Logs;
    public override string TelemetryName => UserInteractionTelemetryResources.Log;

    public override string AutomationId => "logs";
    public override string HelpTopic => "logs";

    public ICommand ExportCommand { get; }

    public ICommand NavigateFromCommand { get; }
    public ICommand GotoRecordingsCommand { get; }
    public ICommand ProcedureCommand { get; }
    public ICommand ShowHelpTopicForAlarmCommand { get; }
    public ICommand AcknowledgeCommand { get; }
    public ICommand GoToPageCommand { get; }
    public ICommand GoToNextPageCommand { get; }
    public ICommand GoToPreviousPageCommand { get; }
    public ICommand SearchCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand OpenDetailsCommand { get; }

    public IGeneralUserSettings GeneralUserSettings { get; }

    public Visibility RecordingVisibility
    {
        get => Get<Visibility>(nameof(RecordingVisibility));
        set => Set(value, nameof(RecordingVisibility));
    }

    public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; }
    public ISimpleServerSelectionControlViewModel ServerSelectionViewModel { get; }

    /// <summary>
    /// Setting this to false does not switch live mode back on, so both modes can be off at once.
    /// The two setters do not recurse, because IsInLiveMode only acts on a true value.
    /// </summary>
    public bool IsInSearchMode
    {
        get => Get<bool>(nameof(IsInSearchMode));
        set
        {
            Set(value, nameof(IsInSearchMode));
            if (value)
            {
                IsInLiveMode = false;
            }
        }
    }

    public bool IsSearchingAlarms
    {
        get => Get<bool>(nameof(IsSearchingAlarms));
        set => Set(value, nameof(IsSearchingAlarms));
    }

    public bool IsSearchingAudits
    {
        get => Get<bool>(nameof(IsSearchingAudits));
        set => Set(value, nameof(IsSearchingAudits));
    }

    public bool IsSearchingEvents
    {
        get => Get<bool>(nameof(IsSearchingEvents));
        set => Set(value, nameof(IsSearchingEvents));
    }

    public string? Filter
    {
        get => Get<string?>(nameof(Filter));
        set => Set(value, nameof(Filter));
    }

    /// <summary>
    /// When set to true, this leaves search mode and cancels any search that is loading. Setting it
    /// to false has no side effects.
    /// </summary>
    public bool IsInLiveMode
    {
        get => Get<bool>(nameof(IsInLiveMode));
        set
        {
            Set(value, nameof(IsInLiveMode));
            if (value)
            {
                IsInSearchMode = false;
                SearchLogs.Cancel();
            }
        }
    }

    public ISearchLogConcurrentObservableCollection SearchLogs { get; }
    public ILiveLogConcurrentObservableCollection LiveLogs { get; }

    /// <summary>
    /// Holds whatever rows the view selects. Each command filters the items it needs by type,
    /// either AlarmLogModel or LogModelBase.
    /// </summary>
    public ObservableCollection<object> SelectedItems
    {
        get => Get<ObservableCollection<object>>(nameof(SelectedItems));
        set => Set(value, nameof(SelectedItems));
    }

    /// <summary>
    /// The early return skips redundant writes and notifications. Entering compact mode clears
    /// Filter, and leaving it keeps the filter as it is.
    /// </summary>
    public bool IsCompactMode
    {
        get => generalClientSettings.IsUsingLogMenuCompactMode;
        set
        {
            if (value == generalClientSettings.IsUsingLogMenuCompactMode)
            {
                return;
            }
            
            if (value)
            {
                Filter = string.Empty;
            }
            
            generalClientSettings.IsUsingLogMenuCompactMode = value;
            OnPropertiesChanged(nameof(IsCompactMode));
        }
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
        // Sets the end to midnight after today in local time, so the default interval covers the
        // whole current day. For example, opening the tab at 15:00 gives an end of 00:00 on the
        // next day.
        DateTimeIntervalSelectorViewModel.EndDate = DateTime.Now.Date + TimeSpan.FromDays(1);
    }

    public override void OnUnloaded()
    {
        // Cancels a running search so it does not keep loading after the view goes away.
        SearchLogs.Cancel();
    }

    /// <summary>
    /// Returns at once if a search is still loading. The interval picked in local time is converted
    /// to UTC before it is passed to SearchLogs.
    /// </summary>
    private async Task SearchAsync()
    {
        if (SearchLogs.IsLoading)
        {
            return;
        }

        var intervalLocal = DateTimeIntervalSelectorViewModel.SelectedInterval;
        // store times in universal format
        var interval = intervalLocal.ToUniversalTime();

        // Execute Search for specified server, time interval and filter
        await SearchLogs.SearchAsync(ServerSelectionViewModel.SelectedServerId,
            interval.StartDateTime,
            interval.EndDateTime,
            Filter,
            IsSearchingAlarms,
            IsSearchingAudits,
            IsSearchingEvents);
    }


    /// <summary>
    /// A search needs search mode, a non-empty server id, a non-null interval whose start is
    /// strictly before its end, and at least one log type ticked.
    /// </summary>
    private bool CanSearch()
    {
        var interval = DateTimeIntervalSelectorViewModel.SelectedInterval;
        return IsInSearchMode &&
               ServerSelectionViewModel.SelectedServerId != ServerId.Empty &&
               interval != null &&
               interval.StartDateTime < interval.EndDateTime &&
               (IsSearchingAlarms || IsSearchingAudits || IsSearchingEvents);
    }


    /// <summary>
    /// Opens the save dialog in the last export folder. A null dialog result is treated like a
    /// cancel through GetValueOrDefault.
    /// </summary>
    private async Task ExportAsync()
    {
        Log.Info("ControlEvent - export audits clicked");

        var exportFileDialogSettings = new SaveFileDialogSettings
        {
            InitialDirectory = GeneralUserSettings.ExportLogsPath,
            FileName = Properties.Resources.LogExportDefaultName + ".txt",
            DefaultExt = "txt",
            Filter = Txt.I($"{Properties.Resources.FileFilter_TextFiles} | *.txt | {Properties.Resources.FileFilter_All_Files} |*.*"),
            RestoreDirectory = true,
            ValidateNames = true
        };

        if (viewService.ShowSaveFileDialog(this, exportFileDialogSettings).GetValueOrDefault())
        {
            // The chosen file's folder becomes the initial folder for the next export.
            GeneralUserSettings.ExportLogsPath = Path.GetDirectoryName(exportFileDialogSettings.FileName)!;
            await StartExportLogsTaskAsync(exportFileDialogSettings.FileName);
        }
    }

    /// <summary>
    /// Runs the export inside a progress dialog, which registers a failure message for any
    /// exception. The prompt to open the export folder appears only when the progress call returns
    /// true.
    /// </summary>
    private async Task StartExportLogsTaskAsync(string filePath)
    {
        var logsExportSuccessful =
            await progressService.ShowProgressWithTelemetryAsync(this,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.Export;
                    model.Message = Properties.Resources.ExportingLogs;
                    model.AddErrorMessage<Exception>(Properties.Resources.ExportingLogs_Failed);

                    // Live logs are snapshotted newest first. Search results are copied in the
                    // order the collection currently holds them.
                    var logs = IsInLiveMode
                    ? LiveLogs.OrderByDescending(l => l.Timestamp).ToList()
                    : SearchLogs.ToList();

                    await logExporter.ExportLogListAsync(filePath, true, true, true, logs, ct);

                    return true;
                }, UserInteractionTelemetryResources.ExportingLogToFile);

        if (logsExportSuccessful)
        {
            // Falls back to the application's main window when there is no view or no owner is
            // found.
            var owner = View?.FindOwner() ?? System.Windows.Application.Current.MainWindow;
            logExporter.AskOpenExportFolder(owner, filePath);
        }
    }

    /// <summary>
    /// True if at least one selected alarm is not yet acknowledged.
    /// </summary>
    bool CanAcknowledge()
    {
        return SelectedItems.Any(i => i is Data.AlarmLogModel alarm && !alarm.Acknowledged);
    }

    /// <summary>
    /// Requires exactly one selected item, which must be an alarm with a procedure attached.
    /// </summary>
    private bool CanOpenProcedure()
    {
        if (SelectedItems.Count != 1)
        {
            return false;
        }

        return (SelectedItems.FirstOrDefault() as Data.AlarmLogModel)?.AlarmProcedure != null;
    }

    /// <summary>
    /// True if at least one selected alarm has a camera.
    /// </summary>
    private bool CanGoToRecordings()
    {
        return SelectedItems.Any(i => i is Data.AlarmLogModel alarm && alarm.CameraIds.Any());
    }

    /// <summary>
    /// A command parameter, such as the row the user acted on, takes precedence. Otherwise exactly
    /// one selected log is used. Either way, the item must have non-empty Details.
    /// </summary>
    private bool CanShowLogDetails(object? targetItem)
    {
        var logItem = targetItem as LogModelBase
                      ?? (SelectedItems.Count != 1 ? null : SelectedItems.Single() as LogModelBase);

        if (string.IsNullOrEmpty(logItem?.Details))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requires exactly one selected item, an alarm whose type has a help topic.
    /// </summary>
    private bool CanShowHelpTopicForAlarm()
    {
        if (SelectedItems.Count != 1)
        {
            return false;
        }

        return SelectedItems.Single() is Data.AlarmLogModel alarm && alarmHelpService.HasHelpTopic(alarm.AlarmType);
    }


    /// <summary>
    /// Sends every selected alarm, including any that are already acknowledged, since the filter
    /// here checks only the type. The DTOs are built before the progress dialog starts.
    /// </summary>
    private async Task AcknowledgeAsync()
    {
        // Get Alarms from selected items
        var alarms = SelectedItems.Where(i => i is Data.AlarmLogModel).Cast<Data.AlarmLogModel>().ToList();
        
        // Get Alarms Dtos from Alarms
        var alarmDtos = alarms
            .Select(Application.Alarms.DtoModelConverter.ConvertToAlarmDto)
            .ToList();

        var acknowledgeAlarmsSuccessful =
            await progressService.ShowProgressWithTelemetryAsync(this,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.AcknowledgeAlarms_Title;
                    model.Message = Properties.Resources.AcknowledgeAlarms_Description;
                    model.AddErrorMessage<Exception>(Properties.Resources.AcknowledgeAlarms_Failed);

                    await alarmFacade.AcknowledgeAlarmsAsync(alarmDtos, ct);
                    return true;
                }, UserInteractionTelemetryResources.AcknowledgeSelectedAlarm);

        if (acknowledgeAlarmsSuccessful)
        {
            // Local models are marked acknowledged only after the progress call reports success,
            // so a failed request leaves their state unchanged.
            alarms.ForEach(alarm =>
            {
                alarm.Acknowledged = true;
            });
        }
    }

    private async Task OpenProcedureAsync()
    {
        Log.Info("Alarm procedure - clicked.");
        // Uses the first selected item, which CanOpenProcedure limits to exactly one. The owner
        // lookup assumes a view is attached.
        var alarm = SelectedItems.FirstOrDefault() as Data.AlarmLogModel;
        if (alarm is null)
        {
            return;
        }
        await alarmHandling.ShowAlarmProcedureAsync(View!.FindOwner(), alarm, true);
    }

    /// <summary>
    /// Resolves the item the same way CanShowLogDetails does and repeats its non-empty Details
    /// check before opening the dialog.
    /// </summary>
    private void ShowLogDetails(object? targetItem)
    {
        Log.Info("Show log details - clicked.");

        var logItem = targetItem as LogModelBase
                      ?? (SelectedItems.Count != 1 ? null : SelectedItems.Single() as LogModelBase);

        if (!string.IsNullOrEmpty(logItem?.Details))
        {
            viewService.ShowDialog<DetailsDialog>(this, new DetailsDialogViewModel(logItem.Details));
        }
    }

    /// <summary>
    /// Prefers opening recordings whenever any selected alarm has cameras. Otherwise it hands the
    /// selected alarms, possibly none, to the alarm navigation service.
    /// </summary>
    private void NavigateFrom()
    {
        if (CanGoToRecordings())
        {
            GoToRecordings();
        }
        else
        {
            var alarms = SelectedItems.Where(o => o is Data.AlarmLogModel).Cast<Data.AlarmLogModel>().ToList();
            alarmNavigationService.TryNavigateFromAlarms(alarms);
        }
    }

    private void GoToRecordings()
    {
        var alarms = SelectedItems.Where(o => o is Data.AlarmLogModel).Cast<Data.AlarmLogModel>().ToList();
        // Pairs each camera with its alarm's timestamp. For example, alarm one with cameras A and
        // B at t1 and alarm two with camera C at t2 give (A,t1), (B,t1), (C,t2).
        var cameras = alarms.SelectMany(a => a.CameraIds.Select(id => new Tuple<CameraId, DateTime>(id, a.Timestamp))).ToList();
        // A false result from OpenActionTab is reported to the user as recording not available.
        if (!recordingActionService.OpenActionTab(cameras))
        {
            viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.RecordingIsNotAvailable, 
                Properties.Resources.AlarmLogControlViewModel_GotoRecordings, MessageBoxButton.OK, MessageBoxImage.Information,
                UserInteractionTelemetryResources.NoPermissionToViewRecording);
        }
    }

    /// <summary>
    /// Checks the single selection again because this method can be called without
    /// CanShowHelpTopicForAlarm being evaluated first.
    /// </summary>
    private void ShowHelpTopicForAlarm()
    {
        if (SelectedItems.Count != 1)
        {
            return;
        }

        if (SelectedItems.Single() is Data.AlarmLogModel alarm)
        {
            helpService.ShowHelpTopic(alarmHelpService.GetHelpTopic(alarm.AlarmType));
        }
    }
}
