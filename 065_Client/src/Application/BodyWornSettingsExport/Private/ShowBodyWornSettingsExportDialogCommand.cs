/*
 * Command that opens the body-worn settings export dialog modally over a given owner view model
 * and logs each launch.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Application.BodyWornSettingsExport.Private
{
    internal class ShowBodyWornSettingsExportDialogCommand : IShowBodyWornSettingsExportDialogCommand
    {
        private readonly IViewService viewService;
        private readonly Func<IBodyWornSettingsDialogViewModel> bodyWornSettingsExportDialogViewModelProvider;
        private readonly IViewModelBase owner;

        public event EventHandler CanExecuteChanged;

        public ShowBodyWornSettingsExportDialogCommand(
            IViewService viewService,
            Func<IBodyWornSettingsDialogViewModel> bodyWornSettingsExportDialogViewModelProvider,
            IViewModelBase owner)
        {
            this.viewService = viewService;
            this.bodyWornSettingsExportDialogViewModelProvider = bodyWornSettingsExportDialogViewModelProvider;
            this.owner = owner;
            // The check runs after the fields are assigned, so a null owner throws here at
            // construction rather than later when the dialog is shown.
            Parameter.RequiresNotNull(owner);
        }

        /// <summary>
        /// Always executable; this class never raises CanExecuteChanged.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Launching Body Worn Settings Dialog");
            // The provider is invoked on every execution, so each opened dialog gets whatever view
            // model the provider returns at that moment.
            viewService.ShowDialog<BodyWornSettingsExportDialog>(owner, bodyWornSettingsExportDialogViewModelProvider.Invoke());
        }
    }
}
