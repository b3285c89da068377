using System.Reflection;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Server connection state
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ServerConnectionState
    {
        /// <summary>
        /// Not connected and not going to connect
        /// </summary>
        Undefined,

        /// <summary>
        /// Disconnected
        /// </summary>
        Disconnected,

        /// <summary>
        /// Trying to connect
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected
        /// </summary>
        Connected,

        /// <summary>
        /// Trying to reconnect after the connection disturbance
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Disconnecting
        /// </summary>
        Disconnecting,

        /// <summary>
        /// Connection or session is in faulted state
        /// </summary>
        Faulted,

        // The name the recording method page gives the reconnecting state.
        WaitingForReconnect = Reconnecting
    }
}
