/*
 * Disconnects all servers through the disconnect service, with the given view model as owner. The
 * command is enabled only while the server information service reports that there is any server.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Commands;
using Client.Application.LogOn.Services;

namespace Client.Application.LogOn.Private.Commands
{
	internal class DisconnectAllCommand : CommandBase, IDisconnectAllCommand
	{
		private readonly IServerInformationService serverInformationService;

		private readonly IDisconnectService disconnectService;
		private readonly IViewModelBase owner;

		public DisconnectAllCommand(IServerInformationService serverInformationService, IDisconnectService disconnectService, IViewModelBase owner)
		{
			Parameter.RequiresNotNull(owner);

			this.serverInformationService = serverInformationService;
			this.disconnectService = disconnectService;
			this.owner = owner;
		}

		public override void Execute(object parameter)
		{
			Log.Info("ControlEvent - Disconnect all");
			// The call is not awaited, so Execute returns while the disconnection is still
			// running.
			_ = disconnectService.DisconnectAllAsync(owner, true).CrashOnFaulted();
		}

		/// <summary>
		/// HasAnyServer is read again each time WPF raises RequerySuggested, because in CommandBase
		/// that event is the only source of CanExecuteChanged.
		/// </summary>
		public override bool CanExecute(object parameter) => serverInformationService.HasAnyServer;
	}
}
