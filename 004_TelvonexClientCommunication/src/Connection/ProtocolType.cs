using Telvonex.ClientCommunication.Connection.Private;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Remoting.Common;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Defines the supported remote protocol types.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum ProtocolType
    {
        /// <summary>
        /// The client uses HTTP communication protocol.
        /// </summary>
        Http,

        /// <summary>
        /// The client uses TCP communication protocol.
        /// </summary>
        Tcp
    }
}
