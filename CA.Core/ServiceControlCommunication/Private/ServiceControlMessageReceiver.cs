namespace CA.Core.ServiceControlCommunication.Private
{
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using CA.Core.ServiceControlCommunication.Messages;

    /// <summary>
    /// Listens on the loopback address: the server runs on the same machine as the service control.
    /// </summary>
    internal class ServiceControlMessageReceiver : IServiceControlMessageReceiver
    {
        private UdpClient udpClient;

        public void BindPort(int port)
        {
            udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        }

        public async Task<ServerStatusEvent> ReceiveAsync()
        {
            var result = await udpClient.ReceiveAsync();
            return ServiceControlMessageSerializer.Deserialize(result.Buffer);
        }
    }
}
