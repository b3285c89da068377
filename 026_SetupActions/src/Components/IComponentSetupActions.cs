/*
 * Declares the uninstall entry point that removes components found under a folder.
 */
namespace SetupActions.Components;

internal interface IComponentSetupActions
{
    Task<int> UninstallAsync(string installedComponentsFolderPath);
}
