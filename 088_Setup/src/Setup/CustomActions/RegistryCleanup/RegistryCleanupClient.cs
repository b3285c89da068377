/*
 * Registry cleanup for the client product: deletes the client base key under both the machine-wide
 * and the current-user hive, while the base class keeps the telemetry values.
 */
using CA.Core;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;
using static Setup.CustomActions.Extensions.RegistryExtensions;

namespace Setup.CustomActions.RegistryCleanup
{
    internal sealed class RegistryCleanupClient : RegistryCleanupBase, IRegistryCleanupClient
    {
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public RegistryCleanupClient(Session session, IKnownRegistryPaths knownRegistryPaths,
            ITelemetryRegistryIO telemetryRegistryIO) : base(session, telemetryRegistryIO)
        {
            this.knownRegistryPaths = knownRegistryPaths;
        }

        protected override TelvonexProductType ProductType => TelvonexProductType.Client;

        protected override bool CleanupRegistry()
        {
            // The single & evaluates both deletions, so the current-user key is still removed when
            // the machine key fails; the result is true only if both succeed.
            return
                session.DeleteRegistryKeyAtLevel(knownRegistryPaths.ClientBasePath, RegistryHive.LocalMachine) &
                session.DeleteRegistryKeyAtLevel(knownRegistryPaths.ClientBasePath, RegistryHive.CurrentUser);
        }
    }
}
