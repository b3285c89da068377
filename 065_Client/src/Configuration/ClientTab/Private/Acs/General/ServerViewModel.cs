/*
 * Pairs a server id with its display name for binding; both are set only in the constructor and
 * read-only from outside.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ClientTab.Private.Acs.General
{
  public class ServerViewModel : ViewModelBase
  {
    public ServerViewModel(ServerId serverId, string serverName)
    {
      ServerId = serverId;
      ServerName = serverName;
    }

    public ServerId ServerId { get; private set; }

    public string ServerName { get; private set; }
  }
}
