/*
 * Toolbar command that opens the alarm procedure for the first selected alarm that has one.
 * CanExecute enables it only while some selected alarm has a procedure. Execute records telemetry
 * and a log line, then passes the host view model, that alarm and the current playback permission
 * to the procedure display.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.Process;
using Client.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Client.Application.Alarms.Private.UI.Commands
{
    public class AlarmProcedureCommand : IAlarmProcedureCommand
    {
        private readonly IAlarmProcedureDisplay alarmProcedureDisplay;
        private readonly IViewModelBase hostViewModel;
        private readonly IAlarmLogService alarmLogService;

        public AlarmProcedureCommand(
            IAlarmProcedureDisplay alarmProcedureDisplay,
            IViewModelBase hostViewModel,
            IAlarmLogService alarmLogService
            )
        {
            this.alarmProcedureDisplay = alarmProcedureDisplay;
            this.hostViewModel = hostViewModel;
            this.alarmLogService = alarmLogService;
        }

        /// <summary>
        ///     Occurs when the availability of the command has been invalidated
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are forwarded to the WPF command manager, so bound controls re-query
            // CanExecute whenever WPF suggests a requery; nothing in this class raises the event
            // itself.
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
        ///     Execution of the alarm procedure command
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Alarm procedure clicked.");
            ShowAlarmProcedure(alarmLogService.SelectedViewModels);
        }

        /// <summary>
        ///     Determines if the control may execute
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        public bool CanExecute(object parameter)
        {
            return alarmLogService.SelectedViewModels.Any(alarm => alarm.HasAlarmProcedure);
        }


        private void ShowAlarmProcedure(IEnumerable<AlarmLogItemViewModel> selectedAlarms)
        {
            // Only one procedure is shown even when several selected alarms have one:
            // FirstOrDefault takes the first in selection order and yields null if none qualifies.
            var alarmLog = selectedAlarms.FirstOrDefault(item => item.HasAlarmProcedure);
            // Playback permission is read at click time and handed over with the alarm.
            var recordingsPermissions = alarmLogService.CanPlayRecordings();
            alarmProcedureDisplay.ShowAlarmProcedure(hostViewModel, alarmLog, recordingsPermissions);
        }
    }
}
