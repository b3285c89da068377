/*
 * Disconnects from the currently selected server when executed. It records page telemetry and logs
 * the server id, then runs the disconnect inside a progress view owned by the given view model.
 * The progress model gets the client product name as its title and a disconnecting message, and an
 * error message is registered for Exception, before DisconnectAsync is awaited with a one-server
 * array.
 */
namespace Client.Application.LogOn.Private.Commands
{
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using Client.Common;
	using Client.Properties;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.Controls.Progress;
	using Client.Application.LogOn.Commands;
    using Client.Application.LogOn.Services;
	using Telvonex.Core.Threading;

	internal class DisconnectCommand : CommandBase, IDisconnectCommand
	{
		private readonly IProductNames productNames;
		private readonly IProgressService progressService;
		private readonly IServerSelectionService serverSelectionService;
		private readonly IDisconnectService disconnectService;
		private readonly IViewModelBase owner;

		public DisconnectCommand(
			IProductNames productNames,
			IProgressService progressService,
			IServerSelectionService serverSelectionService,
			IDisconnectService disconnectService,
			IViewModelBase owner)
		{
			this.progressService = progressService;
			this.serverSelectionService = serverSelectionService;
			this.disconnectService = disconnectService;
			this.owner = owner;
			this.productNames = productNames;
		}

		public override void Execute(object parameter)
		{
			PageTelemetry.CommandExecuted(this);
			Log.Info("ControlEvent - Disconnect from {0}", this.serverSelectionService.SelectedServerId);

			progressService.ShowProgressAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = productNames.ClientProductName;
					model.Message = Resources.ConnectDisconnectCommand_DisconnectingFromServer;
					model.AddErrorMessage<System.Exception>(string.Empty);

					// SelectedServerId is read again when the lambda runs, not when Execute began,
					// so a selection change in between changes which server is disconnected.
					await disconnectService.DisconnectAsync(owner, new[] { this.serverSelectionService.SelectedServerId});
				}).FailOnFaulted();
		}
	}
}
