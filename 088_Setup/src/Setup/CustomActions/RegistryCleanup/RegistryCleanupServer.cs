/*
 * Registry cleanup for the server product: deletes the server base key and the update agent
 * deployment key, both under LocalMachine, while the base class keeps the server's telemetry
 * values.
 */
using CA.Core;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;
using static Setup.CustomActions.Extensions.RegistryExtensions;

namespace Setup.CustomActions.RegistryCleanup
{
    internal sealed class RegistryCleanupServer : RegistryCleanupBase, IRegistryCleanupServer
    {
        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IKnownRegistryKeys knownRegistryKeys;

        public RegistryCleanupServer(Session session, IKnownRegistryPaths knownRegistryPaths,
            IKnownRegistryKeys knownRegistryKeys,
            ITelemetryRegistryIO telemetryRegistryIO) : base(session, telemetryRegistryIO)
        {
            this.knownRegistryPaths = knownRegistryPaths;
            this.knownRegistryKeys = knownRegistryKeys;
        }

        protected override TelvonexProductType ProductType => TelvonexProductType.Server;

        protected override bool CleanupRegistry()
        {
            // The non-short-circuit & makes the second deletion run even if the first returns
            // false; both must succeed for a true result.
            return
                session.DeleteRegistryKeyAtLevel(knownRegistryPaths.ServerBasePath,
                    RegistryHive.LocalMachine) &
                session.DeleteRegistryKeyAtLevel(knownRegistryKeys.ServerUpdateAgentDeployment,
                    RegistryHive.LocalMachine);
        }
    }
}
