/*
 * Opens the I/O monitoring window as a non-modal window owned by the main window. Only one can
 * exist at a time, because the window is held in a static field shared by every instance of this
 * command. A further execution brings the open window to the front instead of creating another.
 * When the window closes, the field is cleared, so the next execution builds a new window with a
 * fresh server selection view model and dialog view model.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Configuration.IO.UI;

public class ShowIOMonitoringDialogCommand : IShowIOMonitoringDialogCommand, ICommand
{
    private readonly Func<IDialogServerSelectionControlViewModel, IOMonitoringDialogViewModel> ioMonitoringDialogViewModelProvider;

    private readonly DialogServerSelectionViewModelProvider dialogServerSelectionProvider;

    /// <summary>
    /// Static, so any command instance sees the same open window.
    /// </summary>
    private static IOMonitoringDialog staticInstance;

    /// <summary>
    /// Forwards to CommandManager.RequerySuggested. CanExecute always returns true, so this only
    /// keeps to the ICommand contract.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        add
        {
            CommandManager.RequerySuggested += value;
        }
        remove
        {
            CommandManager.RequerySuggested -= value;
        }
    }

    public ShowIOMonitoringDialogCommand(DialogServerSelectionViewModelProvider dialogServerSelectionProvider, Func<IDialogServerSelectionControlViewModel, IOMonitoringDialogViewModel> ioMonitoringDialogViewModelProvider)
    {
        this.dialogServerSelectionProvider = dialogServerSelectionProvider;
        this.ioMonitoringDialogViewModelProvider = ioMonitoringDialogViewModelProvider;
    }

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public void Execute(object parameter)
    {
        Log.Info("ControlEvent - Open I/O monitor dialog clicked");
        ShowIOMonitoringDialog();
    }

    public void ShowIOMonitoringDialog()
    {
        if (staticInstance != null)
        {
            staticInstance.Activate();
            return;
        }
        IDialogServerSelectionControlViewModel serverSelection = dialogServerSelectionProvider(new ServerSelectionControlParameters(false));
        staticInstance = new IOMonitoringDialog
        {
            DataContext = ioMonitoringDialogViewModelProvider(serverSelection),
            Owner = System.Windows.Application.Current.MainWindow
        };
        // Without clearing the field, later executions would try to activate a closed window
        // instead of opening a new one.
        staticInstance.Closed += delegate
        {
            staticInstance = null;
        };
        // Show returns immediately and doesn't block the caller the way ShowDialog would.
        staticInstance.Show();
    }
}
