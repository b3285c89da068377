/*
 * Hands client local-machine and server registry setup to the registry upgrade service. A
 * non-fatal failure is logged and then rethrown, so callers such as the install and upgrade
 * actions decide the exit code.
 */
using CA.Core.RegistryUpgrade;

namespace SetupActions.Registry.Private;

internal class RegistryService : IRegistryService
{
    private readonly IRegistryUpgradeService registryUpgradeService;

    public RegistryService(IRegistryUpgradeService registryUpgradeService)
    {
        this.registryUpgradeService = registryUpgradeService;
    }

    public void InstallOrUpgradeServerRegistry()
    {
        try
        {
            registryUpgradeService.UpgradeServer();
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error("Unable to complete all actions. {0}", ex);
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }
    }

    public void InstallOrUpgradeClientLocalMachineRegistry()
    {
        try
        {
            registryUpgradeService.UpgradeClientLocalMachine();
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Error("Unable to complete all actions. {0}", ex);
            throw;
        }
    }
}
