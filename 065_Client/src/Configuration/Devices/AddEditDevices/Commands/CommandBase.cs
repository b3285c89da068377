/*
 * Base for device-configuration commands. It holds the view service and the owning view model,
 * both checked non-null at construction, and leaves CanExecute and Execute to subclasses. After an
 * operation, subclasses pass its results to ShowInvalidIfNeeded, which opens an invalid-results
 * dialog listing only the failed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Configuration.Devices.AddEditDevices.InvalidResult;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
	public abstract class CommandBase : ICommand
	{
		protected CommandBase(IViewService viewService, IViewModelBase owner)
		{
			Parameter.RequiresNotNull(viewService);
			Parameter.RequiresNotNull(owner);
			ViewService = viewService;
			Owner = owner;
		}

		public event EventHandler CanExecuteChanged
		{
			// Forwarding to WPF's CommandManager.RequerySuggested means bound controls re-query
			// CanExecute whenever WPF suggests a requery, not on an explicit raise by this
			// command.
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public abstract bool CanExecute(object parameter);

		public abstract void Execute(object parameter);

		protected IViewService ViewService { get; private set; }

		protected IViewModelBase Owner { get; private set; }

		protected void ShowInvalidIfNeeded(IEnumerable<DeviceOperationResultDto> results)
		{
			IList<InvalidResultViewModel> invalidResults = GetInvalidResultViewModels(results);

			// An empty result sequence, or one where every result succeeded, opens no dialog.
			if (invalidResults.Any())
			{
				var invalidCameraResultsControlViewModel = new InvalidCameraResultsControlViewModel(invalidResults);
				ViewService.ShowDialog<InvalidResultsDialog>(Owner, new InvalidResultsDialogViewModel(invalidCameraResultsControlViewModel));
			}
		}

		protected static IList<InvalidResultViewModel> GetInvalidResultViewModels(IEnumerable<DeviceOperationResultDto> results)
		{
			// Failure is judged by IsSuccessful alone. ToList materializes the list once, so Any
			// and the dialog see the same items.
			return results.Where(result => !result.IsSuccessful)
				.Select(result => new InvalidResultViewModel(result.Device, result.Result))
				.ToList();
		}
	}
}
