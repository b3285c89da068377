/*
 * Upgrades the server registry from version 6 to 7 by rewriting certificate paths that point into
 * a ProgramData Plugins folder so they point into the matching Components folder instead. A
 * reboot-required flag is then set. The external API certificate path is handled by name, and
 * every value named like Plugins...CertificatePath is found by scanning the key's values.
 */
using System;
using System.Linq;
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;
using CA.Core.RegistryUpgrade.Scripts;

namespace AcsConfig.RegistryUpgrade.Server
{
    public class ServerVersion6To7 : IServerRegistryUpgradeScript
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public ServerVersion6To7(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths)
        {
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int FromVersion => 6;
        public int ToVersion => 7;

        public void Upgrade()
        {
            IRegistryAccessor serverRegistryAccessor = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
            // This value is handled on its own because its name starts with External, so
            // IsPluginCertificatePath would not select it.
            ChangePluginToComponent(serverRegistryAccessor, "ExternalApiPublicCertificatePath");
            foreach (string subValueKey in serverRegistryAccessor.GetAllSubValues().Keys.Where(IsPluginCertificatePath))
            {
                ChangePluginToComponent(serverRegistryAccessor, subValueKey);
            }

            // The flag is set whether or not any path changed.
            SetComponentRebootRequired(serverRegistryAccessor);
        }

        private static void SetComponentRebootRequired(IRegistryAccessor registryAccessor)
        {
            registryAccessor.Set("RebootRequired", true);
        }

        private static bool IsPluginCertificatePath(string path)
        {
            // Both checks are ordinal and case-sensitive: PluginsFooCertificatePath matches, but
            // pluginsFooCertificatePath does not.
            return path.StartsWith("Plugins", StringComparison.Ordinal)
                   && path.EndsWith("CertificatePath", StringComparison.Ordinal);
        }

        private void ChangePluginToComponent(IRegistryAccessor registryAccessor, string valueAddress)
        {
            string currentPath = registryAccessor.GetString(valueAddress);
            // Missing, empty or whitespace-only values are left alone.
            if (string.IsNullOrWhiteSpace(currentPath))
            {
                return;
            }

            string upgradedPath = currentPath.Replace(@"ProgramData\Telvonex Communications\PribeVo Server\Plugins",
                @"ProgramData\Telvonex Communications\PribeVo Server\Components", StringComparison.InvariantCulture);

            // The value is written and logged only when the replacement changed something, so
            // paths outside that folder are untouched.
            if (currentPath != upgradedPath)
            {
                Log.Info($"Updated 'Plugin' to 'Component' at {valueAddress}");
                registryAccessor.Set(valueAddress, upgradedPath);
            }
        }
    }
}
