/*
 * Fixed UDP port 15156 for server status events, registered as a single instance.
 */
using Telvonex.Core.DependencyInjection;

using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    [SingleInstance]
    public class AcsServerStatusEventConfig : IServerStatusEventConfig
    {
        public int UdpPort => 15156;
    }
}
