/*
 * Declares an upgrade step that runs on command-line arguments and returns an exit code.
 */
namespace SetupActions.Upgrades;

internal interface IUpgradeActions
{
    int Run(string[] arguments);
}
