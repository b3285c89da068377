using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using ServiceControl.Process;

namespace ServiceControl.UI.Commands
{
    /// <summary>
    /// Saves the current settings through the service commands and reports whether the save
    /// succeeded.
    /// </summary>
    internal class SaveCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Func<Data.ServerSettings> serverSettings;
        private readonly Func<bool> validate;
        private readonly Action<bool> executed;
        private readonly IServiceCommands serviceCommands;
        private readonly Func<bool> rebootRequired;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveCommand"/> class.
        /// </summary>
        /// <param name="canExecute">if set to <c>true</c> [can execute].</param>
        /// <param name="serverSettings">The server settings.</param>
        /// <param name="validate">The validate.</param>
        /// <param name="executed">The executed.</param>
        /// <param name="serviceCommands">The service commands.</param>
        /// <param name="rebootRequired">The server needs to be restarted for the new settings to take effect</param>
        public SaveCommand(Func<bool> canExecute, Func<Data.ServerSettings> serverSettings, Func<bool> validate,
                    Action<bool> executed, IServiceCommands serviceCommands, Func<bool> rebootRequired)
        {
            this.canExecute = canExecute;
            this.serverSettings = serverSettings;
            this.validate = validate;
            this.executed = executed;
            this.serviceCommands = serviceCommands;
            this.rebootRequired = rebootRequired;
        }

        #region ICommand Members
            /// <summary>
    /// Occurs when changes occur that affect whether or not the command should execute.
    /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Saving needs both the caller's condition and a passing validation; validation runs
            // only when the first check is true.
            return
                this.canExecute.Invoke() &&
                this.validate.Invoke();
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Save settings");
            ExecuteInternalAsync().CrashOnFaulted();
        }
        #endregion

        #region Intenal Methods
        private async Task ExecuteInternalAsync()
        {
            // Both the settings and the reboot flag are read at execution time, not when the
            // command is built.
            var saveResult = await this.serviceCommands.SaveAsync(this.serverSettings.Invoke(), rebootRequired.Invoke());
            // A cancelled elevation prompt is not reported as either success or failure; the
            // callback is optional.
            if (saveResult != ServiceCommandResult.UacCanceled && this.executed != null)
            {
                // Any result other than Success, except a UAC cancel, is reported as failure.
                this.executed.Invoke(saveResult == ServiceCommandResult.Success);
            }
        }
        #endregion
    }
}
