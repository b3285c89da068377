/*
 * Runs the server registry upgrade. It builds a dependency-injection container over the CA.Core
 * and AcmConfig assemblies, resolves `IRegistryUpgradeService` from it, and calls `UpgradeServer`.
 * The result becomes an exit code.
 */
using Telvonex.Core.Logging;
using CA.Core.RegistryUpgrade;
using Telvonex.DependencyInjection;
using System;
using System.Runtime.CompilerServices;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.ApplicationSettings;

namespace AcmSetupActions
{
    public static class RegistryService
    {
        /// <summary>
        /// Updates ACM database with the latest changes, ie when upgrading the Store
        /// </summary>
        public static int InstallOrUpgradeServerRegistry()
        {
            try
            {
                var containerBuilder = new ContainerBuilder();
                // The open generic type is excluded before the assemblies are scanned, so the bulk
                // registration below leaves it out.
                containerBuilder.ExcludedTypes(typeof(CA.Core.Threading.IStoppablePartialResult<>));
                containerBuilder.RegisterAllTypesInAssemblies("CA.Core", "AcmConfig");

                // The container is disposed as soon as the upgrade returns.
                using (IContainer container = containerBuilder.Build())
                {
                    IRegistryUpgradeService registryUpgradeService = container.Resolve<IRegistryUpgradeService>();
                    registryUpgradeService.UpgradeServer();
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error("Unable to complete all actions. {0}", ex);
                // Non-fatal failures become the `UpgradeException` code, while fatal ones
                // propagate to `Main`.
                return (int)ExitCode.UpgradeException;
            }

            return (int)ExitCode.OK;
        }
    }
}
