/*
 * Toolbar command that opens recorded video for the selected alarms. CanExecute defers to the
 * alarm log service's playback check. Execute records telemetry and a log line, then turns the
 * selection into camera and time pairs and asks the recording action service to open a tab for
 * them. If that service reports that no tab was opened, a message box is shown over the host view
 * model.
 */
namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Logs;
    using Client.Common;
    using Telvonex.Core.Logging;
    using System.Collections.Generic;

    /// <summary>
    ///     Command for PlaybackRecordingCommand
    /// </summary>
    public class PlayRecordingsCommand : IPlayRecordingsCommand
    {
        private readonly IRecordingActionService recordingActionService;
        private readonly IViewService viewService;
        private readonly IViewModelBase hostViewModel;
        private readonly Private.IAlarmLogService alarmLogService;

        public PlayRecordingsCommand(
            IRecordingActionService recordingActionService,
            IViewService viewService,
            IViewModelBase hostViewModel,
            Private.IAlarmLogService alarmLogService)
        {
            this.recordingActionService = recordingActionService;
            this.viewService = viewService;
            this.hostViewModel = hostViewModel;
            this.alarmLogService = alarmLogService;
        }

        /// <summary>
        ///     Occurs when the availability of the command has been invalidated
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Requery comes from the WPF command manager rather than from this class.
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        ///     The execution of the playback recording command
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Start Playback");
            this.SendPlaybackRequest(alarmLogService.SelectedViewModels);
        }

        /// <summary>
        ///     Determines if the control may execute
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            return alarmLogService.CanPlayRecordings();
        }

        private void SendPlaybackRequest(IEnumerable<AlarmLogItemViewModel> selectedAlarms)
        {
            // Each alarm yields one pair per camera id: a CameraId built from that id and the
            // alarm's server, paired with the alarm timestamp. An alarm on two cameras therefore
            // gives two pairs with the same time. Distinct removes pairs that compare equal before
            // the list is handed on.
            var dateTimes = selectedAlarms
                .SelectMany(a => a.Alarm.CameraIds.Select(id => new Tuple<CameraId, System.DateTime>(new CameraId(id, a.Alarm.ServerId), a.Alarm.Timestamp)))
                .Distinct()
                .ToList();

            var viewTabIsOpen = this.recordingActionService.OpenActionTab(dateTimes);

            // A false result means no tab was opened, and the message box reports this with the
            // no-permission playback text.
            if (!viewTabIsOpen)
            {
                this.viewService.ShowMessageBox(this.hostViewModel, Client.Properties.Resources.Playback_NoPermission, 
                    Client.Properties.Resources.AlarmLogControlViewModel_GotoRecordings, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
