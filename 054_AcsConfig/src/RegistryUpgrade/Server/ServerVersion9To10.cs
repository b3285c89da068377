/*
 * Treats a missing PortNumberBase as the old default, so an unset base is written out as 29200.
 * Any other stored value returns early unchanged.
 */
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    /// <summary>
    /// Moves the port number base from the old default 55752 to the new default 29200.
    /// A custom port number base is kept.
    /// </summary>
    public class ServerVersion9To10 : IServerRegistryUpgradeScript
    {
        private const string PortNumberBaseName = "PortNumberBase";
        private const int NewPortBase = 29200;
        private const int OldPortBase = 55752;

        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IRegistryAccessorFactory registryAccessorFactory;

        public ServerVersion9To10(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 9;

        public int ToVersion => 10;

        public void Upgrade()
        {
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            // For example, no stored value and 55752 both end up as 29200, while 40000 stays
            // 40000.
            int portNumberBase = serverRegistryAccessor.GetInteger(PortNumberBaseName) ?? OldPortBase;

            // Any value other than 55752, including 29200 from an earlier run, returns early, so
            // running the step twice changes nothing more.
            if (portNumberBase != OldPortBase)
            {
                return;
            }
            serverRegistryAccessor.Set(PortNumberBaseName, NewPortBase);
        }
    }
}
