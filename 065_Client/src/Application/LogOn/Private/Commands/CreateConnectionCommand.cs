/*
 * Logs the click and opens the new-connection dialog, passing the view model given at construction
 * as the owner. The constructor rejects a null owner but stores the dialog service without a
 * check.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Commands;
using Client.Application.LogOn.Services;

namespace Client.Application.LogOn.Private.Commands
{
	internal class CreateConnectionCommand : CommandBase, ICreateConnectionCommand
	{
		private readonly INewConnectionDialogService newConnectionDialogService;

		private readonly IViewModelBase owner;

		public CreateConnectionCommand(INewConnectionDialogService newConnectionDialogService, IViewModelBase owner)
		{
			Parameter.RequiresNotNull(owner);

			this.newConnectionDialogService = newConnectionDialogService;
			this.owner = owner;
		}

		public override void Execute(object parameter)
		{
			Log.Info("ControlEvent - Create new connection");
			// The returned task is discarded, so Execute returns before the dialog finishes.
			_ = newConnectionDialogService.ShowNewConnectionDialogAsync(owner).CrashOnFaulted();
		}
	}
}
