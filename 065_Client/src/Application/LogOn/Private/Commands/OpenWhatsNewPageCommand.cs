/*
 * Opens the What's New page when an internet connection is reported, and otherwise shows the
 * What's New splash.
 */
using Telvonex.UI.Mvvm;
using CA.Core.Net;
using Client.Application.LogOn.Commands;
using Client.Application.WhatsNew;

namespace Client.Application.LogOn.Private.Commands
{
	internal class OpenWhatsNewPageCommand : CommandBase, IOpenWhatsNewPageCommand
	{
		private readonly IWhatsNewService whatsNewService;
		private readonly IWhatsNewSplashService whatsNewSplashService;
		private readonly IInternetAvailabilityService internetAvailabilityService;

		public OpenWhatsNewPageCommand(IWhatsNewService whatsNewService, IWhatsNewSplashService whatsNewSplashService, IInternetAvailabilityService internetAvailabilityService)
		{
			this.whatsNewService = whatsNewService;
			this.whatsNewSplashService = whatsNewSplashService;
			this.internetAvailabilityService = internetAvailabilityService;
		}

		public override void Execute(object parameter)
		{
			// Connectivity is checked on each execution, so the choice between the page and the
			// splash follows the state at the moment of the click.
			if (internetAvailabilityService.IsConnectedToInternet)
			{
				this.whatsNewService.OpenWhatsNewPage();
			}
			else
			{
				whatsNewSplashService.Show();
			}
		}

		/// <summary>
		/// The command is always enabled, the same as the CommandBase default.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			return true;
		}
	}
}
