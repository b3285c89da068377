/*
 * Reports a fixed UDP port, 15157, as the server status event port.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    [SingleInstance]
    public class AcmServerStatusEventConfig : IServerStatusEventConfig
    {
        public int UdpPort => 15157;
    }
}
