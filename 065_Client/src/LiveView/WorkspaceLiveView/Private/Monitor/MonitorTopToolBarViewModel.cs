/*
 * Empty view model that adds no members to ViewModelBase.
 */
using Telvonex.UI.Mvvm;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
	public class MonitorTopToolBarViewModel : ViewModelBase
	{
	}
}
