/*
 * Logs the click and shows the detailed server status dialog over the owner view model.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Commands;
using Client.Application.LogOn.Private.Status;

namespace Client.Application.LogOn.Private.Commands
{
	internal class ShowServerStatusDialogCommand : CommandBase, IShowServerStatusDialogCommand
	{
		private readonly IViewService viewService;
		private readonly IViewModelBase owner;
		private readonly Func<IServerStatusDialogViewModel> serverStatusDialogViewModelProvider;

		public ShowServerStatusDialogCommand(IViewService viewService,
											 Func<IServerStatusDialogViewModel> serverStatusDialogViewModelProvider, IViewModelBase owner)
		{
			this.viewService = viewService;
			this.serverStatusDialogViewModelProvider = serverStatusDialogViewModelProvider;
			this.owner = owner;
		}

		public override void Execute(object parameter)
		{
			Log.Info("ControlEvent - Clicked Detailed Status Dialog");
			// The provider is invoked on every execution, so the view model is obtained anew for
			// each dialog shown rather than once at construction.
			viewService.ShowDialog<ServerStatusDialog>(owner, serverStatusDialogViewModelProvider.Invoke());
		}
	}
}
