namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.Core.Logging;
    using Client.Common;

    /// <summary>
    ///     Command for RemoveAlarmsCommand
    /// </summary>
    public class RemoveAlarmsCommand : IRemoveAlarmsCommand
    {
        private readonly IAlarmLogService alarmLogService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoveAlarmsCommand" /> class.
        /// </summary>
        /// <param name="alarmLogService">
        ///     The service holding the selected alarms
        /// </param>
        public RemoveAlarmsCommand(IAlarmLogService alarmLogService)
        {
            this.alarmLogService = alarmLogService;
        }

        /// <summary>
        ///     Occurs when the availability of the command has been invalidated
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Availability follows CommandManager requery, so selection changes are picked up
                // only when WPF next re-queries commands.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        ///     The execution of the remove alarms command
        /// </summary>
        /// <param name="parameter">Defines a parameter used by command.</param>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - remove alarm entry clicked");
            alarmLogService.RemoveSelectedAlarms();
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
            // Requires a non-empty selection and log access on the server.
            return alarmLogService.SelectedViewModels.Any() && alarmLogService.CanAccessLogsOnServer();
        }
    }
}
