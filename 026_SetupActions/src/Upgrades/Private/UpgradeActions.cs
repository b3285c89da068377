/*
 * Performs upgrade-time registry work for the client and/or server application named in a
 * component-list argument. Unlike the install actions, only two arguments are required, and the
 * language is written only when a third argument is present. Registry accessors are created during
 * each run, and only for the applications being upgraded. The exit codes match install: 1 for
 * invalid arguments, 2 for a non-fatal failure, 0 otherwise.
 */
using CA.Core.RegistryAccess;
using SetupActions.Registry;

namespace SetupActions.Upgrades.Private;

internal class UpgradeActions : IUpgradeActions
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
        Parameter.RequiresNotNull(registryService, nameof(registryService));
        Parameter.RequiresNotNull(registryAccessorFactory, nameof(registryAccessorFactory));
        this.registryService = registryService;
        this.registryAccessorFactory = registryAccessorFactory;
        this.knownRegistryPaths = knownRegistryPaths;
        this.knownRegistryKeys = knownRegistryKeys;
    }

    public int Run(string[] arguments)
    {
        if (!GuardValidArguments(arguments))
        {
            Log.Error("Invalid arguments for UpgradeActions");
            return 1;
        }

        // The arguments are logged only after validation, so a rejected call logs just the error
        // above.
        Log.Info($"Starting UpgradeActions with arguments {string.Join(", ", arguments)}");
        var components = ComponentsHelper.ToComponentList(arguments[1]);
        try
        {
            if (components.Contains(KnownComponentNames.ClientApplication))
            {
                var clientRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ClientBasePath);
                // Here the language is written before the registry upgrade, which is the reverse
                // of the order used by the install actions. With exactly two arguments the
                // language is left unchanged.
                if (arguments.Length > 2)
                {
                    var language = GetLanguage(arguments);
                    clientRegistry.Set(knownRegistryKeys.ClientLanguage, language);
                    Log.Info($"Client language set to '{language}'");
                }

                registryService.InstallOrUpgradeClientLocalMachineRegistry();
            }

            // The server step runs after the client step, so an exception in the client step skips
            // the server step and 2 is returned.
            if (components.Contains(KnownComponentNames.ServerApplication))
            {
                var serverRegistry = registryAccessorFactory.CreateLocal(knownRegistryPaths.ServerBasePath);
                if (arguments.Length > 2)
                {
                    var language = GetLanguage(arguments);
                    serverRegistry.Set(knownRegistryKeys.ServerLanguage, language);
                    Log.Info($"Server language set to '{language}'");
                }

                registryService.InstallOrUpgradeServerRegistry();
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error("Unable to complete all upgrade actions. {0}", ex);
            return 2;
        }

        Log.Info("Completed upgrade actions");
        return 0;
    }

    /// <summary>
    /// The length check comes first, so an array with fewer than two elements returns false instead
    /// of failing when arguments[1] is read.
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
    /// The caller reads this only when the array has more than two elements.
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
