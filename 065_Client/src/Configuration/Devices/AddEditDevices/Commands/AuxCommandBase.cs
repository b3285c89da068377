/*
 * Base class for the auxiliary device commands. It holds the view service and the owner view
 * model, and it hooks CanExecuteChanged to WPF's CommandManager. It also shows a dialog listing
 * failed results, and that dialog has its own edit command so the failed devices can be fixed and
 * saved again.
 */
namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Devices.AddEditDevices.InvalidResult;

    public abstract class AuxCommandBase : ICommand
    {
        protected AuxCommandBase(IViewService viewService, IViewModelBase owner)
        {
            // Both dependencies are required and throw here if null.
            Parameter.RequiresNotNull(viewService, nameof(viewService));
            Parameter.RequiresNotNull(owner, nameof(owner));

            this.ViewService = viewService;
            this.Owner = owner;
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        public event System.EventHandler CanExecuteChanged
        {
            // Subscribers are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute whenever it suggests a requery, and the command never raises the event
            // itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; private set; }

        protected IViewModelBase Owner { get; private set; }

        /// <summary>
        /// Does nothing when every result succeeded.
        /// </summary>
        protected void ShowInvalidIfNeeded(IEnumerable<AuxDeviceOperationResult> results, IEnumerable<string> existingDeviceNames)
        {
            var invalidTableRows = GetInvalidResultViewModels(results);

            if (invalidTableRows.Any())
            {
                var invalidResultsViewModel = new InvalidAuxDeviceResultsControlViewModel(invalidTableRows);

                // The nested command passes false for showInvalidDevices, so a retry from this
                // dialog never opens a second one, and it reuses the same existing names.
                var editCommand = new AddEditAuxDeviceCommand(this.Owner, () => invalidResultsViewModel.SelectedInvalidDevices, false, () => existingDeviceNames);
                // Rows for devices saved on retry are removed, and rows that fail again are
                // refreshed with their new results.
                editCommand.SuccessfulResults += (sender, e) => invalidResultsViewModel.RemoveResults(e.Results);
                editCommand.FailedResults += (sender, e) => invalidResultsViewModel.UpdateResults(e.Results);

                invalidResultsViewModel.EditCommand = editCommand;

                ViewService.ShowDialog<InvalidResultsDialog>(this.Owner, new InvalidResultsDialogViewModel(invalidResultsViewModel));
            }
        }

        /// <summary>
        /// Turns each failed result into a table row that holds its device and its result.
        /// </summary>
        protected static IList<InvalidAuxResultViewModel> GetInvalidResultViewModels(IEnumerable<AuxDeviceOperationResult> results)
        {
            return results
                .Where(result => !result.IsSuccessful)
                .Select(result => new InvalidAuxResultViewModel(result.AuxDevice, result.Result))
                .ToList();
        }
    }
}
