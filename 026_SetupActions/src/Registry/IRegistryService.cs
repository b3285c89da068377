/*
 * Declares registry install-or-upgrade operations for the client local machine and for the server.
 */
namespace SetupActions.Registry;

internal interface IRegistryService
{
    void InstallOrUpgradeClientLocalMachineRegistry();

    void InstallOrUpgradeServerRegistry();
}
