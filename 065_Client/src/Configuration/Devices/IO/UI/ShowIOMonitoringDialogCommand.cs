/*
 * WPF command that opens the I/O monitoring dialog. Execute records telemetry and a log entry,
 * then builds server-selection parameters that force a local IP. It passes these to the injected
 * provider delegate to get a view model, and shows the dialog with the application's main window
 * as owner. CanExecute always returns true. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so WPF re-queries the command whenever it re-evaluates commands
 * in general.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Configuration.Devices.IO.UI
{
    /// <summary>
    /// Opens the I/O monitoring dialog.
    /// </summary>
    public class ShowIOMonitoringDialogCommand : IShowIOMonitoringDialogCommand
    {
        private readonly DialogServerSelectionViewModelProvider dialogServerSelectionProvider;

        public ShowIOMonitoringDialogCommand(DialogServerSelectionViewModelProvider dialogServerSelectionProvider)
        {
            this.dialogServerSelectionProvider = dialogServerSelectionProvider;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Open I/O monitor dialog clicked");

            var serverSelection = new ServerSelectionControlParameters(forceLocalIp: true);
            var serverSelectionModel = dialogServerSelectionProvider.Invoke(serverSelection);
            IOMonitoringDialog.ShowIOMonitoringDialog(System.Windows.Application.Current.MainWindow, serverSelectionModel);
        }

        /// <summary>
        /// Verifies if the command can execute.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Triggered when the command changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
