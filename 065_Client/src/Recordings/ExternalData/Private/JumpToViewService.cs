/*
 * Controls what a navigation tab shows for external data: an existing layout item, a status view
 * with a message, or no selection at all.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Application.Settings;
using Client.Common.UI;
using Client.Themes;
using Client.Views.Data;
using Client.Views.Status;
using Client.Views.Tab;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.ExternalData.Private;

internal sealed class JumpToViewService : IJumpToViewService
{
	public void ShowView(NavigationTabViewModelBase navigationTabViewModelBase, LayoutItem layoutItem)
	{
		// Navigation runs asynchronously and a fault crashes instead of being ignored. The
		// selection is then updated with navigate false so that selecting the item does not start
		// a second navigation.
		navigationTabViewModelBase.NavigateAsync(layoutItem).CrashOnFaulted();
		navigationTabViewModelBase.NavigationViewModel.SelectLayoutItem(layoutItem, navigate: false);
	}

	public void ShowBlankView(NavigationTabViewModelBase navigationTabViewModelBase, string message)
	{
		// The status view is built over a view group layout item with null arguments and an empty
		// server id, and its Status shows the message.
		Client.Views.ViewBase viewModel = new StatusViewModel(new ViewGroupLayoutItem(null, null, ServerId.Empty), null, navigationTabViewModelBase.TabId)
		{
			Status = message
		};
		navigationTabViewModelBase.Navigate(viewModel);
	}

	public void ClearViewSelection(NavigationTabViewModelBase navigationTabViewModelBase)
	{
		// Both calls are skipped when the tab has no navigation view model.
		navigationTabViewModelBase.NavigationViewModel?.ClearSelection();
		navigationTabViewModelBase.NavigationViewModel?.ClearNavigation();
	}
}
