/*
 * Command that opens the connection-file export dialog as a modal child of a fixed owner view
 * model. It can always execute and never raises CanExecuteChanged. Each execution asks the
 * provider for a new dialog view model, so no state carries over between openings.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Application.ConnectionFileSettingsExport.Private
{
    internal class ShowConnectionFileSettingsExportDialogCommand : IShowConnectionFileSettingsExportDialogCommand
    {
        private readonly IViewService viewService;
        private readonly Func<IConnectionFileSettingsDialogViewModel> connectionFileSettingsExportDialogViewModelProvider;
        private readonly IViewModelBase owner;

        public ShowConnectionFileSettingsExportDialogCommand(IViewService viewService, Func<IConnectionFileSettingsDialogViewModel> connectionFileSettingsExportDialogViewModelProvider, IViewModelBase owner)
        {
            this.viewService = viewService;
            this.connectionFileSettingsExportDialogViewModelProvider = connectionFileSettingsExportDialogViewModelProvider;
            this.owner = owner;

            // The null check happens after the fields are assigned, so a null owner throws here
            // before the command can be used.
            owner.RequiresNotNull();
        }
        #region Implementation of ICommand

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Launching Connection file Settings Dialog");
            // The dialog view model comes fresh from the provider on every call rather than being
            // cached in a field.
            viewService.ShowDialog<ConnectionFileSettingsExportDialog>(owner, connectionFileSettingsExportDialogViewModelProvider());
        }
        #endregion
    }
}
