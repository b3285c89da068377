/*
 * Applies upgrade-time registry steps for the client and server components named in the second
 * command-line argument. Unlike the install path, the language argument is optional, and when it
 * is present it is written before the registry service's install-or-upgrade call rather than after
 * it. Accessors are built from the factory inside Run for each selected component. Run returns 0
 * on success, 1 on bad arguments and 2 when a non-fatal exception stops the work.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;
using SetupActions.Registry;
using System;
using System.Linq;

namespace SetupActions.Upgrades
{
    public class UpgradeActions
    {
        private readonly IRegistryService registryService;
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;
        private readonly IKnownRegistryKeys knownRegistryKeys;

        public UpgradeActions(
            IRegistryService registryService,
            IRegistryAccessorFactory registryAccessorFactory,
            IKnownRegistryPaths knownRegistryPaths,
            IKnownRegistryKeys knownRegistryKeys)
        {
            Parameter.RequiresNotNull(registryService);
            Parameter.RequiresNotNull(registryAccessorFactory);

            this.registryService = registryService;
            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
            this.knownRegistryKeys = knownRegistryKeys;
        }

        public int Run(string[] arguments)
        {
            // This guard must run first because GuardValidArguments checks the length before
            // anything reads arguments[1].
            if (GuardValidArguments(arguments) == false)
            {
                Log.Error("Invalid arguments for UpgradeActions");
                return 1;
            }

            var componentsToSetup = ComponentsHelper.ToComponentList(arguments[1]);

            try
            {
                if (componentsToSetup.Contains(KnownComponentNames.ClientApplication))
                {
                    // Each call builds a new local accessor for the client base path rather than
                    // keeping one as a field.
                    var registry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath);
                    // The language is written only when a third entry exists; for example, with
                    // two entries the language write is skipped but the upgrade call still runs.
                    if (arguments.Length > 2)
                    {
                        registry.Set(knownRegistryKeys.ClientLanguage, GetLanguage(arguments));
                    }

                    // This runs after the language write, so the service sees the new language
                    // value already set.
                    this.registryService.InstallOrUpgradeClientLocalMachineRegistry();
                }

                // An exception in the client block above skips this server block.
                if (componentsToSetup.Contains(KnownComponentNames.ServerApplication))
                {
                    var registry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
                    if (arguments.Length > 2)
                    {
                        registry.Set(knownRegistryKeys.ServerLanguage, GetLanguage(arguments));
                    }

                    this.registryService.InstallOrUpgradeServerRegistry();
                }
            }
            catch (Exception error) when (error.IsNotFatal())
            {
                Log.Error("Unable to complete all upgrade actions. {0}", error);
                return 2;
            }

            Log.Info("Completed upgrade actions");

            return 0;
        }

        /// <summary>
        /// Returns false for fewer than two entries before GetComponentNames indexes arguments[1],
        /// which avoids an out-of-range read.
        /// </summary>
        private static bool GuardValidArguments(string[] arguments)
        {
            if (arguments.Length < 2)
            {
                return false;
            }
            return ComponentsHelper.IsComponentList(GetComponentNames(arguments));
        }

        /// <summary>
        /// Callers must first check that the array has more than two entries; this method indexes
        /// position 2 directly.
        /// </summary>
        private static string GetLanguage(string[] arguments)
        {
            return arguments[2];
        }

        private static string GetComponentNames(string[] arguments)
        {
            return arguments[1];
        }
    }
}
