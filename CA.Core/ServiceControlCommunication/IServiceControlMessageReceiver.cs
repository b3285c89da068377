namespace CA.Core.ServiceControlCommunication
{
    using System.Threading.Tasks;
    using CA.Core.ServiceControlCommunication.Messages;

    /// <summary>
    /// Receives the server's status messages on a UDP port of this machine.
    /// </summary>
    public interface IServiceControlMessageReceiver
    {
        void BindPort(int port);

        /// <summary>
        /// The next message, or null when the datagram is no known status message.
        /// </summary>
        Task<ServerStatusEvent> ReceiveAsync();
    }
}
