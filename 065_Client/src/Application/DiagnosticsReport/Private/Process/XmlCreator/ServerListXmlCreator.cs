/*
 * Fills the ServerLists section of a configuration sheet with the known server lists. Services are
 * taken from the service locator at call time, so they must be registered before Generate runs.
 * The recent-connections list comes first, and only when it has entries, followed by each named
 * server list. Each list is written as a ServerList section holding its name and one Server
 * section per server, with name, address, yes/no flags, ID and a readable connection state.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.XmlCreator
{
  using System.Linq;
  using Telvonex.ClientCommunication.Prism;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using CA.Core.ConfigurationSheets;
  using Client.Configuration.Application.ServerLists;
  using Client.Configuration.Application.Settings.Servers;

  public static class ServerListXmlCreator
  {
    public static void Generate(ConfigurationSheet document)
    {
      Parameter.RequiresNotNull(document);

      // Add to configuration
      var serverListController = ServiceLocator.Get<IServerListService>();
      var serverInformationService = ServiceLocator.Get<IServerInformationService>();
      Log.Info("Adding server lists node to configuration sheet XML");
      var serverListListSection = document.AddSection("ServerLists");
      // An empty recent list adds no section, whereas an empty named list still gets a ServerList
      // section carrying only its name.
      if (serverListController.RecentConnectionsList.Any())
      {
        var serverList = serverListListSection.AddSection("ServerList");
        serverList.AddSetting("Name", "Recent connections");
        foreach (var serverData in serverListController.RecentConnectionsList)
        {
          AddServerData(serverList, serverData, serverInformationService);
        }
      }

      foreach (var serverItem in serverListController.ServerListCollection)
      {
        var serverList = serverListListSection.AddSection("ServerList");
        serverList.AddSetting("Name", serverItem.Name);
        foreach (var serverData in serverItem)
        {
          AddServerData(serverList, serverData, serverInformationService);
        }
      }
    }

    private static void AddServerData(ConfigurationSheetSection serverListSection, ServerData serverData, IServerInformationService serverInformationService)
    {
      var serverSection = serverListSection.AddSection("Server");
      // BoolToYesNo turns the two login flags into yes/no text for the sheet.
      var currentUserStatus = ConfigurationSheetUtilities.BoolToYesNo(serverData.IsUsingCurrentUser);
      var credentialsStatus = ConfigurationSheetUtilities.BoolToYesNo(serverData.IsSavingCredentials);

      serverSection.AddSetting("Name", serverData.Name);
      serverSection.AddSetting("Address", serverData.AddressAndPort);
      serverSection.AddSetting("Current user", currentUserStatus);
      serverSection.AddSetting("Credentials saved", credentialsStatus);
      serverSection.AddSetting("ID", serverData.ServerId.ToString());
      serverSection.AddSetting("Connection state", GetConnectionState(serverData.ServerId, serverInformationService));
    }

    /// <summary>
    /// The state is read from the server information service for each server while the sheet is
    /// built, so the sheet records the state at generation time.
    /// </summary>
    private static string GetConnectionState(ServerId serverId, IServerInformationService serverInformationService)
    {
      var serverConnectionState = serverInformationService.GetConnectionState(serverId);
      serverInformationService.TryGetServerInformation(serverId);
      return ConvertConnectionState(serverConnectionState);
    }

    /// <summary>
    /// Maps each connection state to display text. Unknown is shown as "Disconnected", and
    /// in-progress states end in "...", e.g. Reconnecting becomes "Reconnecting...". Any value not
    /// listed falls to "Unknown".
    /// </summary>
    private static string ConvertConnectionState(ServerConnectionState statusCode)
    {
      switch (statusCode)
      {
        case ServerConnectionState.Disconnected:
        case ServerConnectionState.Unknown:
          return "Disconnected";

        case ServerConnectionState.Connected:
          return "Connected";

        case ServerConnectionState.Reconnecting:
          return "Reconnecting...";

        case ServerConnectionState.Disconnecting:
          return "Disconnecting...";

        case ServerConnectionState.ReconnectionFailed:
          return "Reconnection failed";

        case ServerConnectionState.Connecting:
          return "Connecting...";

        default:
          return "Unknown";
      }
    }
  }
}
