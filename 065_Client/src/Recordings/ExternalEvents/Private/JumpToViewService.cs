using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Views.Data;
using Client.Views.Status;
using Client.Views.Tab;

namespace Client.Recordings.ExternalEvents.Private
{
  internal sealed class JumpToViewService : IJumpToViewService
  {
    public void ShowView(NavigationTabViewModelBase navigationTabViewModelBase, LayoutItem layoutItem)
    {
      // The navigation task is not awaited, so the layout item selection below may happen before
      // navigation finishes.
      navigationTabViewModelBase.NavigateAsync(layoutItem, false).FailOnFaulted();
      navigationTabViewModelBase.NavigationViewModel.SelectLayoutItem(layoutItem, true);
    }

    public void ShowBlankView(NavigationTabViewModelBase navigationTabViewModelBase, string message)
    {
      // Shows a status view with the message in place of a camera; it is tied to an empty layout
      // item on ServerId.Empty.
      navigationTabViewModelBase.Navigate(
                                          new StatusViewModel(new ViewGroupLayoutItem(null, null, ServerId.Empty), null, navigationTabViewModelBase.TabId)
                                          {
                                            Status = message,
                                          }, false);
    }


    /// <summary>
    /// This method clears the current layout item selection and the navigation.
    /// </summary>
    public void ClearViewSelection(NavigationTabViewModelBase navigationTabViewModelBase)
    {
      // When a camera is removed from view layout - we want to remove the selection. 
      navigationTabViewModelBase.NavigationViewModel?.ClearSelection();
      // When a camera is removed from layout and user is in recording mode, also clear the recording navigation to avoid broken search navigator.
      navigationTabViewModelBase.NavigationViewModel?.ClearNavigation();
    }
  }
}
