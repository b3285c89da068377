/*
 * Upgrades the server registry from version 11 to 12 by deriving the reverse proxy internal port
 * from the stored port number base plus an offset. The offset and the fallback base both come from
 * IServerDefaultValues at construction.
 */
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    /// <summary>
    /// Replicate current backend port number and store as base for the reverse proxy internal port.
    /// </summary>
    public class ServerVersion11To12 : IServerRegistryUpgradeScript
    {
        private const string ReverseProxyPortInternalName = "ReverseProxyPortInternal";
        private const string PortNumberBaseName = "PortNumberBase";
        private readonly int reverseProxyPortInternalOffset;
        private readonly int defaultBasePortValue;
        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion11To12(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths, IServerDefaultValues acsServerDefaultValues)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
            // These are read once in the constructor, so the offset and the default base stay
            // fixed for this script's lifetime.
            this.reverseProxyPortInternalOffset = acsServerDefaultValues.ReverseProxyPortInternalOffset;
            this.defaultBasePortValue = acsServerDefaultValues.DefaultRemotingBasePort;
        }

        public int FromVersion => 11;

        public int ToVersion => 12;

        public void Upgrade()
        {
            var serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            // A missing PortNumberBase falls back to the default remoting base port, so a port is
            // written even when no base was stored. For example, a base of 29200 with an offset of
            // 5 stores 29205.
            var portNumberBase = serverRegistryAccessor.GetInteger(PortNumberBaseName) ?? defaultBasePortValue;
            var reverseProxyPortInternal = portNumberBase + reverseProxyPortInternalOffset;
            // This overwrites any existing ReverseProxyPortInternal value.
            serverRegistryAccessor.Set(ReverseProxyPortInternalName, reverseProxyPortInternal);
        }
    }
}
