/*
 * Code-behind for the external-events tab that shows the server column only when more than one
 * server is known. It subscribes to server add and remove events while loaded and unsubscribes on
 * unload, so the view stops receiving server changes after it leaves the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Client.Common.UI.UIHelpers;
using ListViewOrder = Client.Common.UI.UIHelpers.ListViewOrder;

namespace Client.Recordings.ExternalEvents.Private
{
  /// <summary>
  /// Represents a tab view with external events.
  /// </summary>
  public partial class ExternalEventsTabView : UserControl
  {
    private readonly IServerInformationService serverInformationService;

    /// <summary>
    /// Tracks subscription state; Loaded and Unloaded can fire more than once, and this keeps
    /// handlers from being attached twice or detached when not attached.
    /// </summary>
    private bool loaded;

    public ExternalEventsTabView()
    {
      InitializeComponent();
      serverInformationService = ServiceResolver.Resolve<IServerInformationService>();     
    }

    /// <summary>
    /// Runs on every server add or removal and recomputes the server column's visibility from the
    /// current server count.
    /// </summary>
    private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
    {
      ListViewOrder.GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
      DynamicColumnsBehavior.ShowHideColumn(ServerColumn, 2);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      if (loaded)
      {
        return;
      }

      loaded = true;
      serverInformationService.ServerAdded += HandleNumberOfServersChanged;
      serverInformationService.ServerRemoved += HandleNumberOfServersChanged;
      // Sets the initial visibility, since the handlers only react to later changes.
      ListViewOrder.GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
    }
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      if (!loaded)
      {
        return;
      }

      loaded = false;
      serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
      serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
    }
  }
}
