/*
 * Converts a stored ServerData entry into the ServerContactData type of the client communication
 * connection layer.
 */
using Telvonex.ClientCommunication.Connection;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private
{
    public interface IServerContactDataFactory
    {
        ServerContactData CreateServerContactData(ServerData serverData);
    }
}
