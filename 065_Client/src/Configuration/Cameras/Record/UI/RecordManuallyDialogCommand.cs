/*
 * Command that opens the record-manually dialog over its owner view model. Execute asks the
 * provider for a view model every time it runs, and CanExecute always returns true.
 */
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.UI;
using System;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Configuration.Cameras.Record.UI
{
    internal class RecordManuallyDialogCommand : IRecordManuallyDialogCommand
    {
        private readonly IViewModelBase owner;
        private readonly IViewService viewService;
        private readonly Func<IRecordManuallyDialogViewModel> recordManuallyDialogViewModelProvider;

        public RecordManuallyDialogCommand(IViewModelBase owner, Func<IRecordManuallyDialogViewModel> recordManuallyDialogViewModelProvider, IViewService viewService)
        {
            this.owner = owner;
            this.recordManuallyDialogViewModelProvider = recordManuallyDialogViewModelProvider;
            this.viewService = viewService;
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested so that WPF's global requery
        /// events reach command sources. Because CanExecute never changes, these events do not
        /// change what the user can do.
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

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Open record manually dialog clicked");
            // The view model comes from the provider at click time rather than at construction, so
            // each opening gets whatever the provider returns then. The owner passed here is the
            // one given to the constructor.
            viewService.Show<RecordManuallyDialog>(owner, recordManuallyDialogViewModelProvider.Invoke());
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
