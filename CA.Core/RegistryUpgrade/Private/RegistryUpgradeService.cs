using System.Collections.Generic;
using System.Linq;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CA.Core.RegistryUpgrade.Private
{
    /// <summary>
    /// Each store keeps its layout version in the value RegistryVersion of its base key (1 when absent). The
    /// script starting at the stored version runs, then the next, until the target version; the stored version
    /// is written after each script, so an upgrade that stops resumes at the failed step.
    /// </summary>
    internal sealed class RegistryUpgradeService : IRegistryUpgradeService
    {
        internal const string VersionValueName = "RegistryVersion";

        private readonly IEnumerable<IServerRegistryUpgradeScript> serverScripts;
        private readonly IEnumerable<IClientCurrentUserRegistryUpgradeScript> clientCurrentUserScripts;
        private readonly IEnumerable<IClientLocalMachineRegistryUpgradeScript> clientLocalMachineScripts;
        private readonly IRegistryVersionNumbers versionNumbers;
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public RegistryUpgradeService(
            IEnumerable<IServerRegistryUpgradeScript> serverScripts,
            IEnumerable<IClientCurrentUserRegistryUpgradeScript> clientCurrentUserScripts,
            IEnumerable<IClientLocalMachineRegistryUpgradeScript> clientLocalMachineScripts,
            IRegistryVersionNumbers versionNumbers,
            IRegistryAccessorFactory registryAccessorFactory,
            IKnownRegistryPaths knownRegistryPaths)
        {
            this.serverScripts = serverScripts;
            this.clientCurrentUserScripts = clientCurrentUserScripts;
            this.clientLocalMachineScripts = clientLocalMachineScripts;
            this.versionNumbers = versionNumbers;
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public void UpgradeServer()
        {
            Upgrade("server", registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath), serverScripts, versionNumbers.ServerVersion);
        }

        public void UpgradeClientCurrentUser()
        {
            Upgrade("client (current user)", registryAccessorFactory.CreateCurrentUser(knownRegistryPaths.ClientBasePath), clientCurrentUserScripts, versionNumbers.ClientCurrentUserVersion);
        }

        public void UpgradeClientLocalMachine()
        {
            Upgrade("client (local machine)", registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath), clientLocalMachineScripts, versionNumbers.ClientLocalMachineVersion);
        }

        internal static void Upgrade(string storeName, IRegistryAccessor registry, IEnumerable<IRegistryUpgradeScript> scripts, int targetVersion)
        {
            var version = registry.GetInteger(VersionValueName, 1);
            Log.Info("Registry settings of the {0}: version {1}, target {2}", storeName, version, targetVersion);

            while (version < targetVersion)
            {
                var script = scripts.SingleOrDefault(s => s.FromVersion == version);
                if (script == null)
                    throw Asserter.FailException("No registry upgrade script of the {0} starts at version {1}", storeName, version);

                Log.Info("Upgrading registry settings of the {0} from version {1} to {2}", storeName, script.FromVersion, script.ToVersion);
                script.Upgrade();
                version = script.ToVersion;
                registry.Set(VersionValueName, version);
            }
        }
    }
}
