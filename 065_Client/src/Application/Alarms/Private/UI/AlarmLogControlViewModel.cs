/*
 * View model behind the alarm log list. It holds the alarm collection and a selection list filled
 * from the view. Every command works out its target alarms from that selection, or from a clicked
 * row through GetAlarms. Playback either publishes a request to the recordings workspace or opens
 * an action tab. Navigation falls back in turn from playback, to alarm navigation, to opening an
 * action tab stamped with the alarm time. CanExecute checks and actions both read SelectedAlarms,
 * which casts the selection to item view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Client.Application.Alarms.Private.Process;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Telemetering;
using Client.Properties;
using Client.Tabs;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Logs;
using Client.Logs.Data;
using AlarmLogModel = Client.Logs.Data.AlarmLogModel;

namespace Client.Application.Alarms.Private.UI
{
    [SingleInstance]
    public class AlarmLogControlViewModel : ViewModelBase, IAlarmLogControlViewModel
    {
        private readonly IRecordingActionService recordingActionService;
        private readonly IAlarmProcedureDisplay alarmProcedureDisplay;
        private readonly IDispatcherService dispatcherService;
        private readonly IOpenTabService openTabService;
        private readonly IViewService viewService;
        private readonly Alarms.IAlarmLogService alarmLogService;
        private readonly IAlarmNavigationService alarmNavigationService;
        private readonly IEventMessenger eventMessenger;
        private readonly CA.Core.FeatureToggling.IDevelopmentFeatures developmentFeatures;
        private readonly IWorkspaceService workspaceService;

        public AlarmLogControlViewModel(
            IRecordingActionService recordingActionService,
            IViewService viewService,
            Alarms.IAlarmLogService alarmLogService,
            IAlarmNavigationService alarmNavigationService,
            IAlarmProcedureDisplay alarmProcedureDisplay,
            IDispatcherService dispatcherService,
            IAlarmConcurrentObservableCollection alarmConcurrentObservableCollection,
            IOpenTabService openTabService,
            IEventMessenger eventMessenger,
            CA.Core.FeatureToggling.IDevelopmentFeatures developmentFeatures,
            IWorkspaceService workspaceService)
        {
            this.recordingActionService = recordingActionService;
            this.viewService = viewService;
            this.alarmLogService = alarmLogService;
            this.alarmNavigationService = alarmNavigationService;
            this.alarmProcedureDisplay = alarmProcedureDisplay;
            this.dispatcherService = dispatcherService;
            this.openTabService = openTabService;
            this.eventMessenger = eventMessenger;
            this.developmentFeatures = developmentFeatures;
            this.workspaceService = workspaceService;
            Alarms = alarmConcurrentObservableCollection;
            // Starts empty, so SelectedAlarms yields an empty sequence rather than failing before
            // the view supplies a selection.
            SelectedItems = new ObservableCollection<object>();
            NavigateFromAlarmCommand = new RelayCommand(NavigateFromAlarm);
            PlayRecordingsCommand = new RelayCommand(PlayRecordings, CanPlayRecordings);
            AcknowledgeAlarmsCommand = new RelayCommand(AcknowledgeAlarms, CanAcknowledgeAlarms);
            RemoveAlarmsCommand = new RelayCommand(RemoveSelectedAlarms, CanRemoveSelectedAlarms);
            AlarmProcedureCommand = new RelayCommand(ShowAlarmProcedure, CanShowAlarmProcedure);
            ShowHelpTopicForAlarmCommand = new RelayCommand(ShowHelpTopicForAlarm, CanShowHelpTopicForAlarm);
        }

        public ICommand ShowHelpTopicForAlarmCommand { get; }

        public ICommand NavigateFromAlarmCommand { get; }

        public ICommand PlayRecordingsCommand { get; }

        public ICommand AcknowledgeAlarmsCommand { get; }

        public ICommand RemoveAlarmsCommand { get; }

        public ICommand AlarmProcedureCommand { get; }

        public IAlarmConcurrentObservableCollection Alarms { get; }

        public ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        /// <summary>
        /// Every item in SelectedItems must be an AlarmLogItemViewModel, or the Cast throws when
        /// enumerated. Each read builds a new query over the current selection.
        /// </summary>
        public IEnumerable<AlarmLogItemViewModel> SelectedAlarms
            => dispatcherService.DispatchOnUIThread(() => SelectedItems.Cast<AlarmLogItemViewModel>());

        private bool CanPlayRecordings(object parameter)
            => alarmLogService.CanPlayRecordings(SelectedAlarms);

        private bool CanShowAlarmProcedure(object parameter)
            => SelectedAlarms.Any(alarm => alarm.HasAlarmProcedure);

        /// <summary>
        /// Acknowledge needs at least one unacknowledged selected alarm, and access to logs on the
        /// server.
        /// </summary>
        private bool CanAcknowledgeAlarms(object parameter)
            => alarmLogService.HasUnacknowledgedAlarms(SelectedAlarms) && alarmLogService.CanAccessLogsOnServer(SelectedAlarms);

        /// <summary>
        /// Remove needs a non-empty selection, and access to logs on the server.
        /// </summary>
        private bool CanRemoveSelectedAlarms(object parameter)
            => SelectedAlarms.Any() && alarmLogService.CanAccessLogsOnServer(SelectedAlarms);

        private void PlayRecordings(object parameter)
        {
            Log.Info("ControlEvent - Start Playback");

            // Builds one (camera, alarm time) pair for each camera of each target alarm, with the
            // camera id tied to that alarm's server. Distinct then merges equal pairs, so two
            // alarms from one camera at the same time give a single entry.
            var cameras = GetAlarms(parameter)
                .SelectMany(a => a.Alarm.CameraIds.Select(id => new Tuple<CameraId, DateTime>(new CameraId(id, a.Alarm.ServerId), a.Alarm.Timestamp)))
                .Distinct()
                .ToList();

            // The workspace start shows no tabs: where it holds the recordings workspace, that
            // workspace plays the alarms' recordings. A false result is reported to the user as a
            // missing recording, with the no-permission telemetry tag.
            var isRecordingsWorkspaceStart = !developmentFeatures.NewClientStructure && workspaceService.Workspaces.Any(w => w.Identifier == WorkspaceIdentifier.Recordings);
            // The cameras list is used only on the action-tab branch. The workspace branch fetches
            // the target alarms again.
            if (!(isRecordingsWorkspaceStart ? PlayRecordingsInWorkspace(GetAlarms(parameter)) : recordingActionService.OpenActionTab(cameras)))
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingIsNotAvailable, Resources.AlarmLogControlViewModel_GotoRecordings, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.NoPermissionToViewRecording);
            }
        }

        /// <summary>
        /// Sends the recordings workspace its playback request, as the log workspace's alarm list
        /// does: the alarms' recordings on the first alarm's server, from the earliest alarm time.
        /// False when the alarms name no recordings.
        /// </summary>
        private bool PlayRecordingsInWorkspace(IList<AlarmLogItemViewModel> alarms)
        {
            // Alarms with null SequenceIds are skipped, and ids shared by several alarms are kept
            // once.
            var ids = alarms.Where(a => a.Alarm.SequenceIds != null).SelectMany(a => a.Alarm.SequenceIds).Distinct().ToList();
            if (!ids.Any())
            {
                return false;
            }

            // The earliest alarm time is used, converted to local time. For alarms at 10:05 and
            // 10:02 UTC, playback starts from 10:02 in local time.
            var recordings = new Client.Recording.Recordings.RecordingsList { Ids = ids, DateTime = alarms.Min(a => a.Alarm.Timestamp).ToLocalTime() };
            eventMessenger.Publish(new Client.Recording.Recordings.PlaybackRequest((ServerId)alarms.First().Alarm.ServerId, recordings));
            return true;
        }

        private void NavigateFromAlarm(object parameter)
        {
            // Playback takes priority. Navigation is tried only when the selection cannot play
            // recordings.
            if (CanPlayRecordings(parameter))
            {
                PlayRecordings(parameter);
                return;
            }

            // Only alarms that LogConverter turns into an AlarmLogModel take part in navigation.
            // Others are dropped.
            IList<AlarmLogModel> alarmLogModels = GetAlarms(parameter)
                .Select(a => LogConverter.Convert(a.Alarm))
                .Where(o => o is AlarmLogModel)
                .Cast<AlarmLogModel>()
                .ToList();

            if (alarmNavigationService.TryNavigateFromAlarms(alarmLogModels))
            {
                return;
            }

            // If nothing converted, no tab is opened.
            if (alarmLogModels.Any())
            {
                DateTime eventTime = alarmLogModels.FirstOrDefault()?.Timestamp ?? DateTime.UtcNow;
                // Tabs rewind only when the first alarm is at least 3 seconds old. An alarm from
                // 10 seconds ago gives true, and one from 1 second ago gives false.
                bool tabsShouldRewind = DateTime.UtcNow - eventTime >= TimeSpan.FromSeconds(3);
                openTabService.OpenActionTab(tabsShouldRewind, eventTime);
            }
        }

        /// <summary>
        /// A clicked row with cameras stands for the whole selection when it is part of it, and
        /// otherwise acts alone. With A and B selected, clicking C's button targets only C, while
        /// clicking A's targets A and B. A row without cameras, or a null parameter, falls back to
        /// the selection.
        /// </summary>
        private IList<AlarmLogItemViewModel> GetAlarms(object parameter)
        {
            IList<AlarmLogItemViewModel> alarms;
            AlarmLogItemViewModel alarm = parameter as AlarmLogItemViewModel;
            if (alarm != null && alarm.Alarm.CameraIds.Any())
            {
                alarms = SelectedAlarms.Contains(alarm)
                           ? SelectedAlarms.ToList()
                           : new List<AlarmLogItemViewModel> { alarm };
            }
            else
            {
                alarms = SelectedAlarms.ToList();
            }

            return alarms;
        }

        private void ShowAlarmProcedure(object parameter)
        {
            Log.Info("ControlEvent - Alarm procedure clicked.");
            AlarmLogItemViewModel alarm;
            // The clicked row is used if it has a procedure. Otherwise the first selected alarm
            // with one is used, and nothing happens if there is none.
            if (parameter is AlarmLogItemViewModel viewModel && viewModel.HasAlarmProcedure)
            {
                alarm = viewModel;
            }
            else
            {
                alarm = SelectedAlarms.FirstOrDefault(item => item.HasAlarmProcedure);
            }

            if (alarm == null)
            {
                return;
            }

            // The playback permission passed to the display comes from the whole selection,
            // because the parameter is null.
            bool playRecordingsPermission = CanPlayRecordings(null);
            alarmProcedureDisplay.ShowAlarmProcedure(this, alarm, playRecordingsPermission);
        }

        private void AcknowledgeAlarms(object parameter)
        {
            Log.Info("ControlEvent - Acknowledge alarms clicked.");
            // The service receives the whole selection, not only its unacknowledged alarms.
            alarmLogService.AcknowledgeSelectedAlarms(this, SelectedAlarms);
        }

        private void RemoveSelectedAlarms(object parameter)
        {
            Log.Info("ControlEvent - remove alarm entry clicked");
            // Removal works on the shared collection. No access check is made here beyond the one
            // in CanRemoveSelectedAlarms.
            Alarms.RemoveAlarms(SelectedAlarms);
        }

        private void ShowHelpTopicForAlarm(object parameter)
        {
            var alarm = SelectedAlarms.ToList();
            // Help is shown only for exactly one selected alarm, through that item's own command.
            if (alarm.Count == 1)
            {
                alarm.Single().ShowHelpTopicForAlarmCommand.Execute(null);
            }
        }

        private bool CanShowHelpTopicForAlarm(object parameter)
        {
            var alarm = SelectedAlarms.ToList();
            return alarm.Count == 1 && alarm.Single().HasHelpTopic;
        }
    }
}
