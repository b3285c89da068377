/*
 * Holds a server's identifier and display name for binding. Both are set once in the constructor
 * and are read-only outside the class.
 */
namespace Client.Configuration.ClientPage.Private.Acs.General
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    public class ServerViewModel : ViewModelBase
    {
        public ServerViewModel(ServerId serverId, string serverName)
        {
            this.ServerId = serverId;
            this.ServerName = serverName;
        }

        public ServerId ServerId { get; private set; }

        public string ServerName { get; private set; }
    }
}
