/*
 * Declares an install step that runs on command-line arguments and returns an exit code.
 */
namespace SetupActions.Install;

internal interface IInstallActions
{
    int Run(string[] arguments);
}
