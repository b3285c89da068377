using System.Threading;
using Telvonex.ClientCommunication.Connection;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private
{
    /// <summary>
    /// Saved server data made into contact data the way a log-on makes it: the data goes through the log-on's
    /// converter to connect data, and the communication's factory resolves the address from that. An address that
    /// can't be resolved throws <see cref="System.ServiceModel.EndpointNotFoundException"/>.
    /// </summary>
    internal class ServerContactDataFactory : IServerContactDataFactory
    {
        private readonly Telvonex.ClientCommunication.Servers.IServerContactDataFactory serverContactDataFactory;

        public ServerContactDataFactory(Telvonex.ClientCommunication.Servers.IServerContactDataFactory serverContactDataFactory)
        {
            this.serverContactDataFactory = serverContactDataFactory;
        }

        public ServerContactData CreateServerContactData(ServerData serverData)
        {
            var serverConnectData = Client.Application.LogOn.Private.Converter.ToServerConnectData(serverData);
            return serverContactDataFactory.GetServerContactDataAsync(serverConnectData, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
