/*
 * Removes a product's registry keys while keeping its persistent telemetry values. Cleanup backs
 * those values up for the subclass's ProductType, lets the subclass delete its keys, and then
 * writes the backup back. Reading the backup must succeed before anything is deleted. Once it has,
 * both deletion and restore are attempted, and a failure in either makes the action fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CA.Core;
using CA.Core.Telemetering;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.RegistryCleanup
{
    internal abstract class RegistryCleanupBase
    {
        protected readonly Session session;
        protected readonly ITelemetryRegistryIO telemetryRegistryIO;

        /// <summary>
        /// Chooses which product's telemetry values are backed up and restored.
        /// </summary>
        protected abstract TelvonexProductType ProductType { get; }

        protected RegistryCleanupBase(Session session, ITelemetryRegistryIO telemetryRegistryIO)
        {
            this.session = session;
            this.telemetryRegistryIO = telemetryRegistryIO;
        }

        protected abstract bool CleanupRegistry();

        public ActionResult Cleanup()
        {
            // Without a backup the deletion would lose the telemetry values, so the action fails
            // before the registry is touched.
            if (!TryGetPersistentValues(out var persistentRegistryValues))
            {
                return ActionResult.Failure;
            }

            var cleanupSuccessful = CleanupRegistry();
            // An empty backup skips the write and counts as success; the restore runs even when
            // CleanupRegistry returned false.
            var setDataSuccessful = !persistentRegistryValues.Any() || SetPersistentValues(persistentRegistryValues);

            if (!(cleanupSuccessful && setDataSuccessful))
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        private bool TryGetPersistentValues(out IDictionary<string, object> persistentRegistryValues)
        {
            try
            {
                session.Log($"Backing up persistent telemetry registry values for {ProductType}");
                persistentRegistryValues = telemetryRegistryIO.GetPersistentValues(ProductType);
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"Something went wrong when reading from registry: {ex}");
                persistentRegistryValues = null;
                return false;
            }
        }

        private bool SetPersistentValues(IDictionary<string, object> persistentRegistryValues)
        {
            try
            {
                session.Log($"Restoring persistent telemetry registry values for {ProductType}");
                telemetryRegistryIO.SetPersistentValues(ProductType, persistentRegistryValues);
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                session.Log($"Something went wrong when writing to registry: {ex}");
                return false;
            }
        }
    }
}
