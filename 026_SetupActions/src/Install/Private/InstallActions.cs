/*
 * Performs install-time registry setup for the client and/or server application named in a
 * component-list argument. After each application's registry is installed or upgraded, it stores
 * the language argument under that application's registry base path. It returns 0 on success, 1
 * for invalid arguments and 2 when any step throws a non-fatal exception.
 */
using CA.Core.RegistryAccess;
using SetupActions.Registry;

namespace SetupActions.Install.Private;

internal class InstallActions : IInstallActions
{
    private readonly IRegistryService registryService;

    private readonly IKnownRegistryKeys knownRegistryKeys;

    private readonly IRegistryAccessor clientRegistry;

    private readonly IRegistryAccessor serverRegistry;

    public InstallActions(
        IRegistryService registryService,
        IRegistryAccessorFactory registryAccessorFactory,
        IKnownRegistryPaths knownRegistryPaths,
        IKnownRegistryKeys knownRegistryKeys)
    {
        Parameter.RequiresNotNull(registryAccessorFactory, nameof(registryAccessorFactory));
        this.registryService = registryService;
        this.knownRegistryKeys = knownRegistryKeys;
        // Both accessors are created up front, whichever components end up being installed.
        this.clientRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath);
        this.serverRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
    }

    public int Run(string[] arguments)
    {
        // At least three arguments are required: arguments[1] is the component list and
        // arguments[2] is the language; arguments[0] is not read. The length check runs first, so
        // the indexing below cannot go out of range.
        if (arguments.Length < 3 || !ComponentsHelper.IsComponentList(arguments[1]))
        {
            Log.Error("Invalid arguments to install actions.");
            return 1;
        }

        var components = ComponentsHelper.ToComponentList(arguments[1]);
        try
        {
            if (components.Contains(KnownComponentNames.ClientApplication))
            {
                // The registry is installed or upgraded before the language value is written. If
                // the client step throws, the server step below never runs and 2 is returned.
                this.registryService.InstallOrUpgradeClientLocalMachineRegistry();
                this.clientRegistry.Set(knownRegistryKeys.ClientLanguage, arguments[2]);
            }

            if (components.Contains(KnownComponentNames.ServerApplication))
            {
                this.registryService.InstallOrUpgradeServerRegistry();
                this.serverRegistry.Set(knownRegistryKeys.ServerLanguage, arguments[2]);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error("Failed to perform all install actions. {0}", ex);
            return 2;
        }

        Log.Info("Completed install actions");
        return 0;
    }
}
