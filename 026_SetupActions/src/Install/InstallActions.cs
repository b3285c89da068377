/*
 * Applies install-time registry setup for the client and server components named in a command-line
 * argument array. The constructor builds one local registry accessor per base path up front. Run
 * then checks the arguments and, for each selected component, asks the registry service to install
 * or upgrade that component's registry before writing the language taken from the third argument.
 * Run returns 0 on success, 1 on bad arguments and 2 when a non-fatal exception stops the work.
 */
using System;
using Telvonex.Core.Contracts;
using CA.Core.RegistryAccess;
using SetupActions.Registry;
using System.Linq;
using Telvonex.Core.Logging;

namespace SetupActions.Install
{
    public class InstallActions
    {
        private readonly IRegistryService registryService;
        private readonly IKnownRegistryKeys knownRegistryKeys;

        readonly IRegistryAccessor clientRegistry;
        readonly IRegistryAccessor serverRegistry;

        public InstallActions(
            IRegistryService registryService,
            IRegistryAccessorFactory registryAccessorFactory,
            IKnownRegistryPaths knownRegistryPaths,
            IKnownRegistryKeys knownRegistryKeys)
        {
            Parameter.RequiresNotNull(registryAccessorFactory);

            this.registryService = registryService;
            this.knownRegistryKeys = knownRegistryKeys;
            clientRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath);
            serverRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
        }

        public int Run(string[] arguments)
        {
            // Three entries are needed because index 2 is read as the language for either
            // component; index 0 is never read here.
            if (arguments.Length < 3 || !ComponentsHelper.IsComponentList(arguments[1]))
            {
                Log.Error("Invalid arguments to install actions.");
                return 1;
            }

            var componentToSetup = ComponentsHelper.ToComponentList(arguments[1]);

            try
            {
                // Client work runs before server work, so an exception during client setup also
                // skips the server steps; changes already written are not undone here.
                if (componentToSetup.Contains(KnownComponentNames.ClientApplication))
                {
                    this.registryService.InstallOrUpgradeClientLocalMachineRegistry();
                    clientRegistry.Set(knownRegistryKeys.ClientLanguage, arguments[2]);
                }

                if (componentToSetup.Contains(KnownComponentNames.ServerApplication))
                {
                    this.registryService.InstallOrUpgradeServerRegistry();
                    serverRegistry.Set(knownRegistryKeys.ServerLanguage, arguments[2]);
                }
            }
            catch (Exception error) when (error.IsNotFatal())
            {
                Log.Error("Failed to perform all install actions. {0}", error);
                return 2;
            }

            Log.Info("Completed install actions");

            return 0;
        }
    }
}
