/*
 * Read-only pair of a server identifier and its name, both set by the constructor without
 * validation.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
    public class ServerInformationModel
    {
        public ServerInformationModel(
            ServerId serverId,
            string name)
        {
            ServerId = serverId;
            Name = name;
        }

        public ServerId ServerId { get; }
        public string Name { get; }
    }
}
