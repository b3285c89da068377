using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms;
using Client.Application.Settings;
using Microsoft.Win32;
using Client.Properties;
using Telvonex.Core.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    /// <summary>
    /// View model for the alarm list. Command availability depends on the selection and on the
    /// support flags from IAlarmListControlParameters.
    /// </summary>
    internal class AlarmListControlViewModel : ViewModelBase
    {
        public AlarmListControlViewModel(
            IGeneralUserSettings generalUserSettings, 
            IAlarm alarmHandling, 
            IServerSelectionService serverSelectionService,
            ILogWorkspaceService logWorkspaceService,
            IAlarmListControlParameters alarmListControlParameters,
            Telvonex.UI.Controls.Progress.IProgressService progressService,
            ILogExporter logExporter)
        {
            this.generalUserSettings = generalUserSettings;
            this.alarmHandling = alarmHandling;
            this.serverSelectionService = serverSelectionService;
            this.logWorkspaceService = logWorkspaceService;
            this.progressService = progressService;
            this.logExporter = logExporter;
            AcknowledgeAlarmsCommand = new RelayCommandAsync(ExecuteAcknowledgeAlarmsAsync, CanAcknowledgeAlarms);
            AlarmProcedureCommand = new RelayCommandAsync(ExecuteAlarmProcedureAsync, CanExecuteAlarmProcedure);
            GotoRecordingsCommand = new RelayCommand(ExecuteGotoRecordings, CanExecuteGotoRecordings);
            ExportAlarmsCommand = new RelayCommandAsync(ExecuteExportAlarmsAsync);

            // The support flags are read once here. A later change in the parameters object does
            // not reach the commands.
            IsAlarmProcedureSupported = alarmListControlParameters.IsAlarmProcedureSupported;
            IsAlarmRecordingSupported = alarmListControlParameters.IsAlarmRecordingSupported;
        }

        readonly IGeneralUserSettings generalUserSettings;

        readonly IAlarm alarmHandling;

        readonly IServerSelectionService serverSelectionService;

        readonly ILogWorkspaceService logWorkspaceService;

        readonly Telvonex.UI.Controls.Progress.IProgressService progressService;

        readonly ILogExporter logExporter;

        /// <summary>
        /// Every item added must be an AlarmModel, or SelectedAlarms throws when it is enumerated.
        /// </summary>
        readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();

        /// <summary>
        /// Need to cast selected items to an alarm model to take advantage of Linq.
        /// </summary>
        public IEnumerable<AlarmModel> SelectedAlarms => SelectedItems.Cast<AlarmModel>();

        /// <summary>
        /// Items currently selected in the alarm list.
        /// </summary>
        public ObservableCollection<object> SelectedItems => selectedItems;

        /// <summary>
        /// Action to be performed when acknowledge alarm button is pressed.
        /// </summary>
        public ICommand AcknowledgeAlarmsCommand { get; private set; }

        /// <summary>
        /// Action to be performed when alarm procedure button is pressed.
        /// </summary>
        public ICommand AlarmProcedureCommand { get; private set; }

        /// <summary>
        /// Action to be performed when goto recordings button is pressed.
        /// </summary>
        public ICommand GotoRecordingsCommand { get; private set; }

        /// <summary>
        /// Action to be performed when export alarms button is pressed.
        /// </summary>
        public ICommand ExportAlarmsCommand { get; private set; }

        /// <summary>
        /// Evaluated on every read; true as soon as one selected alarm has recordings.
        /// </summary>
        public bool HasSelectedRecordings => SelectedAlarms.Any(alarm => alarm.Recordings.HasRecordings);

        public bool IsAlarmProcedureSupported { get; private set; }

        public bool IsAlarmRecordingSupported { get; private set; }

        private async Task ExecuteAcknowledgeAlarmsAsync()
        {
            Log.Info("ControlEvent - Acknowledge alarms clicked");

            // Only alarms not yet acknowledged are sent. ToList takes a snapshot, so a selection
            // change during the await does not change which alarms get marked below.
            var alarms = SelectedAlarms.Where(alarm => !alarm.Acknowledged).ToList();

            bool result = await alarmHandling
                .AcknowledgeAlarmsAsync(
                    View.FindOwner(),
                    serverSelectionService.SelectedServerId,
                    alarms.Select(ToAlarmLogModel));
            // Local flags are set only when the call reports success. In live logs mode they are
            // left as they are.
            if (result && !logWorkspaceService.IsInLiveLogsMode)
            {
                alarms.ForEach(alarm => alarm.Acknowledged = true);
            }
        }

        private bool CanAcknowledgeAlarms() => SelectedAlarms.Any(alarm => !alarm.Acknowledged);

        private async Task ExecuteAlarmProcedureAsync()
        {
            Log.Info("Alarm procedure - clicked.");

            // We never open multiple alarm procedures, always use the first one.
            var alarm = SelectedAlarms.FirstOrDefault();

            // Null when the selection is empty, since the command can be executed without its
            // CanExecute check.
            if (alarm == null) return;
            await alarmHandling.ShowAlarmProcedureAsync(View.FindOwner(), ToAlarmLogModel(alarm), true);
        }

        /// <summary>
        /// The alarm handling works on log rows; this alarm list has no camera ids, so none are sent.
        /// </summary>
        private static Client.Logs.Data.AlarmLogModel ToAlarmLogModel(AlarmModel alarm)
        {
            return new Client.Logs.Data.AlarmLogModel(alarm.Id, alarm.Version, alarm.ServerId)
            {
                Timestamp = alarm.Timestamp,
                OriginalTitle = alarm.Title,
                Description = alarm.Description,
                ServerName = alarm.Sender,
                AlarmType = alarm.AlarmType,
                AlarmProcedure = alarm.AlarmProcedure,
                Acknowledged = alarm.Acknowledged,
                CameraIds = new List<Client.Common.CameraId>(),
            };
        }

        private bool CanExecuteAlarmProcedure()
        {
            // Exactly one selected item is required. With two or more the command is disabled,
            // even though the procedure would only use the first.
            if (IsAlarmProcedureSupported && SelectedItems.Count == 1)
            {
                // We never open multiple alarm procedures, always use the first one.
                var alarm = SelectedAlarms.FirstOrDefault();
                if (alarm != null && alarm.AlarmProcedure != null)
                    return true;
            }
            return false;
        }

        private void ExecuteGotoRecordings()
        {
            Log.Info("Goto recordings - clicked.");
            StartPlayback();
        }

        private bool CanExecuteGotoRecordings()
        {
            // Both conditions must hold; unsupported recording disables the command whatever the
            // selection.
            return IsAlarmRecordingSupported && HasSelectedRecordings;
        }

        /// <summary>
        /// Execute when export alarm button is clicked, ask user where to save
        /// the file and then start the export task.
        /// </summary>
        private async Task ExecuteExportAlarmsAsync()
        {
            Log.Info("ControlEvent - export alarms clicked");

            var sfd = new SaveFileDialog
            {
                // Initialize the directory, file name and file type.
                InitialDirectory = generalUserSettings.ExportLogsPath,
                FileName = Resources.AlarmExportDefaultName + ".txt",
                DefaultExt = "txt",
                Filter = Resources.FileFilter_TextFiles + "|*.txt|" + Resources.FileFilter_All_Files + "|*.*",
                RestoreDirectory = true,
            };

            // Process save file dialog box results
            if (sfd.ShowDialog() ?? false)
            {
                // Save directory for next time the dialog is opened.
                generalUserSettings.ExportLogsPath = Path.GetDirectoryName(sfd.FileName);
                // Assumes the view is an AlarmListControl. The export takes every item in the list
                // view, in its displayed order, not just the selection.
                var currentControl = (AlarmListControl)View.Element;
                // Start export task.
                await StartExportAlarmsTaskAsync(currentControl.ListViewAlarms.Items, sfd.FileName);
            }
        }

        /// <summary>
        /// Start the task of exporting alarms log.
        /// If the alarms log is successfully exported, ask user if the exported directory will be opened.
        /// </summary>
        private async Task StartExportAlarmsTaskAsync(IList items, string filePath)
        {
            // Show window while export is in progress.
            Window owner = View.FindOwner();
            // The lambda returns true only after the export has finished. The folder prompt
            // therefore appears only on a true result from the progress call.
            if (await progressService.ShowProgressAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.Export;
                    model.Message = Resources.ExportingAlarms;
                    model.AddErrorMessage<Exception>(Resources.ExportingAlarms_Failed);
                    // The items are cast inside the lambda when the export runs, so each one must
                    // be an AlarmModel.
                    IEnumerable<AlarmInfo> list = Converter.ToAlarmInfoList(items.Cast<AlarmModel>());
                    await logExporter.ExportAlarmListAsync(filePath, list, ct);
                    return true;
                }))
            {
                logExporter.AskOpenExportFolder(owner, filePath);
            }
        }

        /// <summary>
        /// Start playback giving list of selected recordings.
        /// </summary>
        private void StartPlayback()
        {
            // Merges the recordings of all selected alarms into one playback request. No request
            // is published when none of them has recordings.
            var selectedRecordings = GetSelectedRecordings(SelectedAlarms);
            if (selectedRecordings.HasRecordings)
            {
                // Resolved through ServiceLocator. The local serverSelectionService hides the
                // injected field of the same name.
                var eventMessenger = ServiceLocator.Get<Telvonex.ClientCommunication.Prism.IEventMessenger>();
                var serverSelectionService = ServiceLocator.Get<IServerSelectionService>();
                eventMessenger.Publish(new Recording.Recordings.PlaybackRequest(serverSelectionService.SelectedServerId, selectedRecordings));
            }
        }

        /// <summary>
        /// Combining all ids from all selected alarms.
        /// </summary>
        static Recording.Recordings.RecordingsList GetSelectedRecordings(IEnumerable<AlarmModel> alarms)
        {
            // Ids are de-duplicated and keep the order they were first seen. For example, alarms
            // with ids [3,5] and [5,7] give [3,5,7].
            var ids = new List<int>();
            DateTime? firstAvailableTime = null;
            foreach (var alarm in alarms)
            {
                // Alarms with null Ids add no ids and leave the time unchanged.
                if (alarm.Recordings.Ids != null)
                {
                    foreach (var id in alarm.Recordings.Ids)
                    {
                        if (!ids.Contains(id))
                        {
                            ids.Add(id);
                        }
                    }
                    // Each alarm with ids overwrites this value, so it ends as the timestamp of
                    // the last such alarm in selection order. It stays null when no alarm has ids.
                    firstAvailableTime = alarm.Timestamp;
                }
            }
            return new Recording.Recordings.RecordingsList { Ids = ids, DateTime = firstAvailableTime };
        }
    }
}
