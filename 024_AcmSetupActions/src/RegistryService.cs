/*
 * Runs the server registry install or upgrade. It builds a dependency container from the named
 * assemblies and resolves the upgrade service from it, and the container is disposed when the
 * upgrade finishes.
 */
using System;

using Telvonex.Core.Logging;
using CA.Core.RegistryUpgrade;
using Telvonex.DependencyInjection;
using CA.Core;
using CA.Core.Threading;

namespace AcmSetupActions
{
    public static class RegistryService
    {
        public static int InstallOrUpgradeServerRegistry()
        {
            try
            {
                var builder = new ContainerBuilder();

                // The open generic IStoppablePartialResult<> is kept out of automatic
                // registration.
                builder.ExcludedTypes(typeof(IStoppablePartialResult<>));
                builder.RegisterAllTypesInAssemblies("CA.Core", "AdmConfig");

                using (var container = builder.Build())
                {
                    var upgradeService = container.Resolve<IRegistryUpgradeService>();
                    upgradeService.UpgradeServer();
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Error("Unable to complete all actions. {0}", exception);
                // Exit code 2 separates a registry failure from the 1 used by the other actions.
                return 2;
            }

            return 0;
        }
    }
}
