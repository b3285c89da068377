/*
 * Exposes a fixed UDP port through IUpgradeStatusConfig; the class holds no state of its own.
 */
using CA.Core.ApplicationSettings;

using Telvonex.Core.DependencyInjection;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace AcsConfig.ApplicationSettings
{
    [SingleInstance]
    public class AcsUpgradeStatusConfig : IUpgradeStatusConfig
    {
        public AcsUpgradeStatusConfig()
        {
        }

        /// <summary>
        /// Returns a constant, so every read gives the same port.
        /// </summary>
        public int UdpPort => 15156;
    }
}
