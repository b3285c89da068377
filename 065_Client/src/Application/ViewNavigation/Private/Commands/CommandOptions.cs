/*
 * Carries the owner window and host view model given to each command; both are set once in the
 * constructor.
 */
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Application.ViewNavigation.Private.Commands
{
	public class CommandOptions
	{
		public CommandOptions(Window owner, IViewModelBase hostViewModel)
		{
			Owner = owner;
			HostViewModel = hostViewModel;
		}

		public Window Owner
		{
			get;
			private set;
		}

		public IViewModelBase HostViewModel
		{
			get;
			private set;
		}
	}
}
