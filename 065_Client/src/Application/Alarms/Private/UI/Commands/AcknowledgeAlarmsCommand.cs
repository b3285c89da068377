namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.Core.Logging;
    using Client.Common;

    /// <summary>
    ///     Command for AcknowledgeAlarmsCommand
    /// </summary>
    public class AcknowledgeAlarmsCommand : IAcknowledgeAlarmsCommand
    {
        /// <summary>
        ///     The host view model
        /// </summary>
        private readonly IViewModelBase hostViewModel;
        private readonly IAlarmLogService alarmLogService;

        public AcknowledgeAlarmsCommand(IViewModelBase hostViewModel, IAlarmLogService alarmLogService)
        {
            this.hostViewModel = hostViewModel;
            this.alarmLogService = alarmLogService;
        }

        /// <summary>
        ///     Occurs when the availability of the command has been invalidated
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Availability is tied to WPF's global requery, so the button refreshes on input
                // and focus changes rather than on alarm log events.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        ///     The execution of the ack alarms command
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Acknowledge alarms clicked.");
            // The host view model is passed so the service can parent any dialog it shows to this
            // view.
            alarmLogService.AcknowledgeSelectedAlarms(this.hostViewModel);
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
            // Needs both an unacknowledged alarm and log access on the server; it does not check
            // whether any of those alarms is selected.
            return alarmLogService.HasUnacknowledgedAlarms() && alarmLogService.CanAccessLogsOnServer();
        }
    }
}
